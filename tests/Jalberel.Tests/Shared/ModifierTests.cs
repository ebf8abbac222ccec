/*
 * Checks how modifiers combine. Calculate chains every item stored for one key and type over a
 * base value, and AddOrUpdate replaces a type's items instead of adding to them. The helper turns
 * a group key into one key per matching building of Globals.GameObjects.Buildings. Each test gets
 * its own handler from a new class instance, but the building table is global, so the GameData
 * collection keeps tests of that collection from setting it at the same time.
 */
using System;
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;
using Xunit;

namespace Jalberel.Tests.Shared
{
    [Collection("GameData")]
    public class ModifierTests
    {
        private readonly ModifierHandler handler = new ModifierHandler();
        private readonly ModifierHandlerHelper helper;

        public ModifierTests()
        {
            // Three buildings, one per category, so each group key matches a known set: production
            // holds only Barrack, defense holds only GuardTower, and all buildings holds the
            // three.
            Globals.GameObjects.Buildings = new Dictionary<GameObjectId, SharedBuilding>
            {
                { GameObjectId.Barrack, new SharedBuilding { Id = GameObjectId.Barrack, Category = ObjectCategory.UnitProductionBuilding } },
                { GameObjectId.GuardTower, new SharedBuilding { Id = GameObjectId.GuardTower, Category = ObjectCategory.DefenseBuilding } },
                { GameObjectId.Farm, new SharedBuilding { Id = GameObjectId.Farm, Category = ObjectCategory.ResourceBuilding } }
            };
            // The helper writes into this same handler, which is why the helper tests read their
            // results through handler.
            helper = new ModifierHandlerHelper { ModifierHandler = handler };
        }

        /// <summary>
        /// Keys differ by source as well as by object: after a Card add, the check of a Research
        /// key expects nothing stored.
        /// </summary>
        private static ModifierKey Key(GameObjectId id, ModifierSource source = ModifierSource.Research)
        {
            return new ModifierKey(ModifierKeyEntityType.GameObject, (int)id, source);
        }

        /// <summary>
        /// Only Value is set, so the operator keeps its default, which these tests use as a
        /// multiplier.
        /// </summary>
        private static ModifierItem Times(float value)
        {
            return new ModifierItem { Value = value };
        }

        [Fact]
        public void CalculateChainsEveryModifierOfTheType()
        {
            handler.Add(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(1.5f));
            handler.Add(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(2));
            handler.Add(Key(GameObjectId.Farm), ModifierType.BuildTime, Times(10));

            // Both GatherSpeed items apply in turn: 10 × 1.5 = 15, then × 2 = 30, and Difference
            // is 30 − 10 = 20; the BuildTime item is left out.
            var result = handler.Calculate(Key(GameObjectId.Farm), ModifierType.GatherSpeed, 10);

            Assert.Equal(30f, result.ResultValue);
            Assert.Equal(20f, result.Difference);
        }

        [Theory]
        [InlineData(GameObjectId.Farm, ModifierType.BuildTime)]
        [InlineData(GameObjectId.Barrack, ModifierType.GatherSpeed)]
        public void CalculateWithoutModifiersKeepsTheValue(GameObjectId id, ModifierType type)
        {
            // Each case misses this modifier by type or by object, so 10 comes back unchanged with
            // a Difference of 0.
            handler.Add(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(2));

            var result = handler.Calculate(Key(id), type, 10);

            Assert.Equal(10f, result.ResultValue);
            Assert.Equal(0f, result.Difference);
        }

        [Fact]
        public void UnknownOperatorThrows()
        {
            // ModifierItem.Calculate does not handle operator value 1, and throws instead of
            // returning a value.
            var item = new ModifierItem { ModifierOperatorType = (ModifierOperatorType)1, Value = 2 };

            Assert.Throws<NotImplementedException>(() => item.Calculate(10));
        }

        [Fact]
        public void AddOrUpdateReplacesTheTypesModifiers()
        {
            handler.Add(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(2));
            handler.Add(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(2));
            // Chained, the two × 2 items would give 40; after AddOrUpdate only × 3 remains, so 10
            // gives 30.
            handler.AddOrUpdate(Key(GameObjectId.Farm), ModifierType.GatherSpeed, Times(3));

            Assert.Equal(30f, handler.Calculate(Key(GameObjectId.Farm), ModifierType.GatherSpeed, 10).ResultValue);
        }

        [Theory]
        [InlineData(ModifierKeyEntityType.AllBuildings, true, true, true)]
        [InlineData(ModifierKeyEntityType.ProductionBuildings, true, false, false)]
        [InlineData(ModifierKeyEntityType.DefensiveBuildings, false, true, false)]
        public void GroupKeyExpandsToOneKeyPerBuilding(ModifierKeyEntityType group, bool barrack, bool tower, bool farm)
        {
            // Id 0 names no object here; the helper stores the item under each matching building
            // with the Card source, and nothing under the group key itself.
            helper.Add(new ModifierKey(group, 0, ModifierSource.Card), ModifierType.BuildingHp, Times(2));

            Assert.Equal(barrack, handler.ContainsModifierType(Key(GameObjectId.Barrack, ModifierSource.Card), ModifierType.BuildingHp));
            Assert.Equal(tower, handler.ContainsModifierType(Key(GameObjectId.GuardTower, ModifierSource.Card), ModifierType.BuildingHp));
            Assert.Equal(farm, handler.ContainsModifierType(Key(GameObjectId.Farm, ModifierSource.Card), ModifierType.BuildingHp));
            Assert.False(handler.ContainsKey(Key(GameObjectId.Barrack, ModifierSource.Research)));
            Assert.False(handler.ContainsKey(new ModifierKey(group, 0, ModifierSource.Card)));
        }

        [Theory]
        [InlineData(ModifierKeyEntityType.AllBuildings)]
        [InlineData(ModifierKeyEntityType.ProductionBuildings)]
        [InlineData(ModifierKeyEntityType.DefensiveBuildings)]
        [InlineData(ModifierKeyEntityType.GameObject)]
        public void HelperAddOrUpdateReplacesPerBuilding(ModifierKeyEntityType type)
        {
            // Barrack is not defensive, so that group uses GuardTower; the key's id matters only
            // in the single-object case.
            var id = type == ModifierKeyEntityType.DefensiveBuildings ? GameObjectId.GuardTower : GameObjectId.Barrack;
            var key = new ModifierKey(type, (int)id, ModifierSource.Research);

            helper.Add(key, ModifierType.BuildTime, Times(2));
            helper.AddOrUpdate(key, ModifierType.BuildTime, Times(0.5f));

            // AddOrUpdate replaced the × 2 on the expanded key, so 10 × 0.5 = 5, where a chain
            // would have given 10.
            Assert.Equal(5f, handler.Calculate(Key(id), ModifierType.BuildTime, 10).ResultValue);
        }

        [Fact]
        public void HelperRejectsKeyWithoutType()
        {
            // Both helper methods refuse a key with no entity type by throwing
            // NotImplementedException.
            var key = new ModifierKey(ModifierKeyEntityType.None, 1, ModifierSource.Research);

            Assert.Throws<NotImplementedException>(() => helper.Add(key, ModifierType.BuildTime, Times(2)));
            Assert.Throws<NotImplementedException>(() => helper.AddOrUpdate(key, ModifierType.BuildTime, Times(2)));
        }
    }
}
