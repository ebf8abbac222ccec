/*
 * Represents one troop march from a source to a target: its departure and arrival times, an
 * optional attack id, and the units it carries. SetId fills missing points from the bases'
 * coordinates and builds a string key from them. The three SetUnits overloads all end in the
 * dictionary-of-counts version, which turns each unit type into an AttackItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared.Attacks;
using Jalberel.Shared.Models.Util;
using UnityEngine;

public class TroopMovement
{
    public long ArrivalTime;
    public int AttackId;
    public long DepartureTime;
    public string Id;
    public ClientBase SourceBase;
    public Jalberel.Shared.Models.Util.Point SourcePoint;
    public ClientBase TargetBase;
    public Jalberel.Shared.Models.Util.Point TargetPoint;
    public GameObject TroopGameObject;
    public TroopsMove TroopMoveScript;
    public List<AttackItem> Units;
    public Vector3 PointsToCoordinate;

    public TroopMovement()
    {
        // At construction every field is still default, so Id is built from null points and zero
        // times; call SetId again after assigning the fields.
        SetId();
    }

    public bool IsAttack
    {
        // An AttackId of zero or less marks a march that is not an attack.
        get { return AttackId > 0; }
    }

    public bool IsIncoming
    {
        // True when the target base belongs to the current user; TargetBase must be set before
        // this is read.
        get { return UserObject.MyUser.Bases.Any(p => p.Id == TargetBase.Id); }
    }

    public void SetId()
    {
        if (SourcePoint == null && SourceBase != null)
        {
            SourcePoint = new Jalberel.Shared.Models.Util.Point(SourceBase.X(), SourceBase.Y());
        }

        if (TargetPoint == null && TargetBase != null)
        {
            TargetPoint = new Jalberel.Shared.Models.Util.Point(TargetBase.X(), TargetBase.Y());
        }

        // For example, source point A, target point B, departure 100 and arrival 160 give
        // "A_B_100_160", using each point's string form.
        Id = SourcePoint + "_" + TargetPoint + "_" + DepartureTime + "_" + ArrivalTime;
    }


    public void SetUnits(Dictionary<GameObjectId, ClientAttackingItem> units, int baseId, int userId)
    {
        var countsByType = units.ToDictionary(key => key.Key, value => value.Value.Count);
        SetUnits(countsByType, baseId, userId);
    }

    public void SetUnits(List<ClientWorldObject> units)
    {
        var countsByType = new Dictionary<GameObjectId, int>();
        foreach (var worldObject in units)
        {
            // When a unit type repeats, its counts are summed.
            if (!countsByType.ContainsKey(worldObject.ObjectId))
            {
                countsByType.Add(worldObject.ObjectId, worldObject.Count);
            }
            else
            {
                countsByType[worldObject.ObjectId] += worldObject.Count;
            }
        }

        // Base and user ids come from the first object only; an empty list leaves Units unchanged.
        var firstUnit = units.FirstOrDefault();
        if (firstUnit != null) SetUnits(countsByType, firstUnit.BaseId, firstUnit.UserId);
    }

    public void SetUnits(Dictionary<GameObjectId, int> units, int baseId, int userId)
    {
        var attackItems = new List<AttackItem>();
        for (int i = 0; i < units.Count; i++)
        {
            KeyValuePair<GameObjectId, int> unit = units.ElementAt(i);
            // Every item gets the same baseId and userId.
            var item = new AttackItem {Id = unit.Key, Count = unit.Value, BaseId = baseId, UserId = userId};
            attackItems.Add(item);
        }

        Units = attackItems;
    }
}
