/*
 * The side a user takes in an attack; Attacker is 0.
 */
namespace Jalberel.Shared.Models.Shared.Attacks
{
    public enum AttackUserType
    {
        Attacker = 0,
        Defender = 1
    }
}
