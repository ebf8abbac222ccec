/*
 * Base sizes whose numeric values are 4, 8, 12, 18 and 24 rather than ordinal positions.
 */
namespace Jalberel.Shared.Enums
{
    public enum WorldBaseSize
    {
        Tiny = 4,
        Small = 8,
        Medium = 12,
        Large = 18,
        Huge = 24
    }
}
