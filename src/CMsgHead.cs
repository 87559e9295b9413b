/*
 * Writes and reads a fixed 18-byte message header of seven integers in big-endian order, and
 * Decode reads back exactly the layout Encode writes. Init zeros every field, and the setters fill
 * the source and destination fields before encoding.
 */
using System;
using System.Net;

public class CMsgHead
{
	public static CMsgHead CreateNew()
	{
		return new CMsgHead();
	}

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

	public int GetLength()
	{
		// 4 + 2 + 4 + 2 + 2 + 2 + 2 = 18, which is what Encode and Decode each advance.
		return 0 + 4 + 2 + 4 + 2 + 2 + 2 + 2;
	}

	public void SetSrcDstID(ushort roomID, ushort deskID)
	{
		// The room ID goes into SrcID and the desk ID into DstID.
		this.SrcID = roomID;
		this.DstID = deskID;
	}

	public void SetSrcFE_ID(ushort srcFE)
	{
		this.SrcFE = srcFE;
	}

	public void SetDstFE_ID(ushort dstFE)
	{
		this.DstFE = dstFE;
	}

	public int Encode(byte[] szBuffer, int iStartLength)
	{
		// Returns -1 for a null buffer or a start outside the buffer. Otherwise the buffer needs
		// 18 bytes from the start, or a write throws.
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder(this.MsgID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		// Unsigned 16-bit fields pass through short to use the 2-byte overload. For example, 65535
		// becomes -1 and is sent as FF FF, and Decode's ushort cast turns it back into 65535.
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

	public int Decode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		this.MsgID = IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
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

	public int MsgID;

	public ushort MsgType;

	public int MsgSeq;

	public ushort SrcFE;

	public ushort DstFE;

	public ushort SrcID;

	public ushort DstID;
}
