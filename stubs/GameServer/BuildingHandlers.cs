// Stand-in for the game's server (the real server is not rebuilt): the handlers that change a base —
// construct, move, upgrade, cancel, finish, repair and staff a building, collect a producer's
// resources, sell oil at a refinery, remove an obstacle, and produce, finish or cancel units. Costs
// are taken from (and refunds put back into) the stored resources: gold and mutagen on the user, oil,
// metal and food in the base's storage buildings. Each rule is the one the client applies locally
// (001 GameBalanceHandler, GameSettings), so the server's state stays what the client shows:
// Costs[n] is the price of going from level n to n + 1 (Costs[0] builds it), BuildTimes[n] the time
// to reach level n, and xp is added and taken back as the client does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace Jalberel.Stubs.Server
{
    public static partial class Handlers
    {
        // Currency numbers (001 Enums/Currency) and rules (001 GameSettings).
        private const int Oil = 0, Metal = 1, Mutagen = 2, Gold = 3, Food = 4;
        private const int ResourceBuildingCategory = 6, DefenseBuildingCategory = 7;
        private const int RefineryId = 2;
        private const float CancelRefund = 0.5f, RepairCostModifier = 0.5f;
        /// <summary>GameSettings.FreeSpeedupMinutes.</summary>
        private const int FreeSpeedupMinutes = 5;
        /// <summary>GameBalanceHandler.RemovedObstacleReward: gold for each obstacle removed.</summary>
        private const int ObstacleRewardGold = 10;
        /// <summary>GameBalanceHandler.OilValueAtLevel: money (metal) for one oil, refinery levels 1 to 10.</summary>
        private static readonly float[] OilValues = { 3f, 3.5f, 4, 4.5f, 5f, 5.5f, 6, 6.5f, 7f, 7.5f };

        private static void RegisterBuildings(Router r)
        {
            r.Add(Verb.Post, "/bases/{baseId}/buildings", ConstructBuilding);
            r.Add(Verb.Patch, "/bases/{baseId}/buildings/{buildingId}", PatchBuilding);
            r.Add(Verb.Get, "/bases/{baseId}/buildings/{buildingId}/collect", CollectResource);
            r.Add(Verb.Get, "/bases/{baseId}/buildings/{buildingId}/sell", SellOil);
            r.Add(Verb.Delete, "/bases/{baseId}/obstacles/{obstacleId}", RemoveObstacle);
            r.Add(Verb.Post, "/bases/{baseId}/buildings/{buildingId}/units", ProduceUnits);
            r.Add(Verb.Patch, "/bases/{baseId}/buildings/{buildingId}/units/{productionId}", FinishUnitProduction);
            r.Add(Verb.Delete, "/bases/{baseId}/buildings/{buildingId}/units/{productionId}", CancelUnitProduction);
        }

        /// <summary>
        /// POST {XMin, YMin, GameObjectId}: a level 1 building under construction with one civilian;
        /// answers its new id. Charges the first entry of Costs[0], as GridPlacer.ConstructBuilding does.
        /// </summary>
        private static JToken ConstructBuilding(ApiCall c)
        {
            var b = OwnBase(c);
            int objectId = c.Get<int>("GameObjectId");
            var definition = c.State.Building(objectId);
            if (definition == null) throw new ApiError(HttpStatusCode.BadRequest, "Not a building: " + objectId);
            var size = c.State.TileSize(objectId);
            var bounds = BoundsRecord.At(c.Get<int>("XMin"), c.Get<int>("YMin"), size.Item1, size.Item2);
            CheckPlace(b, bounds, null);
            Spend(c, b, LevelCosts(definition, 1).Take(1).ToList(), 1);

            var building = new WorldObjectRecord
            {
                Id = c.State.NextObjectId(),
                ObjectId = objectId,
                UserId = b.UserId,
                BaseId = b.Id,
                Bounds = bounds,
                InternalLevel = 1,
                AssignedWorkers = 1,
                StartTime = c.Now,
                AvailableFrom = c.Now + BuildTime(definition, 1, 1),
                Storage = (float?)definition["InitialStorage"] ?? 0
            };
            b.WorldObjects.Add(building);
            AddXp(c, b, LevelXp(definition, 1));
            b.WorldObjectsLastUpdated = c.Now;
            return building.Id;
        }

        /// <summary>
        /// PATCH of a building; what changes is told by the keys sent: XMin/YMin (move), Level (upgrade
        /// to the next level, or cancel back to a lower one with half its price back), AvailableFrom
        /// (finish now for gold), AssignedWorkers, IsDamaged=false (repair, paid for defence buildings),
        /// Storage (admin). Answers the building.
        /// </summary>
        private static JToken PatchBuilding(ApiCall c)
        {
            var b = OwnBase(c);
            var building = WorldObject(c, b, "buildingId");
            var definition = c.State.Building(building.ObjectId);
            if (definition == null) throw new ApiError(HttpStatusCode.BadRequest, "Not a building: " + building.Id);
            bool underConstruction = building.AvailableFrom > c.Now;

            if (c.Has("XMin") || c.Has("YMin"))
            {
                var size = c.State.TileSize(building.ObjectId);
                var bounds = BoundsRecord.At(c.Get("XMin", building.Bounds.Min.X), c.Get("YMin", building.Bounds.Min.Y), size.Item1, size.Item2);
                CheckPlace(b, bounds, building);
                building.Bounds = bounds;
            }

            if (c.Has("Level"))
            {
                int level = c.Get<int>("Level");
                int maxLevel = (int?)definition["MaxLevel"] ?? 1;
                if (level == building.InternalLevel + 1 && !underConstruction)
                {
                    if (level > maxLevel) throw new ApiError(HttpStatusCode.BadRequest, "Already at the highest level");
                    Spend(c, b, LevelCosts(definition, level), 1);
                    building.InternalLevel = level;
                    building.AssignedWorkers = 1;
                    building.StartTime = c.Now;
                    building.AvailableFrom = c.Now + BuildTime(definition, level, building.AssignedWorkers);
                    AddXp(c, b, LevelXp(definition, level));
                }
                else if (level < building.InternalLevel && underConstruction)
                {
                    Refund(c, b, LevelCosts(definition, building.InternalLevel), CancelRefund);
                    AddXp(c, b, -LevelXp(definition, building.InternalLevel));
                    building.InternalLevel = level;
                    building.AssignedWorkers = 0;
                    building.AvailableFrom = c.Now;
                    if (level <= 0) b.WorldObjects.Remove(building);
                }
                else if (level != building.InternalLevel)
                {
                    throw new ApiError(HttpStatusCode.BadRequest, "Cannot go from level " + building.InternalLevel + " to " + level);
                }
            }

            if (c.Has("AvailableFrom") && underConstruction)
            {
                // OwnBase.FinishBuilding: the gold for the time left as one civilian would take it.
                int cost = SpeedupCostCanBeFree(TimeLeftBasedOnOneCivilian(c, definition, building));
                var user = c.State.Users[b.UserId];
                if (cost > user.Gold) throw new ApiError(HttpStatusCode.BadRequest, "Not enough gold");
                user.Gold -= cost;
                building.AvailableFrom = c.Now;
            }

            if (c.Has("AssignedWorkers"))
            {
                int workers = c.Get<int>("AssignedWorkers");
                var user = c.State.Users[b.UserId];
                // OwnBase.GetFreeCivilians: the base's civilians less those on unfinished work.
                int civilians = user.CivilianPool.Count(p => (int?)p["BaseId"] == b.Id);
                int assignedElsewhere = b.WorldObjects.Where(o => o != building && o.AvailableFrom > c.Now).Sum(o => o.AssignedWorkers);
                if (workers < 0 || workers > building.AssignedWorkers && workers + assignedElsewhere > Math.Max(civilians, 1))
                {
                    throw new ApiError(HttpStatusCode.BadRequest, "Not enough civilians");
                }

                // WorldHud.SetNewFinishTime: the time left shrinks or grows with the workers.
                if (building.AvailableFrom > c.Now && workers > 0 && building.AssignedWorkers > 0)
                {
                    building.AvailableFrom = c.Now + (int)((building.AvailableFrom - c.Now) * ((double)building.AssignedWorkers / workers));
                }

                building.AssignedWorkers = workers;
            }

            if (c.Has("IsDamaged"))
            {
                bool damaged = c.Get<bool>("IsDamaged");
                // GridPlacer.repairit: a defence building's repair costs half the price of its level.
                if (building.IsDamaged && !damaged && (int?)definition["Category"] == DefenseBuildingCategory)
                {
                    int level = underConstruction ? building.InternalLevel - 1 : building.InternalLevel;
                    var costs = (definition["Costs"] as JArray)?[level] as JArray ?? new JArray();
                    Spend(c, b, costs.Select(ToResource).Where(r => r.Amount > 0).ToList(), RepairCostModifier);
                }

                building.IsDamaged = damaged;
            }

            if (c.Has("Storage")) building.Storage = c.Get<float>("Storage");

            b.WorldObjectsLastUpdated = c.Now;
            return JObject.FromObject(building);
        }

        /// <summary>
        /// GET .../collect: moves the whole units of a producer's stock into the base's storage
        /// buildings of its currency, as far as they have room (ResourceProductionBuilding.Collect);
        /// answers the amount moved.
        /// </summary>
        private static JToken CollectResource(ApiCall c)
        {
            var b = OwnBase(c);
            var producer = WorldObject(c, b, "buildingId");
            var currency = c.State.StorageCurrency(producer.ObjectId);
            if (currency == null || (int?)c.State.Building(producer.ObjectId)?["Category"] != ResourceBuildingCategory)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Not a resource building: " + producer.Id);
            }

            float moved = 0;
            float whole = (float)Math.Floor(producer.Storage);
            foreach (var store in Stores(c.State, b, currency.Value).Where(o => o != producer && !IsProducer(c.State, o)))
            {
                float room = c.State.MaxStorage(store) - (float)Math.Round(store.Storage);
                float amount = Math.Min(room, whole - moved);
                if (amount <= 0) continue;
                store.Storage += amount;
                producer.Storage -= amount;
                moved += amount;
            }

            return moved;
        }

        /// <summary>
        /// GET .../sell {Amount}: a built, undamaged refinery sells that much of the oil tanks' oil for
        /// money (metal) at its level's rate (Refinery.sell); answers the money credited.
        /// </summary>
        private static JToken SellOil(ApiCall c)
        {
            var b = OwnBase(c);
            var refinery = WorldObject(c, b, "buildingId");
            if (refinery.ObjectId != RefineryId) throw new ApiError(HttpStatusCode.BadRequest, "Not a refinery: " + refinery.Id);
            int level = refinery.AvailableFrom > c.Now ? refinery.InternalLevel - 1 : refinery.InternalLevel;
            if (refinery.IsDamaged || level <= 0) throw new ApiError(HttpStatusCode.BadRequest, "The refinery cannot sell");
            float amount = c.Get<float>("Amount");
            if (amount < 1) throw new ApiError(HttpStatusCode.BadRequest, "Nothing to sell");

            Spend(c, b, new List<ResourceRecord> { new ResourceRecord { Currency = Oil, Amount = amount } }, 1);
            float money = amount * (level > OilValues.Length ? 0 : OilValues[level - 1]);
            Refund(c, b, new List<ResourceRecord> { new ResourceRecord { Currency = Metal, Amount = money } }, 1);
            b.WorldObjectsLastUpdated = c.Now;
            return (int)money;
        }

        /// <summary>
        /// DELETE an obstacle: pays its cost (Costs[0]), gives the user its xp (TilesX * TilesY * 2) and
        /// the removal reward (GridPlacer.removeObs).
        /// </summary>
        private static JToken RemoveObstacle(ApiCall c)
        {
            var b = OwnBase(c);
            var obstacle = WorldObject(c, b, "obstacleId");
            var definition = c.State.Obstacle(obstacle.ObjectId);
            if (definition == null) throw new ApiError(HttpStatusCode.BadRequest, "Not an obstacle: " + obstacle.Id);
            var costs = (definition["Costs"] as JArray ?? new JArray()).Take(1).Select(ToResource).ToList();
            Spend(c, b, costs, 1);
            b.WorldObjects.Remove(obstacle);
            c.State.Users[b.UserId].Xp += (int)definition["TilesX"] * (int)definition["TilesY"] * 2;
            c.State.Users[b.UserId].Gold += ObstacleRewardGold;
            b.WorldObjectsLastUpdated = c.Now;
            return null;
        }

        /// <summary>
        /// POST {GameObjectId, Count}: queues units in a production building (after what it already
        /// produces); answers the production's id. The production is the units' world object in the
        /// base (BuiltIn = the building), ready at AvailableFrom.
        /// </summary>
        private static JToken ProduceUnits(ApiCall c)
        {
            var b = OwnBase(c);
            var building = WorldObject(c, b, "buildingId");
            int unitId = c.Get<int>("GameObjectId");
            int count = c.Get<int>("Count");
            if (count <= 0) throw new ApiError(HttpStatusCode.BadRequest, "Bad count");
            var production = c.State.Building(building.ObjectId)?["UnitsProducedInBuilding"]?[unitId.ToString()];
            if (production == null) throw new ApiError(HttpStatusCode.BadRequest, "Unit " + unitId + " is not produced in " + building.ObjectId);
            if (building.InternalLevel < ((int?)production["UnlockAtLevel"] ?? 0) || building.AvailableFrom > c.Now && building.InternalLevel <= 1)
            {
                throw new ApiError(HttpStatusCode.BadRequest, "Unit " + unitId + " is locked");
            }

            Spend(c, b, (production["Costs"] as JArray ?? new JArray()).Select(ToResource).ToList(), count);
            long start = Math.Max(c.Now, b.WorldObjects.Where(o => o.BuiltIn == building.Id && o.AvailableFrom > c.Now)
                .Select(o => o.AvailableFrom).DefaultIfEmpty(c.Now).Max());
            var units = new WorldObjectRecord
            {
                Id = c.State.NextObjectId(),
                ObjectId = unitId,
                Count = count,
                UserId = b.UserId,
                BaseId = b.Id,
                SourceBaseId = b.Id,
                BuiltIn = building.Id,
                StartTime = start,
                AvailableFrom = start + ((int?)production["BuildTime"] ?? 0) * count
            };
            b.WorldObjects.Add(units);
            AddXp(c, b, UnitXp(c, unitId) * count);
            b.WorldObjectsLastUpdated = c.Now;
            return units.Id;
        }

        /// <summary>PATCH {AvailableFrom}: finishes a production now for the gold of its time left (Button "unitSpeedUp").</summary>
        private static JToken FinishUnitProduction(ApiCall c)
        {
            var b = OwnBase(c);
            var units = Production(c, b);
            if (units.AvailableFrom > c.Now)
            {
                int cost = SpeedupCostNeverFree((int)(units.AvailableFrom - c.Now));
                var user = c.State.Users[b.UserId];
                if (cost > user.Gold) throw new ApiError(HttpStatusCode.BadRequest, "Not enough gold");
                user.Gold -= cost;
                units.AvailableFrom = c.Now;
            }

            b.WorldObjectsLastUpdated = c.Now;
            return JObject.FromObject(units);
        }

        private static JToken CancelUnitProduction(ApiCall c)
        {
            var b = OwnBase(c);
            var units = Production(c, b);
            if (units.AvailableFrom <= c.Now) throw new ApiError(HttpStatusCode.BadRequest, "Production already done");
            var building = b.WorldObjects.First(o => o.Id == units.BuiltIn);
            var production = c.State.Building(building.ObjectId)["UnitsProducedInBuilding"][units.ObjectId.ToString()];
            Refund(c, b, (production["Costs"] as JArray ?? new JArray()).Select(ToResource).ToList(), CancelRefund * units.Count);
            // Units.CancelUnit takes back the xp of one unit.
            AddXp(c, b, -UnitXp(c, units.ObjectId));
            b.WorldObjects.Remove(units);
            b.WorldObjectsLastUpdated = c.Now;
            return null;
        }

        // ---- helpers ----

        private static WorldObjectRecord WorldObject(ApiCall c, BaseRecord b, string param)
        {
            var id = c.LongParam(param);
            var found = b.WorldObjects.FirstOrDefault(o => o.Id == id);
            if (found == null) throw new ApiError(HttpStatusCode.NotFound, "No object " + id + " in base " + b.Id);
            return found;
        }

        private static WorldObjectRecord Production(ApiCall c, BaseRecord b)
        {
            var building = WorldObject(c, b, "buildingId");
            var units = WorldObject(c, b, "productionId");
            if (units.BuiltIn != building.Id) throw new ApiError(HttpStatusCode.NotFound, "No production " + units.Id + " in " + building.Id);
            return units;
        }

        /// <summary>Inside the base and clear of every other building or obstacle (units take no tiles).</summary>
        private static void CheckPlace(BaseRecord b, BoundsRecord bounds, WorldObjectRecord moving)
        {
            if (!b.Bounds.Contains(bounds)) throw new ApiError(HttpStatusCode.BadRequest, "Outside the base");
            if (b.WorldObjects.Any(o => o != moving && o.Bounds != null && o.Bounds.Intersects(bounds)))
            {
                throw new ApiError(HttpStatusCode.BadRequest, "The place is taken");
            }
        }

        /// <summary>The price of reaching a level: Costs[level - 1].</summary>
        private static List<ResourceRecord> LevelCosts(JObject definition, int level)
        {
            var costs = definition["Costs"] as JArray;
            if (costs == null || level < 1 || level > costs.Count) return new List<ResourceRecord>();
            return (costs[level - 1] as JArray ?? new JArray()).Select(ToResource).ToList();
        }

        private static int LevelXp(JObject definition, int level)
        {
            var xp = definition["Xp"] as JArray;
            return xp == null || level < 0 || level >= xp.Count ? 0 : (int)xp[level];
        }

        private static int UnitXp(ApiCall c, int unitId)
        {
            return (int?)c.State.Unit(unitId)?["Xp"] ?? 0;
        }

        private static void AddXp(ApiCall c, BaseRecord b, int xp)
        {
            c.State.Users[b.UserId].Xp += xp;
        }

        /// <summary>PlayerBuildingObject.TimeLeftBasedOnOneCivilian.</summary>
        private static int TimeLeftBasedOnOneCivilian(ApiCall c, JObject definition, WorldObjectRecord building)
        {
            int timeToConstruct = (int)BuildTime(definition, building.InternalLevel, 1);
            float timeLeft = (float)(building.AvailableFrom - c.Now) / (float)(building.AvailableFrom - building.StartTime);
            return (int)Math.Floor(timeToConstruct * timeLeft);
        }

        /// <summary>GameBalanceHandler.SpeedupCostCanBeFree: nothing for up to FreeSpeedupMinutes.</summary>
        private static int SpeedupCostCanBeFree(int secondsLeft)
        {
            return Math.Ceiling(secondsLeft / 60f) <= FreeSpeedupMinutes ? 0 : SpeedupCostNeverFree(secondsLeft);
        }

        /// <summary>GameBalanceHandler.SpeedupCostNeverFree.</summary>
        private static int SpeedupCostNeverFree(int secondsLeft)
        {
            var value = (int)Math.Ceiling(Math.Pow(0.016f * secondsLeft, 0.75));
            return (value < 0 || value > 10000) && secondsLeft < 0 ? 0 : value;
        }

        private static long BuildTime(JObject definition, int level, int workers)
        {
            var times = definition["BuildTimes"] as JArray;
            if (times == null || level >= times.Count) return 0;
            return (int)times[level] / Math.Max(1, workers);
        }

        private static ResourceRecord ToResource(JToken token)
        {
            return new ResourceRecord { Currency = (int)token["Currency"], Amount = (float)token["Amount"] };
        }

        private static bool IsProducer(ServerState state, WorldObjectRecord o)
        {
            return (int?)state.Building(o.ObjectId)?["Category"] == ResourceBuildingCategory;
        }

        /// <summary>The built storage buildings of a currency; a producer's stock is no storage, as the client counts it.</summary>
        private static IEnumerable<WorldObjectRecord> Stores(ServerState state, BaseRecord b, int currency)
        {
            return b.WorldObjects.Where(o => state.StorageCurrency(o.ObjectId) == currency && !IsProducer(state, o))
                .OrderBy(o => o.Id).ToList();
        }

        private static float Available(ApiCall c, BaseRecord b, int currency)
        {
            var user = c.State.Users[b.UserId];
            if (currency == Gold) return user.Gold;
            if (currency == Mutagen) return user.Mutagen;
            return Stores(c.State, b, currency).Sum(o => Math.Min(o.Storage, c.State.MaxStorage(o)));
        }

        /// <summary>Takes costs × multiplier from the stored resources, or refuses (400) if they are not all there.</summary>
        private static void Spend(ApiCall c, BaseRecord b, IList<ResourceRecord> costs, float multiplier)
        {
            var totals = costs.GroupBy(r => r.Currency).ToDictionary(g => g.Key, g => g.Sum(r => r.Amount) * multiplier);
            foreach (var total in totals)
            {
                if (Available(c, b, total.Key) + 0.001f < total.Value)
                {
                    throw new ApiError(HttpStatusCode.BadRequest, "Not enough resources (currency " + total.Key + ")");
                }
            }

            var user = c.State.Users[b.UserId];
            foreach (var total in totals)
            {
                if (total.Key == Gold) { user.Gold -= (int)Math.Ceiling(total.Value); continue; }
                if (total.Key == Mutagen) { user.Mutagen -= (int)Math.Ceiling(total.Value); continue; }
                float left = total.Value;
                foreach (var store in Stores(c.State, b, total.Key))
                {
                    store.Storage = Math.Min(store.Storage, c.State.MaxStorage(store));
                    float take = Math.Min(left, store.Storage);
                    store.Storage -= take;
                    left -= take;
                }
            }
        }

        /// <summary>Gives costs × multiplier back, as far as the storage buildings have room.</summary>
        private static void Refund(ApiCall c, BaseRecord b, IList<ResourceRecord> costs, float multiplier)
        {
            var user = c.State.Users[b.UserId];
            foreach (var cost in costs)
            {
                // OwnBase.IncreaseResources: whole units of each cost × multiplier.
                float amount = (int)(cost.Amount * multiplier);
                if (cost.Currency == Gold) { user.Gold += (int)amount; continue; }
                if (cost.Currency == Mutagen) { user.Mutagen += (int)amount; continue; }
                foreach (var store in Stores(c.State, b, cost.Currency))
                {
                    float put = Math.Min(amount, Math.Max(0, c.State.MaxStorage(store) - store.Storage));
                    store.Storage += put;
                    amount -= put;
                }
            }
        }
    }
}
