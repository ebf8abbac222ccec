/*
 * Kinds of world base; values 4 through 7 are the four resource tile kinds.
 */
namespace Jalberel.Shared.Enums
{
    public enum BaseType
    {
        None = 0,
        PlayerBase = 1,
        Meteorite = 2,
        City = 3,
        FoodTile = 4,
        MetalTile = 5,
        OilTile = 6,
        GoldTile = 7
    }
}
