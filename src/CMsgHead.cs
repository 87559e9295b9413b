using System;
using System.Net;

// Token: 0x02000588 RID: 1416
public class CMsgHead
{
	// Token: 0x06001C3F RID: 7231 RVA: 0x000167E1 File Offset: 0x000149E1
	public static CMsgHead CreateNew()
	{
		// Factory; Init zeroes every field before use.
		return new CMsgHead();
	}

	// Token: 0x06001C40 RID: 7232 RVA: 0x000167E8 File Offset: 0x000149E8
	public void Init()
	{
		this.MsgID = 0;
		this.MsgType = 0;
		this.MsgSeq = 0;
		this.SrcFE = 0;
		this.DstFE = 0;
		this.SrcID = 0;
		this.DstID = 0;
	}

	// Token: 0x06001C41 RID: 7233 RVA: 0x00009E8B File Offset: 0x0000808B
	public int GetLength()
	{
		// Fixed 18-byte header: two 32-bit fields and five 16-bit fields.
		return 0 + 4 + 2 + 4 + 2 + 2 + 2 + 2;
	}

	// Token: 0x06001C42 RID: 7234 RVA: 0x0001681B File Offset: 0x00014A1B
	public void SetSrcDstID(ushort roomID, ushort deskID)
	{
		// Room and desk IDs are carried in the SrcID and DstID slots.
		this.SrcID = roomID;
		this.DstID = deskID;
	}

	// Token: 0x06001C43 RID: 7235 RVA: 0x0001682B File Offset: 0x00014A2B
	public void SetSrcFE_ID(ushort srcFE)
	{
		this.SrcFE = srcFE;
	}

	// Token: 0x06001C44 RID: 7236 RVA: 0x00016835 File Offset: 0x00014A35
	public void SetDstFE_ID(ushort dstFE)
	{
		this.DstFE = dstFE;
	}

	// Token: 0x06001C45 RID: 7237 RVA: 0x00016840 File Offset: 0x00014A40
	public int Encode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		// Field widths differ: MsgID and MsgSeq are 4 bytes, the rest are 2, all big-endian.
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.MsgID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.MsgType)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.MsgSeq)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.SrcFE)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.DstFE)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.SrcID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)this.DstID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 2;
		return iStartLength;
	}

	// Token: 0x06001C46 RID: 7238 RVA: 0x00016918 File Offset: 0x00014B18
	public int Decode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		this.MsgID = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		// 16-bit values are cast back to ushort so values above 32767 stay positive.
		this.MsgType = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.MsgSeq = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.SrcFE = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.DstFE = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.SrcID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		this.DstID = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
		iStartLength += 2;
		return iStartLength;
	}

	// Token: 0x04001D9D RID: 7581
	public int MsgID;

	// Token: 0x04001D9E RID: 7582
	public ushort MsgType;

	// Token: 0x04001D9F RID: 7583
	public int MsgSeq;

	// Token: 0x04001DA0 RID: 7584
	public ushort SrcFE;

	// Token: 0x04001DA1 RID: 7585
	public ushort DstFE;

	// Token: 0x04001DA2 RID: 7586
	public ushort SrcID;

	// Token: 0x04001DA3 RID: 7587
	public ushort DstID;
}
