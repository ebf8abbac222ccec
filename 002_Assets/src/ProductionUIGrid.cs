/*
 * Orders the production grid's unit items by the unlock level of the units that the selected
 * building produces. For each unit in that order, the first list item with a matching object id is
 * taken. Items whose id matches no produced unit, and any later duplicates, are left out of the
 * sorted list.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using UnityEngine;

public class ProductionUIGrid : UIGrid
{
    protected override void Sort(List<Transform> list)
    {
        List<Transform> result = new List<Transform>();
        // Order by tech level
        var productionUnits = GameObjects.Buildings[GridPlacer.Selected.Item.ObjectId].UnitsProducedInBuilding.OrderBy(x => x.Value.UnlockAtLevel);

        foreach (var productionUnit in productionUnits)
        {
            foreach (Transform item in list)
            {
                GameObjectId itemID = item.GetComponent<UnitItem>().Data.ObjectId;
                if (itemID == productionUnit.Key)
                {
                    result.Add(item);
                    break;
                }
            }
        }

        list.Clear();
        list.AddRange(result);
    }


}
