using System.Security.Cryptography;
using System.Text;

namespace Jalberel.Shared.Util
{
    /// <summary>
    /// Helpers the client and the server share.
    /// </summary>
    public static class SharedUtil
    {
        /// <summary>
        /// The SHA-256 of a login id in lower-case hex, sent beside it so the server can check it.
        /// </summary>
        public static string HashUnique(string unique)
        {
            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(unique));
                var builder = new StringBuilder(hash.Length * 2);
                foreach (var b in hash)
                {
                    builder.Append(b.ToString("x2"));
                }
                return builder.ToString();
            }
        }
    }
}
