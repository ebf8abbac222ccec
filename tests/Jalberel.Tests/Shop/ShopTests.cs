/*
 * Drives the shop in the started game as the player does: HUD buttons open it, markup taps pick
 * tabs and rows, and results are read from the client, the server's recorded state and request
 * log, and the HUD alert. In these tests a gold purchase credits nothing: it stays unpaid by
 * default, or it completes on request and is then refused at validation. Building rows only hand
 * the pick to GridPlacer, and the placement's apply button sends it on. Tests that change static
 * store or IAP state restore it in finally blocks.
 */
using System.Linq;
using Assets.Tutorial.Scripts;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using MarkUX.Views;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Jalberel.Shared.Globals;

namespace Jalberel.Tests.Shop
{
    /// <summary>
    /// The shop (ShopView) and buying gold (ShopView.Purchase → ShopManager → IAPManager), from the
    /// started game against the server stand-in. The store stand-in answers unpaid; the receipt
    /// validator refuses every receipt.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Opens the shop with the HUD's buttons (NguiToMarkuxBridge), on its gold packages (the gold counter) or on
        /// its categories (the shop button), and lets the screen's in-transition end (its end runs SetData and Setup).
        /// </summary>
        private static ShopView OpenShop(bool packages)
        {
            (packages ? UiUser.Instance.UiGold : UiUser.Instance.UiShop).GetComponent<UIButton>().OnClick();
            StartedGame.RunFrames(15);
            return ViewManager.Instance.Shop;
        }

        /// <summary>Picks the building on its category's tab and taps the placement's apply button.</summary>
        private static PlayerBuildingObject Buy(int category, GameObjectId type)
        {
            var shop = OpenShop(false);
            MarkupTaps.TapShopCategory(category);
            // Content rows are named by their 1-based position, hence the + 1. A type missing from
            // the tab gives index -1, so the row name is "0", and First throws.
            MarkupTaps.TapShopRow("Content", (shop.ShopContentItems.FindIndex(p => p.Type == type) + 1).ToString());
            var placed = GridPlacer.Selected;
            // The placement's apply button, tapped as the player's confirm tap would be.
            GameObject.Find("Container/BuildingContainer/Confirm/Apply").GetComponent<BuildingMoveActionClick>().OnClick();
            return placed;
        }

        private static int ServerGold()
        {
            return GameServer.Current.State.Users[UserObject.MyUser.Id].Gold;
        }

        private static string AlertText()
        {
            return GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI").GetComponent<TextMeshPro>().text;
        }

        private static void AssertNoGoldCredited(int gold)
        {
            // No purchase is still running, client and server gold are unchanged, no PATCH to a
            // user was logged, and no request is left pending.
            Assert.False(Init.IsPurchasing);
            Assert.Equal(gold, UserObject.MyUser.Gold);
            Assert.Equal(gold, ServerGold());
            Assert.DoesNotContain(GameServer.Current.Log, l => l.StartsWith("PATCH /users/"));
            Assert.Empty(PendingRequestsManager.GetPendingRequests());
        }

        [Fact]
        public void BuyingGold_WithTheStoreAsItIs_EndsUnpaid()
        {
            Assert.True(StartedGame.Start());
            // The store must be initialized, or the gold tab lists nothing, as the TheGoldTab test
            // shows.
            Assert.True(IAPManager.IsInitialized);
            var gold = UserObject.MyUser.Gold;

            OpenShop(true);
            MarkupTaps.TapShopRow("Packages", Store.GooglePlayItems[0].Id);
            StartedGame.RunFrames(30);

            AssertNoGoldCredited(gold);
            // The expected text is game text 2949, looked up so that the check holds in any
            // language.
            Assert.Equal(LanguageManager.getText(2949), AlertText());
        }

        [Fact]
        public void BuyingGold_LetThroughByTheTest_IsRefusedByTheReceiptValidator()
        {
            Assert.True(StartedGame.Start());
            var gold = UserObject.MyUser.Gold;

            OpenShop(true);
            // The next purchase completes with this receipt instead of staying unpaid, so the flow
            // reaches receipt validation.
            StandInStore.CompleteNextPurchaseForTest("{\"Store\":\"GooglePlay\",\"TransactionID\":\"GPA.1\",\"Payload\":\"{}\"}");
            try
            {
                MarkupTaps.TapShopRow("Packages", Store.GooglePlayItems[1].Id);
            }
            finally
            {
                // Reset in finally, so the completion set up here cannot carry over into a later
                // test.
                StandInStore.ResetForTest();
            }

            StartedGame.RunFrames(30);

            AssertNoGoldCredited(gold);
            // Only the failure prefix is checked, not the reason that follows it.
            Assert.StartsWith("Purchase failed: ", AlertText());
        }

        [Fact]
        public void Shop_ListsTheStoreItemsAndTheBuildingsOfEachTab()
        {
            Assert.True(StartedGame.Start());
            var assets = GameServer.Current.State.GameData["Assets"];

            var shop = OpenShop(true);
            Assert.True(shop.IapView);
            // Rows match the game data's GooglePlay items by Id and in the same order.
            Assert.Equal(
                assets["StoreItems"]["GooglePlay"].Select(i => (string)i["Id"]),
                shop.ShopContentItems.Cast<Assets.MarkUX.ViewModels.Models.ShopIapPresentation>().Select(p => p.Type));

            // Category ids 2-5 are the building tabs Production, Resources, Defences, Special.
            var tabs = new[] { ShopTab.Production, ShopTab.Resources, ShopTab.Defences, ShopTab.Special };
            // Category ids 2 to 5 pair with array indexes 0 to 3.
            for (var i = 0; i < tabs.Length; i++)
            {
                MarkupTaps.TapShopCategory(i + 2);

                Assert.True(shop.ContentView);
                Assert.Equal(tabs[i], shop.CurrentTab);
                // Enabled buildings of the tab: a missing IsDisabled counts as enabled, and a
                // missing ShopTab matches no tab.
                var defined = ((JObject)assets["Buildings"]).Properties()
                    .Where(p => (int?)p.Value["ShopTab"] == (int)tabs[i] && !((bool?)p.Value["IsDisabled"] ?? false))
                    .Select(p => (GameObjectId)int.Parse(p.Name)).OrderBy(id => id);
                // Guards against both sides being empty and the comparison passing anyway.
                Assert.NotEmpty(defined);
                // Both sides are sorted, so the set of types is checked, not the order the shop
                // shows them in.
                Assert.Equal(defined, shop.ShopContentItems.Select(p => p.Type).OrderBy(id => id));
            }
        }

        [Fact]
        public void TheGoldTab_OpenedBeforeTheStoreIsReady_ListsTheItemsWhenOpenedAgainOnceItIs()
        {
            Assert.True(StartedGame.Start());
            var shop = OpenShop(false);
            // The store has not answered its initialization yet.
            IAPManager.IsInitialized = false;
            try
            {
                // While the store is uninitialized, the gold tab opens on an empty list.
                MarkupTaps.TapShopCategory(6);
            }
            finally
            {
                // Restored even if the tap throws, so later taps and tests see an initialized
                // store.
                IAPManager.IsInitialized = true;
            }
            Assert.True(shop.IapView);
            Assert.Empty(shop.ShopContentItems);

            // Opening the tab again rebuilds the list, now with every item.
            shop.BackToCategories();
            MarkupTaps.TapShopCategory(6);
            Assert.Equal(Store.GooglePlayItems.Length, shop.ShopContentItems.Count);
        }

        [Fact]
        public void PickingABuilding_HandsItToTheGridPlacerToPlace()
        {
            Assert.True(StartedGame.Start());
            var baseId = World.Instance.CurrentBase.Id;
            var shop = OpenShop(false);
            MarkupTaps.TapShopCategory(2);
            // Asserting that a match exists keeps the tap off a row named "0".
            var index = shop.ShopContentItems.FindIndex(p => !p.Locked);
            Assert.True(index >= 0);
            var type = shop.ShopContentItems[index].Type;

            MarkupTaps.TapShopRow("Content", (index + 1).ToString());

            Assert.Equal(BuildingInteractionState.Placing, GridPlacer.Instance.CurrentState);
            Assert.Equal(type, GridPlacer.Selected.Item.ObjectId);
            // Id 0 with the current base's id: the building has no server id yet.
            Assert.Equal(0, GridPlacer.Selected.Item.Id);
            Assert.Equal(baseId, GridPlacer.Selected.Item.BaseId);
            // Picking alone sends no building to the server.
            Assert.DoesNotContain(GameServer.Current.Log, l => l.StartsWith("POST /bases/"));
        }

        [Fact]
        public void PickingALockedBuilding_OnlyTellsWhyAndPlacesNothing()
        {
            Assert.True(StartedGame.Start());
            var shop = OpenShop(false);
            // Special: the barracks, one of which stands already, and only one is allowed (UnlocksOneAtLevels [1]).
            MarkupTaps.TapShopCategory(5);
            var index = shop.ShopContentItems.FindIndex(p => p.Type == GameObjectId.Barrack);
            var item = shop.ShopContentItems[index];
            // Locked rows show no cost.
            Assert.True(item.Locked);
            Assert.False(item.ShowCost);

            MarkupTaps.TapShopRow("Content", (index + 1).ToString());
            StartedGame.RunFrames(5);

            // The tap only shows the alert with game text 2902.
            Assert.Equal(LanguageManager.getText(2902), AlertText());
            Assert.NotEqual(BuildingInteractionState.Placing, GridPlacer.Instance.CurrentState);
            Assert.DoesNotContain(GameServer.Current.Log, l => l.StartsWith("POST /bases/"));
        }

        [Fact]
        public void BuyingASecondBuilding_WhileTheWorkersTutorialPlays_BuildsIt()
        {
            Assert.True(StartedGame.Start());
            var baseId = World.Instance.CurrentBase.Id;
            // The first building started the workers tutorial (at least two civilians free), whose first step built it.
            Buy(4, GameObjectId.GuardTower);
            Assert.IsType<IncreaseWorkersSequence1_1>(TutorialManager.Instance.CurrentSequence);
            Assert.True(World.Instance.CurrentBase.GetFreeCivilians() > 1);

            var farm = Buy(2, GameObjectId.Farm);

            // Waits until the server's base holds an object with the farm's id and type.
            Assert.True(StartedGame.RunUntil(() => GameServer.Current.State.Bases[baseId].WorldObjects
                .Any(o => o.Id == farm.Item.Id && o.ObjectId == (int)GameObjectId.Farm)));
            Assert.Contains(farm, World.Instance.CurrentBase.BaseSceneObjects);
            // The farm is under construction on the client, shown by an upgrade progress HUD.
            Assert.NotNull(farm.GetHudOfType(ProgressType.Upgrade));
            // The tutorial plays on: a tap takes it to the step on the selected building's construction.
            Assert.True(StartedGame.RunUntil(() => !TutorialManager.BlockInput));
            // A click on the press collider, with no event data, moves the tutorial to its next
            // sequence.
            PressCollider.Instance.OnPointerClick(null);
            Assert.IsType<IncreaseWorkersSequence1_2>(TutorialManager.Instance.CurrentSequence);
        }
    }
}
