/*
 * Drives the exploration screen: it lays out a pin for each exploration task on a map, shows the
 * selected task's details, and runs one explore button whose action depends on the task's state.
 * Setup either asks ExplorationManager for new tasks or runs InitializeView, which builds each
 * task's strings, pin sprite, pin position and rewards and then reveals the pins one by one.
 * Static ExplorationManager events (begun, cancelled, collected) feed back into the view and are
 * unsubscribed when the view finishes transitioning out. Coroutines tick once per second to
 * refresh each exploring task's countdown, the selected task's progress slider and the timer until
 * new tasks arrive, while Update refreshes the speed-up cost at the same pace.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Tutorial.Scripts;
using WelveRix.Network;
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;

public class ExplorationView : CustomView
{
    /// <summary>
    /// Set by ToggleActiveExplore and read by ClickExploreButtonSwitch; Disabled has no case there,
    /// so clicks do nothing until ToggleActiveExplore runs again.
    /// </summary>
    public enum ExploreButtonState { ExploreReady, IsExploring, NoCivilians, CiviliansFull, Finished, Disabled }

    /// <summary>
    /// Seconds between refreshes, shared by the Update throttle and every timer coroutine.
    /// </summary>
    private const float _updateTime = 1f;

    public ExplorationTaskPresentation ActiveTask;
    public Color ActiveFontColor;
    public Color InactiveFontColor;
    public Color SpeedUpCostColor;
    public Color ActiveTaskGradeColor;
    public Color CivilianCountColor = Color.white;
    public List<ExplorationTaskPresentation> ExploreTasks = new List<ExplorationTaskPresentation>();
    public UnsortedList TaskList;
    public List RewardsList;
    public Region TaskPanel;
    public Region CurrentTaskSliderRegion;
    public Region MapRegion;
    public Region TaskListRegion;
    public string CivilianCount = "0";
    public string NewExplorationTasksCount = "0";
    public Label CurrentTaskSliderLabel;
    public Label DescriptionLabel;
    public Label TimeLabel;
    public Label TypeLabel;
    public Label TitleLabel;
    public Image ActiveSelectedImage;
    public Sprite CurrentTaskButtonImage;
    public Sprite RewardCommonBackground;
    public Sprite RewardRareBackground;
    public Sprite RewardEpicBackground;
    public CustomButton ExploreButtonEnabled;
    public CustomButton ExploreButtonDisabled;
    public CustomButton SpeedUpButton;
    public ViewAction OnClickTaskPin;
    public bool IsExploreButtonDisabled;
    public bool IsExploreButtonEnabled;
    public bool HasNoTasks;
    public bool HasVisiblePins;
    public bool IsShowingActiveExploreUi;
    public float SliderMax;
    public float SliderMin;
    public float SliderValue;
    public string ExploreButtonText;
    public string CostSpeedUp;
    private SharedResource _speedUpCost;
    private Sprite _finishTaskButtonImage;
    private Sprite _startTaskButtonImage;
    private ExploreButtonState _exploreButtonState;
    /// <summary>
    /// One tenth of TaskListRegion's size, taken in InitializeView; GetRandomPinLocation builds its
    /// grid from these.
    /// </summary>
    private float _mapHeight;
    private float _mapWidth;
    private float _updateTimer;
    /// <summary>
    /// Grid points already given to a task, so GeneratePositions never puts two pins on the same
    /// point; cleared on every InitializeView.
    /// </summary>
    private List<Vector2> _occupiedPinLocations = new List<Vector2>();
    /// <summary>
    /// Server time minus the stored timestamp of the last task creation; long.Parse throws if the
    /// stored string is not a valid long.
    /// </summary>
    private int TimeInSecondsSinceLastExplorationTaskUpdate { get { return (int)(Server.TimeStamp - long.Parse(PlayerPrefsManager.GetString("LastCreatedExplorationTaskTimeStamp"))); } }

    public bool IsExploring
    {
        get
        {
            // True when any task held by the manager is exploring, not only the selected one.
            return ExplorationManager.Instance.ExploreTasks.Exists(p => p.IsExploring);
        }
    }

    /// <summary>
    /// Subscribes to the static events that OnTransitionOutEnded removes, so each enable must be
    /// matched by a transition out to avoid double handlers.
    /// </summary>
    public void OnEnable()
    {
        ViewManager.OnTransitionOutCompleted += OnTransitionOutEnded;
        ExplorationManager.OnExploreBegun += OnExploreBegun;
        ExplorationManager.OnExploreCancelled += OnExploreCancelled;
        ExplorationManager.OnExploreCollected += OnExploreCollected;
    }

    public override void Initialize()
    {
        InactiveFontColor = Color.white;
        ActiveFontColor = ColorHelper.Get(245, 169, 22);
    }

    /// <summary>
    /// Binds the view to the manager's own task list, so flag changes made here are seen through
    /// ExplorationManager.Instance.ExploreTasks as well.
    /// </summary>
    public override void SetData(object data)
    {
        this.SetValue(() => ExploreTasks, ExplorationManager.Instance.ExploreTasks);
    }

    public override void Setup()
    {
        // When the task set needs refreshing, the view is not built here; OnTasksUpdated takes the
        // new list and runs InitializeView.
        if (ExplorationManager.Instance.ExplorationTasksRequireUpgrade())
        {
            ExplorationManager.Instance.RequestExplorationTasks();
        }
        else
        {
            InitializeView();
        }
    }

    private void InitializeView()
    {
        // Must be set before InitializeTasks, because GeneratePositions picks pin points from a
        // grid sized by these two values.
        _mapWidth = TaskListRegion.ActualWidth * 0.1f;
        _mapHeight = TaskListRegion.ActualHeight * 0.1f;
        _finishTaskButtonImage = SpriteManager.Instance.Sprites["Gold Button Small"];
        _startTaskButtonImage = SpriteManager.Instance.Sprites["ButtonGreen"];
        CurrentTaskButtonImage = _startTaskButtonImage;
        // Without this, points from a previous task list would stay blocked and the grid could run
        // out of free points.
        _occupiedPinLocations.Clear();

        InitializeTasks();

        UpdateViews();

        StartCoroutine(UpdateNewExplorationTasksTimer());

        // Pins are offset, animated and marked only when some task is still uncollected; otherwise
        // UpdateTaskPanel has already hidden the panel.
        if (UpdateTaskPanel())
        {
            UpdateOffset();
            StartCoroutine(AnimateTaskEntries());
            UpdatePins();
            UpdateViews();
        }
    }

    private void InitializeTasks()
    {
        // Order matters: each GeneratePositions call adds to _occupiedPinLocations, so later tasks
        // avoid points taken by earlier ones.
        for (var t = 0; t < ExploreTasks.Count; t++)
        {
            var task = ExploreTasks[t];
            ExplorationManager.Instance.CheckIsExploring(task);
            DefineTask(task);
            UpdateNormalPinSprite(task);
            GeneratePositions(task);
            UpdateCompletedOutlineColor(task);
            // Rebuilds the reward presentations of every task, not just this one, on each pass.
            UpdateRewardSprites();

            if (!task.IsExploring) continue;
            // Tasks already exploring when the view opens get their countdown coroutine started
            // here.
            ContinueTask(task);
        }
    }

    private void Update()
    {
        // Runs the body about once a second; the timer is reset only after it passes _updateTime,
        // so the first refresh comes just over a second after enabling.
        if (_updateTimer > _updateTime)
        {
            _updateTimer = 0;

            if (ActiveTask != null && ActiveTask.IsExploring)
            {
                UpdateSpeedUpCost();
            }
        }

        _updateTimer += Time.deltaTime;
    }

    public void OnSelectionChanged(CustomListSelectionActionData data)
    {
        // Ignores selection events that carry no list item.
        if (data.ListItem == null) return;

        // Clears IsSelected on every task first, so only the new ActiveTask stays marked.
        ResetSelected();
        ActiveTask = (ExplorationTaskPresentation) data.ListItem.Item;
        ActiveTask.IsSelected = true;
        ActiveTaskGradeColor = ExplorationManager.Instance.GetTaskGradeColor(ActiveTask.Grade);
        this.SetValue(() => TitleLabel.Text, ActiveTask.TitleString);
        this.SetValue(() => DescriptionLabel.Text, ActiveTask.DescriptionString);
        this.SetValue(() => TypeLabel.Text, ActiveTask.TypeString);
        this.SetValue(() => TimeLabel.Text, ActiveTask.TaskFormattedTime);
        this.SetValue(() => RewardsList.Items, ActiveTask.RewardsPresentation);
        // Picks the button state and text for the newly selected task before the views refresh.
        ToggleActiveExplore();
        UpdateViews();
    }

    public void ClickExploreButtonSwitch(CustomButton source)
    {
        switch (_exploreButtonState)
        {
            case ExploreButtonState.ExploreReady:
                ExplorationManager.Instance.BeginExploration(ActiveTask);
                break;
            case ExploreButtonState.IsExploring:
                SpeedUp();
                break;
            case ExploreButtonState.Finished:
                Collect();
                break;
           // Both civilian states only show an info alert; no request is sent.
           case ExploreButtonState.NoCivilians:
                AlertsManager.Instance.Add(LanguageManager.getText(87), HudAlertType.Info, HudAlertDuration.Normal);
                break;
            case ExploreButtonState.CiviliansFull:
                AlertsManager.Instance.Add(LanguageManager.getText(2907), HudAlertType.Info, HudAlertDuration.Normal);
                break;
        }
    }

    public void Close()
    {
        // Closing is refused during the tutorial, and the view and its coroutines keep running.
        if (TutorialManager.Instance.InTutorial)
        {
            AlertsManager.Instance.Add("You can't exit exploration right now!", HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        ViewManager.Instance.CloseView();
        // Stops the countdown, slider and new-task timer coroutines after the view is closed.
        StopAllCoroutines();
    }

    public void Cancel()
    {
        ExplorationManager.Instance.CancelExplorationTask(ActiveTask.Id);
    }

    private void OnExploreCancelled(bool wasSuccessful, Response response)
    {
        // The response is parsed to get the id, and the matching task is looked up in this view's
        // list.
        var tempTask = ExplorationManager.Instance.ParseExplorationTask(response);
        var task = ExploreTasks.Find(x => x.Id == tempTask.Id);

        if (wasSuccessful)
        {
            task.IsExploring = false;
            StopCoroutine(UpdatePinTimeLabel(task));
            task.TimeFontColor = InactiveFontColor;
            this.SetValue(() => CurrentTaskButtonImage, _startTaskButtonImage);
            // A cancelled task shows its full modified duration again, as DefineTask set it before
            // exploring began.
            var duration = GetModifiedDuration(task);
            task.TaskFormattedTimeLeft = FormatTime.GetTwoMostSignificant(duration, "Now");
            ToggleProgressSlider(false);
        }
        else
        {
            // A failed cancel leaves the task in the exploring state.
            task.IsExploring = true;
        }

        // Civilian counts are refreshed in both branches.
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        ToggleActiveExplore();
        UpdateViews();
    }

    private void OnExploreCollected(bool wasSuccessful, Response response)
    {
        // Hides the task panel if nothing uncollected remains, then selects the recommended task.
        UpdateTaskPanel();
        SelectTask();
    }

    private void OnExploreBegun(ExplorationTaskPresentation task)
    {
        var exploreTask = ExploreTasks.Find(x => x.Id == task.Id);

        // Restarts the countdown for the task that just began, then shows the slider and switches
        // the button to its exploring state.
        StopCoroutine(UpdatePinTimeLabel(exploreTask));
        StartCoroutine(UpdatePinTimeLabel(exploreTask));
        ToggleProgressSlider(true);
        ToggleActiveExplore();
        UpdateViews();
    }

    public void OnTransitionOutEnded()
    {
        // Hides all pins and detaches from the static events registered in OnEnable, so closed
        // views no longer react to exploration updates.
        HasVisiblePins = false;
        PinImagesHide();
        ViewManager.OnTransitionOutCompleted -= OnTransitionOutEnded;
        ExplorationManager.OnExploreBegun -= OnExploreBegun;
        ExplorationManager.OnExploreCancelled -= OnExploreCancelled;
        ExplorationManager.OnExploreCollected -= OnExploreCollected;
    }

    public void OnExplorationTaskCompleted(ExplorationTaskPresentation task)
    {
        // Ends the countdown loop in UpdatePinTimeLabel, which checks IsExploring on each pass,
        // then shows the task as completed with a full slider.
        task.IsExploring = false;
        StopCoroutine(UpdatePinTimeLabel(task));
        task.IsCompletedMarkup = true;
        task.TimeFontColor = InactiveFontColor;
        task.TaskFormattedTimeLeft = LanguageManager.getText(2908);
        ToggleProgressSlider(false);
        this.SetValue(() => SliderValue, 1f);
        ToggleActiveExplore();
        UpdateViews();
    }

    public void OnTasksUpdated(List<ExplorationTaskPresentation> tasks)
    {
        // Replaces the bound task list and rebuilds the whole view from it.
        this.SetValue(() => ExploreTasks, tasks);
        InitializeView();
        this.SetChanged(() => TaskList);
    }

    private IEnumerator AnimateTaskEntries()
    {
        // The first CustomListItem found is left out, so only the ones after it are matched to
        // tasks.
        var customListItems = TaskList.GetComponentsInChildren<CustomListItem>().Skip(1).ToArray();

        for (int i = 0; i < ExploreTasks.Count; i++)
        {
            var currentTask = ExploreTasks[i];
            var item = GetCustomListItem(currentTask, customListItems);

            // Tasks without a matching list item, or already collected, stay hidden.
            if (item != null && !currentTask.IsCollected)
            {
                currentTask.IsVisible = true;
                item.UpdateView();
                MarkTweener.Instance.PlaySpecificTween(MarkTweenSpecific.ExplorationPinsTransitionIn, item.GetComponent<RectTransform>(), this, null, null);
            }

            // A short random gap of 25 to 50 milliseconds between pins makes them appear one after
            // another.
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.025f, 0.05f));
        }

        // Selection waits until every pin has been revealed.
        SelectTask();

        if (ExploreTasks.Count > 0)
            HasVisiblePins = true;
    }

    private IEnumerator UpdatePinTimeLabel(ExplorationTaskPresentation task)
    {
        // The font color is set at once, and the loop starts on the next frame.
        task.TimeFontColor = ActiveFontColor;
        yield return null;

        // Loops until the task stops exploring; e.g. AvailableFrom 5000 and server time 4700 show
        // 300 seconds in the two largest units.
        while (task.IsExploring)
        {
            task.TaskFormattedTimeLeft = FormatTime.GetTwoMostSignificant(((int)task.AvailableFrom) - Server.TimeStamp, "Now");
            UpdateViews();

            // Only the selected task also drives the progress slider.
            if (ActiveTask != null && ActiveTask == task)
            {
                UpdateExploringSlider();
            }

            yield return new WaitForSeconds(_updateTime);
        }
    }

    private IEnumerator UpdateNewExplorationTasksTimer()
    {
        // E.g. a delay of 3600 seconds with 3000 seconds elapsed gives 600 seconds, shown as the
        // countdown and re-read each second.
        var timeUntilNewExplorationTasks = ExplorationSettings.NewExplorationTasksDelayInSeconds - TimeInSecondsSinceLastExplorationTaskUpdate;
        while (timeUntilNewExplorationTasks > 0)
        {
            timeUntilNewExplorationTasks = ExplorationSettings.NewExplorationTasksDelayInSeconds - TimeInSecondsSinceLastExplorationTaskUpdate;
            this.SetValue(() => NewExplorationTasksCount, FormatTime.GetTwoMostSignificant(timeUntilNewExplorationTasks, "Now"));
            yield return new WaitForSeconds(_updateTime);
        }
        // Reached once the countdown hits zero, or at once if it already had; new tasks are then
        // requested from the manager.
        ExplorationManager.Instance.RequestExplorationTasks();
    }

    private CustomListItem GetCustomListItem(ExplorationTaskPresentation currentTask, CustomListItem[] customListItems)
    {
        // Matches by reference to the task object; returns null when no item holds it.
        return customListItems.FirstOrDefault(p => p.Item == currentTask);
    }

    /// <summary>
    /// Picks the first completed but uncollected task at once; otherwise the last exploring task;
    /// otherwise the first uncollected task. E.g. [A idle, B exploring, C idle] gives B, and [A
    /// exploring, B completed] gives B.
    /// </summary>
    private ExplorationTaskPresentation GetRecommendedSelection()
    {
        ExplorationTaskPresentation taskExploring = null;

        for (int i = 0; i < ExploreTasks.Count; i++)
        {
            var task = ExploreTasks[i];
            if (task.IsCompleted && !task.IsCollected) return task;
            if (task.IsExploring)
            {
                taskExploring = task;
                continue;
            }
            if (taskExploring == null && !task.IsCollected)
            {
                taskExploring = task;
                continue;
            }
        }

        return taskExploring;
    }

    private Vector2 GetRandomPinLocation(int seed)
    {
        // E.g. height-derived 15 and width-derived 24 give steps 6 and 9.6, a 4 by 8 grid of 32
        // points, each stored as (width-derived value, height-derived value).
        var xExtent = _mapHeight * .30f;
        var yExtent = _mapWidth * .30f;
        var xStep = xExtent * 2 / 5;
        var yStep = yExtent * 2 / 5;
        var points = new List<Vector2>();

        for (var x = -xExtent; x < xExtent; x += yStep)
        {
            for (var y = -yExtent; y < yExtent; y += xStep)
                points.Add(new Vector2(y, x));
        }

        // Drops points that earlier tasks already hold; Except also removes duplicate points.
        points = points.Except(_occupiedPinLocations).ToList();

        // Seeding with the task id makes the pick repeat for the same id and the same set of free
        // points; it resets Unity's shared random generator.
        UnityEngine.Random.seed = seed;
        // Range(int, int) excludes its upper bound, so any remaining point can be picked. If none
        // remains, the index is 0 and points[0] throws on an empty list.
        Vector2 point = points[UnityEngine.Random.Range(0, points.Count)];

        return point;
    }

    private int GetModifiedDuration(ExplorationTaskPresentation task)
    {
        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        var modifierHandler = ServiceLocator<IModifierHandler>.Service;

        // Exploration time after modifiers, cut to whole seconds; used for both time labels and
        // for cancelled tasks.
        return (int)gameBalanceHandler.GetExplorationTime(task, modifierHandler).ResultValue;
    }

    private void UpdateOffset()
    {
        // Skips the first item as AnimateTaskEntries does, so both match tasks to the same items.
        var customListItems = TaskList.GetComponentsInChildren<CustomListItem>().Skip(1).ToArray();

        for (int t = 0; t < ExploreTasks.Count; t++)
        {
            ExplorationTaskPresentation task = ExploreTasks[t];
            CustomListItem item = GetCustomListItem(task, customListItems);

            if (item != null)
            {
                // Setting Offset through SetValue lets the list item pick up the position stored
                // by GeneratePositions.
                item.SetValue(() => item.Offset, task.PinOffset);
            }
        }
    }

    /// <summary>
    /// Completed-outline color by grade; unknown grades get a separate default.
    /// </summary>
    private void UpdateCompletedOutlineColor(ExplorationTaskPresentation task)
    {
        switch (task.Grade)
        {
            case ExplorationGrade.Common:
                task.CompletedOutlineColor = (Color)ColorHelper.Convert("255,133,88");
                break;
            case ExplorationGrade.Rare:
                task.CompletedOutlineColor = (Color)ColorHelper.Convert("231,229,255");
                break;
            case ExplorationGrade.Epic:
                task.CompletedOutlineColor = (Color)ColorHelper.Convert("255,155,49");
                break;
            default:
                task.CompletedOutlineColor = (Color)ColorHelper.Convert("211,142,98");
                break;
        }
    }

    /// <summary>
    /// Pin sprite by grade; unknown grades fall back to the Common sprite.
    /// </summary>
    private void UpdateNormalPinSprite(ExplorationTaskPresentation task)
    {
        switch (task.Grade)
        {
            case ExplorationGrade.Common:
                task.NormalPinSprite = SpriteManager.Instance.Sprites["explore_regular"];
                break;

            case ExplorationGrade.Rare:
                task.NormalPinSprite = SpriteManager.Instance.Sprites["explore_special"];
                break;

            case ExplorationGrade.Epic:
                task.NormalPinSprite = SpriteManager.Instance.Sprites["explore_special2"];
                break;

            default:
                task.NormalPinSprite = SpriteManager.Instance.Sprites["explore_regular"];
                break;
        }
    }

    private void UpdateRewardSprites()
    {
        for (int t = 0; t < ExploreTasks.Count; t++)
        {
            ExplorationTaskPresentation task = ExploreTasks[t];

            // The presentation list is rebuilt from scratch, so repeated calls replace rather than
            // append.
            task.RewardsPresentation = new List<RewardPresentation>(task.Rewards.Count);

            for (int j = 0; j < task.Rewards.Count; j++)
            {
                ISharedReward reward = task.Rewards[j];

                Sprite rewardSprite;

                if (reward is SharedCurrencyReward)
                {
                    string type = ((SharedCurrencyReward)reward).Resource.Currency.ToString();
                    // Currency sprites are looked up by the currency enum's name.
                    rewardSprite = SpriteManager.Instance.Sprites[type];
                }
                else if (reward is SharedCivilianReward)
                {
                    rewardSprite = SpriteManager.Instance.Sprites["Civilian"];
                }
                else
                {
                    // Any reward that is neither currency nor civilian stops the whole build with
                    // an exception.
                    throw new NotImplementedException("Reward type not implemented");
                }

                // When reward.Type is 0 the amount is read as a currency reward's amount with
                // commas; any other type shows "1".
                var rewardPresentation = new RewardPresentation
                {
                    Text = 0 == reward.Type ? Util.FormatComma((int?)((SharedCurrencyReward)reward).Resource.Amount) : "1",
                    RewardItemSprite = rewardSprite,
                    RewardBackgroundSprite = SpriteManager.Instance.Sprites["reward_standard"],
                };

                task.RewardsPresentation.Add(rewardPresentation);
            }
        }
    }

    private void UpdatePins()
    {
        for (int t = 0; t < ExploreTasks.Count; t++)
        {
            ExplorationTaskPresentation task = ExploreTasks[t];

            // Tasks that finished while the view was closed get the same completed look that
            // OnExplorationTaskCompleted gives.
            if (task.IsCompleted && !task.IsCollected)
            {
                task.IsCompletedMarkup = true;
                task.TaskFormattedTimeLeft = LanguageManager.getText(2908);
                UpdateCompletedOutlineColor(task);
            }
        }
    }

    private void UpdateExploringSlider()
    {
        var timeStamp = Server.TimeStamp;
        var taskTotalDuration = ActiveTask.AvailableFrom - ActiveTask.StartTime;
        // Elapsed time over total duration; e.g. StartTime 1000, AvailableFrom 1600 and server
        // time 1300 give 300 / 600 = 0.5.
        var sliderValue = (float)(timeStamp - ActiveTask.StartTime) / taskTotalDuration;

        this.SetValue(() => CurrentTaskSliderLabel.Text, FormatTime.GetTwoMostSignificant(((int)ActiveTask.AvailableFrom) - timeStamp, "Now"));
        this.SetValue(() => SliderValue, sliderValue);
        UpdateViews();
    }

    private void UpdateSpeedUpCost()
    {
        var timeStamp = Server.TimeStamp;
        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        // Remaining seconds until the task is available; the cost is derived from this.
        var resultTime = ((int)ActiveTask.AvailableFrom) - timeStamp;
        var speedUpCost = gameBalanceHandler.SpeedupCostNeverFree(resultTime);
        // Kept so SpeedUp sends the same cost the player was shown.
        this._speedUpCost = speedUpCost;
        // E.g. cost 50 with 40 gold is not affordable, so the cost turns red and the speed-up
        // button is disabled.
        bool canAfford = speedUpCost.Amount <= UserObject.MyUser.Gold;
        Color affordableCostColor;
        ColorUtility.TryParseHtmlString("#FFCC26", out affordableCostColor);

        this.SetValue(() => CostSpeedUp, (int)speedUpCost.Amount);
        this.SetValue(() => SpeedUpCostColor, canAfford ? affordableCostColor : Colors.ErrorRed);
        this.SetValue(() => SpeedUpButton.Disabled, !canAfford);
    }

    public void UpdateCivilians(int freeCivilians)
    {
        // Red when no civilian is free.
        this.SetValue(() => CivilianCountColor, freeCivilians > 0 ? Color.white : Color.red);
        this.SetValue(() => CivilianCount, freeCivilians.ToString());
    }

    /// <summary>
    /// Returns whether any uncollected task exists, so InitializeView can skip pin setup; also
    /// shows or hides the panel to match.
    /// </summary>
    private bool UpdateTaskPanel()
    {
        if (ExplorationManager.Instance.HasUncollectedTasks)
        {
            TaskPanel.Activate(false);
            HasNoTasks = false;
            UpdateViews();
            return true;
        }

        // With nothing left to show, pins are marked hidden as well as the panel.
        HasVisiblePins = false;
        TaskPanel.Deactivate(false);
        HasNoTasks = true;
        UpdateViews();
        return false;
    }

    private void SelectTask()
    {
        if (ExplorationManager.Instance.HasUncollectedTasks)
        {
            // Selecting without the flag that SelectItem takes as false; the recommended task may
            // be null if every task is collected.
            TaskList.SelectItem(GetRecommendedSelection(), false);
        }
    }

    private void ContinueTask(ExplorationTaskPresentation task)
    {
        // Restarts the countdown coroutine for the task and refreshes the views.
        StopCoroutine(UpdatePinTimeLabel(task));
        StartCoroutine(UpdatePinTimeLabel(task));
        UpdateViews();
    }

    private void DefineTask(ExplorationTaskPresentation task)
    {
        var duration = GetModifiedDuration(task);

        task.TimeFontColor = InactiveFontColor;
        // The type's localized title is used as a format string with the task type as its first
        // argument.
        task.TitleString = string.Format(LanguageManager.getText(ExplorationSettings.ExplorationTypesData[task.Type].Title), task.Type);
        task.DescriptionString = LanguageManager.getText(ExplorationSettings.ExplorationTypesData[task.Type].Description);
        task.TypeString = task.Grade.ToString();
        task.TaskFormattedTime = FormatTime.GetTwoMostSignificant(duration, "Now");
        // Before exploring, the time-left label shows the full modified duration.
        task.TaskFormattedTimeLeft = FormatTime.GetTwoMostSignificant(duration, "Now");
    }

    private void GeneratePositions(ExplorationTaskPresentation task)
    {
        var randomPinLocation = GetRandomPinLocation(task.Id);
        // Recorded before the next task picks, so pins never share a grid point.
        _occupiedPinLocations.Add(randomPinLocation);

        var pinOffset = new Margin
        {
            Left = new ElementSize(randomPinLocation.x, ElementSizeUnit.Elements),
            Top = new ElementSize(randomPinLocation.y, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(0, ElementSizeUnit.Elements),
        };

        var timeOffset = new Margin
        {
            Left = new ElementSize(randomPinLocation.x + 6, ElementSizeUnit.Elements),
            Top = new ElementSize(randomPinLocation.y, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(0, ElementSizeUnit.Elements),
        };

        var selectedFirstOutline = new Margin
        {
            Left = new ElementSize(randomPinLocation.x - 0.07f, ElementSizeUnit.Elements),
            Top = new ElementSize(randomPinLocation.y + 0.047f, ElementSizeUnit.Elements),
            Right = new ElementSize(0, ElementSizeUnit.Elements),
            Bottom = new ElementSize(0, ElementSizeUnit.Elements),
        };

        task.PinOffset = pinOffset;
        task.PinOutlineOffset = selectedFirstOutline;
        task.PinTimeOffset = timeOffset;
    }

    private void ResetSelected()
    {
        for (int i = 0; i < ExploreTasks.Count; i++)
        {
            ExplorationTaskPresentation task = ExploreTasks[i];
            task.IsSelected = false;
        }
    }

    /// <summary>
    /// Chooses one of five button states in a fixed order: exploring, civilians full, finished, no
    /// free civilians, ready; the first match wins.
    /// </summary>
    private void ToggleActiveExplore()
    {
        if (ExploreTasks.Count < 1) return;
        if (ActiveTask == null) return;

        // Needs both the manager-wide flag and the selected task to be exploring.
        if (IsExploring && ActiveTask.IsExploring)
        {
            ToggleProgressSlider(true);
            this.SetValue(() => CurrentTaskButtonImage, _finishTaskButtonImage);
            this.SetValue(() => ExploreButtonText, LanguageManager.getText(192));
            this.SetValue(() => IsExploreButtonDisabled, false);
            this.SetValue(() => IsExploreButtonEnabled, false);
            UpdateSpeedUpCost();
            _exploreButtonState = ExploreButtonState.IsExploring;
            ExploreButtonDisabled.Deactivate(false);
            ExploreButtonEnabled.Deactivate(false);
        }
        else if (ExplorationManager.Instance.HasCivilianReward(ActiveTask) && World.Instance.CurrentBase.Civilians.Count >= World.Instance.CurrentBase.GetMaxCivilianCapacity())
        {
            ToggleProgressSlider(false);
            this.SetValue(() => ExploreButtonText, LanguageManager.getText(2930));
            this.SetValue(() => IsExploreButtonDisabled, true);
            this.SetValue(() => IsExploreButtonEnabled, false);
            _exploreButtonState = ExploreButtonState.CiviliansFull;
            ExploreButtonDisabled.Activate(false);
            ExploreButtonEnabled.Deactivate(false);
            // A completed task still gets the completed pin look in this state.
            if (ActiveTask.IsCompleted)
            {
                ActiveTask.IsCompletedMarkup = true;
            }
        }
        else if (ActiveTask.IsCompleted && !ActiveTask.IsCollected)
        {
            ToggleProgressSlider(false);
            ActiveTask.IsCompletedMarkup = true;
            this.SetValue(() => CurrentTaskButtonImage, _startTaskButtonImage);
            this.SetValue(() => ExploreButtonText, LanguageManager.getText(419));
            this.SetValue(() => IsExploreButtonDisabled, false);
            this.SetValue(() => IsExploreButtonEnabled, true);
            _exploreButtonState = ExploreButtonState.Finished;
            ExploreButtonDisabled.Deactivate(false);
            ExploreButtonEnabled.Activate(false);
        }
        else if (World.Instance.CurrentBase.GetFreeCivilians() == 0)
        {
            ToggleProgressSlider(false);
            this.SetValue(() => IsExploreButtonDisabled, false);
            this.SetValue(() => CurrentTaskButtonImage, _startTaskButtonImage);
            this.SetValue(() => ExploreButtonText, LanguageManager.getText(2931));
            this.SetValue(() => IsExploreButtonDisabled, true);
            this.SetValue(() => IsExploreButtonEnabled, false);
            _exploreButtonState = ExploreButtonState.NoCivilians;
            ExploreButtonDisabled.Activate(false);
            ExploreButtonEnabled.Deactivate(false);
        }
        else
        {
            ToggleProgressSlider(false);
            this.SetValue(() => CurrentTaskButtonImage, _startTaskButtonImage);
            this.SetValue(() => ExploreButtonText, LanguageManager.getText(195));
            this.SetValue(() => IsExploreButtonDisabled, false);
            this.SetValue(() => IsExploreButtonEnabled, true);
            _exploreButtonState = ExploreButtonState.ExploreReady;
            ExploreButtonDisabled.Deactivate(false);
            ExploreButtonEnabled.Activate(false);
        }
    }

    /// <summary>
    /// Changes the flag and refreshes only when the requested state differs from the current one.
    /// </summary>
    private void ToggleProgressSlider(bool show)
    {
        if (show && !IsShowingActiveExploreUi)
        {
            IsShowingActiveExploreUi = true;
            UpdateViews();
        }
        else if (!show && IsShowingActiveExploreUi)
        {
            IsShowingActiveExploreUi = false;
            UpdateViews();
        }
    }

    public void PinImagesHide()
    {
        // Unlike UpdateOffset, the first item is not skipped here.
        var customListItems = TaskList.GetComponentsInChildren<CustomListItem>();

        for (var t = 0; t < ExploreTasks.Count; t++)
        {
            var currentTask = ExploreTasks[t];
            currentTask.IsVisible = false;
            GetCustomListItem(currentTask, customListItems).UpdateView();
        }

        if (ActiveTask != null)
        {
            // Re-selects the active task's item after the pins are hidden.
            TaskList.SelectItem(GetCustomListItem(ActiveTask, customListItems), false);
        }
    }

    private void Collect()
    {
        // The manager's IsCollecting flag blocks repeated collect requests while one is running.
        if (ExplorationManager.Instance.IsCollecting) return;

        ExplorationManager.Instance.IsCollecting = true;
        ActiveTask.IsVisible = false;
        ActiveTask.IsCollected = true;
        // Leaves the button in Disabled, which ClickExploreButtonSwitch ignores, until
        // ToggleActiveExplore sets a new state.
        _exploreButtonState = ExploreButtonState.Disabled;
        this.SetValue(() => IsExploreButtonEnabled, false);
        ExplorationManager.Instance.CollectExplorationReward(ActiveTask.Id);
        UpdateViews();
    }

    private void SpeedUp()
    {
        // The button is disabled when the last refreshed cost is more than the player's gold.
        if (SpeedUpButton.Disabled)
        {
            return;
        }

        // The request uses the cost from the last refresh.
        ExplorationManager.Instance.FinishNowExploration(ActiveTask.Id, _speedUpCost);
    }
}
