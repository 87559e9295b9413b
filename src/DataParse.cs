/*
 * Packs values into byte buffers and reads them back: strings as zero-padded fixed-length UTF-8
 * fields, numbers in big-endian (network) byte order. Each writer copies into the caller's buffer
 * at iStartLength and returns that same array, so writes can be chained. Each reader decodes, from
 * the same offset, what its matching writer put there. The caller steps offsets by the widths in
 * DataType.
 */
using System;
using System.Net;
using System.Text;

public class DataParse
{
    /// <summary>
    /// Field widths in bytes for stepping offsets; signed and unsigned types of one width share a
    /// value.
    /// </summary>
    public class DataType
    {
        public static int Byte = 1;
        public static int Int16 = 2;
        public static int UInt16 = 2;
        public static int Int32 = 4;
        public static int UInt32 = 4;
        public static int Int64 = 8;
    }

    public static byte[] CreateBytes()
    {
        return new byte[2048];
    }

    /// <summary>
    /// Copies the first length bytes, e.g. the filled part of a CreateBytes buffer.
    /// </summary>
    public static byte[] GetBytes(byte[] szBuffer, int length)
    {
        byte[] tmp = new byte[length];
        Array.Copy(szBuffer, tmp, tmp.Length);
        return tmp;
    }


    /// <summary>
    /// Writes exactly length bytes: the UTF-8 form of strValue cut to length, with the rest left
    /// zero, e.g. "ab" with length 4 gives 61 62 00 00. The limit counts bytes, not characters.
    /// </summary>
    public static byte[] StringToBytes(byte[] szBuffer, int iStartLength, string strValue, int length)
    {
        byte[] tmpBytes = new byte[length];

        byte[] strValueToBytes = Encoding.UTF8.GetBytes(strValue);

        for (int iIndex = 0; iIndex < length; iIndex++)
        {
            if (iIndex >= strValueToBytes.Length)
            {
                break;
            }
            tmpBytes[iIndex] = strValueToBytes[iIndex];
        }
        tmpBytes.CopyTo(szBuffer, iStartLength);

        return szBuffer;
    }



    public static byte[] HostToNetworkOrderToByte(byte[] szBuffer, int iStartLength, byte args)
    {
        byte[] temp = new byte[1] { args };
        temp.CopyTo(szBuffer, iStartLength);
        return szBuffer;
    }

    public static byte[] HostToNetworkOrderToInt16(byte[] szBuffer, int iStartLength, Int16 args)
    {
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(args)).CopyTo(szBuffer, iStartLength);
        return szBuffer;
    }

    public static byte[] HostToNetworkOrderToUInt16(byte[] szBuffer, int iStartLength, UInt16 args)
    {
        // Widening to int lets the unsigned value be swapped; 0x1234 becomes bytes 00 00 12 34,
        // and the last two are the field.
        byte[] temp = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)args));
        new byte[] { temp[2], temp[3] }.CopyTo(szBuffer, iStartLength);
        return szBuffer;
    }

    public static byte[] HostToNetworkOrderToInt32(byte[] szBuffer, int iStartLength, int args)
    {
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(args)).CopyTo(szBuffer, iStartLength);
        return szBuffer;
    }

    public static byte[] HostToNetworkOrderToUInt32(byte[] szBuffer, int iStartLength, uint args)
    {
        // The same method at 64 bits: bytes 4 to 7 hold the 32-bit field.
        byte[] temp = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((long)args));
        new byte[] { temp[4], temp[5], temp[6], temp[7] }.CopyTo(szBuffer, iStartLength);

        return szBuffer;
    }

    public static byte[] HostToNetworkOrderToInt64(byte[] szBuffer, int iStartLength, Int64 args)
    {
        BitConverter.GetBytes(IPAddress.HostToNetworkOrder(args)).CopyTo(szBuffer, iStartLength);
        return szBuffer;
    }

    public static string BytesToString(byte[] szBuffer, int iStartLength, int Length)
    {
        byte[] tmpBytes = new byte[Length];

        Array.Copy(szBuffer, iStartLength, tmpBytes, 0, Length);

        // Trim leaves the zero padding in place because NUL is not whitespace; the cut at the
        // first NUL below removes it.
        string tmpStr = Encoding.UTF8.GetString(tmpBytes).Trim();

        if (tmpStr.Contains("\0"))
        {
            tmpStr = tmpStr.Substring(0, tmpStr.IndexOf('\0'));   // 去掉字符串结尾处理。
        }
        return tmpStr;
    }


    public static byte NetworkToHostOrderToByte(byte[] szBuffer, int iStartLength)
    {
        return szBuffer[iStartLength];
    }

    public static Int16 NetworkToHostOrderToInt16(byte[] szBuffer, int iStartLength)
    {
        return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(szBuffer, iStartLength));
    }

    public static UInt16 NetworkToHostOrderToUInt16(byte[] szBuffer, int iStartLength)
    {
        // The two bytes go into the low end of a zeroed big-endian int, so 12 34 reads as 00 00 12
        // 34, which is 4660.
        byte[] changTemp = new byte[4];
        Array.Copy(szBuffer, iStartLength, changTemp, 2, 2);
        return (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(changTemp, 0));
    }

    public static Int32 NetworkToHostOrderToInt32(byte[] szBuffer, int iStartLength)
    {
        return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(szBuffer, iStartLength));
    }

    public static uint NetworkToHostOrderToUInt32(byte[] szBuffer, int iStartLength)
    {
        // Four leading zero bytes keep the long positive, so FF FF FF FF reads as 4294967295, not
        // -1.
        byte[] changTemp = new byte[8];
        Array.Copy(szBuffer, iStartLength, changTemp, 4, 4);
        return (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(changTemp, 0));
    }

    public static Int64 NetworkToHostOrderToInt64(byte[] szBuffer, int iStartLength)
    {
        return IPAddress.NetworkToHostOrder(BitConverter.ToInt64(szBuffer, iStartLength));
    }
}
