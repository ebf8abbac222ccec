/*
 * Client platforms, with Unknown as the zero default.
 */
namespace Jalberel.Shared.Enums
{
    public enum Platform
    {
        Unknown = 0,
        Android = 1,
        Ios = 2,
        Windows = 3,
        Editor = 4,
    }
}
