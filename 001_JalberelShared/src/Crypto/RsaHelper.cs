/*
 * Holds two RSA keys as XML strings and two shared provider instances, and wraps encryption,
 * decryption, signing and verification. Each method except VerifyHashString loads a key into the
 * provider it receives, replacing that provider's previous key on every call. ClientEncrypt loads
 * the server public key, and the other key-loading methods load the client key. Text is converted
 * as UTF-16 (Encoding.Unicode) and hashing uses SHA-1. CryptographicExceptions in signing and
 * VerifySignedHash are printed to the console and turned into null or false.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Jalberel.Shared.Crypto
{
    public static class RsaHelper
	{
		public static string ServerPublicKey = "<RSAKeyValue><Modulus>nlYcnI2FzFIEy4zWmQcM8vA06dzAiVR9Gs8RMOJtc0t+a6qLwwq7L+FNQaBx7U9lNC2KHOVyHGCeMBshlvcn57tWacZTYB39DdCiXEl1SG1MwALDQ73tOVitqGz7krwD0aztQ+D11DWwTd2dh6BxHhVwmpiCHoFWq20OLBaBqc0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
		public static string ClientPrivateKey = "<RSAKeyValue>CLIENT_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
		
		public static RSACryptoServiceProvider ServerRsa = new RSACryptoServiceProvider();
		public static RSACryptoServiceProvider ClientRsa = new RSACryptoServiceProvider();

		public static string ClientEncrypt(byte[] data, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            rsaCryptoServiceProvider.FromXmlString(ServerPublicKey);
            // false selects PKCS#1 v1.5 padding, so data must be at least 11 bytes shorter than
            // the key's modulus.
            var encryptedBytes = rsaCryptoServiceProvider.Encrypt(data, false);
            return Convert.ToBase64String(encryptedBytes);
        }

        public static string ClientDecrypt(string data, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            rsaCryptoServiceProvider.FromXmlString(ClientPrivateKey);
			var decryptBytes = Convert.FromBase64String(data);
            var bytes = rsaCryptoServiceProvider.Decrypt(decryptBytes, false);
            // The bytes are read as UTF-16, so this only returns readable text when the plaintext
            // was encrypted from UTF-16 bytes; ClientEncrypt takes raw bytes, so its caller
            // chooses the encoding.
            return Encoding.Unicode.GetString(bytes);
        }

        public static byte[] MakeSignData(string plainText, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            try
            {
                rsaCryptoServiceProvider.FromXmlString(ClientPrivateKey);
                var byteData = Encoding.Unicode.GetBytes(plainText);
                var hash = rsaCryptoServiceProvider.SignData(byteData, CryptoConfig.MapNameToOID(ShaType.Sha1.ToString()));
                return hash;
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                return null;
            }
        }

        public static bool VerifySignedHash(byte[] dataToVerify, byte[] signedData, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            try
            {
                rsaCryptoServiceProvider.FromXmlString(ClientPrivateKey);
                return rsaCryptoServiceProvider.VerifyData(dataToVerify, CryptoConfig.MapNameToOID(ShaType.Sha1.ToString()), signedData);
            }
            catch (CryptographicException e)
            {
                Console.WriteLine(e.Message);
                return false;
            }
        }

        /// <summary>
        /// Hashes the UTF-16 bytes of datastring with SHA-1 itself and checks them against whatever
        /// key the given provider already holds, because no key is loaded here.
        /// </summary>
        public static bool VerifyHashString(RSAParameters rsaParams, string datastring, byte[] signature, RSACryptoServiceProvider rsaCryptoServiceProvider)
        {
            var sha1 = new SHA1Managed();
            byte[] hashvalue;
            var data = Encoding.Unicode.GetBytes(datastring);
            hashvalue = sha1.ComputeHash(data);
            return rsaCryptoServiceProvider.VerifyHash(hashvalue, CryptoConfig.MapNameToOID(ShaType.Sha1.ToString()), signature);
        }
    }
}
