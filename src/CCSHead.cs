/*
 * Builds and parses a binary header whose multi-byte integers go on the wire big-endian. Init sets
 * MsgTime to a fixed value, clears MIDLength and takes the area and agent IDs from the config
 * manager. InitUniqueIdentifier fills MID, and SetSZLoginState loads LoginState from the text that
 * SaveLoginState keeps in PlayerPrefs. Encode writes the fields in a fixed order, and GetLength
 * reports a size that grows with MIDLength. Decode walks the same layout but stores only MID,
 * CheckNum_1 and CheckNum_2.
 */
using System;
using System.Net;
using UnityEngine;

public class CCSHead
{
	public static CCSHead CreateNew()
	{
		return new CCSHead();
	}

	public void Init()
	{
		this.MsgTime = -21320721;
		this.MIDLength = 0;
		this.AreaID = (ushort)LuaHelperUtil.GetConfigInfoManager().AreaID;
		this.AgentID = (ushort)LuaHelperUtil.GetConfigInfoManager().AgentID_General;
	}

	public void SetCloseFlag()
	{
		this.MsgTime = 1122334455;
	}

	public void InitUniqueIdentifier(string midStr)
	{
		byte[] midBytes = GMUtil.StringToByteArray(midStr);
		// MID keeps its old bytes past the new length, and only the first MIDLength of them are
		// sent. More than MAX_MID_SIZE (64) bytes makes CopyTo throw before MIDLength changes.
		midBytes.CopyTo(this.MID, 0);
		this.MIDLength = (byte)midBytes.Length;
	}

	public void ResetMIDLength()
	{
		this.MIDLength = 0;
	}

	public void SetSZLoginState()
	{
		this.LoginState = this.GetLoginState();
	}

	public byte[] GetLoginState()
	{
		// The stored text is decimal bytes joined by underscores. For example, "1_20_3" fills
		// slots 0 to 2 with 1, 20 and 3 and leaves the other 13 zero. With nothing stored, the
		// result is 16 zero bytes.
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
				// A part that is not a number from 0 to 255 makes byte.Parse throw.
				loginState[i] = byte.Parse(parts[i]);
			}
		}
		return loginState;
	}

	public void SaveLoginState(byte[] sz_LoginState)
	{
		// Puts an underscore between the bytes but not after the last, so {1, 20, 3} becomes
		// "1_20_3". An empty array stores an empty string, which GetLoginState reads back as all
		// zeros.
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

	public void SetCheckCode(byte[] data)
	{
		// Clearing first leaves the tail zero when data is shorter than the slot. Data longer than
		// MAX_CHECKCODE_SIZE (33) makes Array.Copy throw.
		Array.Clear(this.CheckCode, 0, MAX_CHECKCODE_SIZE);
		Array.Copy(data, 0, this.CheckCode, 0, data.Length);
	}

	public int GetLength()
	{
		// Sums the field widths in Encode's order: 73 fixed bytes plus MIDLength. That gives 73
		// with no MID and 83 with a 10-byte MID.
		return 0 + 2 + 2 + 4 + 2 + 2 + 4 + 1 + MAX_LOGINSTATE_LENGTH + 1 + this.MIDLength + 4 + 2 + MAX_CHECKCODE_SIZE;
	}

	public int Encode(byte[] szBuffer, int iStartLength)
	{
		// Returns -1 for a null buffer or an out-of-range start, and otherwise the offset just
		// past the last byte written. The buffer needs GetLength() bytes from the start, or a
		// write throws.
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
		// The ushort IDs are cast to short to pick the 2-byte overload. The bit pattern survives,
		// so 65535 goes out as FF FF.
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
		// When MIDLength is zero or above MAX_MID_SIZE, no MID bytes are written and the offset
		// moves only past the length byte.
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

	public int Decode(byte[] szBuffer, int sLeftLength)
	{
		if (szBuffer == null || sLeftLength < 0 || szBuffer.Length < sLeftLength)
		{
			return -1;
		}
		// The first six fields are read only to advance the offset. TotalLength through Uin on
		// this object keep whatever they held, and LoginState and CheckCode are skipped the same
		// way below.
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
		sLeftLength += MAX_LOGINSTATE_LENGTH;
		byte midLength = szBuffer[sLeftLength];
		sLeftLength++;
		// A length byte above MAX_MID_SIZE (64) makes Decode return -1; the length itself is not
		// stored in MIDLength.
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
		sLeftLength += MAX_CHECKCODE_SIZE;
		return sLeftLength;
	}

	public byte[] LoginState = new byte[MAX_LOGINSTATE_LENGTH];

	public byte[] MID = new byte[MAX_MID_SIZE];

	public byte[] CheckCode = new byte[MAX_CHECKCODE_SIZE];

	public const int MAX_LOGINSTATE_LENGTH = 16;

	public const int MAX_MID_SIZE = 64;

	public const int MAX_CHECKCODE_SIZE = 33;

	public short TotalLength;

	public short Version;

	public int MsgTime;

	public ushort AreaID;

	public ushort AgentID;

	public uint Uin;

	public byte BodyFlag;

	public byte MIDLength;

	public int CheckNum_1;

	public ushort CheckNum_2;
}
