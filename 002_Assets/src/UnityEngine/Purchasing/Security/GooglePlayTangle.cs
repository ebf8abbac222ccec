// Stand-in for the Google Play key class that Unity IAP's obfuscator generates into the project.
// It holds no key and decodes nothing: Data() returns an empty byte array, so no receipt can be
// verified against it (the CrossPlatformValidator refuses every receipt anyway).
namespace UnityEngine.Purchasing.Security
{
    public class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }
}
