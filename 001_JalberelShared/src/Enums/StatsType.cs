/*
 * Kinds of statistic for defences, attacks and troop donations; Undefined is 0.
 */
namespace Jalberel.Shared.Enums
{
    public enum StatsType
    {
        Undefined = 0,
        DefencesWon = 1,
        AttacksWon = 2,
        TroopsDonated = 3,
        TroopsReceived = 4
    }
}
