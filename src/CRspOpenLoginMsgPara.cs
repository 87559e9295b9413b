using System;
using System.Net;

// Token: 0x0200057E RID: 1406
public class CRspOpenLoginMsgPara : IMsgPara
{
	// Token: 0x06001B96 RID: 7062 RVA: 0x00015958 File Offset: 0x00013B58
	public static CRspOpenLoginMsgPara CreateNew()
	{
		// Factory that returns an instance with its fixed-size arrays already allocated.
		return new CRspOpenLoginMsgPara();
	}

	// Token: 0x06001B97 RID: 7063 RVA: 0x00003884 File Offset: 0x00001A84
	public CRspOpenLoginMsgPara()
	{
	}

	// Token: 0x06001B98 RID: 7064 RVA: 0x00003884 File Offset: 0x00001A84
	~CRspOpenLoginMsgPara()
	{
	}

	// Token: 0x06001B99 RID: 7065 RVA: 0x0001595F File Offset: 0x00013B5F
	public short GetMsgType()
	{
		return Convert.ToInt16(E_MSG_TYPE.Response);
	}

	// Token: 0x06001B9A RID: 7066 RVA: 0x00015968 File Offset: 0x00013B68
	public int GetMsgID()
	{
		return Convert.ToInt32(E_MSG_ID.MSG_ID_SC_USER_INFO);
	}

	// Token: 0x06001B9B RID: 7067 RVA: 0x00015974 File Offset: 0x00013B74
	public byte GetDstFE()
	{
		return Convert.ToByte(E_EntityFE.FE_OPENLOGIN_SERVER);
	}

	// Token: 0x06001B9C RID: 7068 RVA: 0x00003067 File Offset: 0x00001267
	public void SetMsgID(int mMSG_ID)
	{
	}

	// Token: 0x06001B9D RID: 7069 RVA: 0x00003067 File Offset: 0x00001267
	public void SetDstFE(int mEntityFE)
	{
	}

	// Token: 0x06001B9E RID: 7070 RVA: 0x00015980 File Offset: 0x00013B80
	public int GetLength()
	{
		// Fixed layout of 356 bytes, which matches the total that Decode advances:
		// 2+4+1+1+128+64+4+8+8+8+4+64+1+2+2+2+1+4+4+1+1+2+2+4+4+4+4+1+1+16+4.
		return 0 + 2 + 4 + 1 + 1 + CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH + CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH + 4 + 8 + 8 + 8 + 4 + CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH + 1 + 2 + 2 + 2 + 1 + 4 + 4 + 1 + 1 + 2 + 2 + 4 + 4 + 4 + 4 + 1 + 1 + CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH + 4;
	}

	// Token: 0x06001B9F RID: 7071 RVA: 0x00009E9F File Offset: 0x0000809F
	public int Encode(byte[] szBuffer, int iStartLength)
	{
		// The client only receives this message, so encoding always reports failure.
		return -1;
	}

	// Token: 0x06001BA0 RID: 7072 RVA: 0x00015A04 File Offset: 0x00013C04
	public int Decode(byte[] szBuffer, int iStartLength)
	{
		// Only the start offset is checked. A buffer shorter than start+356 makes the BitConverter
		// reads or Array.Copy throw.
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		// Fields must be read in exactly this order and width. Shifting one field misaligns every
		// field after it.
		this.m_sResultID = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_unUin = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.m_ucSex = szBuffer[iStartLength];
		iStartLength++;
		this.m_ucImageNo = szBuffer[iStartLength];
		iStartLength++;
		// String fields are copied as raw fixed-width bytes. Any terminator or text decoding is
		// left to the caller.
		Array.Copy(szBuffer, iStartLength, this.m_szSignature, 0, CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH;
		Array.Copy(szBuffer, iStartLength, this.m_szNickName, 0, CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH;
		this.m_unExperience = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		// The three money fields are signed 64-bit big-endian values, each 8 bytes wide.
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
		// Cast back to ushort so wire values above 32767 come out positive instead of negative.
		this.m_usGameID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_usRoomID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.m_usDeskIndex = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		// The desk station is a single byte on the wire, even though its name matches the 16-bit
		// fields.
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
		// The 16-byte login state is copied verbatim. CCSHead.SaveLoginState can persist it.
		Array.Copy(szBuffer, iStartLength, this.m_szLoginState, 0, CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH);
		iStartLength += CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH;
		this.m_unReserveLength = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		return iStartLength;
	}

	// Token: 0x06001BA1 RID: 7073 RVA: 0x00015CF5 File Offset: 0x00013EF5
	public void Print()
	{
	}

	// Token: 0x04001D51 RID: 7505
	public short m_sResultID;

	// Token: 0x04001D52 RID: 7506
	public int m_unUin;

	// Token: 0x04001D53 RID: 7507
	public byte m_ucSex;

	// Token: 0x04001D54 RID: 7508
	public byte m_ucImageNo;

	// Token: 0x04001D55 RID: 7509
	public int m_unExperience;

	// Token: 0x04001D56 RID: 7510
	public long m_unWalletMoney;

	// Token: 0x04001D57 RID: 7511
	public long m_unBankMoney;

	// Token: 0x04001D58 RID: 7512
	public long m_unYuanbao;

	// Token: 0x04001D59 RID: 7513
	public int m_unJiangquan;

	// Token: 0x04001D5A RID: 7514
	public byte m_ucBindFlag;

	// Token: 0x04001D5B RID: 7515
	public ushort m_usGameID;

	// Token: 0x04001D5C RID: 7516
	public ushort m_usRoomID;

	// Token: 0x04001D5D RID: 7517
	public ushort m_usDeskIndex;

	// Token: 0x04001D5E RID: 7518
	public byte m_usDeskStation;

	// Token: 0x04001D5F RID: 7519
	public int m_unVIPLevel;

	// Token: 0x04001D60 RID: 7520
	public int m_unUserType;

	// Token: 0x04001D61 RID: 7521
	public byte m_ucCertificateCellPhone;

	// Token: 0x04001D62 RID: 7522
	public byte m_ucCertificate;

	// Token: 0x04001D63 RID: 7523
	public ushort m_usAreaID;

	// Token: 0x04001D64 RID: 7524
	public ushort m_usAgentID;

	// Token: 0x04001D65 RID: 7525
	public int m_unTransFlag;

	// Token: 0x04001D66 RID: 7526
	public int m_unTransMin;

	// Token: 0x04001D67 RID: 7527
	public int m_unTransMax;

	// Token: 0x04001D68 RID: 7528
	public int m_unTransTax;

	// Token: 0x04001D69 RID: 7529
	public byte m_ucSetBankPasswordFlag;

	// Token: 0x04001D6A RID: 7530
	public byte m_ucRechargeFlag;

	// Token: 0x04001D6B RID: 7531
	public const int MAX_LOGINSTATE_LENGTH = 16;

	// Token: 0x04001D6C RID: 7532
	public int m_unReserveLength;

	// Token: 0x04001D6D RID: 7533
	public const int MAX_SIGNATURE_LENGTH = 128;

	// Token: 0x04001D6E RID: 7534
	public byte[] m_szSignature = new byte[CRspOpenLoginMsgPara.MAX_SIGNATURE_LENGTH];

	// Token: 0x04001D6F RID: 7535
	public const int MAX_NICK_NAME_LENGTH = 64;

	// Token: 0x04001D70 RID: 7536
	public byte[] m_szNickName = new byte[CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH];

	// Token: 0x04001D71 RID: 7537
	public byte[] m_szAccountName = new byte[CRspOpenLoginMsgPara.MAX_NICK_NAME_LENGTH];

	// Token: 0x04001D72 RID: 7538
	public byte[] m_szLoginState = new byte[CRspOpenLoginMsgPara.MAX_LOGINSTATE_LENGTH];
}
