/*
 * Kinds of attack; Normal is 0, so an uninitialized value reads as Normal.
 */
namespace Jalberel.Shared.Enums
{
    public enum AttackType
    {
        Normal = 0,
        Conquer = 1,
        Zombies = 2
    }
}
