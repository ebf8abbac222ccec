/*
 * Kinds of exploration task, numbered 1 to 6, with Unknown as 0.
 */
namespace Jalberel.Shared.Enums
{
    public enum ExplorationType
    {
        Unknown = 0,
        RescueCivilian = 1,
        RecruitCivilian = 2,
        ScavengeTown = 3,
        RobEnemy = 4,
        KillZombies = 5,
        TreasureHunt = 6
    }
}
