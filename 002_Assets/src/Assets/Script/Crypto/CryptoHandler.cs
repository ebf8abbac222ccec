/*
 * Lazily created singleton that hands strings to RsaHelper with its shared ClientRsa key. It
 * encrypts a message after turning it into bytes, decrypts a string, and signs a message.
 */
namespace Assets.Script.Crypto
{
    using System.Security.Cryptography;
    using System.Text;
    using Jalberel.Shared.Crypto;

    public class CryptoHandler
    {
        /// <summary>
        /// Created on first access; every later access returns that same object.
        /// </summary>
        public static CryptoHandler Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new CryptoHandler();
                }

                return _instance;
            }
        }

        private static CryptoHandler _instance;

        public string EncryptMessage(string message)
        {
            UnicodeEncoding ue = new UnicodeEncoding();
            // UnicodeEncoding with default settings gives UTF-16 little-endian, two bytes per
            // char, so "ab" becomes 4 bytes.
            byte[] messageBytes = ue.GetBytes(message);
            return RsaHelper.ClientEncrypt(messageBytes, RsaHelper.ClientRsa);
        }

        public string DecryptMessage(string message)
        {
            return RsaHelper.ClientDecrypt(message, RsaHelper.ClientRsa);
        }

        public byte[] SignMessage(string message)
        {
            return RsaHelper.MakeSignData(message, RsaHelper.ClientRsa);
        }
    }
}
