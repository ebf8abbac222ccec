/*
 * Tells a player's join request apart from an invitation; JoinRequest is the zero default.
 */
namespace Jalberel.Shared.Enums
{
    public enum AllianceRequestType
    {
        JoinRequest = 0,
        Invitation = 1
    }
}
