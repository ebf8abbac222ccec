/*
 * Exploration rarity grades from Common to Epic, with Unknown as 0.
 */
namespace Jalberel.Shared.Enums
{
    public enum ExplorationGrade
    {
        Unknown = 0,
        Common = 1,
        Rare = 2,
        Epic = 3
    }
}
