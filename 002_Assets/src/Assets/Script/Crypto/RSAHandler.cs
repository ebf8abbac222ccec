/*
 * Holds one RSA key pair both as RSAParameters structures and as strings; it has no behavior, and
 * both strings start empty.
 */
namespace Assets.Script.Crypto
{
    using System.Security.Cryptography;

    public class RSAHandler
    {
        public RSAParameters rsaPrivateParameters;
        public RSAParameters rsaPublicParameters;

        public string publicKey = string.Empty;

        public string privateKey = string.Empty;
    }
}
