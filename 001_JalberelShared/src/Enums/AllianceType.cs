/*
 * How an alliance admits members, with None (0) as the default value.
 */
namespace Jalberel.Shared.Enums
{
    public enum AllianceType
    {
        None = 0,
        Open = 1,
        ByRequest = 2,
        InviteOnly = 3
    }
}
