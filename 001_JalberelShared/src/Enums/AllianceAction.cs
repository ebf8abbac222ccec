/*
 * Alliance events: 0 is Unknown, value 1 is skipped, and the rest run 2 to 6.
 */
namespace Jalberel.Shared.Enums
{
    public enum AllianceAction
    {
        Unknown = 0,
        Create = 2,
        Join = 3,
        Leave = 4,
        Disband = 5,
        WasAttacked = 6
    }
}
