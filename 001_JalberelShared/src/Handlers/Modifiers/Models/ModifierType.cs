/*
 * Stats a modifier can change, such as building hitpoints, build time, gather speed or unit
 * production time.
 */
namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public enum ModifierType 
    {
        None = 0,
        BuildingHp = 1,
        BuildTime = 2,
        GatherSpeed = 3,
        ExploreTime = 4,
        RepairCost = 5,
        BuildingOffensiveDamage = 6,
        UnitProductionTime = 7,
    }
}
