/*
 * Checks the shared and client data objects in isolation: how bases, world objects, alliances and
 * users classify and filter what they hold, and how SharedResource values add, compare, scale,
 * merge, cap and clear. Classification reads Globals.GameObjects.AllGameObjects, a static table
 * from object id to definition. The constructor replaces that table before each test, since xUnit
 * builds a new instance of the class for every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Xunit;

namespace Jalberel.Tests.Shared
{
    /// <summary>
    /// xUnit runs no two tests of one collection in parallel, so tests sharing the "GameData"
    /// collection never see each other's replaced table.
    /// </summary>
    [Collection("GameData")]
    public class DtoTests
    {
        public DtoTests()
        {
            // One definition per classification: Barrack a building, Soldier a unit, Obstacle1 an
            // obstacle. The Jeep entry that WorldObjectCategory adds is dropped again by the next
            // constructor.
            Globals.GameObjects.AllGameObjects = new Dictionary<GameObjectId, SharedGameObject>
            {
                { GameObjectId.Barrack, new SharedBuilding { Id = GameObjectId.Barrack, Category = ObjectCategory.UnitProductionBuilding } },
                { GameObjectId.Soldier, new SharedUnit { Id = GameObjectId.Soldier, Category = ObjectCategory.Infantry } },
                { GameObjectId.Obstacle1, new SharedObstacle { Id = GameObjectId.Obstacle1, Category = ObjectCategory.Obstacle } }
            };
        }

        /// <summary>
        /// UserId defaults to 1, the owner of the bases built in these tests.
        /// </summary>
        private static ClientWorldObject Object(GameObjectId id, int userId = 1)
        {
            return new ClientWorldObject { ObjectId = id, UserId = userId };
        }

        private static SharedResource Res(Currency currency, float amount)
        {
            return new SharedResource { Currency = currency, Amount = amount };
        }

        [Fact]
        public void BaseFiltersObjectsByCategoryAndOwner()
        {
            var clientBase = new ClientBase { UserId = 1 };
            clientBase.WorldObjects.AddRange(new[]
            {
                Object(GameObjectId.Barrack), Object(GameObjectId.Soldier), Object(GameObjectId.Soldier, 2), Object(GameObjectId.Obstacle1)
            });

            // Units keeps both soldiers whatever their owner, while UnitsOwnedByBase keeps only
            // the one whose UserId matches the base's, 1.
            Assert.Equal(new[] { GameObjectId.Barrack }, clientBase.Buildings().Select(p => p.ObjectId));
            Assert.Equal(new[] { 1, 2 }, clientBase.Units().Select(p => p.UserId));
            Assert.Equal(new[] { GameObjectId.Obstacle1 }, clientBase.Obstacles().Select(p => p.ObjectId));
            Assert.Equal(new[] { 1 }, clientBase.UnitsOwnedByBase().Select(p => p.UserId));
        }

        [Fact]
        public void BaseWithoutObjectsFiltersToNull()
        {
            // With WorldObjects null the filters return null, not an empty sequence.
            var clientBase = new ClientBase { WorldObjects = null };

            Assert.Null(clientBase.Buildings());
            Assert.Null(clientBase.UnitsOwnedByBase());
        }

        [Theory]
        [InlineData(BaseType.Meteorite, true)]
        [InlineData(BaseType.FoodTile, true)]
        [InlineData(BaseType.MetalTile, true)]
        [InlineData(BaseType.OilTile, true)]
        [InlineData(BaseType.GoldTile, true)]
        [InlineData(BaseType.PlayerBase, false)]
        [InlineData(BaseType.City, false)]
        [InlineData(BaseType.None, false)]
        public void ResourceTileBaseTypes(BaseType type, bool isTile)
        {
            // Meteorite counts as a resource tile alongside the four resource kinds.
            Assert.Equal(isTile, new ClientBase { BaseType = type }.IsResourceTile());
        }

        [Theory]
        [InlineData(ObjectCategory.Obstacle, false, false, true)]
        [InlineData(ObjectCategory.UnitProductionBuilding, true, false, false)]
        [InlineData(ObjectCategory.OtherBuilding, true, false, false)]
        [InlineData(ObjectCategory.ResourceBuilding, true, false, false)]
        [InlineData(ObjectCategory.DefenseBuilding, true, false, false)]
        [InlineData(ObjectCategory.SlotBuilding, true, false, false)]
        [InlineData(ObjectCategory.ResearchBuilding, true, false, false)]
        [InlineData(ObjectCategory.AnyBuilding, true, false, false)]
        [InlineData(ObjectCategory.Infantry, false, true, false)]
        [InlineData(ObjectCategory.Vehicle, false, true, false)]
        [InlineData(ObjectCategory.Air, false, true, false)]
        public void WorldObjectCategory(ObjectCategory category, bool building, bool unit, bool obstacle)
        {
            // Jeep gets a bare SharedGameObject of the case's category, so the classification
            // follows the category alone.
            Globals.GameObjects.AllGameObjects[GameObjectId.Jeep] = new SharedGameObject { Category = category };
            var worldObject = Object(GameObjectId.Jeep);

            Assert.Equal(building, worldObject.IsBuilding());
            Assert.Equal(unit, worldObject.IsUnit());
            Assert.Equal(obstacle, worldObject.IsObstacle());
        }

        [Fact]
        public void AllianceMembers()
        {
            var alliance = new ClientAlliance { MaxMembers = 2 };
            // Id 4 is listed twice; the count of 3, not the distinct ids, is held against
            // MaxMembers of 2.
            alliance.Members.AddRange(new[] { new ClientUser { Id = 4 }, new ClientUser { Id = 5 }, new ClientUser { Id = 4 } });

            Assert.True(alliance.IsFull());
            // Only the first member with id 4 is removed, leaving [5, 4]; the absent id 6 is
            // ignored without throwing.
            alliance.RemoveMember(4);
            alliance.RemoveMember(6);

            Assert.Equal(new[] { 5, 4 }, alliance.Members.Select(p => p.Id));
            Assert.True(alliance.HasMember(4));
            Assert.False(alliance.HasMember(6));
            // Two members still fill MaxMembers of 2: full means the limit has been reached.
            Assert.True(alliance.IsFull());
            alliance.RemoveMember(4);
            Assert.False(alliance.IsFull());
        }

        [Theory]
        [InlineData(null, 0, false, false)]
        [InlineData("", 7, false, false)]
        [InlineData("Wolves", 7, true, true)]
        [InlineData("Wolves", 8, true, false)]
        public void MyUserAllianceComesFromTheAllianceObject(string name, int leader, bool hasAlliance, bool isLeader)
        {
            // AllianceId stays 0, so both flags come from the Alliance object alone: a null or
            // empty Name means no alliance, and leadership means Leader equals the user's Id of 7.
            // "Wolves" with Leader 8 is an alliance without leadership.
            var user = new ClientMyUser { Id = 7, AllianceId = 0, Alliance = new ClientAlliance { Name = name, Leader = leader } };

            Assert.Equal(hasAlliance, user.HasAlliance);
            Assert.Equal(isLeader, user.IsLeaderOfAlliance);
        }

        [Fact]
        public void MyUserWorldObjectsSpanAllBases()
        {
            var user = new ClientMyUser();
            // No bases gives an empty sequence, not null.
            Assert.Empty(user.WorldObjects);

            user.Bases = new List<ClientPlayerBase>
            {
                new ClientPlayerBase { WorldObjects = { Object(GameObjectId.Barrack) } },
                new ClientPlayerBase { WorldObjects = { Object(GameObjectId.Soldier), Object(GameObjectId.Obstacle1) } }
            };

            Assert.Equal(new[] { GameObjectId.Barrack, GameObjectId.Soldier, GameObjectId.Obstacle1 }, user.WorldObjects.Select(p => p.ObjectId));
        }

        [Fact]
        public void ResourceArithmeticNeedsOneCurrency()
        {
            Assert.Equal(Res(Currency.Oil, 15), Res(Currency.Oil, 10) + Res(Currency.Oil, 5));
            Assert.Equal(Res(Currency.Oil, 5), Res(Currency.Oil, 10) - Res(Currency.Oil, 5));
            Assert.Throws<ArgumentException>(() => Res(Currency.Oil, 10) + Res(Currency.Gold, 5));
            Assert.Throws<ArgumentException>(() => Res(Currency.Oil, 10) - Res(Currency.Gold, 5));
        }

        [Fact]
        public void ResourcesOrderByCurrencyThenAmount()
        {
            Assert.True(Res(Currency.Oil, 10) < Res(Currency.Oil, 11));
            // Currency is compared before amount: 1 Metal ranks above 100 Oil.
            Assert.True(Res(Currency.Metal, 1) > Res(Currency.Oil, 100));
            Assert.True(Res(Currency.Oil, 10) == Res(Currency.Oil, 10));
            Assert.True(Res(Currency.Oil, 10) != Res(Currency.Metal, 10));
            Assert.Equal(0, Res(Currency.Oil, 10).CompareTo(Res(Currency.Oil, 10)));
            // Comparing with something that is not a resource, here an int, throws.
            Assert.Throws<ArgumentException>(() => Res(Currency.Oil, 10).CompareTo(10));
        }

        [Fact]
        public void MultiplyReturnsNewResources()
        {
            var resources = new[] { Res(Currency.Metal, 10) };

            Assert.Equal(new[] { Res(Currency.Metal, 15) }, SharedResource.MultiplyResources(resources, 1.5f));
            // The input still holds 10, so the product of 15 is in new objects.
            Assert.Equal(10f, resources[0].Amount);
        }

        [Fact]
        public void MergeSumsPerCurrency()
        {
            var resources = new List<SharedResource> { Res(Currency.Oil, 10), Res(Currency.Food, 1) };
            var merged = SharedResource.MergeResources(resources, new List<SharedResource> { Res(Currency.Oil, 5), Res(Currency.Gold, 2) });

            // Currencies keep the first list's order, and Gold, found only in the second list, is
            // appended; Oil sums 10 + 5 = 15.
            Assert.Equal(new[] { Res(Currency.Oil, 15), Res(Currency.Food, 1), Res(Currency.Gold, 2) }, merged);
            // The caller's list is left as it was, so merging it again does not count the added resources twice.
            Assert.Equal(new[] { Res(Currency.Oil, 10), Res(Currency.Food, 1) }, resources);
        }

        [Theory]
        [InlineData(60, 40, 50, 30, 20)]
        [InlineData(6, 4, 50, 6, 4)]
        [InlineData(0, 0, 50, 0, 0)]
        public void CapScalesDownByShare(float oil, float food, float cap, float cappedOil, float cappedFood)
        {
            // When the total is over the cap, each currency keeps its share of it: 60 + 40 = 100
            // against a cap of 50 gives a factor of 0.5, so 30 and 20. A total of 10 is under the
            // cap and stays unchanged; a total of 0 stays 0, not NaN.
            var capped = SharedResource.CapResources(new[] { Res(Currency.Oil, oil), Res(Currency.Food, food) }, cap);

            // The scaling is float arithmetic, so amounts are compared within 0.001.
            Assert.Equal(cappedOil, capped[0].Amount, 0.001f);
            Assert.Equal(cappedFood, capped[1].Amount, 0.001f);
        }

        [Fact]
        public void ClearZerosAmountsKeepingCurrencies()
        {
            Assert.Equal(new[] { Res(Currency.Oil, 0), Res(Currency.Gold, 0) }, SharedResource.Clear(new[] { Res(Currency.Oil, 3), Res(Currency.Gold, 4) }));
        }

        [Fact]
        public void GameWorldsWithoutARoundCompareWithoutThrowing()
        {
            Func<SharedGameRound, SharedGameWorld> world = round => new SharedGameWorld { Id = "world1", GameRound = round };

            // Equals copes with a null GameRound on either side: two nulls are equal, and a null
            // against a set round is not equal.
            Assert.True(world(null).Equals(world(null)));
            Assert.False(world(null).Equals(world(new SharedGameRound { Id = 1 })));
            Assert.False(world(new SharedGameRound { Id = 1 }).Equals(world(null)));
            // Two distinct round objects with the same Id make equal worlds.
            Assert.True(world(new SharedGameRound { Id = 1 }).Equals(world(new SharedGameRound { Id = 1 })));
        }
    }
}
