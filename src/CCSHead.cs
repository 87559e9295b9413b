using System;
using System.Net;
using UnityEngine;

// Token: 0x02000587 RID: 1415
public class CCSHead
{
	// Token: 0x06001C32 RID: 7218 RVA: 0x00016495 File Offset: 0x00014695
	public static CCSHead CreateNew()
	{
		// Factory; call Init before encoding so the time, area and agent fields are filled in.
		return new CCSHead();
	}

	// Token: 0x06001C33 RID: 7219 RVA: 0x0001649C File Offset: 0x0001469C
	public void Init()
	{
		// MsgTime holds a fixed marker value, and SetCloseFlag replaces it with a different one.
		this.MsgTime = -21320721;
		this.MIDLength = 0;
		this.AreaID = (ushort)LuaHelperUtil.GetConfigInfoManager().AreaID;
		this.AgentID = (ushort)LuaHelperUtil.GetConfigInfoManager().AgentID_General;
	}

	// Token: 0x06001C34 RID: 7220 RVA: 0x0001064B File Offset: 0x0000E84B
	public void SetCloseFlag()
	{
		this.MsgTime = 1122334455;
	}

	// Token: 0x06001C35 RID: 7221 RVA: 0x000164E0 File Offset: 0x000146E0
	public void InitUniqueIdentifier(string midStr)
	{
		// The converted bytes must fit into the 64-byte MID array or CopyTo throws.
		byte[] midBytes = GMUtil.StringToByteArray(midStr);
		midBytes.CopyTo(this.MID, 0);
		this.MIDLength = (byte)midBytes.Length;
	}

	// Token: 0x06001C36 RID: 7222 RVA: 0x00016507 File Offset: 0x00014707
	public void ResetMIDLength()
	{
		this.MIDLength = 0;
	}

	// Token: 0x06001C37 RID: 7223 RVA: 0x00016510 File Offset: 0x00014710
	public void SetSZLoginState()
	{
		this.LoginState = this.GetLoginState();
	}

	// Token: 0x06001C38 RID: 7224 RVA: 0x00016520 File Offset: 0x00014720
	public byte[] GetLoginState()
	{
		// The stored string must hold at most 16 underscore-separated numbers from 0 to 255, or
		// indexing or byte.Parse throws. A missing or empty value yields 16 zero bytes.
		string stateText = PlayerPrefs.GetString("loginstate");
		byte[] loginState = new byte[MAX_LOGINSTATE_LENGTH];
		if (!string.IsNullOrEmpty(stateText))
		{
			string[] parts = stateText.Split(new char[]
			{
				'_'
			});
			Debuger.Log("sz_str_state长度 == " + parts.Length.ToString());
			for (int i = 0; i < parts.Length; i++)
			{
				loginState[i] = byte.Parse(parts[i]);
			}
		}
		return loginState;
	}

	// Token: 0x06001C39 RID: 7225 RVA: 0x00016610 File Offset: 0x00014810
	public void SaveLoginState(byte[] sz_LoginState)
	{
		// Writes the bytes as decimal text joined by underscores, so {1,22,3} becomes "1_22_3",
		// the form GetLoginState parses.
		string text = "";
		for (int i = 0; i < sz_LoginState.Length; i++)
		{
			if (i == sz_LoginState.Length - 1)
			{
				text += sz_LoginState[i].ToString();
			}
			else
			{
				text = text + sz_LoginState[i].ToString() + "_";
			}
		}
		PlayerPrefs.SetString("loginstate", text);
	}

	// Token: 0x06001C3A RID: 7226 RVA: 0x00016671 File Offset: 0x00014871
	public void SetCheckCode(byte[] data)
	{
		// Clears all 33 bytes first so a shorter code leaves no stale tail. The data must not
		// exceed 33 bytes.
		Array.Clear(this.CheckCode, 0, MAX_CHECKCODE_SIZE);
		Array.Copy(data, 0, this.CheckCode, 0, data.Length);
	}

	// Token: 0x06001C3B RID: 7227 RVA: 0x00016690 File Offset: 0x00014890
	public int GetLength()
	{
		// The length varies with MIDLength: 73 fixed bytes plus the MID. For example, a 10-byte
		// MID gives 83.
		return 0 + 2 + 2 + 4 + 2 + 2 + 4 + 1 + MAX_LOGINSTATE_LENGTH + 1 + this.MIDLength + 4 + 2 + MAX_CHECKCODE_SIZE;
	}

	// Token: 0x06001C3C RID: 7228 RVA: 0x000166B8 File Offset: 0x000148B8
	public int Encode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || szBuffer.Length < iStartLength)
		{
			return -1;
		}
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.TotalLength)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.Version)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.MsgTime)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.AreaID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.AgentID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.Uin)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		szBuffer[iStartLength] = this.BodyFlag;
		iStartLength++;
		Array.Copy(this.LoginState, 0, szBuffer, iStartLength, MAX_LOGINSTATE_LENGTH);
		iStartLength += MAX_LOGINSTATE_LENGTH;
		szBuffer[iStartLength] = this.MIDLength;
		iStartLength++;
		// The length byte is always written, but MID bytes are only copied for lengths 1 to 64. A
		// larger value leaves the encoded size short of GetLength.
		if (this.MIDLength > 0 && this.MIDLength <= MAX_MID_SIZE)
		{
			Array.Copy(this.MID, 0, szBuffer, iStartLength, this.MIDLength);
			iStartLength += this.MIDLength;
		}
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.CheckNum_1)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.CheckNum_2)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		Array.Copy(this.CheckCode, 0, szBuffer, iStartLength, MAX_CHECKCODE_SIZE);
		iStartLength += MAX_CHECKCODE_SIZE;
		return iStartLength;
	}

	// Token: 0x06001C3D RID: 7229 RVA: 0x00016898 File Offset: 0x00014A98
	public int Decode(byte[] szBuffer, int sLeftLength)
	{
		if (szBuffer == null || sLeftLength < 0 || szBuffer.Length < sLeftLength)
		{
			return -1;
		}
		// These header values are read only to step the offset past them. They are not stored.
		IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, sLeftLength));
		sLeftLength += 2;
		IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, sLeftLength));
		sLeftLength += 2;
		IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, sLeftLength));
		sLeftLength += 4;
		IPAddress.NetworkToHostOrder(BitConverter.ToUInt16(szBuffer, sLeftLength));
		sLeftLength += 2;
		IPAddress.NetworkToHostOrder(BitConverter.ToUInt16(szBuffer, sLeftLength));
		sLeftLength += 2;
		IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, sLeftLength));
		sLeftLength += 4;
		byte bodyFlag = szBuffer[sLeftLength];
		sLeftLength++;
		// Skips the 16-byte login state without reading it.
		sLeftLength += MAX_LOGINSTATE_LENGTH;
		byte midLength = szBuffer[sLeftLength];
		sLeftLength++;
		// A MID longer than 64 bytes could not fit the array, so it fails the whole decode.
		if (midLength >= 0 && midLength <= MAX_MID_SIZE)
		{
			Array.Copy(szBuffer, sLeftLength, this.MID, 0, midLength);
			sLeftLength += midLength;
		}
		else
		{
			return -1;
		}
		this.CheckNum_1 = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, sLeftLength));
		sLeftLength += 4;
		this.CheckNum_2 = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, sLeftLength));
		sLeftLength += 2;
		// Skips the 33-byte check code so the returned offset points at the message body.
		sLeftLength += MAX_CHECKCODE_SIZE;
		return sLeftLength;
	}

	// Token: 0x04001D8B RID: 7563
	public byte[] LoginState = new byte[MAX_LOGINSTATE_LENGTH];

	// Token: 0x04001D8C RID: 7564
	public byte[] MID = new byte[MAX_MID_SIZE];

	// Token: 0x04001D8D RID: 7565
	public byte[] CheckCode = new byte[MAX_CHECKCODE_SIZE];

	// Token: 0x04001D8E RID: 7566
	public const int MAX_LOGINSTATE_LENGTH = 16;

	// Token: 0x04001D8F RID: 7567
	public const int MAX_MID_SIZE = 64;

	// Token: 0x04001D90 RID: 7568
	public const int MAX_CHECKCODE_SIZE = 33;

	// Token: 0x04001D91 RID: 7569
	public short TotalLength;

	// Token: 0x04001D92 RID: 7570
	public short Version;

	// Token: 0x04001D93 RID: 7571
	public int MsgTime;

	// Token: 0x04001D94 RID: 7572
	public ushort AreaID;

	// Token: 0x04001D95 RID: 7573
	public ushort AgentID;

	// Token: 0x04001D96 RID: 7574
	public uint Uin;

	// Token: 0x04001D97 RID: 7575
	public byte BodyFlag;

	// Token: 0x04001D98 RID: 7576
	public byte MIDLength;

	// Token: 0x04001D99 RID: 7577
	public int CheckNum_1;

	// Token: 0x04001D9A RID: 7578
	public ushort CheckNum_2;
}
