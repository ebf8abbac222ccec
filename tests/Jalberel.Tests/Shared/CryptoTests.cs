/*
 * Swaps the static keys in HmacHelper and RsaHelper for one fresh 1024-bit RSA pair per test, and
 * checks the helpers against the .NET crypto primitives working with that pair. The constructor
 * installs the public half as the server key and the full pair as the client key, so each side can
 * check the other. Dispose puts back the keys read at field initialisation. Sharing the "GameData"
 * collection keeps these tests from running in parallel with other tests in that collection, which
 * also change static state.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Jalberel.Shared.Crypto;
using Xunit;

namespace Jalberel.Tests.Shared
{
    [Collection("GameData")]
    public class CryptoTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor, so these hold the keys as they were
        /// before this test replaced them.
        /// </summary>
        private readonly string secret = HmacHelper.Secret;
        private readonly string serverKey = RsaHelper.ServerPublicKey;
        private readonly string clientKey = RsaHelper.ClientPrivateKey;
        private readonly RSA rsa = RSA.Create(1024);

        public CryptoTests()
        {
            RsaHelper.ServerPublicKey = rsa.ToXmlString(false);
            RsaHelper.ClientPrivateKey = rsa.ToXmlString(true);
        }

        public void Dispose()
        {
            // The constructor leaves Secret alone, but the HMAC theory changes it.
            HmacHelper.Secret = secret;
            RsaHelper.ServerPublicKey = serverKey;
            RsaHelper.ClientPrivateKey = clientKey;
            rsa.Dispose();
        }

        private static string Hmac(string key, string message)
        {
            // Reference signature: HMAC-SHA256 over the ASCII bytes of key and message, as Base64.
            using (var hmac = new HMACSHA256(Encoding.ASCII.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(message)));
            }
        }

        /// <summary>
        /// Encoding.ASCII turns a non-ASCII character into '?', so "café" is expected to be signed
        /// as "caf?".
        /// </summary>
        [Theory]
        [InlineData("POST /attacks 1700000000", "POST /attacks 1700000000")]
        [InlineData("caf\u00e9", "caf?")]
        public void SignatureIsBase64HmacOfAsciiText(string message, string asAscii)
        {
            HmacHelper.Secret = "k3y";

            Assert.Equal(Hmac("k3y", asAscii), HmacHelper.CreateSymmetricSignature(message));
        }

        [Fact]
        public void EncryptUsesTheServerKey()
        {
            var data = Encoding.UTF8.GetBytes("session");

            // An empty provider is passed in; the result decrypting with the test pair shows that
            // the helper loads the server public key and uses PKCS#1 padding.
            var cipher = RsaHelper.ClientEncrypt(data, new RSACryptoServiceProvider());

            Assert.Equal(data, rsa.Decrypt(Convert.FromBase64String(cipher), RSAEncryptionPadding.Pkcs1));
        }

        [Fact]
        public void DecryptReadsUtf16WithTheClientKey()
        {
            // The plaintext is UTF-16 (Encoding.Unicode), so "é" must survive the decrypt.
            var cipher = rsa.Encrypt(Encoding.Unicode.GetBytes("h\u00e9llo"), RSAEncryptionPadding.Pkcs1);

            Assert.Equal("h\u00e9llo", RsaHelper.ClientDecrypt(Convert.ToBase64String(cipher), new RSACryptoServiceProvider()));
        }

        [Fact]
        public void SignatureVerifies()
        {
            var signature = RsaHelper.MakeSignData("order 42", new RSACryptoServiceProvider());
            var data = Encoding.Unicode.GetBytes("order 42");

            // The signature is SHA-1 with PKCS#1 over the UTF-16 bytes and checks out with the
            // test pair's public half; changing the text to "order 43" makes it fail.
            Assert.True(rsa.VerifyData(data, signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1));
            Assert.True(RsaHelper.VerifySignedHash(data, signature, new RSACryptoServiceProvider()));
            Assert.False(RsaHelper.VerifySignedHash(Encoding.Unicode.GetBytes("order 43"), signature, new RSACryptoServiceProvider()));
        }

        [Fact]
        public void VerifyHashStringUsesTheProvidersKey()
        {
            var signature = rsa.SignData(Encoding.Unicode.GetBytes("order 42"), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            var provider = new RSACryptoServiceProvider();
            provider.FromXmlString(rsa.ToXmlString(false));

            // The provider already holds the public key, and the helper checks against that key.
            Assert.True(RsaHelper.VerifyHashString(default, "order 42", signature, provider));
            Assert.False(RsaHelper.VerifyHashString(default, "order 43", signature, provider));
        }

        [Fact]
        public void BrokenKeyGivesNoSignatureAndNoMatch()
        {
            // A key string that does not parse makes signing return null and verifying return
            // false, instead of throwing.
            RsaHelper.ClientPrivateKey = "<RSAKeyValue>broken</RSAKeyValue>";

            Assert.Null(RsaHelper.MakeSignData("order 42", new RSACryptoServiceProvider()));
            Assert.False(RsaHelper.VerifySignedHash(new byte[] { 1 }, new byte[] { 2 }, new RSACryptoServiceProvider()));
        }
    }
}
