/*
 * Keeps the client-side list of exploration tasks for the current base and moves each task through
 * begin, timed completion, collection, speed-up and cancel. Each action sends a request through
 * ClientRequestQueue and then reacts in a success or failure callback. Running tasks get a timer
 * on ScheduleManager channel 2 that carries a TinyExplorationMessage. When the timer's delay is
 * up, that message reaches ExplorationCompleted through MessageHub, which shows the collect button
 * and refreshes the camp HUD. RequestExplorationTasks replaces the whole list, and the newest
 * creation time goes into PlayerPrefs for ExplorationTasksRequireUpgrade to read.
 */
using System;
using WelveRix.Network;
using GameAnalyticsSDK;
using Jalberel.Shared;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using JalberelViews;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Utility;
using Assets.Script.Utility.Messaging.MessageTypes;
using Newtonsoft.Json;
using UnityEngine.Serialization;

public class ExplorationManager : MonoBehaviour
{
    /// <summary>
    /// Set only by the first Awake; a later instance's Awake leaves it pointing at the first one.
    /// </summary>
    public static ExplorationManager Instance;
    public ExplorationView ExplorationView;
    public RewardsCollector RewardsCollector;
    public GameObject ExploreCollectButton;

    public delegate void ExploreBegun(ExplorationTaskPresentation task);
    public static event ExploreBegun OnExploreBegun;

    public delegate void ExploreCollected(bool wasSuccessful, Response response);
    public static event ExploreCollected OnExploreCollected;

    public delegate void ExploreCancelled(bool wasSuccessful, Response response);
    public static event ExploreCancelled OnExploreCancelled;

    /// <summary>
    /// Only cleared in this class, when the collect animation's callback runs.
    /// </summary>
    public bool IsCollecting { get; set; }
    /// <summary>
    /// True when at least one task has finished but has not been collected; this decides whether
    /// the collect button stays visible and whether the camp shows its idle indicator.
    /// </summary>
    public bool HasCompletedTasks
    {
        get { return ExploreTasks.Any(x => x.IsCompleted && !x.IsCollected); }
    }
    /// <summary>
    /// Broader than HasCompletedTasks: a task that is still exploring or has not started also
    /// counts, because only IsCollected is checked.
    /// </summary>
    public bool HasUncollectedTasks {
        get
        {
            for (var i = 0; i < ExploreTasks.Count; i++)
            {
                if (!ExploreTasks[i].IsCollected)
                    return true;
            }
            return false;
        }
    }
    public List<ExplorationTaskPresentation> ExploreTasks { get; set; }

    /// <summary>
    /// Gets the amount of civilians involved in current exploration missions
    /// </summary>
    public int CiviliansCurrentlyExploring
    {
        get
        {
            return ExploreTasks
                .Where(task => task.IsExploring)
                .Sum(task => ExplorationSettings.ExplorationTypesData[task.Type].RequiredCivilians);
        }
    }

    /// <summary>
    /// The list is created here so that the properties and methods that read ExploreTasks see an
    /// empty list, not null, before the first server response.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        ExploreTasks = new List<ExplorationTaskPresentation>();
    }

    private void Start()
    {
        // Timers queued by QueueExploration deliver their message to ExplorationCompleted through
        // this subscription.
        MessageHub.Instance.Subscribe<TinyExplorationMessage>(ExplorationCompleted);
        RewardsCollector = FindObjectOfType<RewardsCollector>();
        // Replaces any ExplorationView set in the inspector with the ViewManager's instance.
        ExplorationView = ViewManager.Instance.Exploration;
    }

    /// <summary>
    /// The reward converter is registered so that Rewards entries come back as the concrete reward
    /// types that later casts expect. The result is a new object, separate from the matching entry
    /// in ExploreTasks.
    /// </summary>
    public ExplorationTaskPresentation ParseExplorationTask(Response response)
    {
        var settings = new JsonSerializerSettings();
        settings.Converters.Add(new SharedRewardJsonConverter());
        var exploreTask = JsonConvert.DeserializeObject<ExplorationTaskPresentation>(response.DataJToken.ToString(), settings);
        return exploreTask;
    }

    private void HandleExplorationTaskStates(List<ExplorationTaskPresentation> tasks)
    {
        for (var i = 0; i < tasks.Count; i++)
        {
            var task = tasks[i];
            if (task.IsExploring)
            {
                // Restarts the timer with the time that is left. For example, AvailableFrom 1000
                // and Server.TimeStamp 940 give a 60-second delay.
                QueueExploration(task.AvailableFrom - Server.TimeStamp, task.Id);
            }
            else if (task.IsCompleted)
            {
                ExplorationView.OnExplorationTaskCompleted(task);
                ExploreCollectButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Updates the local task before the server answers, so the UI can show it as running right
    /// away. For example, a timestamp of 5000 and a modified duration of 300 give AvailableFrom
    /// 5300.
    /// </summary>
    public void BeginExploration(ExplorationTaskPresentation task)
    {
        if (task == null)
        {
            Debugger.Info("You tried to begin an exploration with a task that didn't exist. Shame on you!");
            return;
        }
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "Exploration", task.TitleString);
        PendingAction.Instance.CommunicatingWithServer();
        var timeStamp = Server.TimeStamp;
        var duration = GetModifiedDuration(task);

        task.IsExploring = true;
        task.StartTime = timeStamp;
        task.AvailableFrom = timeStamp + duration;

        ClientRequestQueue.AddItem(
            new BeginExplorationRequest(World.Instance.CurrentBase.Id, task.Id),
            BeginExplorationSuccess,
            BeginExplorationFailed);
    }

    /// <summary>
    /// The timer uses the AvailableFrom from the server's copy, not the local estimate made in
    /// BeginExploration. Listeners of OnExploreBegun get that parsed copy, not the list entry.
    /// </summary>
    private void BeginExplorationSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();
        var task = ParseExplorationTask(response);

        if (task == null)
        {
            Debugger.Info("You tried to begin an exploration task that didn't exist. Shame on you!");
            return;
        }

        // Remaining time from the server clock, as on reload, so the research bonus applies.
        QueueExploration(task.AvailableFrom - Server.TimeStamp, task.Id);

        if (OnExploreBegun != null)
            OnExploreBegun(task);

        UpdateExplorationHud();
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        Building.HideIdleIndicatorForBuilding(GameObjectId.ExploringCamp);
    }

    private void BeginExplorationFailed(Response response)
    {
        Debugger.Error("Failed to begin exploration task");
        PendingAction.Instance.CancelCommunication();
    }

    /// <summary>
    /// The task id travels as the queue item's PassedOnObject so the success callback can find the
    /// task. The animation starts at once and is closed on failure.
    /// </summary>
    public void CollectExplorationReward(int explorationTaskId)
    {
        var request = new CollectExplorationRewardRequest(World.Instance.CurrentBase.Id, explorationTaskId);

        ClientRequestQueue.AddItem(request, CollectExplorationRewardSuccess, CollectExplorationRewardFailed, explorationTaskId);
        RewardsCollector.PreStartCollectAnimation("AN EXPLORATION PARTY HAS RETURNED");

    }

    private void CollectExplorationRewardFailed(Response response)
    {
        Debugger.Error("Failed to collect exploration task");
        if (OnExploreCollected != null)
            OnExploreCollected(false, response);

        RewardsCollector.CloseAnimation();
    }

    private void CollectExplorationRewardSuccess(Response response)
    {
        // Looks up the task in the local list by the id passed along with the request; if no task
        // matches, the rewards step is skipped and only the button and indicator check below runs.
        var task = ExploreTasks.FirstOrDefault(p => p.Id == (int)response.QueueItem.PassedOnObject);
        if (task != null)
        {
            // Copies the reward amounts into the presentation entries before the animation
            // displays them.
            SetRewardResources(task.Rewards, task.RewardsPresentation);

            RewardsCollector.StartCollectAnimation(task.RewardsPresentation, () => 
            {
                IsCollecting = false;
            });

            // Only currency rewards are added to the base's resources here; civilian rewards are
            // not applied in this method.
            World.Instance.CurrentBase.IncreaseResources(task.Rewards
                .Where(p => p.Type == RewardType.CurrencyReward)
                .Select((p) =>
                {
                    var reward = ((SharedCurrencyReward) p);
                    return reward.Resource;
                })
                .ToArray());

            if (OnExploreCollected != null)
                OnExploreCollected(true, response);
        }

        // Once no finished, uncollected task remains, the collect button is hidden and the camp
        // goes back to showing its idle indicator.
        if (!HasCompletedTasks)
        {
            ExploreCollectButton.SetActive(false);
            Building.ShowIdleIndicatorForBuilding(GameObjectId.ExploringCamp);

        }
    }

    /// <summary>
    /// The speed-up cost rides along as PassedOnObject, so resources are deducted only after the
    /// server accepts the request.
    /// </summary>
    public void FinishNowExploration(int explorationTaskId, SharedResource speedUpCost)
    {
        PendingAction.Instance.CommunicatingWithServer();
        ClientRequestQueue.AddItem(
            new SpeedUpExplorationRequest(World.Instance.CurrentBase.Id, explorationTaskId),
            FinishNowExplorationSuccess,
            FinishNowExplorationFailed, speedUpCost);
    }

    public void FinishNowExplorationSuccess(Response response)
    {
        PendingAction.Instance.CancelCommunication();
        var task = ParseExplorationTask(response);
        var speedUpCost = (SharedResource)response.QueueItem.PassedOnObject;
        // This is the point where the speed-up cost is actually taken from the base.
        World.Instance.CurrentBase.ReduceResources(new[] { speedUpCost });
        var end = task.AvailableFrom;
        var start = task.StartTime;
        // The parsed task is a separate object, so its new times are copied onto the instance held
        // in ExploreTasks, which the HUD and other methods read.
        task = ExploreTasks.Find(x => x.Id == task.Id);
        task.StartTime = start;
        task.AvailableFrom = end;
        // First() throws InvalidOperationException if the base has no exploring camp.
        var hud = ((PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ExploringCamp).First()).GetHudOfType(ProgressType.Explore);

        if (hud != null)
        {
            hud.FinishNow();
        }

        // Uses the same channel 2 and task id that QueueExploration used, so it refers to this
        // task's timer.
        ScheduleManager.Instance.CompleteNow(2, task.Id);
    }

    public void FinishNowExplorationFailed(Response response)
    {
        PendingAction.Instance.CancelCommunication();
        Debugger.Error("Failed to finish exploration task");
    }

    /// <summary>
    /// message.ExplorationSkillId holds the task id set in QueueExploration. Find returns null when
    /// no task matches, and that null is passed on to the view.
    /// </summary>
    public void ExplorationCompleted(TinyExplorationMessage message)
    {
        ExplorationView.OnExplorationTaskCompleted(ExploreTasks.Find(x => x.Id == message.ExplorationSkillId));
        ExploreCollectButton.SetActive(true);
        UpdateExplorationHud();

        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();

        AlertsManager.Instance.Add(LanguageManager.getText(2932), HudAlertType.Info, HudAlertDuration.Normal);
    }

    /// <summary>
    /// All exploration timers use channel 2 with the task id as ItemId, which is how CancelItem and
    /// CompleteNow find a task's timer.
    /// </summary>
    private void QueueExploration(float duration, int skillId)
    {
        var scheduleItem = new QueueItem
        {
            ItemId = skillId,
            Delay = TimeSpan.FromSeconds(duration),
            Message = new TinyExplorationMessage(this)
            {
                ExplorationSkillId = skillId
            }
        };
        ScheduleManager.Instance.QueueItem(2, scheduleItem);
    }

    private void CancelExplorationFailed(Response response)
    {
        Debugger.Error("Failed to cancel exploration task");

        if (OnExploreCancelled != null)
            OnExploreCancelled(false, response);

        PendingAction.Instance.CancelCommunication();
    }

    /// <summary>
    /// Removes the task's timer using the id parsed from the server's response.
    /// </summary>
    private void CancelExplorationSuccess(Response response)
    {
        if (OnExploreCancelled != null)
            OnExploreCancelled(true, response);

        ScheduleManager.Instance.CancelItem(2, ParseExplorationTask(response).Id);
        PendingAction.Instance.CancelCommunication();
        UpdateExplorationHud();

        if (!HasCompletedTasks)
            Building.ShowIdleIndicatorForBuilding(GameObjectId.ExploringCamp);
    }

    /// <summary>
    /// The local task is reset right after the request is queued, without waiting for the reply, so
    /// the civilian UI updated below already treats those civilians as free.
    /// </summary>
    public void CancelExplorationTask(int explorationTaskId)
    {
        ClientRequestQueue.AddItem(
            new CancelExplorationRequest(World.Instance.CurrentBase.Id, explorationTaskId),
            CancelExplorationSuccess,
            CancelExplorationFailed);

        var task = ExploreTasks.FirstOrDefault(p => p.Id == explorationTaskId);
        if (task != null)
        {
            task.IsExploring = false;
            task.StartTime = 0;
            task.AvailableFrom = 0;
        }

        PendingAction.Instance.CommunicatingWithServer(); 
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
    }

    /// <summary>
    /// Rebuilds the camp HUD. It sets the worker count to the number of running tasks and clears
    /// the old progress HUD, then shows progress for the running task that ends first. For example,
    /// tasks ending at 300 and 200 produce a HUD for the one ending at 200.
    /// </summary>
    public void UpdateExplorationHud()
    {
        var assignedWorkers = GetAssignedCivilians();
        var exploringCamp = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ExploringCamp).First();
        exploringCamp.Item.AssignedWorkers = assignedWorkers;
        var hud = exploringCamp.GetHudOfType(ProgressType.Explore);
        if (hud != null)
            hud.CleanUpHud();

        var firstTask = ExploreTasks.OrderBy(p => p.AvailableFrom).FirstOrDefault(p => p.IsExploring);

        if (firstTask != null)
        {
            UIBase.SetBuildingHuds(exploringCamp, firstTask.StartTime, firstTask.AvailableFrom, ProgressType.Explore);
            exploringCamp.UpdateCivilianUi();
        }
        else
        {
            if (!HasCompletedTasks)
                Building.ShowIdleIndicatorForBuilding(GameObjectId.ExploringCamp);
        }

        // When no task is running, the camp's assigned civilians are cleared as well.
        if(assignedWorkers < 1)
            exploringCamp.ClearAssignedCivilians();
    }

    public bool HasCivilianReward(ExplorationTaskPresentation task)
    {
        foreach (var r in task.Rewards)
        {
            if(r.Type == RewardType.CivilianReward)
                return true;
        }
        return false;
    }

    public int GetAssignedCivilians()
    {
        var assigned = 0;
        for (var i = 0; i < ExploreTasks.Count; i++)
        {
            var task = ExploreTasks[i];
            if (task.IsExploring)
            {
                assigned++;
            }
        }

        return assigned;
    }

    /// <summary>
    /// Returns the Count of the first civilian reward, or -1 if the task has no civilian reward.
    /// </summary>
    public int GetCivilianCost(ExplorationTaskPresentation task)
    {
        for (var i = 0; i < task.Rewards.Count; i++)
        {
            var p = task.Rewards[i];
            if (p.Type == RewardType.CivilianReward)
                return ((SharedCivilianReward)p).Count;
        }
        return -1;
    }

    /// <summary>
    /// Pairs rewards with presentation entries by index. If either list is null or their counts
    /// differ, it returns without changing anything. Any reward type other than civilian or
    /// currency throws ArgumentOutOfRangeException.
    /// </summary>
    private void SetRewardResources(List<ISharedReward> sharedRewardList, List<RewardPresentation> rewardListPresentation)
    {
        if (rewardListPresentation == null)
        {
            return;
        }
        if (sharedRewardList == null)
        {
            return;
        }
        if (sharedRewardList.Count != rewardListPresentation.Count)
        {
            return;
        }
        for (var i = 0; i < sharedRewardList.Count; i++)
        {
            switch (sharedRewardList[i].Type)
            {
                case RewardType.CivilianReward:
                    rewardListPresentation[i].Quantity = ((SharedCivilianReward)sharedRewardList[i]).Count;
                    break;
                case RewardType.CurrencyReward:
                    // The cast to int drops any fractional part of the amount.
                    rewardListPresentation[i].Quantity = (int)((SharedCurrencyReward)sharedRewardList[i]).Resource.Amount;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// The balance handler applies the active modifiers to the task's base time; the result is
    /// truncated to whole seconds.
    /// </summary>
    private int GetModifiedDuration(ExplorationTaskPresentation task)
    {
        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        var modifierHandler = ServiceLocator<IModifierHandler>.Service;
        var duration = (int)gameBalanceHandler.GetExplorationTime(task, modifierHandler).ResultValue;
        return duration;
    }

    /// <summary>
    /// Only ever sets IsExploring to true, through CheckIsExploring; it never clears the flag on
    /// tasks that are already marked as exploring.
    /// </summary>
    private void UpdateTaskState()
    {
        for (var i = 0; i < ExploreTasks.Count; i++)
        {
            var task = ExploreTasks[i];
            CheckIsExploring(task);
        }
    }

    /// <summary>
    /// The key must exist before this runs, since long.Parse fails on a missing value;
    /// SaveToPlayerPrefs writes it whenever tasks are received. For example, a stored 1000 and a
    /// delay of 3600 give true once the server timestamp passes 4600.
    /// </summary>
    public bool ExplorationTasksRequireUpgrade()
    {
        return Server.TimeStamp >
            long.Parse(PlayerPrefsManager.GetString("LastCreatedExplorationTaskTimeStamp")) +
            ExplorationSettings.NewExplorationTasksDelayInSeconds;
    }

    /// <summary>
    /// A task whose end time is still in the future is treated as exploring.
    /// </summary>
    public void CheckIsExploring(ExplorationTaskPresentation task)
    {
        if (task.AvailableFrom > Server.TimeStamp)
        {
            task.IsExploring = true;
        }
    }

    public Color GetTaskGradeColor(ExplorationGrade grade)
    {
        switch (grade)
        {
            case ExplorationGrade.Common:
                return ColorHelper.Convert("255,133,88").Value;
            case ExplorationGrade.Rare:
                return ColorHelper.Convert("231,229,255").Value;
            case ExplorationGrade.Epic:
                return ColorHelper.Convert("255,155,49").Value;
            // Grades not listed above all get this default colour.
            default:
                return ColorHelper.Convert("211,142,98").Value;
        }
    }

    public void RequestExplorationTasks()
    {
        ClientRequestQueue.AddItem(
            new GetBaseExplorationRequest(World.Instance.CurrentBase.Id),
            GetExplorationTasksSuccess,
            GetBaseExplorationFailed);
    }

    private void GetExplorationTasksSuccess(Response response)
    {
        var settings = new JsonSerializerSettings();
        settings.Converters.Add(new SharedRewardJsonConverter());
        var exploreTasks = JsonConvert.DeserializeObject<List<ExplorationTaskPresentation>>(response.DataJToken.ToString(), settings);
        OnExplorationTasksReceived(exploreTasks);
    }

    /// <summary>
    /// Replaces the whole task list, so the previous entries are dropped. UpdateTaskState runs
    /// before HandleExplorationTaskStates so that tasks ending in the future are flagged as
    /// exploring and get their timers queued.
    /// </summary>
    public void OnExplorationTasksReceived(List<ExplorationTaskPresentation> tasks)
    {
        ExploreTasks = tasks;
        SaveToPlayerPrefs();
        UpdateTaskState();
        HandleExplorationTaskStates(ExploreTasks);
        UserObject.Instance.loadBaseUI();
        UpdateExplorationHud();
        if (ExplorationView.Enabled) ExplorationView.OnTasksUpdated(tasks);
    }
    public void GetBaseExplorationFailed(Response response)
    {
        Debugger.Error("An error occured while getting exploration tasks");
        PendingAction.Instance.CancelCommunication();
    }

    public void UpdateCivilians(int freeCvilians)
    {
        ExplorationView.UpdateCivilians(freeCvilians);
    }

    /// <summary>
    /// Keeps the largest Created value seen so far. For example, with 500 stored, a newest task
    /// created at 800 stores 800, while one created at 400 leaves 500. With no tasks, "0" is
    /// written only if the key is missing.
    /// </summary>
    private void SaveToPlayerPrefs()
    {
        var lastCreatedTask = GetLastCreatedTask();

        if (lastCreatedTask == null)
        {
            if (!PlayerPrefsManager.HasKey("LastCreatedExplorationTaskTimeStamp"))
            {
                PlayerPrefsManager.SetString("LastCreatedExplorationTaskTimeStamp", "0");
                PlayerPrefsManager.Save();
            }
        }
        else
        {
            if (PlayerPrefsManager.HasKey("LastCreatedExplorationTaskTimeStamp"))
            {
                if (lastCreatedTask.Created >
                    long.Parse(PlayerPrefsManager.GetString("LastCreatedExplorationTaskTimeStamp")))
                {
                    PlayerPrefsManager.SetString("LastCreatedExplorationTaskTimeStamp", lastCreatedTask.Created.ToString());
                    PlayerPrefsManager.Save();
                }
            }
            else
            {
                PlayerPrefsManager.SetString("LastCreatedExplorationTaskTimeStamp", lastCreatedTask.Created.ToString());
                PlayerPrefsManager.Save();
            }
        }
    }

    /// <summary>
    /// Returns null when the list is empty.
    /// </summary>
    public SharedExplorationTask GetLastCreatedTask()
    {
        var lastTask = ExploreTasks.OrderByDescending(p => p.Created).FirstOrDefault();
        return lastTask;
    }
}
