/*
 * Installs small, fixed balance tables in static globals: a Barrack and a GuardTower, one research
 * skill, and a mocked logger. Each test asks GameBalanceHandler for a cost, time, level or rate
 * and compares it with numbers worked out from those tables. With builds a ModifierHandler holding
 * one research modifier for a single game object, and the tests use it to check how modifiers
 * scale results. The "GameData" collection keeps these tests from running in parallel with other
 * tests that change the same globals.
 */
using System;
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Implementations;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using Jalberel.Shared.Services;
using Xunit;

namespace Jalberel.Tests.Shared
{
    [Collection("GameData")]
    public class GameBalanceTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so the handler and the tables below are
        /// rebuilt every time.
        /// </summary>
        private readonly GameBalanceHandler balance = new GameBalanceHandler();

        public GameBalanceTests()
        {
            ServiceLocator<ISharedLogger>.Service = new MockedSharedLogger();
            // Barrack rows are indexed by level from 0 to MaxLevel 2, with build times 60, 120 and
            // 240; the GuardTower has one cost row that includes an Oil cost of 0.
            Globals.GameObjects.Buildings = new Dictionary<GameObjectId, SharedBuilding>
            {
                {
                    GameObjectId.Barrack, new SharedBuilding
                    {
                        Id = GameObjectId.Barrack,
                        Category = ObjectCategory.UnitProductionBuilding,
                        MaxLevel = 2,
                        Costs = new[]
                        {
                            new[] { Res(Currency.Metal, 100) },
                            new[] { Res(Currency.Metal, 200), Res(Currency.Food, 50) },
                            new[] { Res(Currency.Metal, 400) }
                        },
                        BuildTimes = new[] { 60, 120, 240 },
                        Hitpoints = 800,
                        UnitsProducedInBuilding = new Dictionary<GameObjectId, SharedUnitProduction>
                        {
                            { GameObjectId.Soldier, new SharedUnitProduction { BuildTime = 30, Costs = new[] { Res(Currency.Food, 20) } } }
                        }
                    }
                },
                {
                    GameObjectId.GuardTower, new SharedBuilding
                    {
                        Id = GameObjectId.GuardTower,
                        Category = ObjectCategory.DefenseBuilding,
                        MaxLevel = 5,
                        Costs = new[]
                        {
                            new[] { Res(Currency.Metal, 100), Res(Currency.Oil, 0), Res(Currency.Food, 40) }
                        },
                        BuildTimes = new[] { 60 },
                        Hitpoints = 1000,
                        AttackAgainstAir = 10,
                        AttackAgainstInfantry = 50,
                        AttackAgainstVehicles = 20
                    }
                }
            };
            // Skill 7 takes 100, 200 and 400 seconds for points 0, 1 and 2.
            Globals.Research.Skills = new Dictionary<int, SharedResearchSkill>
            {
                { 7, new SharedResearchSkill { Id = 7, ResearchTimePerLevel = new List<int> { 100, 200, 400 } } }
            };
        }

        private static SharedResource Res(Currency currency, float amount)
        {
            return new SharedResource { Currency = currency, Amount = amount };
        }

        private static ModifierHandler With(GameObjectId id, ModifierType type, float value)
        {
            var handler = new ModifierHandler();
            // The modifier is keyed by game object id with Research as its source, and holds one
            // value of the given type.
            handler.Add(new ModifierKey(ModifierKeyEntityType.GameObject, (int)id, ModifierSource.Research), type, new ModifierItem { Value = value });
            return handler;
        }

        [Fact]
        public void ConstructionCostsAreTheLevelsRow()
        {
            // Level 1 picks the second row, Metal 200 and Food 50.
            var costs = balance.ConstructionCostsAtLevel(GameObjectId.Barrack, 1);

            Assert.Equal(new[] { Res(Currency.Metal, 200), Res(Currency.Food, 50) }, costs);
        }

        [Fact]
        public void RepairCostsHalveNonZeroCostsThenApplyResearch()
        {
            // Row 0 is Metal 100, Oil 0, Food 40; halving the non-zero entries gives 50 and 20 and
            // drops Oil, and the factor 0.8 then gives 40 and 16.
            var costs = balance.RepairCosts(GameObjectId.GuardTower, 0, With(GameObjectId.GuardTower, ModifierType.RepairCost, 0.8f));

            Assert.Equal(new[] { Res(Currency.Metal, 40), Res(Currency.Food, 16) }, costs);
        }

        [Fact]
        public void RepairOfNonDefenseBuildingIsFree()
        {
            // The Barrack is not a defence building, so its repair costs come back as a single
            // Metal entry of 0.
            var costs = balance.RepairCosts(GameObjectId.Barrack, 0, new ModifierHandler());

            Assert.Equal(new[] { Res(Currency.Metal, 0) }, costs);
        }

        [Fact]
        public void UnitCostsAndTimeComeFromTheProducingBuilding()
        {
            // The modifier is keyed on the producing Barrack, not on the Soldier: 30 × 0.5 = 15.
            var time = balance.UnitProductionTime(GameObjectId.Soldier, With(GameObjectId.Barrack, ModifierType.UnitProductionTime, 0.5f));

            Assert.Equal(new[] { Res(Currency.Food, 20) }, balance.UnitProductionCosts(GameObjectId.Soldier));
            Assert.Equal(15f, time.ResultValue);
        }

        [Fact]
        public void UnitNoBuildingProducesGivesNothing()
        {
            // No building in the table produces a Jeep, so its costs are empty and its time is 0.
            Assert.Empty(balance.UnitProductionCosts(GameObjectId.Jeep));
            Assert.Equal(0f, balance.UnitProductionTime(GameObjectId.Jeep, new ModifierHandler()).ResultValue);
        }

        [Theory]
        [InlineData(2, 2, 120)]
        [InlineData(2, 0, 240)]
        [InlineData(3, 1, 0)]
        public void BuildTimeSplitsOverWorkersAndIsZeroPastMaxLevel(int level, int workers, int expected)
        {
            // Level 2 has time 240, split over 2 workers to give 120; 0 workers gives the full
            // 240; level 3 is past MaxLevel 2, which gives 0.
            Assert.Equal(expected, balance.GetBuildTime(GameObjectId.Barrack, level, workers));
        }

        [Fact]
        public void BuildTimeAppliesResearch()
        {
            // 240 / 2 = 120, and the factor 0.5 gives 60, a difference of 60 − 120 = −60.
            var result = balance.GetBuildTime(GameObjectId.Barrack, 2, 2, With(GameObjectId.Barrack, ModifierType.BuildTime, 0.5f));

            Assert.Equal(60f, result.ResultValue);
            Assert.Equal(-60f, result.Difference);
        }

        [Fact]
        public void BuildTimeWithoutModifierHandlerIsUnchanged()
        {
            // A null handler leaves the time as it is, so the difference is 0.
            var result = balance.GetBuildTime(GameObjectId.Barrack, 2, 2, null);

            Assert.Equal(120f, result.OriginalValue);
            Assert.Equal(120f, result.ResultValue);
            Assert.Equal(0f, result.Difference);
        }

        [Fact]
        public void ResearchTimeLeftScalesTheTimeOfTheCurrentPoints()
        {
            // Points 1 selects 200; time 1050 is halfway through the 1000–1100 window, so half of
            // 200, 100, is left.
            var status = new SharedResearchStatus { ResearchSkillId = 7, Points = 1, StartTime = 1000, AvailableFrom = 1100 };

            Assert.Equal(100, balance.GetResearchTimeLeft(status, 1050));
        }

        [Fact]
        public void ExplorationTimeLeftScalesTheModifiedDuration()
        {
            var task = new SharedExplorationTask { Duration = 1000, StartTime = 0, AvailableFrom = 1000 };

            // The 1000-second duration becomes 500 after the 0.5 factor; at time 250 three
            // quarters of the window remains, so 375 is left.
            var left = balance.GetExplorationTimeLeft(task, 250, With(GameObjectId.ExploringCamp, ModifierType.ExploreTime, 0.5f));

            Assert.Equal(375, left);
        }

        [Theory]
        [InlineData(300, 0)]
        [InlineData(301, 4)]
        [InlineData(3600, 21)]
        public void SpeedupIsFreeUpToFiveMinutes(int secondsLeft, int gold)
        {
            // Up to 300 seconds the speedup is free; 301 seconds costs 4 gold and 3600 seconds
            // costs 21.
            Assert.Equal(Res(Currency.Gold, gold), balance.SpeedupCostCanBeFree(secondsLeft));
        }

        [Fact]
        public void SpeedupNeverFreeChargesUnderTheThreshold()
        {
            // The never-free variant charges 4 gold even at 300 seconds.
            Assert.Equal(Res(Currency.Gold, 4), balance.SpeedupCostNeverFree(300));
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(9, 1)]
        [InlineData(10, 2)]
        [InlineData(799, 9)]
        [InlineData(800, 10)]
        [InlineData(1046, 10)]
        [InlineData(1047, 11)]
        [InlineData(5929, 20)]
        public void XpToLevel(int xp, int level)
        {
            // The cases sit on level boundaries: 10 xp starts level 2, 800 starts level 10, 1047
            // starts level 11 and 5929 is level 20; 0 to 9 xp is level 1.
            Assert.Equal(level, balance.XpToLevel(xp));
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(2, 10)]
        [InlineData(10, 800)]
        [InlineData(20, 5929)]
        public void LevelToXp(int level, int xp)
        {
            // The inverse of XpToLevel at the same boundaries, with level 0 giving 0 xp.
            Assert.Equal(xp, balance.LevelToXp(level));
        }

        [Theory]
        [InlineData(5, 600)]
        [InlineData(0, 0)]
        public void TravelTimeIsDistanceOverSpeedInMinutes(int speed, long seconds)
        {
            // The distance from (0, 0) to (30, 40) is 50; at speed 5 that is 10 minutes, or 600
            // seconds. Speed 0 gives 0 rather than dividing by zero.
            Assert.Equal(seconds, balance.GetTravelTime(new Point(0, 0), new Point(30, 40), speed));
        }

        [Fact]
        public void HitpointsGrowByHalfPerLevelThenResearch()
        {
            // 1000 hitpoints × (1 + 0.5 × 4) = 3000 at level 4, and the factor 1.1 gives 3300,
            // compared to 2 decimal places.
            Assert.Equal(3000, balance.GetBuildingHitpoints(GameObjectId.GuardTower, 4));
            Assert.Equal(3300f, balance.GetBuildingHitpoints(GameObjectId.GuardTower, 4, With(GameObjectId.GuardTower, ModifierType.BuildingHp, 1.1f)).ResultValue, 2);
        }

        [Theory]
        [InlineData(ObjectCategory.Air, 60)]
        [InlineData(ObjectCategory.Vehicle, 120)]
        [InlineData(ObjectCategory.Infantry, 300)]
        [InlineData(ObjectCategory.DefenseBuilding, 0)]
        public void AttackValuePerCategory(ObjectCategory category, float expected)
        {
            var handler = With(GameObjectId.GuardTower, ModifierType.BuildingOffensiveDamage, 2);

            // At level 5 with the factor 2, Air 10 becomes 60, Vehicle 20 becomes 120 and Infantry
            // 50 becomes 300; the DefenseBuilding category has no attack value, so it gives 0.
            Assert.Equal(expected, balance.GetBuildingAttackValueAgainstCategory(GameObjectId.GuardTower, 5, category, handler).ResultValue);
        }

        [Theory]
        [InlineData(1, 150, 300, 150)]
        [InlineData(10, 4000, 5000, 4000)]
        [InlineData(0, 0, 0, 0)]
        [InlineData(11, 0, 0, 0)]
        public void ResourceIncreasePerLevel(int level, float oil, float metal, float food)
        {
            // Levels 1 and 10 give the table's values; level 0 and level 11 are outside it and
            // give 0 for all three resources.
            Assert.Equal(oil, balance.OilIncreaseAtLevel(level));
            Assert.Equal(metal, balance.MetalIncreaseAtLevel(level));
            Assert.Equal(food, balance.FoodIncreaseAtLevel(level));
        }

        [Theory]
        [InlineData(WorldBaseSize.Tiny, BaseType.FoodTile, 1500)]
        [InlineData(WorldBaseSize.Small, BaseType.Meteorite, 260)]
        [InlineData(WorldBaseSize.Medium, BaseType.OilTile, 7050)]
        [InlineData(WorldBaseSize.Large, BaseType.MetalTile, 12000)]
        [InlineData(WorldBaseSize.Huge, BaseType.GoldTile, 133)]
        public void ResourceTileSpeed(WorldBaseSize size, BaseType type, float perHour)
        {
            // Each size and tile type pair has its own hourly rate, compared to within 0.01.
            Assert.Equal(perHour, balance.ResourceTileCollectSpeedPerHour(size, type), 0.01f);
        }

        [Theory]
        [InlineData((WorldBaseSize)5, BaseType.OilTile)]
        [InlineData(WorldBaseSize.Tiny, BaseType.PlayerBase)]
        public void ResourceTileSpeedThrowsOnUnknownSizeOrType(WorldBaseSize size, BaseType type)
        {
            // The size cast from 5 and the PlayerBase type are not among the cases the method
            // handles, so both throw ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => balance.ResourceTileCollectSpeedPerHour(size, type));
        }
    }
}
