/*
 * Compresses text to zlib bytes through Ionic.Zlib and can Base64-encode them as a string;
 * Decompress reverses either form.
 */
using System;
using System.IO.Compression;
using System.Text;

namespace Assets.SimpleZip
{
    using Ionic.Zlib;

    public static class Zip
    {
        public static byte[] Compress(string text)
        {
            return ZlibStream.CompressString(text);
        }

        public static string CompressToString(string text)
        {
            return Convert.ToBase64String(Compress(text));
        }

        public static string Decompress(byte[] bytes)
        {
            // The inflated bytes are decoded as UTF-8.
            return Encoding.UTF8.GetString(ZlibStream.UncompressBuffer(bytes));
        }

        public static string Decompress(string data)
        {
            // The string overload decodes Base64 first, so it accepts only CompressToString
            // output.
            return Decompress(Convert.FromBase64String(data));
        }
    }
}
