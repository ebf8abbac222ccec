/*
 * Produces soldiers through the game's own UI and checks the effects twice: in the client (`Own`,
 * `UserObject`) and in the in-process server (`OnServer`, `ServerStored`, `ServerUser`). Every
 * test starts a fresh game with `BaseGame.Start`. Most then call `ProduceSoldiers`, which selects
 * the barracks, picks the soldier, sets the slider and presses build. It then waits until the
 * server has given the production an id and returns the list item shown for it.
 */
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using Xunit;
using static Jalberel.Tests.Base.BaseGame;

namespace Jalberel.Tests.Base
{
    /// <summary>Units produced in the barracks (Units), cancelled (WarningPopup) and finished with gold (Button "unitSpeedUp").</summary>
    public class UnitTests
    {
        /// <summary>
        /// Resolves a path below the "Unit" screen under the UI root.
        /// </summary>
        private static UnityEngine.Transform UnitScreen(string path) => Init.Instance.UiObjectsRoot.FindChild("Unit/" + path);

        /// <summary>
        /// Opens the barracks' unit screen with the menu's train button, picks the soldier (10 food, 20 s), sets the
        /// selector's slider to the count and presses its build button.
        /// </summary>
        private static UnitItem ProduceSoldiers(int count)
        {
            GridPlacer.Instance.ForceSelection(Building(GameObjectId.Barrack));
            MenuButton("buildingTrain").OnClick();
            // `Id` 0 picks the soldier entry to choose from, not the item of a queued production,
            // whose `Id` turns positive once the server answers.
            var item = UnityEngine.Object.FindObjectsOfType<UnitItem>().First(u => u.Data.ObjectId == GameObjectId.Soldier && u.Data.Id == 0);
            Units.Instance.SelectSpecificUnit(item);
            var slider = UnitScreen("selectorPopup/slider").GetComponent<UISlider>();
            // The slider is normalised, and step k sits at k / (numberOfSteps - 1). With 11 steps,
            // for example, count 3 gives 0.3.
            slider.value = count / (float)(slider.numberOfSteps - 1);
            UnitScreen("selectorPopup/buildButton").GetComponent<UIButton>().OnClick();
            // `Single` also asserts that the build button queued exactly one production in a
            // barracks that had none.
            var queued = Units.Instance.GetUnitsInCurrentBuilding().Single();
            // The server's answer gives the production its id. `RunUntil` returns false on
            // timeout, which fails the test here.
            Assert.True(StartedGame.RunUntil(() => queued.Id > 0));
            return UnityEngine.Object.FindObjectsOfType<UnitItem>().First(u => u.Data == queued);
        }

        [Fact]
        public void ProducingSoldiersWithTheBuildButton_ChargesTheCountTheSliderSetAndSchedulesThem()
        {
            Assert.True(BaseGame.Start());
            var soldiers = ProduceSoldiers(3);

            var units = OnServer(soldiers.Data.Id);
            Assert.NotNull(units);
            Assert.Equal((int)GameObjectId.Soldier, units.ObjectId);
            Assert.Equal(Building(GameObjectId.Barrack).Item.Id, units.BuiltIn);
            Assert.Equal(3, units.Count);
            // Three soldiers at 20 s each span 60 s from start to availability.
            Assert.Equal(60, units.AvailableFrom - units.StartTime);
            // 30 food is charged (3 × 10), and client and server must agree. The start amount is
            // thus 400, which the cancel test builds on.
            Assert.Equal(370, Own.GetResourceAmount(Currency.Food));
            Assert.Equal(370f, ServerStored(GameObjectId.FoodSilo));
        }

        [Fact]
        public void ViewingTheTroops_ShowsTheUnitsInTrainingAndTheSlotsTheyTake()
        {
            Assert.True(BaseGame.Start());
            ProduceSoldiers(2);
            GridPlacer.Instance.ForceSelection(Building(GameObjectId.CommandCenter));

            MenuButton("buildingViewTroops").OnClick();

            var screen = Init.Instance.UiObjectsRoot.FindChild("CommandCenter");
            Assert.True(screen.gameObject.activeSelf);
            // Two soldiers take twice the slots one soldier needs.
            var slots = 2 * Jalberel.Shared.Globals.GameObjects.Units[GameObjectId.Soldier].Slots;
            // Texts 215 and 133 are format strings, so the expected labels are built from the same
            // language entries rather than literal text.
            Assert.Equal(string.Format(LanguageManager.getText(215), slots), screen.FindChild("topSection/Grid/UnderConstruction").GetComponent<TMPro.TextMeshPro>().text);
            Assert.Equal(string.Format(LanguageManager.getText(133), slots + " / " + Own.GetTotalUnitSlots()), screen.FindChild("topSection/TroopCapacity").GetComponent<TMPro.TextMeshPro>().text);
        }

        [Fact]
        public void ProducingWithoutTheFood_IsRefused()
        {
            // Five stored food is less than one soldier's 10.
            Assert.True(BaseGame.Start(data => StartingObject(data, GameObjectId.FoodSilo)["Storage"] = 5));
            Units.Instance.OpenUnitProduction(Building(GameObjectId.Barrack));
            var item = UnityEngine.Object.FindObjectsOfType<UnitItem>().First(u => u.Data.ObjectId == GameObjectId.Soldier);

            Units.Instance.SelectSpecificUnit(item);
            // Gives the refusal alert frames to appear.
            StartedGame.RunFrames(10);

            Assert.Equal(LanguageManager.getText(2339), AlertText());
            Assert.Empty(Units.Instance.GetUnitsInCurrentBuilding());
            // The refusal happens in the client: no "/units" request reaches the server log.
            Assert.DoesNotContain(GameServer.Current.Log, l => l.Contains("/units"));
        }

        [Fact]
        public void CancellingAProduction_RemovesItAndGivesHalfItsFoodBack()
        {
            Assert.True(BaseGame.Start());
            var soldier = ProduceSoldiers(1);
            var id = soldier.Data.Id;

            Tap(soldier.gameObject);
            Units.Instance.ShowCancelUnitPopup();
            Init.Instance.UiObjectsRoot.FindChild("CancelUnitWarning/bg/yes").GetComponent<UIButton>().OnClick();

            // Waits until the server no longer holds the production.
            Assert.True(StartedGame.RunUntil(() => OnServer(id) == null));
            // 400 - 10 + 5: the soldier's 10 food was charged and half of it came back.
            Assert.Equal(395, Own.GetResourceAmount(Currency.Food));
            Assert.Equal(395f, ServerStored(GameObjectId.FoodSilo));
            Assert.DoesNotContain(Own.WorldObjects, o => o.Id == id);
        }

        [Fact]
        public void FinishingAProductionWithGold_TakesThePriceShown()
        {
            Assert.True(BaseGame.Start());
            var soldier = ProduceSoldiers(1);
            StartedGame.RunFrames(40);
            var speedUp = Init.Instance.UiObjectsRoot.FindChild("Unit/topSection/finishNow/unitSpeedUp");
            // The price is read from the shown label, so the assertions below check that exactly
            // the shown amount is charged.
            var price = int.Parse(speedUp.FindChild("price").GetComponent<TMPro.TextMeshPro>().text);
            Assert.True(price > 0);

            Click("unitSpeedUp", speedUp.gameObject);

            // Finished means the production is available at the server's current time.
            Assert.True(StartedGame.RunUntil(() => OnServer(soldier.Data.Id).AvailableFrom <= GameServer.Current.NowSeconds));
            // 100 is the starting gold, and client and server must both drop by the price.
            Assert.Equal(100 - price, UserObject.MyUser.Gold);
            Assert.Equal(100 - price, ServerUser.Gold);
        }
    }
}
