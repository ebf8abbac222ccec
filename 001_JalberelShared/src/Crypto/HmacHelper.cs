/*
 * Provides HMAC-SHA256 helpers over ASCII-encoded text. CreateSymmetricSignature keys the HMAC
 * with the static Secret and returns Base64, while HashHmac takes raw key and message bytes and
 * returns the raw 32-byte hash. StringEncode yields the same ASCII bytes the first method uses.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Jalberel.Shared.Crypto
{
    public static class HmacHelper
    {
        public static string CreateSymmetricSignature(string message)
        {
            // ASCIIEncoding turns characters above 127 into '?', so texts that differ only in such
            // characters produce the same bytes.
            var encoding = new ASCIIEncoding();
            var keyByte = encoding.GetBytes(Secret);
            var messageBytes = encoding.GetBytes(message);
            using (var hmacsha256 = new HMACSHA256(keyByte))
            {
                var hash = hmacsha256.ComputeHash(messageBytes);
                return Convert.ToBase64String(hash);
            }
        }

        public static byte[] HashHmac(byte[] key, byte[] message)
        {
            var hash = new HMACSHA256(key);
            return hash.ComputeHash(message);
        }

        public static byte[] StringEncode(string text)
        {
            var encoding = new ASCIIEncoding();
            return encoding.GetBytes(text);
        }

        private static string HashEncode(byte[] hash)
        {
            // For bytes 0x0A and 0xFF, BitConverter gives "0A-FF", which becomes "0aff".
            return BitConverter.ToString(hash).Replace("-", "").ToLower();
        }

        private static byte[] HexDecode(string hex)
        {
            var raw = new byte[hex.Length / 2];
            for (var i = 0; i < raw.Length; i++)
            {
                // Reads two hex digits per byte; for an odd-length string the last digit is
                // dropped because the length is halved with rounding down.
                raw[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber);
            }
            return raw;
        }

        public static string Secret = string.Empty;
    }
}
