/*
 * Derives display text and ownership for world-map bases from global client state: the user in
 * UserObject.MyUser, Server.TimeStamp and GameSettings.ZombieUserId. GetOccupier combines the four
 * IsOccupiedBy checks. For a player base, ownership comes from the base's own UserId and
 * AllianceId. For a resource tile, it comes from the owner of the first unit returned by Units().
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using Jalberel.Shared.Services;
using UnityEngine;

public static class ClientBaseExtension
{
    /// <summary>
    /// Uses the centre of the bounds, not a corner.
    /// </summary>
    public static int X(this ClientBase clientBase)
    {
        return clientBase.Bounds.Center.X;
    }

    public static int Y(this ClientBase clientBase)
    {
        return clientBase.Bounds.Center.Y;
    }

    /// <summary>
    /// Meteorites and the four resource tile types get localized text. For each tile type, every
    /// size resolves to the same text id. A size not listed falls through to the break, and then to
    /// the stored Name, as do all other base types.
    /// </summary>
    public static String Name(this ClientBase clientBase)
    {
        switch (clientBase.BaseType)
        {
            case BaseType.Meteorite:
                return LanguageManager.getText(2841);
            case BaseType.GoldTile:
                switch (clientBase.WorldBaseSize)
                {
                    case WorldBaseSize.Tiny:
                    case WorldBaseSize.Small:
                        return LanguageManager.getText(2881);
                    case WorldBaseSize.Medium:
                        return LanguageManager.getText(2881);
                    case WorldBaseSize.Large:
                    case WorldBaseSize.Huge:
                        return LanguageManager.getText(2881);
                }
                break;
            case BaseType.MetalTile:
                switch (clientBase.WorldBaseSize)
                {
                    case WorldBaseSize.Tiny:
                    case WorldBaseSize.Small:
                        return LanguageManager.getText(2875);
                    case WorldBaseSize.Medium:
                        return LanguageManager.getText(2875);
                    case WorldBaseSize.Large:
                    case WorldBaseSize.Huge:
                        return LanguageManager.getText(2875);
                }
                break;
            case BaseType.OilTile:
                switch (clientBase.WorldBaseSize)
                {
                    case WorldBaseSize.Tiny:
                    case WorldBaseSize.Small:
                        return LanguageManager.getText(2878);
                    case WorldBaseSize.Medium:
                        return LanguageManager.getText(2878);
                    case WorldBaseSize.Large:
                    case WorldBaseSize.Huge:
                        return LanguageManager.getText(2878);
                }
                break;
            case BaseType.FoodTile:
                switch (clientBase.WorldBaseSize)
                {
                    case WorldBaseSize.Tiny:
                    case WorldBaseSize.Small:
                        return LanguageManager.getText(2872);
                    case WorldBaseSize.Medium:
                        return LanguageManager.getText(2872);
                    case WorldBaseSize.Large:
                    case WorldBaseSize.Huge:
                        return LanguageManager.getText(2872);
                }
                break;
        }
        return clientBase.Name;
    }

    /// <summary>
    /// The label is not localized. Sizes Tiny to Huge map to 1 to 5, so Medium gives "Level 3".
    /// </summary>
    public static String NameAsResourceTile(this ClientBase clientBase)
    {
        var level = "1";
        switch (clientBase.WorldBaseSize)
        {
            case WorldBaseSize.Tiny:
                level = "1";
                break;
            case WorldBaseSize.Small:
                level = "2";
                break;
            case WorldBaseSize.Medium:
                level = "3";
                break;
            case WorldBaseSize.Large:
                level = "4";
                break;
            case WorldBaseSize.Huge:
                level = "5";
                break;
            // An unknown size is logged and shown as level 1 rather than failing.
            default:
                Debugger.Warning("The specified WorldBaseSize has no implementation, using default value.", Debugger.LogCategory.None);
                level = "1";
                break;

        }
        return "Level " + level;
    }

    public static String UserName(this ClientBase clientBase)
    {
        // BaseType.PlayerBase is assumed to mean the object is a ClientPlayerBase. Otherwise the
        // cast throws.
        if (clientBase.BaseType == BaseType.PlayerBase)
        {
            var theBase = (ClientPlayerBase)clientBase;
            if (theBase.UserName != null)
            {
                return theBase.UserName;
            }
        }
        // The same placeholder text is used for non-player bases and for a missing name.
        return LanguageManager.getText(2842);
    }

    public static String AllianceName(this ClientBase clientBase)
    {
        if (clientBase.BaseType == BaseType.PlayerBase)
        {
            var theBase = (ClientPlayerBase)clientBase;
            if (theBase.AllianceName != null)
            {
                return theBase.AllianceName;
            }
        }
        return LanguageManager.getText(2842);
    }

    public static bool IsShielded(this ClientPlayerBase clientPlayerBase)
    {
        // The comparison is strict, so the shield counts as expired at the exact JammerDate
        // second.
        return clientPlayerBase.JammerDate > Server.TimeStamp;
    }

    public static List<ClientWorldObject> UnitsCurrentlyInBase(this ClientBase clientBase)
    {
        // The time is read once, so every unit is tested against the same instant.
        int now = Server.TimeStamp;
        var list = new List<ClientWorldObject>();
        var units = clientBase.Units();
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i];
            // A unit counts only once its AvailableFrom has passed (equal to now counts). It must
            // also still belong to this base by BaseId.
            if (unit.AvailableFrom <= now && unit.BaseId == clientBase.Id)
            {
                list.Add(unit);
            }
        }
        return list;
    }

    /// <summary>
    /// Order matters because the checks overlap. Your own base also passes the alliance test, and
    /// your own tile passes the enemy test when you have no alliance. Checking "me" first gives the
    /// intended single answer.
    /// </summary>
    public static BaseOccupier GetOccupier(this ClientBase clientBase)
    {
        if (clientBase.IsOccupiedByMe())
            return BaseOccupier.You;
        if (clientBase.IsOccupiedByAlliance())
            return BaseOccupier.Alliance;
        if (clientBase.IsOccupiedByEnemy())
            return BaseOccupier.Enemy;
        if (clientBase.IsOccupiedByZombie())
            return BaseOccupier.Zombie;
        return BaseOccupier.None;
    }

    public static bool IsOccupiedByMe(this ClientBase clientBase)
    {
        // Other base types are never counted as yours.
        if (clientBase is ClientPlayerBase)
        {
            if (clientBase.UserId == UserObject.MyUser.Id)
                return true;
        }
        else if (clientBase is ClientResourceTile)
        {
            var units = clientBase.Units();
            // A tile with a null or empty unit list is unoccupied. Only the first unit's owner
            // decides.
            if (units != null && units.Count > 0)
            {
                if (units[0].UserId == UserObject.MyUser.Id)
                    return true;
            }
        }
        return false;
    }

    public static bool IsOccupiedByAlliance(this ClientBase clientBase)
    {
        // Without an alliance, nothing counts as alliance-occupied.
        if (UserObject.MyUser.HasAlliance)
        {
            if (clientBase as ClientPlayerBase != null)
            {
                if ((clientBase as ClientPlayerBase).AllianceId == UserObject.MyUser.AllianceId)
                    return true;
            }
            else if (clientBase is ClientResourceTile)
            {
                var units = clientBase.Units();
                if (units != null && units.Count > 0)
                {
                    var members = UserObject.MyUser.Alliance.Members;
                    // Members are matched by user id. This includes the current user if the member
                    // list contains them.
                    if (members.Any(p => p.Id == units[0].UserId))
                        return true;
                }
            }
        }
        return false;
    }

    public static bool IsOccupiedByEnemy(this ClientBase clientBase)
    {
        ClientPlayerBase playerBase = clientBase as ClientPlayerBase;
        if (playerBase != null)
        {
            if (clientBase.UserId != UserObject.MyUser.Id)
            {
                // A foreign base counts as enemy when its alliance differs, or when you have no
                // alliance at all, even if the AllianceIds happen to be equal.
                if (playerBase.AllianceId != UserObject.MyUser.AllianceId || !UserObject.MyUser.HasAlliance)
                    return true;
            }
        }
        else if (clientBase is ClientResourceTile)
        {
            var units = clientBase.Units();
            if (units != null && units.Count > 0)
            {
                // With no alliance, any non-zombie occupant counts, including yourself.
                // GetOccupier catches that case earlier.
                if (!UserObject.MyUser.HasAlliance)
                    return units[0].UserId != GameSettings.ZombieUserId;
                
                var members = UserObject.MyUser.Alliance.Members;
                if (members.Any(p => p.Id == units[0].UserId))
                    return false;

                // An alliance member's tile returned false above. Here only a zombie occupant
                // yields false.
                if (units[0].UserId != GameSettings.ZombieUserId)
                    return true;
            }
        }
        return false;
    }

    public static bool IsOccupiedByZombie(this ClientBase clientBase)
    {
        // Only resource tiles can be zombie-occupied. Player bases always return false.
        if (clientBase is ClientResourceTile)
        {
            var units = clientBase.Units();
            if (units != null && units.Count > 0)
            {
                if (units[0].UserId == GameSettings.ZombieUserId)
                    return true;
            }
        }
        return false;
    }
}
