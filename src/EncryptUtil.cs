/*
 * Base64 and DES helpers for strings, byte arrays and files. String DES methods encrypt the UTF-8
 * text and Base64 the ciphertext, and their decrypt twins reverse those steps. The byte methods
 * skip Base64, and the file methods read a whole file into memory and hand it to the byte methods.
 * Each DES call builds a fresh provider with the default CBC mode and PKCS7 padding, taking an
 * 8-byte key and an 8-byte IV. Most methods return their input unchanged on failure;
 * EncryptFileDES logs and rethrows, and DecryptFileDES returns an empty array when the file can't
 * be read.
 */
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System;
using System.Text;


public class EncryptUtil
{


    //DES加密密匙后8字节
    static byte[] DesKeys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

    #region Base64

    /// <summary>
    /// Encodes the UTF-8 bytes, e.g. "hi" becomes "aGk="; the catch returns the input itself.
    /// </summary>
    public static string EncryptStringBase64(string sour)
    {
        byte[] sourBytes = Encoding.UTF8.GetBytes(sour);
        string destStr = "";
        try
        {
            destStr = Convert.ToBase64String(sourBytes);
        }
        catch (Exception e)
        {
            destStr = sour;
        }
        return destStr;
    }

    /// <summary>
    /// Input that is not valid Base64 comes back unchanged, e.g. "abc", whose length is not a
    /// multiple of 4. A caller therefore cannot tell decoded text from a failed decode.
    /// </summary>
    public static string DecryptStringBase64(string sour)
    {
        string destStr = "";
        try
        {
            byte[] sourBytes = Convert.FromBase64String(sour);
            destStr = Encoding.UTF8.GetString(sourBytes);
        }
        catch (Exception e)
        {
            destStr = sour;
        }

        return destStr;
    }

    #endregion



    #region DES 加密


    #region 原版DES加密  加密存储 key被iv保护

    /// <summary>
    /// Both strings need at least 8 characters, and those 8 must encode to exactly 8 UTF-8 bytes;
    /// otherwise the catch returns sour as is.
    /// </summary>
    public static string EncryptStringDESHasIV(string sour, string desKey, string encryptKey = "desencrypt")
    {
        try
        {
            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] key = Encoding.UTF8.GetBytes(desKey.Substring(0, 8));
            byte[] sourBytes = Encoding.UTF8.GetBytes(sour);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            // CreateEncryptor takes the key first and the IV second, so the bytes named keyIV
            // (from encryptKey) are the DES key and those from desKey are the IV. With PKCS7
            // padding a 5-byte text gives 8 cipher bytes (12 Base64 chars), and an 8-byte text
            // gives 16 (24 chars).
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateEncryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            // FlushFinalBlock writes the padded last block; reading the MemoryStream before it
            // would lose that block.
            csEncrypt.FlushFinalBlock();
            return Convert.ToBase64String(msEncrypt.ToArray());
        }
        catch
        {
            return sour;
        }
    }

    /// <summary>
    /// Needs the same two strings in the same roles as the encrypting call. A wrong key that breaks
    /// the padding makes the catch return the Base64 text unchanged.
    /// </summary>
    public static string DecryptStringDESHasIV(string sour, string desKey, string encryptKey = "desencrypt")
    {
        try
        {
            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] key = Encoding.UTF8.GetBytes(desKey.Substring(0, 8));
            byte[] sourBytes = Convert.FromBase64String(sour);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateDecryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            csEncrypt.FlushFinalBlock();
            return Encoding.UTF8.GetString(msEncrypt.ToArray());
        }
        catch
        {
            return sour;
        }
    }

    #endregion


    #region 非原版DES加密 加密存储 key被iv保护
    public static string EncryptStringDES(string sour, string encryptKey = "desencrypt")
    {
        try
        {
            // The loop body is empty and the key doubles in the iterator until it reaches 8
            // characters: "abc" becomes "abcabc", then 12 characters, and Substring takes
            // "abcabcab". An empty key stays empty, so Substring throws and the input is returned.
            if (encryptKey.Length < 8)
            {
                for (int i = 0; i < 8 - encryptKey.Length; i++, encryptKey += encryptKey)
                {
                }
            }

            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            // Here the static byte array serves as the IV, while the first 8 characters of
            // encryptKey are the DES key.
            byte[] key = DesKeys;
            byte[] sourBytes = Encoding.UTF8.GetBytes(sour);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateEncryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            csEncrypt.FlushFinalBlock();
            return Convert.ToBase64String(msEncrypt.ToArray());
        }
        catch (Exception e)
        {
            Debuger.LogError("--- EncryptStringDES Exception: " + e.Message);
            return sour;
        }
    }

    /// <summary>
    /// Pads a short key exactly as EncryptStringDES does, so both sides derive the same 8
    /// characters. Failures are logged and the input is returned.
    /// </summary>
    public static string DecryptStringDES(string sour, string encryptKey = "desencrypt")
    {
        try
        {
            if (encryptKey.Length < 8)
            {
                for (int i = 0; i < 8 - encryptKey.Length; i++, encryptKey += encryptKey)
                {
                }
            }

            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] key = DesKeys;
            byte[] sourBytes = Convert.FromBase64String(sour);

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateDecryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            csEncrypt.FlushFinalBlock();
            return Encoding.UTF8.GetString(msEncrypt.ToArray());
        }
        catch (Exception e)
        {
            Debuger.LogError("--- DecryptStringDES Exception: " + e.Message);
            return sour;
        }
    }
    #endregion


    /// <summary>
    /// Unlike the string variants, the key is not padded here. encryptKey needs at least 8
    /// characters, or Substring throws and the input array is returned as is; the result is raw
    /// ciphertext without Base64.
    /// </summary>
    public static byte[] EncryptBytesDES(byte[] sourBytes, string encryptKey = "desencrypt")
    {
        try
        {
            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] key = DesKeys;

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateEncryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
        }
        catch
        {
            return sourBytes;
        }
    }


    /// <summary>
    /// Any exception, such as a padding failure, returns the input bytes, which DecryptFileDES then
    /// passes on unchanged.
    /// </summary>
    public static byte[] DecryptBytesDES(byte[] sourBytes, string encryptKey = "desencrypt")
    {
        try
        {
            byte[] keyIV = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] key = DesKeys;

            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream msEncrypt = new MemoryStream();
            CryptoStream csEncrypt = new CryptoStream(msEncrypt, des.CreateDecryptor(keyIV, key), CryptoStreamMode.Write);
            csEncrypt.Write(sourBytes, 0, sourBytes.Length);
            csEncrypt.FlushFinalBlock();
            return msEncrypt.ToArray();
        }
        catch
        {
            return sourBytes;
        }
    }

    #region 未经修改
    /// <summary>
    /// Reads the whole source into memory, encrypts it with EncryptBytesDES and creates or
    /// truncates the destination; both streams are closed in finally either way.
    /// </summary>
    public static void EncryptFileDES(string sourPath, string destPath, string encryptKey = "desencrypt")
    {
        FileStream sourStream = null;
        FileStream destStream = null;
        try
        {
            sourStream = new FileStream(sourPath, FileMode.Open, FileAccess.Read);
            byte[] sourBytes = new byte[sourStream.Length];
            sourStream.Read(sourBytes, 0, sourBytes.Length);
            byte[] destBytes = EncryptBytesDES(sourBytes, encryptKey);
            destStream = new FileStream(destPath, FileMode.Create, FileAccess.Write);
            destStream.Write(destBytes, 0, destBytes.Length);
            destStream.Flush();
        }
        catch (Exception e)
        {
            Debuger.LogError("加密文件出现异常 " + e.Message);
            // Unlike the rest of this class, errors here are logged and then rethrown to the
            // caller.
            throw;
        }
        finally
        {
            if (sourStream != null)
            {
                sourStream.Close();
                sourStream = null;
            }
            if (destStream != null)
            {
                destStream.Close();
                destStream = null;
            }
        }
    }

    /// <summary>
    /// Returns the decrypted bytes, or an empty array when the file can't be opened or read. When
    /// decryption itself fails inside DecryptBytesDES, it returns the still-encrypted bytes.
    /// </summary>
    public static byte[] DecryptFileDES(string sourPath, string encryptKey = "desencrypt")
    {
        byte[] destBytes = new byte[0];
        FileStream sourStream = null;
        FileStream destStream = null;
        try
        {
            sourStream = new FileStream(sourPath, FileMode.Open, FileAccess.Read);
            byte[] sourBytes = new byte[sourStream.Length];
            sourStream.Read(sourBytes, 0, sourBytes.Length);

            destBytes = DecryptBytesDES(sourBytes, encryptKey);
        }
        catch (Exception e)
        {
            Debuger.LogError("加密文件出现异常 " + e.Message);
        }
        finally
        {
            if (sourStream != null)
            {
                sourStream.Close();
                sourStream = null;
            }
            if (destStream != null)
            {
                destStream.Close();
                destStream = null;
            }
        }
        return destBytes;
    }
    #endregion

    #endregion

}
