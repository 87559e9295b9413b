/*
 * Writes and reads a 24-byte header of six unsigned 32-bit fields in big-endian order, and Decode
 * reads back exactly the layout Encode writes.
 */
using System;
using System.Net;

public class NetMessageHead
{
	public int GetLength()
	{
		// Six 4-byte fields make 24 bytes.
		return 0 + 4 + 4 + 4 + 4 + 4 + 4;
	}

	public int Encode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		// Each uint passes through int to use the 4-byte overload. For example, 4294967295 becomes
		// -1 and is sent as FF FF FF FF, and Decode's uint cast restores it.
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwMessageSize)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwMainID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwAssistantID)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwHandleCode)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwClientIP)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)this.dwCheck)).CopyTo(szBuffer, iStartLength);
		iStartLength += 4;
		return iStartLength;
	}

	public int Decode(byte[] szBuffer, int iStartLength)
	{
		// Decode does no argument check. A null buffer, or fewer than 24 bytes after the start,
		// makes BitConverter throw instead of returning -1.
		this.dwMessageSize = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.dwMainID = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.dwAssistantID = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.dwHandleCode = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.dwClientIP = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		this.dwCheck = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
		iStartLength += 4;
		return iStartLength;
	}

	public uint dwMessageSize;

	public uint dwMainID;

	public uint dwAssistantID;

	public uint dwHandleCode;

	public uint dwClientIP;

	public uint dwCheck;
}
