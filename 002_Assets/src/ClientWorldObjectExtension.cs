using System;
using Jalberel.Shared;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using System.Linq;

/// <summary>
/// Reads geometry, level, cost and XP for placed world objects. It uses the shared GameObjects
/// catalogue and the server clock.
/// </summary>
public static class ClientWorldObjectExtension
{
    public static int CurrentLevel(this ClientWorldObject worldObject)
    {
        // While AvailableFrom is still in the future, InternalLevel already holds the pending
        // level, so the one before it is reported. For example, 3 pending gives 2.
        if (worldObject.AvailableFrom > Server.TimeStamp)
        {
            return worldObject.InternalLevel - 1;
        }
        return worldObject.InternalLevel;
    }

    public static String GetLocalizedName(this ClientWorldObject worldObject)
    {
        return LanguageManager.getText(GameObjects.AllGameObjects[worldObject.ObjectId].NameTextId);
    }

    public static int Xmin(this ClientWorldObject worldObject)
    {
        return worldObject.Bounds.Min.X;
    }
    public static int Xmax(this ClientWorldObject worldObject)
    {
        return worldObject.Bounds.Max.X;
    }
    public static int Ymin(this ClientWorldObject worldObject)
    {
        return worldObject.Bounds.Min.Y;
    }
    public static int Ymax(this ClientWorldObject worldObject)
    {
        return worldObject.Bounds.Max.Y;
    }
    public static TileSize Size(this ClientWorldObject worldObject)
    {
        // Bounds are inclusive, so Min (2,5) and Max (4,5) give a size of 3 by 1.
        int x = Math.Abs(worldObject.Xmax() - worldObject.Xmin()) + 1;
        int y = Math.Abs(worldObject.Ymax() - worldObject.Ymin()) + 1;
        return new TileSize(x, y);
    }
    public static float PivotHeightFactor(this ClientWorldObject worldObject)
    {
        // The halves cancel, leaving X/(X+Y). A 3 by 1 object gives 0.75, and with
        // PivotWidthFactor the two always sum to 1.
        return worldObject.Size().X * 0.5f / ((worldObject.Size().X + worldObject.Size().Y) * 0.5f);
    }

    public static float PivotWidthFactor(this ClientWorldObject worldObject)
    {
        return worldObject.Size().Y * 0.5f / ((worldObject.Size().X + worldObject.Size().Y) * 0.5f);
    }

    public static bool IsNewBuilding(this ClientWorldObject worldObject)
    {
        // Returns true when an Id has been assigned, that is, when Id is not IdNotSet.
        return !(worldObject.Id == GameSettings.IdNotSet);
    }
    public static bool IsUnderProduction(this ClientWorldObject worldObject)
    {
        return (worldObject.AvailableFrom > Server.TimeStamp);
    }
    public static SharedResource[] GetCostsForUnit(this ClientWorldObject worldObject)
    {
        // Takes the first building whose produced-units map contains this ObjectId. First throws
        // if no building produces it.
        SharedBuilding theBarrack =
            GameObjects.Buildings.First(
                x => x.Value.UnitsProducedInBuilding != null && x.Value.UnitsProducedInBuilding.ContainsKey(worldObject.ObjectId)).Value;

        return theBarrack.UnitsProducedInBuilding[worldObject.ObjectId].Costs;
    }

    public static int Xp(this ClientWorldObject worldObject)
    {
        int xpvalue = 0;

        SharedGameObject sharedObject = GameObjects.AllGameObjects[worldObject.ObjectId];

        if (worldObject.IsBuilding())
        {
            // Buildings use InternalLevel, not CurrentLevel, so a pending level's XP is returned.
            // Objects that are not buildings, units or obstacles give 0.
            xpvalue = ((SharedBuilding)sharedObject).XpAtLevel(worldObject.InternalLevel);
        }
        else if (worldObject.IsUnit())
        {
            xpvalue = ((SharedUnit)sharedObject).Xp;
        }
        else if (worldObject.IsObstacle())
        {
            xpvalue = ((SharedObstacle)sharedObject).Xp;
        }

        return xpvalue;
    }
}
