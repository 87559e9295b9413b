using System;
using System.Net;

// Token: 0x0200057F RID: 1407
public class NetMessageHead
{
	// Token: 0x06001BA3 RID: 7075 RVA: 0x00009E85 File Offset: 0x00008085
	public int GetLength()
	{
		// Fixed 24-byte header made of six big-endian 32-bit words.
		return 0 + 4 + 4 + 4 + 4 + 4 + 4;
	}

	// Token: 0x06001BA4 RID: 7076 RVA: 0x00015D38 File Offset: 0x00013F38
	public int Encode(byte[] szBuffer, int iStartLength)
	{
		if (szBuffer == null || iStartLength < 0 || iStartLength > szBuffer.Length)
		{
			return -1;
		}
		// Each unsigned word is reinterpreted as int for byte swapping. Values above int.MaxValue
		// keep their bits.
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

	// Token: 0x06001BA5 RID: 7077 RVA: 0x00015E0C File Offset: 0x0001400C
	public int Decode(byte[] szBuffer, int iStartLength)
	{
		// Unlike Encode, this does no null or range check, so a short buffer makes it throw.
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

	// Token: 0x04001D74 RID: 7540
	public uint dwMessageSize;

	// Token: 0x04001D75 RID: 7541
	public uint dwMainID;

	// Token: 0x04001D76 RID: 7542
	public uint dwAssistantID;

	// Token: 0x04001D77 RID: 7543
	public uint dwHandleCode;

	// Token: 0x04001D78 RID: 7544
	public uint dwClientIP;

	// Token: 0x04001D79 RID: 7545
	public uint dwCheck;
}
