/*
 * Parses the body of a login response into public fields; Encode always returns -1. Decode reads
 * thirty-one fields in a fixed order. Integers are converted from big-endian, and text and login
 * state are copied as raw fixed-size byte blocks. GetLength gives the 356 bytes that this sequence
 * occupies. The getters fix the type, ID and destination, and both setters ignore their argument.
 */
using System;
using System.Net;

public class CRspOpenLoginMsgPara : IMsgPara
{
	public static CRspOpenLoginMsgPara CreateNew()
	{
		return new CRspOpenLoginMsgPara();
	}

	public CRspOpenLoginMsgPara()
	{
	}

	~CRspOpenLoginMsgPara()
	{
	}

	public short GetMsgType()
	{
		return Convert.ToInt16(E_MSG_TYPE.Response);
	}

	public int GetMsgID()
	{
		return Convert.ToInt32(E_MSG_ID.MSG_ID_SC_USER_INFO);
	}

	public byte GetDstFE()
	{
		return Convert.ToByte(E_EntityFE.FE_OPENLOGIN_SERVER);
	}

	public void SetMsgID(int mMSG_ID)
	{
	}

	public void SetDstFE(int mEntityFE)
	{
	}

	public int GetLength()
	{
		// Adds the widths in Decode's read order. The 128-byte signature, two 64-byte names and
		// the 16-byte login state make 272, and the integer and flag fields add 84, for 356.
		return 0 + 2 + 4 + 1 + 1 + CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH + CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH + 4 + 8 + 8 + 8 + 4 + CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH + 1 + 2 + 2 + 2 + 1 + 4 + 4 + 1 + 1 + 2 + 2 + 4 + 4 + 4 + 4 + 1 + 1 + CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH + 4;
	}

	public int Encode(byte[] szBuffer, int iStartLength)
	{
		return -1;
	}

	public int Decode(byte[] szBuffer, int iStartLength)
	{
		// Only the start offset is checked. A buffer with fewer than 356 bytes after it makes a
		// BitConverter read or Array.Copy throw instead of returning -1.
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		// m_sResultID stays signed, while the later 16-bit fields are cast to ushort. So a wire FF
		// FF reads as -1 here but as 65535 there.
		this.m_sResultID = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_unUin = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_ucSex = szBuffer[iStartLength];
		iStartLength++;
		this.m_ucImageNo = szBuffer[iStartLength];
		iStartLength++;
		// Text blocks are copied whole, trailing zero bytes included, and no string decoding
		// happens here.
		Array.Copy(szBuffer, iStartLength, this.m_szSignature, 0, CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH;
		Array.Copy(szBuffer, iStartLength, this.m_szNickName, 0, CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH;
		this.m_unExperience = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		// The three money values are 8-byte fields, so the long overload of NetworkToHostOrder
		// keeps all 64 bits.
		this.m_unWalletMoney = IPAddress.NetworkToHostOrder(BitConverter.ToInt64(szBuffer, iStartLength));
		iStartLength += 8;
		this.m_unBankMoney = IPAddress.NetworkToHostOrder(BitConverter.ToInt64(szBuffer, iStartLength));
		iStartLength += 8;
		this.m_unYuanbao = IPAddress.NetworkToHostOrder(BitConverter.ToInt64(szBuffer, iStartLength));
		iStartLength += 8;
		this.m_unJiangquan = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		Array.Copy(szBuffer, iStartLength, this.m_szAccountName, 0, CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH;
		this.m_ucBindFlag = szBuffer[iStartLength];
		iStartLength++;
		this.m_usGameID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_usRoomID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_usDeskIndex = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		// m_usDeskStation is read as a single byte, unlike the 2-byte desk index before it.
		this.m_usDeskStation = szBuffer[iStartLength];
		iStartLength++;
		this.m_unVIPLevel = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_unUserType = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_ucCertificateCellPhone = szBuffer[iStartLength];
		iStartLength++;
		this.m_ucCertificate = szBuffer[iStartLength];
		iStartLength++;
		this.m_usAreaID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_usAgentID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_unTransFlag = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_unTransMin = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_unTransMax = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_unTransTax = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_ucSetBankPasswordFlag = szBuffer[iStartLength];
		iStartLength++;
		this.m_ucRechargeFlag = szBuffer[iStartLength];
		iStartLength++;
		// This 16-byte block is the same size as CCSHead.MAX_LOGINSTATE_LENGTH.
		Array.Copy(szBuffer, iStartLength, this.m_szLoginState, 0, CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH;
		this.m_unReserveLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		// Returns the offset after the reserve field, 356 bytes past the start. No further bytes
		// are read for whatever m_unReserveLength holds.
		return iStartLength;
	}

	public void Print()
	{
	}

	public short m_sResultID;

	public int m_unUin;

	public byte m_ucSex;

	public byte m_ucImageNo;

	public int m_unExperience;

	public long m_unWalletMoney;

	public long m_unBankMoney;

	public long m_unYuanbao;

	public int m_unJiangquan;

	public byte m_ucBindFlag;

	public ushort m_usGameID;

	public ushort m_usRoomID;

	public ushort m_usDeskIndex;

	public byte m_usDeskStation;

	public int m_unVIPLevel;

	public int m_unUserType;

	public byte m_ucCertificateCellPhone;

	public byte m_ucCertificate;

	public ushort m_usAreaID;

	public ushort m_usAgentID;

	public int m_unTransFlag;

	public int m_unTransMin;

	public int m_unTransMax;

	public int m_unTransTax;

	public byte m_ucSetBankPasswordFlag;

	public byte m_ucRechargeFlag;

	public const int MAX_LOGINSTATE_LENGTH = 16;

	public int m_unReserveLength;

	public const int MAX_SIGNATURE_LENGTH = 128;

	public byte[] m_szSignature = new byte[CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH];

	public const int MAX_NICK_NAME_LENGTH = 64;

	public byte[] m_szNickName = new byte[CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH];

	public byte[] m_szAccountName = new byte[CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH];

	public byte[] m_szLoginState = new byte[CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH];
}
