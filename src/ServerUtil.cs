/*
 * Builds a check code from two numbers. Their combined value in uppercase hex is followed by salt
 * and ServerCode. That string is MD5-hashed to uppercase hex and returned as UTF-8 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class ServerUtil
{
    private static string salt = "YOUR_SALT";
    public static string ServerCode;
    private static string m_szServiceCodeStr = "YOUR_SERVICE_CODE";

    public static string DecimalToHexdecimal(long num)
    {
        return Convert.ToString(num, 16).ToUpper().Replace("-", "");
    }
    /// <summary>
    /// Widened to long so the product cannot overflow. For example, 2 and 3 give 6 + 9 + 2 + 3 =
    /// 20, which DecimalToHexdecimal turns into 14.
    /// </summary>
    private static long GetChkNum(int chkNum1, ushort chkNum2)
    {
        long num1 = chkNum1;
        long num2 = chkNum2;
        return num1 * num2 + num2 * num2 + num1 + num2;
    }
    public static byte[] GetServiceCode(int chkNum1, ushort chkNum2)
    {
        return Encoding.UTF8.GetBytes(Md5Str(GetChkCode(chkNum1, chkNum2)));
    }
    public static string GetChkCode(int chkNum1, ushort chkNum2)
    {
        // ServerCode must be assigned first; a null value concatenates as an empty string.
        return (DecimalToHexdecimal(GetChkNum(chkNum1, chkNum2)) + salt + ServerCode).Trim();
    }
    public static string Md5Str(string str)
    {
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        var bytes = Encoding.UTF8.GetBytes(str);
        byte[] hash = md5.ComputeHash(bytes);
        md5.Clear();
        return BitConverter.ToString(hash).Replace("-", "").ToUpper();
    }
}
