/*
 * Static helpers for login hashing, network setup, byte packing and a few Unity conversions. The
 * hashing methods turn strings into MD5 or HMAC-SHA256 digests, and several fold a time value in
 * through integer division so nearby times give the same code. ServerAddressParse fills a
 * ServerAddressInfo either from a literal address or through ParseHostAddresses, which queries DNS
 * with a bounded retry. PackBytes XORs data with EncryDataDefine.EncryptedStr and is its own
 * inverse, which UnPackFile relies on. The rest convert between strings, bits, textures and
 * sprites, clamp substrings, raycast against one named layer and re-bind shaders.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Networking;
using Random = System.Random;

public class GMUtil
{
    public static readonly string mstate = "our-secret";
    /// <summary>
    /// 登陆加密POST数据KEY
    /// </summary>
    public static readonly string mLoginSalt = "login-secret";

    /// <summary>
    /// HMAC-SHA256
    /// </summary>
    /// <param name="data"></param>
    /// <param name="key"></param>
    /// <param name="toBase64"></param>
    /// <returns></returns>
    public static string ComputeHmacSha256(string data, string key,bool toBase64 = false)
    {
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        byte[] dataBytes = Encoding.UTF8.GetBytes(data);

        using (HMACSHA256 hmac = new HMACSHA256(keyBytes))
        {
            byte[] hashBytes = hmac.ComputeHash(dataBytes);

            // Base64 of the 32-byte hash is 44 characters. The other form is BitConverter's
            // uppercase hex pairs joined by dashes, 95 characters, e.g. "0A-1B-...".
            if (toBase64)
            {
                return Convert.ToBase64String(hashBytes);
            }
            else
            {
                return BitConverter.ToString(hashBytes);
            }
        }
    }

    /// <summary>
    /// EncryptPwd uses Encoding.Default rather than UTF-8, so for non-ASCII text this may differ
    /// from GetMD5FromString on the same input. The 16-byte MD5 yields 32 lowercase hex characters.
    /// </summary>
    public static string GetMd5CheckCode(string szTemp)
    {
        string mCheckCode = "";
        Byte[] md5;
        md5 = EncryptPwd(szTemp);
        for (int i = 0; i < 16 && i < md5.Length; i++)
        {
            mCheckCode += md5[i].ToString("x2");
        }

        Debuger.Log("mCheckCode:" + mCheckCode);

        return mCheckCode;
    }

    /// <summary>
    /// 获取加密密码
    /// </summary>
    public static string GetMd5StaticLoginPasswd(string inputAccountName, string inputPassword, string szSalt)
    {
        string mCheckCode = "";
        // Fields are joined as account, salt, password with "|*|" between them, e.g.
        // "bob|*|s|*|pw", and hashed as UTF-8. Both ends must use the same order and separator.
        byte[] md5 = GetBytesMD5(inputAccountName + "|*|" + szSalt + "|*|" + inputPassword);
        for (int i = 0; i < 16 && i < md5.Length; i++)
        {
            mCheckCode += md5[i].ToString("x2");
        }
        return mCheckCode;
    }

    /// <summary>
    /// 获取加密密码
    /// </summary>
    public static string GetMd5SDyLoginPasswd(string staticPassword, int iTime, string szSalt)
    {
        string mCheckCode = "";
        // Integer division by 4 keeps the code constant over a window of 4 time units: iTime 1000
        // to 1003 all give 250, while 1004 gives 251.
        byte[] md5 = GetBytesMD5(staticPassword + "|*|" + szSalt + "|*|" + (iTime / 4).ToString());
        for (int i = 0; i < 16 && i < md5.Length; i++)
        {
            mCheckCode += md5[i].ToString("x2");
        }

        return mCheckCode;
    }

    /// <summary>
    /// MD5 cx
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string GetMD5FromString(string str)
    {
        MD5CryptoServiceProvider md5;
        byte[] result; //md5源字符

        md5 = new MD5CryptoServiceProvider();

        // Hashes the UTF-8 bytes; the loop below yields 32 lowercase hex characters.
        byte[] bt = Encoding.UTF8.GetBytes(str);
        result = md5.ComputeHash(bt);

        md5.Clear();

        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < result.Length; i++)
        {
            stringBuilder.Append(result[i].ToString("x2"));
        }

        return stringBuilder.ToString();
    }


    public static byte[] GetCheckCode(string loginName, int CheckTime, string str = "new_login_secret")
    {
        // CheckTime / 2 gives a window of 2 units, e.g. 100 and 101 both give 50; the parts are
        // joined by "|".
        string toCheck = loginName + "|" + (CheckTime / 2).ToString() + "|" + str;

        string mCheckCode = "";
        Byte[] md5;
        md5 = EncryptPwd(toCheck);
        for (int i = 0; i < 16 && i < md5.Length; i++)
        {
            mCheckCode += md5[i].ToString("x2");
        }

        Debuger.Log("mCheckCode:" + mCheckCode);

        // Returns the hex text as bytes, not the raw 16-byte hash, so the caller gets 32 bytes for
        // the 32 hex characters.
        return Encoding.Default.GetBytes(mCheckCode);
    }

    public static byte[] EncryptPwd(string Source)
    {
        byte[] Bytes = Encoding.Default.GetBytes(Source);
        //md5加密秘钥
        return new MD5CryptoServiceProvider().ComputeHash(Bytes);
    }

    public static byte[] GetBytesMD5(string sourceStr)
    {
        //考虑到中文。用UTF-8
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(sourceStr);
        return new MD5CryptoServiceProvider().ComputeHash(bytes);
    }

    /// <summary>
    /// 获取当前时间戳
    /// </summary>
    public static int GetCurrentTimeStamp()
    {
        //一位表示1970年1月1日 午夜零点（1970-01-01 00:00:00）和格林威治时间（GMT）时间的相差的一个日期
        DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        // The epoch is converted to local time and compared with local now, so the zone offset
        // cancels. The result is whole seconds since the Unix epoch, truncated to int.
        TimeSpan sinceEpoch = DateTime.Now.Subtract(dateTimeStart);

        return (int)sinceEpoch.TotalSeconds;
    }

    public static int GetRandomNum()
    {
        Random random = new Random();
        // Next's upper bound is exclusive, so results run from 1 to 65534.
        return random.Next(1, 65535);
    }


    /// <summary>
    /// Dotted numeric strings are parsed directly, and any parsed address that is not IPv6 counts
    /// as IPv4; anything else goes through DNS. A string that IsIPString accepts but
    /// IPAddress.TryParse rejects leaves IP_Address null without any DNS attempt.
    /// </summary>
    public static ServerAddressInfo ServerAddressParse(string ip, int port, string address_WebSocket = "")
    {
        ServerAddressInfo addressItem = new ServerAddressInfo();
        addressItem.Port = port;

        if (IsIPString(ip))
        {
            if (IPAddress.TryParse(ip, out addressItem.IP_Address))
            {
                addressItem.IsIPv4 = addressItem.IP_Address.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6;
            }
            else
            {
                addressItem.IP_Address = null;
            }
        }
        else
        {
            Debuger.Log("域名转换");
            int parseNum = 0;
            ParseHostAddresses(addressItem, ip, ref parseNum);
        }

        addressItem.Address_WebSocket = address_WebSocket;

        return addressItem;
    }

    /// <summary>
    /// 是否是合法的IP地址
    /// </summary>
    /// <param name="address"></param>
    /// <returns></returns>
    public static bool IsIPString(string address)
    {
        string[] strArray = address.Split('.');
        for (int i = 0; i < strArray.Length; ++i)
        {
            if (!string.IsNullOrEmpty(strArray[i]))
            {
                int num = 0;
                if (!int.TryParse(strArray[i], out num))
                    return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 解析域名获得ip地址
    /// </summary>
    /// <param name="ipAdress"></param>
    /// <returns></returns>
    public static void ParseHostAddresses(ServerAddressInfo addressItem, string ipAdress, ref int parseNum)
    {
        try
        {
            Debuger.Log("ipAdress:" + ipAdress);
            IPAddress[] addresses = Dns.GetHostAddresses(ipAdress);
            Debuger.Log("长度:" + addresses.Length);

            // Only the first returned address decides IsIPv4 and becomes IP_Address. An empty
            // result throws at addresses[0] and is handled like a failed lookup.
            if (addresses.Length >= 1)
            {
                //如果array[0]是IPV6地址,那就是IPV6
                if (addresses[0].AddressFamily == AddressFamily.InterNetworkV6)
                {
                    addressItem.IsIPv4 = false;
                }
                else
                {
                    addressItem.IsIPv4 = true;
                }
                Debuger.LogError("IPType : " + addresses[0].AddressFamily.ToString() + "  IsIPv4 " + addressItem.IsIPv4);
            }

            addressItem.IP_Address = addresses[0];
            Debuger.Log("IP:" + addressItem.IP_Address);
        }
        catch (Exception e)
        {
            // Each failure increments parseNum and retries. Starting from 0, failures 1 to 4 retry
            // and the fifth returns, so there are at most 5 lookups before IP_Address is left
            // unchanged.
            parseNum += 1;
            if (parseNum > 4) return;

            ParseHostAddresses(addressItem, ipAdress, ref parseNum);
        }
    }


    public static byte[] StringToByteArray(string msg)
    {
        return Encoding.UTF8.GetBytes(msg);
    }


    /// <summary>
    /// 删除字节buffer开头的BOM
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] RemoveBOM(byte[] data)
    {
        // Strips the UTF-8 byte order mark EF BB BF into a new array 3 bytes shorter; without the
        // mark the same array instance is returned.
        if (data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF)
        {
            byte[] newData = new byte[data.Length - 3];
            Array.Copy(data, 3, newData, 0, data.Length - 3);
            return newData;
        }

        return data;
    }

    public static void CheckUrlIsHttps(string webUrl)
    {
        if (webUrl.StartsWith("https", StringComparison.OrdinalIgnoreCase))
        {
            // Only for https URLs, this replaces ServicePointManager's certificate callback with
            // one that accepts a certificate only when no SSL policy errors were reported. It also
            // sets the protocol list, and both settings are global to the process.
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => errors == System.Net.Security.SslPolicyErrors.None;
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Ssl3 | System.Net.SecurityProtocolType.Tls12 | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls;
        }
    }



    /// <summary>
    /// 字节数据加密
    /// </summary>
    /// <param name="_data">字节数据</param>
    /// <returns></returns>
    public static byte[] PackBytes(byte[] _data)
    {
        int len = _data.Length;
        int keyIndex = 0;
        for (int i = 0; i < len; i++)
        {
            // XORs each byte in place with the next character of EncryptedStr, cycling back to its
            // start, and returns the same array. With a 3-character key, bytes 0 to 4 use key
            // indices 0, 1, 2, 0, 1, and each char is cast to byte, keeping its low 8 bits.
            var encryKey = (byte)EncryDataDefine.EncryptedStr[keyIndex++];
            _data[i] ^= encryKey;
            if (keyIndex >= EncryDataDefine.EncryptedStr.Length)
            {
                keyIndex = 0;
            }
        }
        return _data;
    }


    public static byte[] UnPackFile(string path)
    {
        try
        {
            var fileStream = new FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            byte[] bytes = new byte[fileStream.Length];
            fileStream.Read(bytes, 0, (int)fileStream.Length);
            // Applying the same XOR again restores the original bytes, so PackBytes doubles as the
            // unpacking step. Any error is logged and yields an empty array.
            GMUtil.PackBytes(bytes);
            fileStream.Close();
            return bytes;
        }
        catch (Exception ex)
        {
            Debuger.LogError("读取资源" + path + "出错 ex:" + ex.ToString());
        }
        return new byte[0];
    }

    /// <summary>
    /// 将字符串转换为二进制
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string StringToBinary(string str)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(str);
        StringBuilder sb = new StringBuilder(bytes.Length * 8);
        foreach (byte b in bytes)
        {
            // Each UTF-8 byte becomes 8 digits, e.g. "A" gives "01000001", and a 2-byte character
            // gives 16 digits.
            sb.Append(Convert.ToString(b, 2).PadLeft(8, '0'));
        }
        return sb.ToString();
    }
    /// <summary>
    /// 将二进制转换为字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string BinaryToString(string str)
    {
        // The repeated group keeps one capture per 8-bit chunk of the first run of 0s and 1s.
        // Trailing bits that don't fill 8 are ignored, and no match yields an empty string;
        // "0100000101000010" gives "AB".
        CaptureCollection cs = Regex.Match(str, @"([01]{8})+").Groups[1].Captures;

        byte[] array = new byte[cs.Count];
        for (int i = 0; i < cs.Count; i++)
        {
            array[i] = Convert.ToByte(cs[i].Value, 2);
        }
        return Encoding.UTF8.GetString(array, 0, array.Length);
    }


    //截取字符串
    public static string SubStringByStarIndexAndCount(string str, int starIndex, int length)
    {
        if (str == null || str == string.Empty)
        {
            return "";
        }

        // A start past the end moves to the last character, and the length is cut to what remains:
        // "hello", start 10, length 3 gives start 4, length 1, "o". Negative values reach
        // Substring and throw.
        starIndex = starIndex >= str.Length ? str.Length - 1 : starIndex;
        length = length > str.Length - starIndex ? str.Length - starIndex : length;
        return str.Substring(starIndex, length);
    }

    public static bool Raycast(Ray ray, float distance, string layerName, out RaycastHit hit)
    {
        // The mask holds the single named layer, so hits on any other layer are ignored.
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        return Physics.Raycast(ray, out hit, distance, layerMask);
    }

    public static bool RaycastSphereCast(Ray ray, float radius, float distance, string layerName, out RaycastHit hit)
    {
        // Same single-layer mask as Raycast; here a sphere of the given radius is swept along the
        // ray.
        int layerMask = 1 << LayerMask.NameToLayer(layerName);

        return Physics.SphereCast(ray, radius, out hit, distance, layerMask);
    }

    //Texture2D 转为 Sprite
    public static Sprite Texture2DToSprite(Texture2D texture2D)
    {
        // Uses the whole texture with the pivot at its centre (0.5, 0.5).
        return Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
    }
    //Sprite 转换为 Texture2D
    public static Texture2D SpriteToTexture2D(Sprite sprite)
    {
        // Copies only the sprite's rect, so a sprite packed into a larger texture becomes a
        // standalone texture. GetPixels needs the source texture to be readable, and fractional
        // rect values are truncated by the int casts.
        Rect rect = sprite.rect;
        Texture2D texture2d = new Texture2D((int)rect.width, (int)rect.height);
        var pixels = sprite.texture.GetPixels((int)rect.x, (int)rect.y, (int)(rect.width), (int)(rect.height));
        texture2d.SetPixels(pixels);
        texture2d.Apply();
        return texture2d;
    }

    //重新查找 Shader: materials of a loaded asset take the shader of the same name found here
    public static void ResetShader(UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        // Anything but a GameObject is ignored.
        if (go == null)
        {
            return;
        }
        // Includes inactive children. Because sharedMaterials are changed, every renderer using
        // the same material sees the new shader.
        foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
        {
            foreach (Material m in r.sharedMaterials)
            {
                // Looks the shader up by name and keeps the current one when Shader.Find returns
                // null.
                Shader shader = (m != null && m.shader != null) ? Shader.Find(m.shader.name) : null;
                if (shader != null)
                {
                    m.shader = shader;
                }
            }
        }
    }
}
