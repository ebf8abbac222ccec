namespace Jalberel.Shared.Enums
{
    public enum ObjectCategory
    {
        // Account for the modifiers in GameBalance if you change this
        Obstacle = 0,
        UnitProductionBuilding = 1,
        OtherBuilding = 2,
        Infantry = 3,
        Vehicle = 4,
        Air = 5,
        ResourceBuilding = 6,
        DefenseBuilding = 7,
        SlotBuilding = 8,
        ResearchBuilding = 9,
        AnyBuilding = 10
    }
}
