/*
 * Computes game balance values: costs, timers, hitpoints, attack, production rates, XP levels and
 * power scores, mostly from the building and unit tables in Globals.GameObjects and from
 * GameSettings. Many results are passed through an IModifierHandler keyed by a game object id with
 * ModifierSource.Research, so research bonuses are applied after the base value is derived. Some
 * methods call each other: the power scores reuse the build-time and production-time calculations
 * with an empty ModifierHandler, so those scores are based on unmodified values, and XpToLevel and
 * LevelToXp share the same level table and growth formula.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using Jalberel.Shared.Services;

namespace Jalberel.Shared.Handlers.Implementations
{
    public sealed class GameBalanceHandler : IGameBalanceHandler
    {
        /// <summary>
        /// Buildings that are not defense buildings get a single zero-Metal entry. Defense
        /// buildings get each positive construction cost at this level, scaled by
        /// RepairCostModifier and then by the research RepairCost modifier.
        /// </summary>
        public SharedResource[] RepairCosts(GameObjectId gameObjectId, int level, IModifierHandler modifierHandler)
        {
            if (!Globals.GameObjects.Buildings[gameObjectId].IsDefenseBuilding())
            {
                return new[]
                {
                    new SharedResource
                    {
                        Currency = Currency.Metal,
                        Amount = 0
                    }
                };
            }
            var allCosts = Globals.GameObjects.Buildings[gameObjectId].CostsAtLevel(level);
            // Zero and negative costs are dropped first, so the result array holds only currencies
            // that actually cost something.
            var costs = allCosts.Where(x => x.Amount > 0).ToArray();
            var list = new SharedResource[costs.Length];

            for (var index = 0; index < costs.Length; index++)
            {
                var cost = costs[index];
                var amount = cost.Amount * GameSettings.RepairCostModifier;
                var result = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)gameObjectId, ModifierSource.Research), ModifierType.RepairCost, amount);
                list[index] = new SharedResource
                {
                    Currency = cost.Currency,
                    Amount = result.ResultValue
                };
            }

            return list;
        }

        /// <summary>
        /// Seconds are rounded up to whole minutes before they are compared with
        /// FreeSpeedupMinutes: 61 seconds counts as 2 minutes.
        /// </summary>
        public SharedResource SpeedupCostCanBeFree(int secondsLeft)
        {
            if (Math.Ceiling(secondsLeft / 60f) <= GameSettings.FreeSpeedupMinutes)
            {
                return new SharedResource
                {
                    Amount = 0,
                    Currency = Currency.Gold
                };
            }

            return SpeedupCostNeverFree(secondsLeft);
        }

        public SharedResource SpeedupCostNeverFree(int secondsLeft)
        {
            var value = SpeedupCostNeverFreeInternal(secondsLeft);
            return new SharedResource
            {
                Amount = value,
                Currency = Currency.Gold
            };
        }

        /// <summary>
        /// Gold cost is ceil((0.016 * seconds)^0.75): 3600 seconds gives 57.6^0.75 ≈ 20.9, so the
        /// cost is 21.
        /// </summary>
        private int SpeedupCostNeverFreeInternal(int secondsLeft)
        {
            var value = (int)Math.Ceiling(Math.Pow(0.016f * secondsLeft, 0.75));

            // A value outside 0..10000 is reset to 0 only when secondsLeft is negative; otherwise
            // the computed value is returned unchanged.
            if (value < 0 || value > 10000)
            {
                if (secondsLeft < 0)
                {
                    Debug.WriteLine("WARNING: Speedup cost gold amount is abnormal: Timeleft = " + secondsLeft);
                    value = 0;
                }
            }
            return value;
        }

        /// <summary>
        /// The time left is the table research time for the current Points, scaled by the share of
        /// the StartTime..AvailableFrom interval still remaining. For example, start 0, end 100,
        /// now 75 and a 400 research time give 0.25 * 400 = 100.
        /// </summary>
        public int GetResearchTimeLeft(SharedResearchStatus status, long now)
        {
            var perc = (status.AvailableFrom - now) / (float)(status.AvailableFrom - status.StartTime);
            var researchTime = Globals.Research.Skills[status.ResearchSkillId].ResearchTimePerLevel[status.Points];
            var timeLeftCalc = (int)Math.Floor(researchTime * perc);
            return timeLeftCalc;
        }

        /// <summary>
        /// Applies the same remaining-fraction scaling as research, but to the exploration duration
        /// after the research ExploreTime modifier has been applied.
        /// </summary>
        public int GetExplorationTimeLeft(SharedExplorationTask task, long now, IModifierHandler modifierHandler)
        {
            var modifierData = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)GameObjectId.ExploringCamp, ModifierSource.Research), ModifierType.ExploreTime, task.Duration);
            var perc = (task.AvailableFrom - now) / (float)(task.AvailableFrom - task.StartTime);
            var timeLeftCalc = (int)Math.Floor(modifierData.ResultValue * perc);

            return timeLeftCalc;
        }

        /// <summary>
        /// Levels run from 1 to 10; level 0 or below, or anything above 10, returns 0. For example,
        /// level 4 gives 4.5.
        /// </summary>
        public float OilValueAtLevel(int level)
        {
            var values = new[] { 3f, 3.5f, 4, 4.5f, 5f, 5.5f, 6, 6.5f, 7f, 7.5f };

            return level <= 0 || values.Length < level ? 0.0f : values[level - 1];
        }

        /// <summary>
        /// The table value is multiplied by SpeedMultiplier; level 3 gives 500 * SpeedMultiplier.
        /// </summary>
        public float OilIncreaseAtLevel(int level)
        {
            var values = new[] { 150, 300, 500, 750, 1050, 1400, 1800, 2300, 3000, 4000 };

            return level <= 0 || values.Length < level ? 0.0f : values[level - 1] * GameSettings.SpeedMultiplier;
        }

        public float MetalIncreaseAtLevel(int level)
        {
            var values = new[] { 300, 500, 750, 1050, 1400, 1800, 2300, 3000, 4000, 5000 };

            return level <= 0 || values.Length < level ? 0.0f : values[level - 1] * GameSettings.SpeedMultiplier;
        }

        public float FoodIncreaseAtLevel(int level)
        {
            var values = new[] { 150, 300, 500, 750, 1050, 1400, 1800, 2300, 3000, 4000 };

            return level <= 0 || values.Length < level ? 0.0f : values[level - 1] * GameSettings.SpeedMultiplier;
        }

        /// <summary>
        /// Level 0 is special-cased to 152, because the general formula would give 0; level 1 gives
        /// 304 and level 3 gives 912.
        /// </summary>
        public int RadarViewDistance(int level)
        {
            if (level == 0)
            {
                return 152;
            }

            return 152 * level * 2;
        }

        /// <summary>
        /// Level L starts at LevelToXp(L). XP below the last table entry returns the index of the
        /// first threshold above it, so XP between XpLevels[2] and XpLevels[3] is level 3, and XP
        /// below XpLevels[0] is level 0.
        /// </summary>
        public int XpToLevel(int xp)
        {
            if (xp < GameSettings.XpLevels[GameSettings.XpLevels.Length - 1])
            {
                for (var i = 0; i < GameSettings.XpLevels.Length; i++)
                {
                    var xpLevel = GameSettings.XpLevels[i];
                    if (xp < xpLevel)
                    {
                        return (i);
                    }
                }
            }
            else
            {
                // Past the table, the search walks upward from Length + 1 using the power formula
                // in LevelToXp and returns the last level whose threshold has been reached.
                var i = GameSettings.XpLevels.Length + 1;

                while (true)
                {
                    if (xp < LevelToXp(i))
                    {
                        return (i - 1);
                    }
                    i++;
                }
            }
            // Reached only if no table entry exceeds xp, which the check on the last entry rules
            // out.
            throw new Exception("Error in XpToLevel where xp=" + xp);
        }

        /// <summary>
        /// Levels below 1 are treated as 1. Levels beyond the table use (int)level^2.9; for
        /// example, level 20, if it lies past the table, gives 5929.
        /// </summary>
        public int LevelToXp(int level)
        {
            if (level < 1)
            {
                level = 1;
            }
            return (level <= GameSettings.XpLevels.Length) ? GameSettings.XpLevels[level - 1] : (int) Math.Pow(level, 2.90f);
        }

        public ModifierResult GetBuildingHitpoints(GameObjectId gameObjectId, int level, IModifierHandler modifierHandler)
        {
            var hp = GetBuildingHitpoints(gameObjectId, level);
            var result = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)gameObjectId, ModifierSource.Research), ModifierType.BuildingHp, hp);
            return result;
        }

        /// <summary>
        /// Hitpoints grow by half the base value per level, using float division: 1000 base
        /// hitpoints at level 3 give 2500.
        /// </summary>
        public int GetBuildingHitpoints(GameObjectId gameObjectId, int level)
        {
            var building = Globals.GameObjects.Buildings[gameObjectId];
            return (int)(building.Hitpoints * (1 + level / 2f));
        }

        /// <summary>
        /// Attack grows by 40% of the base value per level, so level 5 triples it. Categories other
        /// than Air, Vehicle and Infantry return an empty result without consulting the modifiers.
        /// </summary>
        public ModifierResult GetBuildingAttackValueAgainstCategory(GameObjectId gameObjectId, int buildingLevel, ObjectCategory category, IModifierHandler modifierHandler)
        {
            var building = Globals.GameObjects.Buildings[gameObjectId];
            var key = new ModifierKey(ModifierKeyEntityType.GameObject, (int)building.Id, ModifierSource.Research);
            int attackValue;
            switch (category)
            {
                case ObjectCategory.Air:
                    attackValue = (int)(building.AttackAgainstAir * (1 + (buildingLevel * 0.4f)));
                    break;
                case ObjectCategory.Vehicle:
                    attackValue = (int)(building.AttackAgainstVehicles * (1 + (buildingLevel * 0.4f)));
                    break;
                case ObjectCategory.Infantry:
                    attackValue = (int)(building.AttackAgainstInfantry * (1 + (buildingLevel * 0.4f)));
                    break;
                default:
                    return new ModifierResult();

            }
            var result = modifierHandler.Calculate(key, ModifierType.BuildingOffensiveDamage, attackValue);
            return result;
        }

        public int GetBuildTime(GameObjectId gameObjectId, int level, int numWorkers)
        {
            var building = Globals.GameObjects.Buildings[gameObjectId];
            // Levels above MaxLevel cost no time.
            if (level > building.MaxLevel)
            {
                return 0;
            }

            return building.BuildTimeAtLevel(level, numWorkers);
        }

        /// <summary>
        /// A null handler yields the unmodified build time with Difference 0.
        /// </summary>
        public ModifierResult GetBuildTime(GameObjectId gameObjectId, int level, int numWorkers, IModifierHandler modifierHandler)
        {
            var buildTime = GetBuildTime(gameObjectId, level, numWorkers);
            if (modifierHandler != null)
            {
                var result = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)gameObjectId, ModifierSource.Research), ModifierType.BuildTime, buildTime);
                return result;
            }
            return new ModifierResult
            {
                OriginalValue = buildTime,
                ResultValue = buildTime,
                Difference = 0
            };
        }

        /// <summary>
        /// The research adjustment is looked up under ModifierType.BuildingHp for this unit id.
        /// </summary>
        public int UnitHitpoints(GameObjectId gameObjectId, IModifierHandler modifierHandler = null)
        {
            var unit = Globals.GameObjects.Units[gameObjectId];
            var value = unit.Hitpoints;
            if (modifierHandler != null)
            {
                var result = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)gameObjectId, ModifierSource.Research),
                    ModifierType.BuildingHp, value);
                value = (int)result.ResultValue;
            }

            return value;
        }

        /// <summary>
        /// Passes 0 and the LivingQuarters MaxLevel as the Clamp bounds for the level itself.
        /// </summary>
        public int GetLivingQuarterCivilianCapacityByLevel(int level)
        {
            var max = Globals.GameObjects.Buildings[GameObjectId.LivingQuarters].MaxLevel;
            return level.Clamp(0, max);
        }

        /// <summary>
        /// Returns the ratio of current to new workers; going from 2 workers to 4 gives 0.5.
        /// </summary>
        public double TimePercentDifferenceNewWorkerCount(int currentNumberOfWorkers, int newNumberOfWorkers)
        {
            float percTimeDilation = currentNumberOfWorkers / (float)newNumberOfWorkers;
            return percTimeDilation;
        }

        public long GetTravelTime(Point from, Point to, int speed)
        {
            long travelTime = 0;
            // A speed of zero or less yields 0 instead of being used as a divisor.
            if (speed > 0)
            {
                long dist = Point.Distance(from, to);
                travelTime = dist * GameSettings.UnitSpeedConst / speed / GameSettings.SpeedMultiplier;
            }

            return travelTime;
        }

        public ModifierResult GetExplorationTime(SharedExplorationTask task, IModifierHandler modifierHandler)
        {
            var result = modifierHandler.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)GameObjectId.ExploringCamp, ModifierSource.Research), ModifierType.ExploreTime, task.Duration);
            return result;
        }

        public SharedResource[] ConstructionCostsAtLevel(GameObjectId gameObjectId, int level)
        {
            var building = Globals.GameObjects.Buildings[gameObjectId];
            return building.CostsAtLevel(level);
        }

        /// <summary>
        /// Uses the first building, in dictionary enumeration order, that lists the unit. The
        /// modifier key is that building's id, not the unit's. If no building produces the unit,
        /// the method logs a warning and returns an empty result.
        /// </summary>
        public ModifierResult UnitProductionTime(GameObjectId unitId, IModifierHandler modifierHandler)
        {
            var produceOptions = Globals.GameObjects.Buildings.FirstOrDefault(x => x.Value.UnitsProducedInBuilding != null && x.Value.UnitsProducedInBuilding.ContainsKey(unitId));
            if (produceOptions.Value == null)
            {
                ServiceLocator<ISharedLogger>.Service.Warning("No building was found to produce this unit. Id = " + unitId);
                return new ModifierResult();
            }
            var productionTime = produceOptions.Value.UnitsProducedInBuilding[unitId].BuildTime;
            var key = new ModifierKey(ModifierKeyEntityType.GameObject, (int)produceOptions.Key, ModifierSource.Research);

            var result = modifierHandler.Calculate(key, ModifierType.UnitProductionTime, productionTime);
            return result;
        }

        /// <summary>
        /// Uses the same producer lookup as UnitProductionTime; a missing producer gives an empty
        /// array.
        /// </summary>
        public SharedResource[] UnitProductionCosts(GameObjectId unitId)
        {
            var produceOptions = Globals.GameObjects.Buildings.FirstOrDefault(x => x.Value.UnitsProducedInBuilding != null && x.Value.UnitsProducedInBuilding.ContainsKey(unitId));
            if (produceOptions.Value == null)
            {
                ServiceLocator<ISharedLogger>.Service.Warning("No building was found to produce this unit. Id = " + unitId);
                return new SharedResource[] { };
            }
            return produceOptions.Value.UnitsProducedInBuilding[unitId].Costs;
        }

        public int GetPlayerLevelWhenOilUnlocks()
        {
            // The first entry of the OilTank's unlock levels is taken as the level at which oil
            // unlocks.
            return Globals.GameObjects.Buildings[GameObjectId.OilTank].UnlocksOneAtLevels[0];
        }

        public int GetPlayerLevelWhenMutagenUnlocks()
        {
            return 12;
        }

        /// <summary>
        /// Carry capacity is the base value that the research GatherSpeed modifier scales.
        /// </summary>
        public ModifierResult UnitCollectSpeedPerHour(GameObjectId gameObjectId, IModifierHandler modifierHandler)
        {
            var unit = Globals.GameObjects.Units[gameObjectId];
            var carryCapacity = unit.CarryCapacity;

            var key = new ModifierKey(ModifierKeyEntityType.GameObject, (int) gameObjectId, ModifierSource.Research);
            var result = modifierHandler.Calculate(key, ModifierType.GatherSpeed, carryCapacity);
            return result;
        }

        /// <summary>
        /// Multiplies the resource type's base rate by the size multiplier: a Medium FoodTile gives
        /// 1500 * 4.7 = 7050. Unknown sizes or types throw.
        /// </summary>
        public float ResourceTileCollectSpeedPerHour(WorldBaseSize size, BaseType baseType)
        {
            float sizeRandomBonusMult = 1f;

            switch (size)
            {
                case WorldBaseSize.Tiny:
                    break;
                case WorldBaseSize.Small:
                    sizeRandomBonusMult = 2.6f;
                    break;
                case WorldBaseSize.Medium:
                    sizeRandomBonusMult = 4.7f;
                    break;
                case WorldBaseSize.Large:
                    sizeRandomBonusMult = 8f;
                    break;
                case WorldBaseSize.Huge:
                    sizeRandomBonusMult = 13.3f;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("size", size, null);
            }

            int baseRandomBonus = 0;
            switch (baseType)
            {
                case BaseType.FoodTile:
                    baseRandomBonus = 1500;
                    break;
                case BaseType.MetalTile:
                    baseRandomBonus = 1500;
                    break;
                case BaseType.OilTile:
                    baseRandomBonus = 1500;
                    break;
                case BaseType.Meteorite:
                    baseRandomBonus = 100;
                    break;
                case BaseType.GoldTile:
                    baseRandomBonus = 10;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("baseType", baseType, null);
            }

            return baseRandomBonus * sizeRandomBonusMult;
        }

        public SharedResource[] RemovedObstacleReward(GameObjectId obstacleId)
        {
            return new[]
            {
                new SharedResource
                {
                    Currency = Currency.Gold,
                    Amount = 10
                }
            };
        }

        public float ProtectedResourcesByVault(int vaultLevel)
        {
            var vault = Globals.GameObjects.Buildings[GameObjectId.StorageVault];
            var value = vault.MaxStorageAtLevel(vaultLevel);
            return value;
        }

        /// <summary>
        /// A fresh ModifierHandler has no entries, so the build time for one worker stays
        /// unmodified. Power is each cost divided by 100, summed, plus the build time divided by
        /// 100.
        /// </summary>
        public float GetPowerForBuilding(GameObjectId gameObjectId, int level)
        {
            var costs = ConstructionCostsAtLevel(gameObjectId, level);
            var buildTime = GetBuildTime(gameObjectId, level, 1, new ModifierHandler()).ResultValue;
            var power = costs.Sum(p => p.Amount / 100) + buildTime / 100;
            return power;
        }

        /// <summary>
        /// Power is the unmodified production time multiplied by the amount, divided by 100.
        /// </summary>
        public float GetPowerFromUnit(GameObjectId gameObjectId, int amount)
        {
            var productionTime = UnitProductionTime(gameObjectId, new ModifierHandler()).ResultValue * amount;
            return productionTime / 100;
        }

        /// <summary>
        /// Only the dictionary keys are read; the counts do not affect the result. An empty
        /// dictionary returns int.MaxValue.
        /// </summary>
        public int GetSpeedOfSlowestUnit(System.Collections.Generic.Dictionary<GameObjectId, int> unitList)
        {
            int slowestSpeed = int.MaxValue;
            if (unitList.Count > 0)
            {
                slowestSpeed = unitList.Min(p => Globals.GameObjects.Units[p.Key].Speed);
            }

            return slowestSpeed;
        }
    }
}
