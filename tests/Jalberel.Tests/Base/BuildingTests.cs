using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;
using Jalberel.Stubs.Server;
using MarkUX.Views;
using Xunit;
using static Jalberel.Tests.Base.BaseGame;

namespace Jalberel.Tests.Base
{
    /// <summary>
    /// The own base's jobs from their handlers against the server stand-in. The starting base (the
    /// stand-in's GameData.json) holds 400 oil, metal and food in its tanks, 100 food in the farm,
    /// 100 gold and five civilians.
    /// </summary>
    public class BuildingTests
    {
        private static PlayerBuildingObject ConstructFarm()
        {
            GridPlacer.Instance.PlaceNewBuilding(GameObjectId.Farm);
            var farm = GridPlacer.Selected;
            GridPlacer.Instance.ApplySelected();
            Assert.True(StartedGame.RunUntil(() => farm.Item.Id > 0));
            return farm;
        }

        [Fact]
        public void ConstructingAFarm_ChargesItsPriceAndTheReplyGivesItTheServersId()
        {
            Assert.True(BaseGame.Start());
            var xp = UserObject.MyUser.Xp;

            var farm = ConstructFarm();

            var stored = OnServer(farm.Item.Id);
            Assert.NotNull(stored);
            Assert.Equal((int)GameObjectId.Farm, stored.ObjectId);
            Assert.Equal(farm.Item.Bounds.Min.X, stored.Bounds.Min.X);
            Assert.Equal(farm.Item.Bounds.Min.Y, stored.Bounds.Min.Y);
            Assert.Equal(1, stored.InternalLevel);
            Assert.Equal(1, stored.AssignedWorkers);
            // Costs[0] = 80 metal; 10 s to build with one civilian.
            Assert.Equal(320, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(320f, ServerStored(GameObjectId.Warehouse));
            Assert.InRange(stored.AvailableFrom - stored.StartTime, 10, 10);
            Assert.InRange(farm.Item.AvailableFrom - stored.AvailableFrom, -2, 2);
            Assert.Equal(xp + 2, UserObject.MyUser.Xp);
            Assert.Equal(xp + 2, ServerUser.Xp);
        }

        [Fact]
        public void PickingABuildingThatCannotBePaid_OnlyTellsWhy()
        {
            Assert.True(BaseGame.Start(data => StartingObject(data, GameObjectId.Warehouse)["Storage"] = 50));
            ViewManager.Instance.SwitchView(ViewType.Shop, null);
            StartedGame.RunFrames(15);
            var shop = ViewManager.Instance.Shop;
            // Category 2: the Production tab, where the farm (80 metal) is.
            MarkupTaps.TapShopCategory(2);
            var index = shop.ShopContentItems.FindIndex(p => p.Type == GameObjectId.Farm);
            Assert.True(shop.ShopContentItems[index].Locked);

            MarkupTaps.TapShopRow("Content", (index + 1).ToString());
            StartedGame.RunFrames(5);

            Assert.Equal(LanguageManager.getText(2903), AlertText());
            Assert.NotEqual(BuildingInteractionState.Placing, GridPlacer.Instance.CurrentState);
            Assert.DoesNotContain(GameServer.Current.Log, l => l.StartsWith("POST /bases/"));
            Assert.Equal(50, Own.GetResourceAmount(Currency.Metal));
        }

        [Fact]
        public void MovingABuilding_SendsItsNewCorner()
        {
            Assert.True(BaseGame.Start());
            var silo = Building(GameObjectId.FoodSilo);
            var to = new Point(Own.Bounds.Min.X + 12, Own.Bounds.Min.Y + 14);

            GridPlacer.Instance.ForceSelection(silo);
            GridPlacer.Instance.StateInfo.NewGridPos = to;
            GridPlacer.Instance.ApplySelected();

            Assert.True(StartedGame.RunUntil(() => OnServer(silo.Item.Id).Bounds.Min.X == to.X));
            Assert.Equal(to.Y, OnServer(silo.Item.Id).Bounds.Min.Y);
            Assert.Equal(to.X, silo.Item.Bounds.Min.X);
        }

        [Fact]
        public void UpgradingAnOilTank_ChargesTheNextLevelsPriceAndStartsItsBuild()
        {
            Assert.True(BaseGame.Start());
            var tank = Building(GameObjectId.OilTank);
            GridPlacer.Instance.ForceSelection(tank);

            Click("buildingUpgrade");

            Assert.True(StartedGame.RunUntil(() => OnServer(tank.Item.Id).InternalLevel == 2));
            // Costs[1] = 300 metal; BuildTimes[2] = 60 s.
            Assert.Equal(100, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(100f, ServerStored(GameObjectId.Warehouse));
            Assert.Equal(2, tank.Item.InternalLevel);
            Assert.Equal(1, tank.Item.CurrentLevel());
            Assert.Equal(60, OnServer(tank.Item.Id).AvailableFrom - OnServer(tank.Item.Id).StartTime);
            Assert.Equal(UserObject.MyUser.Xp, ServerUser.Xp);
        }

        [Fact]
        public void CancellingANewBuilding_RemovesItAndGivesHalfItsPriceBack()
        {
            Assert.True(BaseGame.Start());
            var farm = ConstructFarm();
            var id = farm.Item.Id;
            var xp = ServerUser.Xp;

            WarningPopup.Instance.CancelBuildingWarning();
            WarningPopup.Instance.ConfirmCancelBuilding();

            Assert.True(StartedGame.RunUntil(() => OnServer(id) == null));
            Assert.True(RequestAnswered("PATCH /bases/" + Own.Id + "/buildings/" + id));
            // 400 - 80 + 40 metal.
            Assert.Equal(360, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(360f, ServerStored(GameObjectId.Warehouse));
            Assert.DoesNotContain(farm.Item, Own.WorldObjects);
            Assert.Equal(xp - 2, ServerUser.Xp);
            Assert.Equal(UserObject.MyUser.Xp, ServerUser.Xp);
        }

        [Fact]
        public void FinishingWithGold_PaysForTheTimeLeftOrIsRefusedWithoutIt()
        {
            // Farms that take an hour: 21 gold each to finish (GameBalanceHandler.SpeedupCostCanBeFree).
            Assert.True(BaseGame.Start(data =>
            {
                data["Assets"]["Buildings"]["5"]["BuildTimes"][1] = 3600;
                data["StartingUser"]["Gold"] = 30;
            }));
            // A player past the workers tutorial: unplayed, it takes over the first farm's placement and its
            // next step looks for the upgrade bar of the second one, which it has not placed.
            TutorialTriggerConditions.SetTutorialPlayed(ExtendedTutorial.Workers);
            var farm = ConstructFarm();
            GridPlacer.Instance.ForceSelection(farm);

            Click("buildingSpeedUp");

            Assert.True(StartedGame.RunUntil(() => OnServer(farm.Item.Id).AvailableFrom <= GameServer.Current.NowSeconds));
            Assert.Equal(9, UserObject.MyUser.Gold);
            Assert.Equal(9, ServerUser.Gold);
            Assert.False(farm.Item.IsUnderProduction());

            // The second one finds 9 gold: refused, nothing sent.
            var second = ConstructFarm();
            GridPlacer.Instance.ForceSelection(second);
            var patches = GameServer.Current.Log.Count(l => l.StartsWith("PATCH"));

            Click("buildingSpeedUp");
            StartedGame.RunFrames(30);

            Assert.Equal(patches, GameServer.Current.Log.Count(l => l.StartsWith("PATCH")));
            Assert.True(second.Item.IsUnderProduction());
            Assert.Equal(9, UserObject.MyUser.Gold);
            Assert.Equal(9, ServerUser.Gold);
        }

        [Fact]
        public void RepairingADamagedGuardTower_CostsHalfItsLevelsPrice()
        {
            Assert.True(BaseGame.Start(data => AddStartingObject(data, GameObjectId.GuardTower, 14, 14, damaged: true)));
            var tower = Building(GameObjectId.GuardTower);
            Assert.True(tower.Item.IsDamaged);
            GridPlacer.Instance.ForceSelection(tower);

            GridPlacer.Instance.repairit();

            Assert.True(StartedGame.RunUntil(() => !OnServer(tower.Item.Id).IsDamaged));
            // Costs[1] = 400 metal, half of it.
            Assert.Equal(200, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(200f, ServerStored(GameObjectId.Warehouse));
            Assert.False(tower.Item.IsDamaged);
        }

        [Fact]
        public void RemovingRocks_PaysTheirCostAndGivesTheRewardAndXp()
        {
            Assert.True(BaseGame.Start());
            var rocks = Own.BaseSceneObjects.OfType<PlayerBuildingObject>().First(b => b.Item.IsObstacle());
            var id = rocks.Item.Id;
            var xp = ServerUser.Xp;
            GridPlacer.Instance.ForceSelection(rocks);

            GridPlacer.Instance.removeObs();

            Assert.True(StartedGame.RunUntil(() => OnServer(id) == null));
            // 50 metal; 10 gold reward; 2 x 2 tiles x 2 xp.
            Assert.Equal(350, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(350f, ServerStored(GameObjectId.Warehouse));
            Assert.Equal(110, UserObject.MyUser.Gold);
            Assert.Equal(110, ServerUser.Gold);
            Assert.Equal(xp + 8, ServerUser.Xp);
            Assert.Equal(UserObject.MyUser.Xp, ServerUser.Xp);
        }

        [Fact]
        public void AddingCivilians_ShortensTheBuildUntilNoneIsFree()
        {
            Assert.True(BaseGame.Start(data => data["Assets"]["Buildings"]["5"]["BuildTimes"][1] = 3600));
            var farm = ConstructFarm();
            GridPlacer.Instance.ForceSelection(farm);
            var before = OnServer(farm.Item.Id).AvailableFrom - GameServer.Current.NowSeconds;

            Click("civilianPlus");

            Assert.True(StartedGame.RunUntil(() => OnServer(farm.Item.Id).AssignedWorkers == 2));
            Assert.Equal(2, farm.Item.AssignedWorkers);
            Assert.InRange(OnServer(farm.Item.Id).AvailableFrom - GameServer.Current.NowSeconds, before / 2 - 3, before / 2 + 3);

            // Five civilians in all: the farm takes them all, the sixth click sends nothing.
            for (var i = 0; i < 4; i++) Click("civilianPlus");
            Assert.True(StartedGame.RunUntil(() => OnServer(farm.Item.Id).AssignedWorkers == 5));
            Assert.Equal(0, Own.GetFreeCivilians());
            var patches = GameServer.Current.Log.Count(l => l.StartsWith("PATCH"));
            Click("civilianPlus");
            StartedGame.RunFrames(30);
            Assert.Equal(patches, GameServer.Current.Log.Count(l => l.StartsWith("PATCH")));
            Assert.Equal(5, farm.Item.AssignedWorkers);
        }

        [Fact]
        public void CollectingTheFarm_MovesItsWholeFoodIntoTheSilo()
        {
            Assert.True(BaseGame.Start());
            var farm = Building(GameObjectId.Farm);
            var stock = farm.GetComponent<Farm>();
            var whole = (int)stock.CurrentAmount;
            Assert.True(whole >= 100);

            stock.DoResourceAction();

            Assert.True(StartedGame.RunUntil(() => RequestAnswered("GET /bases/" + Own.Id + "/buildings/" + farm.Item.Id + "/collect")));
            Assert.Equal(400 + whole, Own.GetResourceAmount(Currency.Food));
            // The stand-in's farm holds what it started with (it does not produce over time).
            Assert.Equal(500f, ServerStored(GameObjectId.FoodSilo));
            Assert.True(stock.CurrentAmount < 1);
            Assert.True(OnServer(farm.Item.Id).Storage < 1);
        }

        [Fact]
        public void SellingOil_EmptiesTheTanksForMoneyAtTheRefinerysRate()
        {
            Assert.True(BaseGame.Start(data =>
            {
                StartingObject(data, GameObjectId.OilTank)["Storage"] = 100;
                AddStartingObject(data, GameObjectId.Refinery, 14, 14);
            }));
            var refinery = Building(GameObjectId.Refinery);

            refinery.GetComponent<Refinery>().sell();

            Assert.True(StartedGame.RunUntil(() => RequestAnswered("GET /bases/" + Own.Id + "/buildings/" + refinery.Item.Id + "/sell")));
            // 100 oil at level 1's rate of 3: 300 money (metal).
            Assert.Equal(0, Own.GetResourceAmount(Currency.Oil));
            Assert.Equal(0f, ServerStored(GameObjectId.OilTank));
            Assert.Equal(700, Own.GetResourceAmount(Currency.Metal));
            Assert.Equal(700f, ServerStored(GameObjectId.Warehouse));
        }
    }
}
