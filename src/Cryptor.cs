/*
 * Provides MD5 hashing and Triple DES encryption in ECB mode, where string keys are first hashed
 * with MD5 into a 16-byte key. Encode takes UTF-8 text and returns raw cipher bytes. Decode
 * expects Base64 text and returns raw plain bytes, so callers must Base64-encode Encode's output
 * and UTF-8-decode Decode's result themselves. Both paths share Transform, which pushes bytes
 * through a CryptoStream.
 */
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System;



public class Cryptor
{
    public static byte[] GetHashData(string val)
    {
        return GetHashData(Encoding.UTF8.GetBytes(val));
    }

    public static byte[] GetHashData(byte[] val)
    {
        MD5 md5 = MD5.Create();
        var bytes = md5.ComputeHash(val);

        return bytes;
    }

    public static byte[] Encode(string val, string secret_key)
    {
        //generate MD5 hash data
        var md5 = new MD5CryptoServiceProvider();
        var md5data = md5.ComputeHash(Encoding.UTF8.GetBytes(secret_key));

        return Encode(val, md5data);
    }

    public static byte[] Encode(string val, byte[] secret_key)
    {
        //convert from string to array
        byte[] data = Encoding.UTF8.GetBytes(val);

        //encrypto data
        var tripleDES = new TripleDESCryptoServiceProvider();
        // A 16-byte key selects two-key Triple DES. The setter throws for lengths other than 16 or
        // 24 bytes.
        tripleDES.Key = secret_key;
        tripleDES.Mode = CipherMode.ECB;
        ICryptoTransform cTransform = tripleDES.CreateEncryptor();

        return Transform(cTransform, data);
    }

    public static byte[] Decode(string val, string secret_key)
    {
        //generate MD5 hash data
        var md5 = new MD5CryptoServiceProvider();
        var md5data = md5.ComputeHash(Encoding.UTF8.GetBytes(secret_key));
        return Decode(val, md5data);
    }

    public static byte[] Decode(string val, byte[] secret_key)
    {
        //convert from base64 string to array
        byte[] data = Convert.FromBase64String(val);

        //decrypt data
        var tripleDES = new TripleDESCryptoServiceProvider();
        tripleDES.Key = secret_key;
        tripleDES.Mode = CipherMode.ECB;
        ICryptoTransform cTransform = tripleDES.CreateDecryptor();

        return Transform(cTransform, data);
    }

    private static byte[] Transform(ICryptoTransform xform, byte[] bytes)
    {
        //memory stream to store the data
        MemoryStream stream = new MemoryStream();

        //transform the array
        var s = new CryptoStream(stream, xform, CryptoStreamMode.Write);
        s.Write(bytes, 0, bytes.Length);
        // FlushFinalBlock pads and writes the last block; without it the final bytes would be
        // missing from the stream.
        s.FlushFinalBlock();

        return stream.ToArray();
    }
}
