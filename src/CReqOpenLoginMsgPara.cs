/*
 * Builds the body of a login request and only serializes it; Decode always returns -1. Each text
 * or digest field is a fixed-size byte slot copied as raw bytes, with big-endian integers between
 * them. GetMsgID picks one of two message IDs from the EncryDataDefine.UseNewLoginProtocol switch.
 * SetDstFE and SetMsgID ignore their argument, so the getters alone fix the type, ID and
 * destination.
 */
using System;
using System.Net;

public class CReqOpenLoginMsgPara : IMsgPara
{
	public static CReqOpenLoginMsgPara CreateNew()
	{
		return new CReqOpenLoginMsgPara();
	}

	public CReqOpenLoginMsgPara()
	{
	}

	~CReqOpenLoginMsgPara()
	{
	}

	public short GetMsgType()
	{
		return Convert.ToInt16(E_MSG_TYPE.Request);
	}

	public int GetMsgID()
	{
		// The switch is read on every call, so the ID follows its current value rather than one
		// captured at construction.
		if (EncryDataDefine.UseNewLoginProtocol)
		{
			return Convert.ToInt32(EncryDataDefine.NEW_MSG_ID_SC_USER_INFO);
		}
		return Convert.ToInt32(E_MSG_ID.MSG_ID_SC_USER_INFO);
	}

	public byte GetDstFE()
	{
		return Convert.ToByte(E_EntityFE.FE_OPENLOGIN_SERVER);
	}

	public void SetDstFE(int mEntityFE)
	{
	}

	public void SetMsgID(int mMSG_ID)
	{
	}

	public int GetLength()
	{
		// Totals 562 bytes, equal to what Encode advances: seven 64-byte slots (448), three
		// 32-byte slots (96) and 18 bytes of integers.
		return 0 + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.MAX_MD5_ARRAY + 4 + CReqOpenLoginMsgPara.X_SHORT_NAME + 4 + 4 + 2 + 2 + 2 + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME + CReqOpenLoginMsgPara.X_SHORT_NAME;
	}

	public int Encode(byte[] szBuffer, int iStartLength)
	{
		// Returns -1 for a null buffer or a start outside the buffer. Otherwise the buffer needs
		// 562 bytes from the start, or a copy throws.
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		Debuger.Log("是否走的这里");
		// Each copy uses the array's own length, but the offset always moves by the slot size. If
		// a field is replaced by a shorter array, the rest of its slot keeps whatever the buffer
		// already held.
		Array.Copy(this.m_szLoginName, 0, szBuffer, iStartLength, this.m_szLoginName.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szNickName, 0, szBuffer, iStartLength, this.m_szNickName.Length);
		iStartLength += CReqOpenLoginMsgPara.X_SHORT_NAME;
		Array.Copy(this.m_szLoginPasswd, 0, szBuffer, iStartLength, this.m_szLoginPasswd.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unCheckTime)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		Array.Copy(this.m_unCheckCode, 0, szBuffer, iStartLength, this.m_unCheckCode.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unType)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.m_unTime)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		// The ushort IDs pass through short to use the 2-byte overload, and the bit pattern
		// survives the cast.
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
		// The package code slot is 32 bytes, not 64 like the text slots before it.
		Array.Copy(this.m_szPackCode, 0, szBuffer, iStartLength, this.m_szPackCode.Length);
		iStartLength += CReqOpenLoginMsgPara.MAX_MD5_ARRAY;
		return iStartLength;
	}

	public int Decode(byte[] szBuffer, int iStartLength)
	{
		return -1;
	}

	public const byte MAX_DEVICE_OS_TYPE_TYPE_LEN = 64;

	public const byte MAX_DEVICE_OS_VERSION_LEN = 64;

	public const byte MAX_DEVICE_MODEL_LEN = 64;

	public const byte MAX_COUNTRY_NAME_LEN = 64;

	public const byte MAX_PROVINCE_NAME_LEN = 64;

	public const int X_SHORT_NAME = 64;

	public const int MAX_MD5_ARRAY = 32;

	/// <summary>
	/// These arrays start zeroed, so text copied into the start of a slot is followed by zero bytes
	/// up to the slot size.
	/// </summary>
	public byte[] m_szLoginName = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szNickName = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szLoginPasswd = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];

	public int m_unCheckTime;

	public byte[] m_unCheckCode = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];

	public int m_unType;

	public int m_unTime;

	public ushort m_unAreaID;

	public ushort m_unAgentID;

	public ushort m_usChannelID;

	public byte[] m_szDeviceOSType = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szDeviceOSVersion = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szDeviceModel = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szCountry = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szProvience = new byte[CReqOpenLoginMsgPara.X_SHORT_NAME];

	public byte[] m_szPackCode = new byte[CReqOpenLoginMsgPara.MAX_MD5_ARRAY];
}
