/*
 * Handles the player's own base on the client: resource stock and capacity, production rates, unit
 * slots, free civilians, the dome and radar scene objects, and paying gold to finish a building at
 * once. Oil, metal and food are not kept in one number. They sit in the StorageBuilding component
 * of each storage building, found by filtering BaseSceneObjects by type. The increase and reduce
 * helpers fill or drain those buildings in list order and then refresh the matching UI value. Gold
 * and mutagen are read from and written to UserObject.MyUser instead. FinishBuilding changes local
 * state and gold at once and queues a server request, whose static callbacks get the building back
 * from the queue item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;
#pragma warning disable 618
// ReSharper disable SuspiciousTypeConversion.Global

public class OwnBase : PlayerBase
{
    public BaseInteraction BaseInteractionInstance;
    /// <summary>
    /// Rebuilt on every access by filtering the user's whole civilian pool by this base's Id, so
    /// each read returns a new list.
    /// </summary>
    public List<ClientCivilian> Civilians { get { return UserObject.MyUser.CivilianPool.Where(x => x.BaseId == Id).ToList(); } }
    public float LastOil { get; set; }
    public float LastMetal { get; set; }
    public float LastFood { get; set; }
    /// <summary>
    /// First throws InvalidOperationException when Buildings() holds no ResearchCenter.
    /// </summary>
    public long ResearchCenterId { get { return Buildings().First(x => x.ObjectId == GameObjectId.ResearchCenter).Id; } }

    public void DeactivateDome()
    {
        // Puts the jammer time ten seconds behind server time, so it already counts as past when
        // compared with Server.TimeStamp; then the dome object is hidden.
        JammerDate = Server.TimeStamp - 10;

        GetDomeSprite().SetActive(false);
    }

    GameObject GetDomeSprite()
    {
        // The path is built from the base Id, and the dome object must exist under it at call
        // time.
        return GameObject.Find("/World/Base/Icon/baseicon_" + Id + "/Dome").gameObject;
    }

    public void ActivateRadarEffect()
    {
        GetRadarEffect().SetActive(true);
    }

    public void DeactivateRadarEffect()
    {
        GetRadarEffect().SetActive(false);
    }

    GameObject GetRadarEffect()
    {
        // The path combines the base Id and the bounds centre; for Id 7 and centre (12,30) it is
        // "/World/Base/Gravel/PlayerBase_7_12x30/RadarObject".
        var radarFx = GameObject.Find("/World/Base/Gravel/PlayerBase_" + Id + "_" + Bounds.Center.X + "x" + Bounds.Center.Y + "/RadarObject").gameObject;
        return radarFx;
    }

    public bool CanAfford(SharedResource cost)
    {
        return CanAfford(new[] { cost });
    }

    public bool HasBuilding(GameObjectId building)
    {
        var buildings = GetBuildingObjectsOfType(building);
        return buildings.Count > 0;
    }

    public bool CanAfford(SharedResource[] costs)
    {
        // All returns true for an empty array. Each entry is checked on its own, so two entries of
        // the same currency are not added together before comparing.
        return costs.All(cost => GetResourceAmount(cost.Currency) >= cost.Amount);
    }

    public float GetResourceAmount(Currency currency)
    {
        // Oil, food and metal are summed from their storage building type; gold and mutagen come
        // from the user; any other currency throws.
        switch (currency)
        {
            case Currency.Oil:
                return GetResourceAmount(GameObjectId.OilTank);

            case Currency.Food:
                return GetResourceAmount(GameObjectId.FoodSilo);

            case Currency.Metal:
                return GetResourceAmount(GameObjectId.Warehouse);

            case Currency.Gold:
                return UserObject.MyUser.Gold;

            case Currency.Mutagen:
                return UserObject.MyUser.Mutagen;

            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    public float GetResourceAmount(GameObjectId type)
    {
        var buildings = GetBuildingObjectsOfType(type);
        // Only built buildings count. The float sum is rounded with Mathf.RoundToInt, which sends
        // halves to the even integer, so 2.5 gives 2. The result is returned as a float.
        var totalStorage = buildings.Where(resourceBuilding => resourceBuilding.isBuilt()).Sum(resourceBuilding => resourceBuilding.GetComponent<StorageBuilding>().CurrentAmount);

        return Mathf.RoundToInt(totalStorage);
    }

    public int GetMaxUnitCapacity()
    {
        var buildings = GetBuildingObjectsOfType(GameObjectId.CommandCenter);

        // Each built command center adds its storage at its current level from the static building
        // data. GetTotalUnitSlots counts unbuilt ones too and truncates each one.
        float totalCapacity = buildings.Where(p => p.isBuilt()).Sum(p => GameObjects.Buildings[p.Item.ObjectId].MaxStorageAtLevel(p.Item.CurrentLevel()));

        return Mathf.RoundToInt(totalCapacity);
    }
    
    public int GetMaxCivilianCapacity()
    {
        IGameBalanceHandler iGameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        var buildings = GetBuildingObjectsOfType(GameObjectId.LivingQuarters);

        // Every living quarters counts here, built or not, unlike the storage and unit capacity
        // sums.
        return buildings.Sum(p => iGameBalanceHandler.GetLivingQuarterCivilianCapacityByLevel(p.Item.CurrentLevel()));
    }

    public int GetMaxOilStorage()
    {
        return GetMaxStorage(GameObjectId.OilTank);
    }

    public int GetMaxMetalStorage()
    {
        return GetMaxStorage(GameObjectId.Warehouse);
    }

    public int GetMaxFoodStorage()
    {
        return GetMaxStorage(GameObjectId.FoodSilo);
    }

    public int GetMaxStorage(GameObjectId type)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(type);

        // Capacity from the static building data for each built building of the type, rounded once
        // after summing.
        float totalResourceCapacity = buildings.Where(p => p.isBuilt()).Sum(p => GameObjects.Buildings[p.Item.ObjectId].MaxStorageAtLevel(p.Item.CurrentLevel()));

        return Mathf.RoundToInt(totalResourceCapacity);
    }

    public int GetProductionRate(GameObjectId type)
    {
        float totalProductionRate = 0;
        var buildings = GetBuildingObjectsOfType(type);

        foreach (var resourceBuilding in buildings)
        {
            if (resourceBuilding.isBuilt())
            {
                // The damaged and boosted factors multiply the per-building rate one after the
                // other. With a base of 100, a damaged factor of 0.5 and a boost of 2, a damaged
                // boosted building adds 100.
                float buildingProductionRate = GetProductionRateForBuildingAtLevel(resourceBuilding.Item.ObjectId, resourceBuilding.Item.CurrentLevel());

                if (resourceBuilding.Item.IsDamaged)
                {
                    buildingProductionRate *= GameSettings.DamagedProduction;
                }

                if (resourceBuilding.Item.IsBoosted)
                {
                    buildingProductionRate *= GameSettings.BoostIncrease;
                }

                totalProductionRate += buildingProductionRate;
            }
        }

        return Mathf.RoundToInt(totalProductionRate);
    }

    public float GetProductionRateForBuildingAtLevel(GameObjectId buildingType, int level)
    {
        if (buildingType == GameObjectId.OilPump)
        {
            return ServiceLocator<IGameBalanceHandler>.Service.OilIncreaseAtLevel(level);
        }
        if (buildingType == GameObjectId.Farm)
        {
            return ServiceLocator<IGameBalanceHandler>.Service.FoodIncreaseAtLevel(level);
        }
        if (buildingType == GameObjectId.Metalworks)
        {
            return ServiceLocator<IGameBalanceHandler>.Service.MetalIncreaseAtLevel(level);
        }
        // Any type other than the three producers gives 0, so GetProductionRate for a storage type
        // returns 0.
        return 0;
    }

    public void IncreaseOil(int oil)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.OilTank);

        IncreaseResource(buildings, oil);
        UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
    }

    public void IncreaseMetal(int metal)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.Warehouse);

        IncreaseResource(buildings, metal);
        UserObject.Instance.UserBaseUiValues.UpdateMetalValueUi();
    }

    public void IncreaseFood(int food)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.FoodSilo);

        IncreaseResource(buildings, food);
        UserObject.Instance.UserBaseUiValues.UpdateFoodValueUi();
    }

    /// <summary>
    /// Fills buildings in list order, built or not. If the room left exceeds the amount, the whole
    /// amount goes in and the loop stops. Otherwise the building is set to max and the room,
    /// truncated to int, is taken off. Example: adding 500 with a first tank at 800 of 1000 fills
    /// it and carries 300 to the next one. Anything beyond the total room is dropped.
    /// </summary>
    void IncreaseResource(List<GraphicalBaseObject> buildings, int amount)
    {
        foreach (var resourceBuilding in buildings)
        {
            var storageBuilding = resourceBuilding.GetComponent<StorageBuilding>();

            float max = GameObjects.Buildings[resourceBuilding.Item.ObjectId].MaxStorageAtLevel(resourceBuilding.Item.CurrentLevel());
            float diff = max - storageBuilding.CurrentAmount;

            if (diff > amount)
            {
                storageBuilding.CurrentAmount += amount;
                break;
            }

            storageBuilding.CurrentAmount = max;
            amount -= (int)diff;
        }
    }

    private void ReduceOil(int oil)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.OilTank);

        ReduceResource(buildings, oil);
        UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
    }

    private void ReduceMetal(int metal)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.Warehouse);

        ReduceResource(buildings, metal);
        UserObject.Instance.UserBaseUiValues.UpdateMetalValueUi();
    }

    private void ReduceFood(int food)
    {
        List<GraphicalBaseObject> buildings = GetBuildingObjectsOfType(GameObjectId.FoodSilo);

        ReduceResource(buildings, food);
        UserObject.Instance.UserBaseUiValues.UpdateFoodValueUi();
    }

    /// <summary>
    /// Drains buildings in list order until the rest fits in one. Example: taking 300 from stores
    /// holding 100 and 500 leaves 0 and 300. If all stores together hold less, each is set to 0 and
    /// the shortfall is ignored, so callers check CanAfford first.
    /// </summary>
    void ReduceResource(List<GraphicalBaseObject> buildings, int amount)
    {
        float rest = amount;

        foreach (var resourceBuilding in buildings)
        {
            var storageBuilding = resourceBuilding.GetComponent<StorageBuilding>();

            if (storageBuilding.CurrentAmount - rest >= 0)
            {
                storageBuilding.CurrentAmount -= rest;
                break;
            }

            rest -= storageBuilding.CurrentAmount;
            storageBuilding.CurrentAmount = 0;
        }
    }

    public void ReduceResources(SharedResource[] resources, int multiplier = 1, GoldChangeSource changeSource = GoldChangeSource.None)
    {
        foreach (SharedResource cost in resources)
        {
            // The cast applies to cost.Amount before the multiplier, so any fraction is dropped
            // before multiplying.
            int amount = (int) cost.Amount*multiplier;

            switch (cost.Currency)
            {
                case Currency.Oil:
                    ReduceOil(amount);
                    break;
                    
                case Currency.Metal:
                    ReduceMetal(amount);
                    break;
                    
                case Currency.Food:
                    ReduceFood(amount);
                    break;
                    
                case Currency.Mutagen:
                    // Mutagen is set directly with no lower bound here. Gold goes through
                    // ModifyGold so the change source is passed along.
                    UserObject.MyUser.SetMutagen(UserObject.MyUser.Mutagen - amount);
                    break;
                    
                case Currency.Gold:
                    UserObject.MyUser.ModifyGold(-amount, changeSource);
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public void IncreaseResources(SharedResource[] resources, float multiplier = 1, GoldChangeSource changeSource = GoldChangeSource.None)
    {
        foreach (SharedResource cost in resources)
        {
            // The multiplier is applied in float and truncated per currency: 10 × 1.5 gives 15,
            // and 3 × 0.5 gives 1.5, which becomes 1.
            float amount = cost.Amount*multiplier;

            switch (cost.Currency)
            {
                case Currency.Oil:
                    IncreaseOil((int) amount);
                    break;
                    
                case Currency.Metal:
                    IncreaseMetal((int) amount);
                    break;
                    
                case Currency.Food:
                    IncreaseFood((int) amount);
                    break;
                    
                case Currency.Mutagen:
                    UserObject.MyUser.SetMutagen((int) (UserObject.MyUser.Mutagen + amount));
                    break;
                    
                case Currency.Gold:
                    UserObject.MyUser.ModifyGold((int) amount, changeSource);
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    public List<GraphicalBaseObject> GetBuildingObjectsOfType(GameObjectId type)
    {
        // Returns a new list, so callers may change it without touching BaseSceneObjects.
        return BaseSceneObjects.Where(t => t.Item.ObjectId == type).ToList();
    }

    public List<ClientWorldObject> GetUnitsInProductionInBuilding(long buildingUniqueId)
    {
        // A unit is in production while AvailableFrom is still ahead of server time. The result is
        // sorted so the unit finishing last comes first.
        var unitsInProduction = Units().Where(unit =>
                    unit.AvailableFrom > Server.TimeStamp).//Unit is in production
                Where(unit =>
                      unit.BuiltIn == buildingUniqueId).//Unit is built in the building specified
                OrderByDescending(x => x.AvailableFrom);

        return unitsInProduction.ToList();
    }

    public int GetTotalUnitSlots()
    {
        return Buildings().Where(building => building.ObjectId == GameObjectId.CommandCenter).Sum(building => (int)GameObjects.Buildings[building.ObjectId].MaxStorageAtLevel(building.CurrentLevel()));
    }

    /// <summary>
    /// A level of -1 means the radar's current level; any other value gives the range at that
    /// level. Only the first radar is used, and with none the fixed no-radar distance is returned.
    /// The grid range is turned into world units through the x of GridToWorldPos and truncated.
    /// </summary>
    public int GetRadarViewDistance(int level = -1)
    {
        GraphicalBaseObject radarBuilding = GetBuildingObjectsOfType(GameObjectId.Radar).FirstOrDefault();
        if (radarBuilding == null)
        {
            return GameSettings.NoRadarViewDistance;
        }

        if (level == -1)
        {
            level = radarBuilding.Item.CurrentLevel();
        }

        int radarViewDistance = ServiceLocator<IGameBalanceHandler>.Service.RadarViewDistance(level);

        return (int)Map.GridToWorldPos(new Jalberel.Shared.Models.Util.Point(radarViewDistance, radarViewDistance)).x;
    }

    public int GetSlotsUsedByUnitsUnderProduction()
    {
        // Reads World.Instance.CurrentBase, not this instance. It counts units with SourceBaseId
        // 0, a future AvailableFrom and a set BuiltIn, weighted by each type's slot size.
        return World.Instance.CurrentBase.UnitsOwnedByBase().Where(unit => unit.SourceBaseId == 0 && unit.AvailableFrom > Server.TimeStamp && unit.BuiltIn != null).Sum(unit => unit.Count * GameObjects.Units[unit.ObjectId].Slots);
    }

    public int GetNumMovements()
    {
        return Troops.OutgoingMovements.Count(p => p.SourceBase.Id == Id);
    }

    public int GetTotalSlotsUsedInBase()
    {
        int totalSlotsUsed = UnitsOwnedByBase().Sum(unit => unit.Count * GameObjects.Units[unit.ObjectId].Slots);
        // Units out on attacks still take slots; they are taken from World.Instance.CurrentBase.
        totalSlotsUsed += World.Instance.CurrentBase.GetSlotsUsedByAttackingUnits();

        return totalSlotsUsed;
    }

    public int GetSlotsUsedByAttackingUnits()
    {
        // For each attack sent from this base, every unit type's Count is weighted by that type's
        // slot size.
        int totalSlotsUsed = Troops.Attacks.Where(p => p.SourceBase.Id == Id).Sum(attack => attack.AttackingItems.Sum(unit => unit.Value.Count * GameObjects.Units[unit.Key].Slots));

        return totalSlotsUsed;
    }

    public int GetSlotsUsedByOccupyingUnits()
    {
        // Units whose BaseId differs from the user's first base are counted as occupying.
        return UnitsOwnedByBase().Where(x => x.BaseId != UserObject.MyUser.Bases.First().Id).Sum(unit => unit.Count * GameObjects.Units[unit.ObjectId].Slots);
    }

    public void ChangeName(string newName)
    {
        Name = newName;
        // Both labels are found by fixed UI paths; the list item's path uses the current base Id,
        // not this instance's Id.
        Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/baseCLONE/baseName").GetComponent<TMPro.TextMeshPro>().text = newName;
        Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/baseListCLONE/alphaPanel/BaseListGrid/baseItem_" + World.Instance.CurrentBase.Id + "/baseItemLabel").GetComponent<TMPro.TextMeshPro>().text = newName;
        BaseInteractionInstance.UpdateInfo(this);
    }
    
    public GraphicalBaseObject GetBuildingNearestCompletion()
    {
        // Starts at int.MaxValue and keeps the building with the smallest positive time left; on a
        // tie the first one stays. If nothing is in progress, alert text 87 is shown and null is
        // returned, which callers must handle.
        long minSeconds = int.MaxValue;
        GraphicalBaseObject closeToCompletion = null;
        foreach (var building in BaseSceneObjects)
        {
            var remainingBuildingCompletion = building.Item.AvailableFrom - Server.TimeStamp;

            if (remainingBuildingCompletion > 0 && remainingBuildingCompletion < minSeconds)
            {
                minSeconds = remainingBuildingCompletion;
                closeToCompletion = building;
            }
        }

        if (closeToCompletion == null)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(87), HudAlertType.Info, HudAlertDuration.Normal);
        }

        return closeToCompletion;
    }

    public bool HasFreeCivilian()
    {
        return GetFreeCivilians() >= 1;
    }

    public int GetFreeCivilians()
    {
        // Free civilians are the current base's civilians minus those exploring and minus the
        // workers on objects not yet available. Example: 10 − 2 − 3 gives 5.
        int total = World.Instance.CurrentBase.Civilians.Count;
        int assigned = WorldObjects.Where(p => p.AvailableFrom > Server.TimeStamp).Sum(p => p.AssignedWorkers);
        int missions = ExplorationManager.Instance.CiviliansCurrentlyExploring;

        return total - missions - assigned;
    }

    public void FinishBuilding(PlayerBuildingObject buildingObject)
    {
        //Currently not in progress
        if (!buildingObject.Item.IsUnderProduction()) return;

        //Require at least 4 seconds remaining to finish now
        int remainingTime = buildingObject.TimeLeftBasedOnOneCivilian();
        if (remainingTime < 4)
        {
            return;
        }

        // The price comes from the balance handler for the remaining time. It is truncated to int
        // and compared with the user's gold before anything changes.
        var totalCost = (int) ServiceLocator<IGameBalanceHandler>.Service.SpeedupCostCanBeFree(remainingTime).Amount;

        if (totalCost > UserObject.MyUser.Gold)
        {
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(293) + " {0}", string.Empty), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        // The building goes with the request so the static callbacks can get it back. Everything
        // below runs at once without waiting for the reply. The failure callback only shows an
        // alert and does not restore the times or the gold.
        ClientRequestQueue.AddItem(new FinishBuildingRequest(World.Instance.CurrentBase.Id, buildingObject.Item.Id), FinishBuildingRequestSuccess, FinishBuildingRequestFailed, buildingObject);

        //customize hud element as per current business logic
        buildingObject.GetHudOfType(ProgressType.Upgrade).FinishNow();
        // Both times are put into the past so the building is already available, with StartTime
        // still ahead of AvailableFrom.
        buildingObject.Item.StartTime = Server.TimeStamp - 2;
        buildingObject.Item.AvailableFrom = Server.TimeStamp - 1;

        UserObject.MyUser.ModifyGold(-totalCost, GoldChangeSource.Building);
        AudioHandler.Instance.FxManager.PlayOneShot("construction_finish_now");
    }

    public static void FinishBuildingRequestSuccess(Response response)
    {
        // PassedOnObject is the building queued in FinishBuilding. Finishing an exploring camp
        // reloads the exploration tasks.
        var buildingObject = (PlayerBuildingObject)response.QueueItem.PassedOnObject;

        if (buildingObject.Item.ObjectId == GameObjectId.ExploringCamp)
        {
            ExplorationManager.Instance.RequestExplorationTasks();
        }
    }

    public static void FinishBuildingRequestFailed(Response response)
    {
        AlertsManager.Instance.Add(string.Format(LanguageManager.getText(293) + " {0}", string.Empty), HudAlertType.Info, HudAlertDuration.Normal);
    }

    /// <summary>
    /// Only the first WorldObjects entry of the type is changed; if none exists, nothing happens.
    /// </summary>
    public void AddUnits(GameObjectId type, int amount)
    {
        for (int i = 0; i < WorldObjects.Count; i++)
        {
            var unit = WorldObjects[i];
            if (unit.ObjectId == type)
            {
                unit.Count += amount;
                break;
            }
        }
    }

    /// <summary>
    /// Takes from the available units of the type across several entries in order. Example:
    /// removing 5 from entries of 3 and 4 leaves 0 and 2. If the total is not enough, the entries
    /// already reduced stay reduced and an exception names the missing count.
    /// </summary>
    public void RemoveUnits(GameObjectId type, int amount)
    {
        var units = AvailableUnitsOwnedByBaseOwner();
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i];
            if (unit.ObjectId == type)
            {
                if (unit.Count >= amount)
                {
                    unit.Count -= amount;
                    amount = 0;
                }
                else
                {
                    amount -= unit.Count;
                    unit.Count = 0;
                }
            }

            if (amount == 0)
            {
                return;
            }
        }

        throw new Exception(string.Format("Not enough units of type {0} to remove, {1} missing", type, amount));
    }
}
