/*
 * Two SHA variants numbered from 1, so a default 0 matches neither.
 */
namespace Jalberel.Shared.Crypto
{
    public enum ShaType
    {
        Sha1 = 1,
        Sha512 = 2
    }
}
