/*
 * Each test starts a fresh game against GameServer.Current, opens the research view with the
 * research center selected, and drives it through its click handlers. After each step the test
 * runs frames until the manager or the server shows the result, then compares the client's state
 * (ResearchManager, ScheduleManager, the base's metal, the user's gold) with the server's records.
 * The static properties read the server's state for the current base and user, so they are only
 * valid after a start. Skill 1's level costs and times come from the default game data that the
 * server serves.
 */
using System.Linq;
using Assets.Script.Game.Managers;
using Assets.Script.Game.Research;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using Jalberel.Stubs.Server;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Jalberel.Tests.Research
{
    /// <summary>Research through the research view's buttons, against the stand-in server.</summary>
    public class ResearchTests
    {
        private const int SkillId = 1;

        /// <summary>
        /// The server's record of the player, looked up by the client's user id, so both sides must
        /// agree on that id.
        /// </summary>
        private static UserRecord ServerUser => GameServer.Current.State.Users[UserObject.MyUser.Id];

        /// <summary>
        /// Single throws when the server holds no status for the skill, so this is read only after
        /// research on it has begun.
        /// </summary>
        private static JObject ServerStatus => ServerUser.Research.OfType<JObject>().Single(s => (int)s["ResearchSkillId"] == SkillId);

        private static System.Collections.Generic.IEnumerable<WorldObjectRecord> ServerWarehouses => GameServer.Current.State.Bases[World.Instance.CurrentBase.Id].WorldObjects
            .Where(o => o.ObjectId == (int)GameObjectId.Warehouse);

        /// <summary>
        /// The server's metal is the sum of the base's warehouse storages: two warehouses holding
        /// 300 and 200 give 500.
        /// </summary>
        private static float ServerMetal => ServerWarehouses.Sum(o => o.Storage);

        /// <summary>Selects the research center and opens its view, as the building's research button does.</summary>
        private static ResearchView OpenResearchView()
        {
            var view = ViewManager.Instance.Research;
            // The view works on the selected research center, so it is selected before the view
            // opens; First throws if the base has none.
            GridPlacer.Selected = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).First();
            Views.OpenView(ViewType.Research);
            return view;
        }

        private static void BeginResearch(ResearchView view)
        {
            view.BeginResearchClick();
            // The null-conditional makes the check false, not a throw, while the manager has no
            // status yet for the skill.
            Assert.True(StartedGame.RunUntil(() => ResearchManager.Instance.GetStatusBySkillId(SkillId)?.IsResearching == true));
        }

        [Fact]
        public void Start_LoadsResearchStatusExplorationTasksAndAchievementStatuses()
        {
            Assert.True(StartedGame.Start());

            var user = UserObject.MyUser.Id;
            var log = GameServer.Current.Log;
            // Each of the three loads done at start is logged by the server with its answer code.
            Assert.Contains("GET /users/" + user + "/research -> 200", log);
            Assert.Contains("GET /bases/" + World.Instance.CurrentBase.Id + "/exploration -> 200", log);
            Assert.Contains("GET /users/" + user + "/achievements -> 200", log);
            Assert.NotNull(ResearchManager.Instance.Status);

            // The exploration reply is parsed after the loading bar fills.
            Assert.True(StartedGame.RunUntil(() => ExplorationManager.Instance.ExploreTasks.Count > 0));
            // Rewards are read as the concrete reward their Type names.
            var tasks = ExplorationManager.Instance.ExploreTasks;
            // The default data holds exactly three exploration tasks, here in id order.
            Assert.Equal(new[] { 1, 2, 3 }, tasks.Select(t => t.Id));
            // IsType both asserts the exact reward type and returns the reward cast to it.
            var metal = Assert.IsType<SharedCurrencyReward>(tasks[0].Rewards.Single());
            Assert.Equal(Currency.Metal, metal.Resource.Currency);
            Assert.Equal(80, metal.Resource.Amount);
            Assert.Equal(1, Assert.IsType<SharedCivilianReward>(tasks[1].Rewards.Single()).Count);

            System.Collections.Generic.List<SharedAchievementTaskStatus> statuses = null;
            // The statuses are read right after the call, so the test relies on the callback
            // running before the call returns.
            AchievementsManager.Instance.GetAchievementTaskStatuses(s => statuses = s);
            Assert.Equal(new[] { 1, 2, 3 }, statuses.Where(s => s.AchievementId == 1).Select(s => s.Level).OrderBy(l => l));
        }

        [Fact]
        public void TapOnTheResearchCenter_ItsResearchButtonOpensTheResearchView()
        {
            Assert.True(StartedGame.Start());
            var center = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).First();

            // Input here is the test namespace Jalberel.Tests.Input, not UnityEngine.Input.
            Input.TapInput.Tap(Input.TapInput.OnScreen(center));
            // The menu, open since the start, closes and opens again with the building's buttons 0.3 s on.
            StartedGame.RunFrames(15);
            var button = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingResearch").gameObject;
            Assert.Same(center, GridPlacer.Selected);
            Assert.True(button.activeInHierarchy);

            // OnClick is called directly instead of tapping the button.
            button.GetComponent<UIButton>().OnClick();
            StartedGame.RunFrames(15);

            Assert.True(ViewManager.Instance.IsActiveView(ViewType.Research));
            // The view lists one item per skill in the shared research globals.
            Assert.Equal(Jalberel.Shared.Globals.Research.Skills.Count, ViewManager.Instance.Research.ComponentSkills.Items.Count);
        }

        [Fact]
        public void ChoosingASkill_ShowsItAtTheLevelToResearch()
        {
            Assert.True(StartedGame.Start());
            var view = OpenResearchView();
            // Points shows a level number first; the right arrow moves it from the level to
            // research to 2, and choosing the skill moves it back to 1, as the skill has no points
            // yet.
            view.RightArrowButtonClick();
            Assert.Equal("2/3", view.Points);

            // Single requires exactly one list item whose presentation holds skill 1.
            var item = view.ComponentSkills.GetComponentsInChildren<MarkUX.Views.ListItem>()
                .Single(i => ((Assets.MarkUX.ViewModels.Models.ResearchSkillPresentation)i.Item).Skill.Id == SkillId);
            // Tapping sets the list's SelectedIndex, which runs the list's SelectionChanged and so
            // the view's selection handling.
            MarkupTaps.Tap(item);

            Assert.True(((Assets.MarkUX.ViewModels.Models.ResearchSkillPresentation)item.Item).IsSelected);
            Assert.Equal("1/3", view.Points);
            Assert.Equal(LanguageManager.getText(3201), view.Title);
            Assert.False(view.BeginResearchButton.Disabled);
        }

        [Fact]
        public void BeginResearch_ChargesTheLevelCostAndCompletesWhenItsTimeIsUp()
        {
            Assert.True(StartedGame.Start());
            var view = OpenResearchView();
            float metal = World.Instance.CurrentBase.GetResourceAmount(Currency.Metal);

            BeginResearch(view);

            var center = World.Instance.CurrentBase.ResearchCenterId;
            // The skill is begun with a POST naming the base's research center and the skill.
            Assert.Contains("POST /research/" + center + "/skill/" + SkillId + " -> 200", GameServer.Current.Log);
            Assert.True((bool)ServerStatus["IsResearching"]);
            // The server stamps the start and the availability 60 s apart, the time of level 1.
            Assert.Equal(60, (long)ServerStatus["AvailableFrom"] - (long)ServerStatus["StartTime"]);
            // The cost of 100 metal is taken on both sides: the client's resource and the sum of
            // the server's warehouses.
            Assert.Equal(metal - 100, World.Instance.CurrentBase.GetResourceAmount(Currency.Metal));
            Assert.Equal(metal - 100, ServerMetal);
            // The completion is queued in the schedule under the research type, keyed by the
            // skill's id.
            Assert.Contains(ScheduleManager.Instance._queueItems, q => q.Id == (int)ScheduleType.Research && q.QueueItem.ItemId == SkillId);

            // The scheduled completion raises the skill to level 1 after the level's 60 s.
            Assert.True(StartedGame.RunUntil(() => ResearchManager.Instance.GetPointsBySkillId(SkillId) == 1, 65 * 30));
            Assert.False(ResearchManager.Instance.GetStatusBySkillId(SkillId).IsResearching);
        }

        [Fact]
        public void SpeedUpResearch_ChargesGoldCompletesNowAndAppliesTheModifier()
        {
            Assert.True(StartedGame.Start());
            var view = OpenResearchView();
            BeginResearch(view);
            int gold = UserObject.MyUser.Gold;

            // The speed-up sends a PATCH for the skill and charges gold; the skill reaches level 1
            // without waiting out its time.
            view.SpeedUpClick();
            Assert.True(StartedGame.RunUntil(() => ResearchManager.Instance.GetPointsBySkillId(SkillId) == 1));

            Assert.Contains("PATCH /research/" + World.Instance.CurrentBase.ResearchCenterId + "/skill/" + SkillId + " -> 200", GameServer.Current.Log);
            Assert.Equal(1, (int)ServerStatus["Points"]);
            Assert.False((bool)ServerStatus["IsResearching"]);
            Assert.True(UserObject.MyUser.Gold < gold);
            Assert.Equal(ServerUser.Gold, UserObject.MyUser.Gold);
            // Completing early also drops the queued completion from the schedule.
            Assert.DoesNotContain(ScheduleManager.Instance._queueItems, q => q.Id == (int)ScheduleType.Research);
            // Engineering level 1: buildings are built in 95 % of the time.
            var modifiers = ServiceLocator<IModifierHandler>.Service;
            // A base value of 100 makes the result read as a percentage: 100 × 0.95 = 95, compared
            // to 3 decimal places.
            var built = modifiers.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)GameObjectId.Barrack, ModifierSource.Research), ModifierType.BuildTime, 100);
            Assert.Equal(95f, built.ResultValue, 3);
        }

        [Fact]
        public void SpeedUpResearch_OfLevel2AfterLevel1FinishedByItsTime_CompletesLevel2()
        {
            Assert.True(StartedGame.Start());
            var view = OpenResearchView();
            BeginResearch(view);
            Assert.True(StartedGame.RunUntil(() => ResearchManager.Instance.GetPointsBySkillId(SkillId) == 1, 65 * 30));
            // The frames run faster than the wall clock: the server's clock is put past the level's 60 s too.
            GameServer.Current.Clock = () => System.DateTimeOffset.UtcNow.AddSeconds(65);

            // The right arrow moves the view on to level 2 before it is begun.
            view.RightArrowButtonClick();
            BeginResearch(view);
            view.SpeedUpClick();
            // Both the server's points and the client's researching flag must have changed before
            // the checks.
            Assert.True(StartedGame.RunUntil(() => (int)ServerStatus["Points"] == 2 && !ResearchManager.Instance.GetStatusBySkillId(SkillId).IsResearching));
            StartedGame.RunFrames(5);

            Assert.Equal(2, ResearchManager.Instance.GetPointsBySkillId(SkillId));
            Assert.DoesNotContain(ScheduleManager.Instance._queueItems, q => q.Id == (int)ScheduleType.Research);
            // Engineering level 2: buildings are built in 90 % of the time.
            var modifiers = ServiceLocator<IModifierHandler>.Service;
            var built = modifiers.Calculate(new ModifierKey(ModifierKeyEntityType.GameObject, (int)GameObjectId.Barrack, ModifierSource.Research), ModifierType.BuildTime, 100);
            // The second level doubles the cut: 100 × 0.90 = 90.
            Assert.Equal(90f, built.ResultValue, 3);
        }

        [Fact]
        public void BeginResearch_RefusedByTheServer_LeavesTheViewReadyToBeginAgain()
        {
            Assert.True(StartedGame.Start());
            var view = OpenResearchView();
            // The metal was spent on the server meanwhile; the client still counts it.
            foreach (var warehouse in ServerWarehouses) warehouse.Storage = 50;

            view.BeginResearchClick();
            var center = World.Instance.CurrentBase.ResearchCenterId;
            // The server answers the begin with 400, since its warehouses no longer hold the cost.
            Assert.True(StartedGame.RunUntil(() => GameServer.Current.Log.Contains("POST /research/" + center + "/skill/" + SkillId + " -> 400")));
            // After the refusal the view enables Begin again and leaves its overlay off.
            Assert.True(StartedGame.RunUntil(() => !view.BeginResearchButton.Disabled));
            Assert.False(view.ResearchSkillButtonOverlay.Enabled);
        }

        /// <summary>Begin stays disabled, and a click sends nothing, without the metal or the research center level the level needs.</summary>
        [Theory]
        [InlineData("metal")]
        [InlineData("building level")]
        public void BeginResearch_IsRefusedWithoutTheResourcesOrTheBuildingLevel(string missing)
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            // The theory runs once with too little metal and once with too low a research center
            // level.
            if (missing == "metal")
            {
                // Every warehouse of the starting base holds 50 metal.
                foreach (JObject o in data["StartingUser"]["WorldObjects"].Where(o => (int)o["ObjectId"] == (int)GameObjectId.Warehouse)) o["Storage"] = 50;
            }
            else
            {
                // The skill now asks for research center level 2.
                data["Assets"]["ResearchSkills"][SkillId.ToString()]["RequiredBuildingLevel"] = 2;
            }

            Assert.True(StartedGame.Start(data.ToString()));
            var view = OpenResearchView();
            float metal = World.Instance.CurrentBase.GetResourceAmount(Currency.Metal);

            Assert.True(view.BeginResearchButton.Disabled);
            view.BeginResearchClick();
            StartedGame.RunFrames(30);

            // No research POST of any kind reaches the server.
            Assert.DoesNotContain(GameServer.Current.Log, l => l.StartsWith("POST /research/"));
            // A skill never begun has no status at all in the manager.
            Assert.Null(ResearchManager.Instance.GetStatusBySkillId(SkillId));
            // The client's metal is not touched by the refused click.
            Assert.Equal(metal, World.Instance.CurrentBase.GetResourceAmount(Currency.Metal));
        }
    }
}
