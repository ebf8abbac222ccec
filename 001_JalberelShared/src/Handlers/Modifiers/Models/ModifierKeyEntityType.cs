/*
 * What a modifier key targets: a single game object or a building group.
 */
namespace Jalberel.Shared.Handlers.Modifiers.Models
{
    public enum ModifierKeyEntityType
    {
        None = 0,
        GameObject = 1,
        AllBuildings = 2,
        ProductionBuildings = 3,
        DefensiveBuildings = 4
    }
}
