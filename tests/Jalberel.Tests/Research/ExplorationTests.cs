using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Game.Managers;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Services;
using Jalberel.Stubs.Server;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Jalberel.Tests.Research
{
    /// <summary>Exploration through the exploration manager (the exploration view's button handler calls it), and achievement rewards.</summary>
    public class ExplorationTests
    {
        private const int TaskId = 1;

        private static string TaskPath => "/bases/" + World.Instance.CurrentBase.Id + "/exploration/" + TaskId;

        private static JObject ServerTask => GameServer.Current.State.Bases[World.Instance.CurrentBase.Id].Exploration
            .OfType<JObject>().Single(t => (int)t["Id"] == TaskId);

        /// <summary>The task's return timer (schedule channel 2), queued once the begin reply is applied.</summary>
        private static bool ReturnScheduled => ScheduleManager.Instance._queueItems.Any(q => q.Id == 2 && q.QueueItem.ItemId == TaskId);

        private static int PatchCount => GameServer.Current.Log.Count(l => l == "PATCH " + TaskPath + " -> 200");

        /// <summary>The task, once the exploration reply (parsed after the loading bar fills) is in.</summary>
        private static ExplorationTaskPresentation LoadedTask()
        {
            Assert.True(StartedGame.RunUntil(() => ExplorationManager.Instance.ExploreTasks.Any(t => t.Id == TaskId)));
            return ExplorationManager.Instance.ExploreTasks.Single(t => t.Id == TaskId);
        }

        private static ExplorationTaskPresentation StartAndBeginExploration()
        {
            Assert.True(StartedGame.Start());

            var task = LoadedTask();
            ExplorationManager.Instance.BeginExploration(task);
            Assert.True(StartedGame.RunUntil(() => ReturnScheduled));
            return task;
        }

        [Fact]
        public void BeginExploration_StartsTheTaskOnTheServerAndSchedulesItsReturn()
        {
            var task = StartAndBeginExploration();

            Assert.Equal(1, PatchCount);
            Assert.Equal(300, (long)ServerTask["AvailableFrom"] - (long)ServerTask["StartTime"]);
            Assert.True(task.IsExploring);
            Assert.False(task.IsCompleted);
            var camp = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ExploringCamp).First();
            Assert.NotNull(camp.GetHudOfType(ProgressType.Explore));
        }

        [Fact]
        public void BeginExploration_WithAResearchBonus_CompletesWhenItsCountdownEnds()
        {
            Assert.True(StartedGame.Start(server =>
            {
                // A researched skill that cuts exploration times to a tenth.
                server.State.GameData["Assets"]["ResearchSkills"]["2"] = JObject.Parse("{ 'Id': 2, 'TitleTextId': 3201, 'DescriptionTextIdPerLevel': [3301], 'CostsPerLevel': [[]], 'ResearchTimePerLevel': [60], 'ModifierKey': { 'Type': 1, 'Id': 37, 'Source': 1 }, 'ModifierType': 4, 'ModifierItemAtLevel': [{ 'ModifierOperatorType': 0, 'Value': 0.1 }], 'PrerequisiteSkillId': null, 'RequiredBuildingLevel': 1 }");
                var user = server.State.CreatePlayer(SystemInfo.deviceUniqueIdentifier, server.NowSeconds);
                user.Research.Add(JObject.Parse("{ 'ResearchSkillId': 2, 'Points': 1, 'IsResearching': false, 'StartTime': 0, 'AvailableFrom': 0 }"));
            }));
            // The frames run faster than the wall clock: the server's clock follows the game's, as on a device.
            GameServer.Current.Clock = () => System.DateTimeOffset.FromUnixTimeMilliseconds(Server.TimeStampMs);
            var task = LoadedTask();

            ExplorationManager.Instance.BeginExploration(task);
            // The countdown runs from the reply, which sets the client's clock to the server's and schedules the return.
            Assert.True(StartedGame.RunUntil(() => ReturnScheduled));
            Assert.Equal(30, (long)ServerTask["AvailableFrom"] - (long)ServerTask["StartTime"]);

            // The task as the manager holds it now (a later exploration reply replaces the list).
            ExplorationTaskPresentation Current() => ExplorationManager.Instance.ExploreTasks.Single(t => t.Id == TaskId);
            Assert.True(StartedGame.RunUntil(() => Current().IsCompletedMarkup, 40 * 30));

            Assert.False(Current().IsExploring);
            Assert.True(Current().IsCompleted);
            Assert.True(ServiceLocator<IGameBalanceHandler>.Service.GetExplorationTimeLeft(Current(), Server.TimeStamp, ServiceLocator<IModifierHandler>.Service) <= 0);
        }

        [Fact]
        public void CancelExploration_StopsTheTaskAndItsTimer()
        {
            var task = StartAndBeginExploration();
            // The view's cancel button, on the selected task of the open view (its list is the manager's).
            var view = ViewManager.Instance.Exploration;
            view.SetData(null);
            view.ActiveTask = task;

            view.Cancel();
            // The return timer is dropped once the server's answer is applied.
            Assert.True(StartedGame.RunUntil(() => !ReturnScheduled));

            Assert.Equal(2, PatchCount);
            Assert.Equal(0, (long)ServerTask["StartTime"]);
            Assert.False(task.IsExploring);
            Assert.Equal(0, task.StartTime);
        }

        [Fact]
        public void SpeedUpExploration_ChargesGoldAndCompletesTheTaskNow()
        {
            var task = StartAndBeginExploration();
            int gold = UserObject.MyUser.Gold;
            // The price the exploration view shows and hands on: from the seconds left.
            var cost = ServiceLocator<IGameBalanceHandler>.Service.SpeedupCostNeverFree((int)task.AvailableFrom - Server.TimeStamp);

            ExplorationManager.Instance.FinishNowExploration(TaskId, cost);
            Assert.True(StartedGame.RunUntil(() => task.IsCompleted));
            StartedGame.RunFrames(5);

            Assert.Equal(2, PatchCount);
            Assert.True(cost.Amount > 0);
            Assert.Equal(gold - (int)cost.Amount, UserObject.MyUser.Gold);
            Assert.Equal(UserObject.MyUser.Gold, GameServer.Current.State.Users[UserObject.MyUser.Id].Gold);
            Assert.True(ExplorationManager.Instance.HasCompletedTasks);
            Assert.True(ExplorationManager.Instance.ExploreCollectButton.activeSelf);
        }

        [Fact]
        public void SpeedUpExploration_WithoutTheGold_SendsNothing()
        {
            var task = StartAndBeginExploration();
            GameServer.Current.State.Users[UserObject.MyUser.Id].Gold = 0;
            UserObject.MyUser.Gold = 0;
            // The exploration view's button, on the running task picked in the open view.
            var view = ViewManager.Instance.Exploration;
            Views.OpenView(ViewType.Exploration);
            var row = new GameObject("task").AddComponent<MarkUX.Views.ListItem>();
            row.Item = task;
            view.OnSelectionChanged(new MarkUX.Views.CustomListSelectionActionData { ListItem = row });
            StartedGame.RunFrames(45);
            Assert.True(view.SpeedUpButton.Disabled);

            view.ClickExploreButtonSwitch(null);
            StartedGame.RunFrames(30);

            Assert.Equal(1, GameServer.Current.Log.Count(l => l.StartsWith("PATCH " + TaskPath)));
            Assert.True(task.IsExploring);
        }

        [Fact]
        public void CollectExploration_AddsTheRewardOnce()
        {
            var task = StartAndBeginExploration();
            var cost = ServiceLocator<IGameBalanceHandler>.Service.SpeedupCostNeverFree((int)task.AvailableFrom - Server.TimeStamp);
            ExplorationManager.Instance.FinishNowExploration(TaskId, cost);
            Assert.True(StartedGame.RunUntil(() => task.IsCompleted));
            float metal = World.Instance.CurrentBase.GetResourceAmount(Currency.Metal);
            // The exploration view's collect button, on the task picked in the open view (opening it gives the
            // tasks the reward rows the collect animation shows).
            var view = ViewManager.Instance.Exploration;
            Views.OpenView(ViewType.Exploration);
            MarkupTaps.Tap(view.TaskList.GetComponentsInChildren<MarkUX.Views.CustomListItem>(true).First(p => p.Item == task));

            view.ClickExploreButtonSwitch(null);
            Assert.True(StartedGame.RunUntil(() => PatchCount == 3));
            // The reply reaches the client some frames after the server answered it.
            Assert.True(StartedGame.RunUntil(() => World.Instance.CurrentBase.GetResourceAmount(Currency.Metal) != metal));
            StartedGame.RunFrames(5);

            Assert.True((bool)ServerTask["IsCollected"]);
            Assert.Equal(metal + 80, World.Instance.CurrentBase.GetResourceAmount(Currency.Metal));
            Assert.False(ExplorationManager.Instance.HasCompletedTasks);
        }

        /// <summary>The server's status of achievement 1's first task, completed there and read again by the client.</summary>
        private static JObject CompleteTheFirstAchievementTask()
        {
            var status = GameServer.Current.State.Users[UserObject.MyUser.Id].Achievements.OfType<JObject>()
                .Single(s => (int)s["AchievementId"] == 1 && (int)s["Level"] == 1);
            status["IsCompleted"] = true;
            AchievementsManager.Instance.Initialize();
            StartedGame.RunFrames(10);
            return status;
        }

        [Fact]
        public void CollectAchievementReward_AddsTheGoldOfACompletedTask()
        {
            Assert.True(StartedGame.Start());
            var status = CompleteTheFirstAchievementTask();
            int gold = UserObject.MyUser.Gold;

            AchievementsManager.Instance.CollectReward(1, 1);
            Assert.True(StartedGame.RunUntil(() => UserObject.MyUser.Gold == gold + 10));

            Assert.Contains("GET /users/" + UserObject.MyUser.Id + "/achievements/1/collect/1 -> 200", GameServer.Current.Log);
            Assert.True((bool)status["IsRewardClaimed"]);
            Assert.Equal(gold + 10, GameServer.Current.State.Users[UserObject.MyUser.Id].Gold);
        }

        [Fact]
        public void CollectAchievementReward_OfMoreRewardsThanTheCollectorHasRows_EndsOnATap()
        {
            // Six civilians beside the task's gold: seven rewards, one more than the collector's six rows.
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            var rewards = (JArray)data["Assets"]["Achievements"]["1"]["Tasks"][0]["Rewards"];
            for (var i = 0; i < 6; i++)
            {
                rewards.Add(new JObject { ["Type"] = (int)Jalberel.Shared.Models.Shared.RewardType.CivilianReward, ["Count"] = 1 });
            }
            Assert.True(StartedGame.Start(data.ToString()));
            CompleteTheFirstAchievementTask();

            AchievementsManager.Instance.CollectReward(1, 1);
            // Once every row has popped and counted up, a tap closes the collector.
            var collector = Object.FindObjectOfType<JalberelViews.RewardsCollector>();
            var state = typeof(JalberelViews.RewardsCollector).GetField("_collectionState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Assert.True(StartedGame.RunUntil(() => (CollectionState)state.GetValue(collector) == CollectionState.ShowingCollect));
            Jalberel.Tests.Input.TapInput.Tap(Vector3.zero);
            Assert.True(StartedGame.RunUntil(() => (CollectionState)state.GetValue(collector) == CollectionState.None));
        }

        [Fact]
        public void AchievementCompletedByAnEvent_ItsRewardIsClaimedFromItsView()
        {
            Assert.True(StartedGame.Start());
            var status = GameServer.Current.State.Users[UserObject.MyUser.Id].Achievements.OfType<JObject>()
                .Single(s => (int)s["AchievementId"] == 1 && (int)s["Level"] == 1);
            var badge = Init.Instance.UiObjectsRoot.FindChild("AchievementBtn/Count").gameObject;
            // The server completes the task and tells the client so.
            status["IsCompleted"] = true;
            GameServer.PushEvent(UserObject.MyUser.Id, "PUT", "/achievements/1/tasks/1", null);
            // The badge shows from the start, empty, until the statuses are read: its count is what is waited for.
            Assert.True(StartedGame.RunUntil(() => badge.activeSelf && badge.GetComponent<TMPro.TextMeshPro>().text == "1"));
            int gold = UserObject.MyUser.Gold;

            // The HUD's achievements button, then the reward button of the achievement's row (its Id holds the achievement's).
            Init.Instance.UiObjectsRoot.FindChild("AchievementBtn").GetComponent<UIButton>().OnClick();
            StartedGame.RunFrames(15);
            var view = ViewManager.Instance.Achievements;
            // Its Setup (at the end of the screen's in-transition) lists the achievements with their statuses.
            Assert.False(view.Achievements.Single(a => a.Achievement.Id == 1).IsRewardButtonDisabled);
            var reward = new GameObject("Reward1").AddComponent<MarkUX.Views.CustomButton>();
            reward.Id = "Reward1";
            view.ButtonClick(reward);

            Assert.True(StartedGame.RunUntil(() => UserObject.MyUser.Gold == gold + 10));
            Assert.True((bool)status["IsRewardClaimed"]);
            Assert.Equal(gold + 10, GameServer.Current.State.Users[UserObject.MyUser.Id].Gold);
            Assert.False(badge.activeSelf);
        }
    }
}
