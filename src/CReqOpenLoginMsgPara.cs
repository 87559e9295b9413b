using System;
using System.Net;

// Token: 0x0200057D RID: 1405
public class CReqOpenLoginMsgPara : IMsgPara
{
	// Token: 0x06001B8A RID: 7050 RVA: 0x000157B8 File Offset: 0x000139B8
	public static CReqOpenLoginMsgPara CreateNew()
	{
		// Factory that returns a fresh instance with every fixed-size field zero-filled.
		return new CReqOpenLoginMsgPara();
	}

	// Token: 0x06001B8B RID: 7051 RVA: 0x00003884 File Offset: 0x00001A84
	public CReqOpenLoginMsgPara()
	{
	}

	// Token: 0x06001B8C RID: 7052 RVA: 0x00003884 File Offset: 0x00001A84
	~CReqOpenLoginMsgPara()
	{
	}

	// Token: 0x06001B8D RID: 7053 RVA: 0x00009E80 File Offset: 0x00008080
	public short GetMsgType()
	{
		// This message travels as a request; CRspOpenLoginMsgPara is its response counterpart.
		return Convert.ToInt16(E_MSG_TYPE.Request);
	}

	// Token: 0x06001B8E RID: 7054 RVA: 0x000157BF File Offset: 0x000139BF
	public int GetMsgID()
	{
		// The message ID depends on the protocol switch, so the request and the server must agree
		// on which ID set is in use.
		if (EncryDataDefine.UseNewLoginProtocol)
		{
			return Convert.ToInt32(EncryDataDefine.NEW_MSG_ID_SC_USER_INFO);
		}
		return Convert.ToInt32(E_MSG_ID.MSG_ID_SC_USER_INFO);
	}

	// Token: 0x06001B8F RID: 7055 RVA: 0x000157DE File Offset: 0x000139DE
	public byte GetDstFE()
	{
		return Convert.ToByte(E_EntityFE.FE_OPENLOGIN_SERVER);
	}

	// Token: 0x06001B90 RID: 7056 RVA: 0x00003067 File Offset: 0x00001267
	public void SetDstFE(int mEntityFE)
	{
	}

	// Token: 0x06001B91 RID: 7057 RVA: 0x00003067 File Offset: 0x00001267
	public void SetMsgID(int mMSG_ID)
	{
	}

	// Token: 0x06001B92 RID: 7058 RVA: 0x000157F0 File Offset: 0x000139F0
	public int GetLength()
	{
		// Fixed layout size in bytes. It must stay in step with the field order written by Encode.
		return 0 + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.MAX_MD5_ARRAY + 4 + CReqOpenLoginMsgPara.X_SHORT_NAME + 4 + 4 + 2 + 2 + 2 + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME;
	}

	// Token: 0x06001B93 RID: 7059 RVA: 0x00015874 File Offset: 0x00013A74
	public int Encode(byte[] szBuffer, int iStartLength)
	{
		// The start offset may equal the buffer length, so callers must size the buffer from
		// GetLength beforehand.
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		Debuger.Log("是否走的这里");
		// Name fields are fixed 64-byte slots. Bytes after the copied array length keep whatever
		// the buffer already held.
		Array.Copy(this.m_szLoginName, 0, szBuffer, iStartLength, this.m_szLoginName.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szNickName, 0, szBuffer, iStartLength, this.m_szNickName.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szLoginPasswd, 0, szBuffer, iStartLength, this.m_szLoginPasswd.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		// Integers go out big-endian through HostToNetworkOrder, whatever the device's byte order.
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unCheckTime)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		Array.Copy(this.m_unCheckCode, 0, szBuffer, iStartLength, this.m_unCheckCode.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unType)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unTime)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		// Unsigned 16-bit IDs are cast to short so the short overload of HostToNetworkOrder
		// applies. The bit pattern is kept, so 65535 goes out as FF FF.
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.m_unAreaID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.m_unAgentID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.m_usChannelID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		Array.Copy(this.m_szDeviceOSType, 0, szBuffer, iStartLength, this.m_szDeviceOSType.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szDeviceOSVersion, 0, szBuffer, iStartLength, this.m_szDeviceOSVersion.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szDeviceModel, 0, szBuffer, iStartLength, this.m_szDeviceModel.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szCountry, 0, szBuffer, iStartLength, this.m_szCountry.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szProvience, 0, szBuffer, iStartLength, this.m_szProvience.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szPackCode, 0, szBuffer, iStartLength, this.m_szPackCode.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		// Returns the offset just past the last slot, so the caller can append further data there.
		return iStartLength;
	}

	// Token: 0x06001B94 RID: 7060 RVA: 0x00009E9F File Offset: 0x0000809F
	public int Decode(byte[] szBuffer, int iStartLength)
	{
		// The client only sends this message, so decoding always reports failure.
		return -1;
	}

	// Token: 0x04001D39 RID: 7481
	public const byte MAX_DEVICE_OS_TYPE_TYPE_LEN = 64;

	// Token: 0x04001D3A RID: 7482
	public const byte MAX_DEVICE_OS_VERSION_LEN = 64;

	// Token: 0x04001D3B RID: 7483
	public const byte MAX_DEVICE_MODEL_LEN = 64;

	// Token: 0x04001D3C RID: 7484
	public const byte MAX_COUNTRY_NAME_LEN = 64;

	// Token: 0x04001D3D RID: 7485
	public const byte MAX_PROVINCE_NAME_LEN = 64;

	// Token: 0x04001D3E RID: 7486
	public const int X_SHORT_NAME = 64;

	// Token: 0x04001D3F RID: 7487
	public const int MAX_MD5_ARRAY = 32;

	// Token: 0x04001D40 RID: 7488
	public byte[] m_szLoginName = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D41 RID: 7489
	public byte[] m_szNickName = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D42 RID: 7490
	public byte[] m_szLoginPasswd = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];

	// Token: 0x04001D43 RID: 7491
	public int m_unCheckTime;

	// Token: 0x04001D44 RID: 7492
	public byte[] m_unCheckCode = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];

	// Token: 0x04001D45 RID: 7493
	public int m_unType;

	// Token: 0x04001D46 RID: 7494
	public int m_unTime;

	// Token: 0x04001D47 RID: 7495
	public ushort m_unAreaID;

	// Token: 0x04001D48 RID: 7496
	public ushort m_unAgentID;

	// Token: 0x04001D49 RID: 7497
	public ushort m_usChannelID;

	// Token: 0x04001D4A RID: 7498
	public byte[] m_szDeviceOSType = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D4B RID: 7499
	public byte[] m_szDeviceOSVersion = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D4C RID: 7500
	public byte[] m_szDeviceModel = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D4D RID: 7501
	public byte[] m_szCountry = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D4E RID: 7502
	public byte[] m_szProvience = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	// Token: 0x04001D4F RID: 7503
	public byte[] m_szPackCode = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];
}
