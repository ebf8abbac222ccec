/*
 * Extends the client player base with LINQ queries over its units and world objects: unit counts
 * summed per object type, with or without availability and ownership filters, and arrays of
 * buildings picked by a single object type.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

public class PlayerBase : ClientPlayerBase
{
    public List<GraphicalBaseObject> BaseSceneObjects { get; set; }

    /// <summary>
    /// Sums Count across every unit entry sharing an ObjectId, with no filtering, so stacks of 3
    /// and 5 of one type yield 8 for that key.
    /// </summary>
    public Dictionary<GameObjectId, int> AllUnitsInBaseGroupedByType()
    {
        return
            this.Units()
                .GroupBy(p => p.ObjectId)
                .ToDictionary(
                    p => p.Key,
                    p => p.Sum(w => w.Count)
                );
    }

    /// <summary>
    /// Keeps entries already available by server time, owned by this base's user, with a positive
    /// count and located in this base, then sums their counts per type.
    /// </summary>
    public Dictionary<GameObjectId, int> AvailableUnitsByTypeOwnedByBaseOwner()
    {
        return
            this.Units()
                .Where(p => p.AvailableFrom <= Server.TimeStamp && p.UserId == UserId && p.Count > 0 && p.BaseId == Id)
                .GroupBy(p => p.ObjectId)
                .ToDictionary(
                    p => p.Key,
                    p => p.Sum(w => w.Count)
                );
    }

    /// <summary>
    /// Uses the same filters as above except the base Id check, and returns the ungrouped objects.
    /// </summary>
    public List<ClientWorldObject> AvailableUnitsOwnedByBaseOwner()
    {
        return
            this.Units()
                .Where(p => p.AvailableFrom <= Server.TimeStamp && p.UserId == UserId && p.Count > 0)
                .ToList();
    }

    public ClientWorldObject[] OilStorageBuildings
    {
        get { return WorldObjects.Where(p => p.ObjectId == GameObjectId.OilTank).ToArray(); }
    }

    public ClientWorldObject[] OilProductionBuildings
    {
        get { return WorldObjects.Where(p => p.ObjectId == GameObjectId.OilPump).ToArray(); }
    }

    public ClientWorldObject[] FoodStorageBuildings
    {
        get { return WorldObjects.Where(p => p.ObjectId == GameObjectId.FoodSilo).ToArray(); }
    }

    public ClientWorldObject[] FoodProductionBuildings
    {
        get { return WorldObjects.Where(p => p.ObjectId == GameObjectId.Farm).ToArray(); }
    }

    public ClientWorldObject[] MoneyStorageBuildings
    {
        get { return WorldObjects.Where(p => p.ObjectId == GameObjectId.Warehouse).ToArray(); }
    }

    /// <summary>
    /// Highest InternalLevel comes first; the other building arrays keep WorldObjects order.
    /// </summary>
    public ClientWorldObject[] MoneyProductionBuildings
    {
        get
        {
            return WorldObjects
                .Where(p => p.ObjectId == GameObjectId.Metalworks)
                .OrderByDescending(p => p.InternalLevel)
                .ToArray();
        }
    }
}
