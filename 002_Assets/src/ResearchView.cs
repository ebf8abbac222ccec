using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Script.Game.Research;
using Assets.Script.Utility.Messaging.MessageTypes;
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Research screen: lists skills by required building level, shows the selected skill's level info
/// and cost, and runs one research at a time with a per-second countdown and a gold speed-up.
/// </summary>
public class ResearchView : CustomView
{
  public bool EnableTab1;
  public bool EnableTab2;
  public bool EnableTab3;
  public bool EnableTab4;
  public bool EnableTab5;
  public bool BeginResearchButtonEnabled;
  public bool SpeedUpResearchButtonEnabled;
  public string Title;
  public string Points;
  public string SkillResearchTime;
  public string Description;
  public string RequirementText;
  public string SelectedSkillCost;
  public string CostSpeedUp;
  public Color SelectedSkillCostColor;
  public Color SpeedUpCostResourceColor;
  public Color SpeedUpCostColor;
  public bool ShowCostMutagen;
  public bool ShowCostFood;
  public string ResourceFoodOrMutagen;
  public string ResourceGold;
  public string ResearchTimerText;
  public CustomButton LeftArrowButton;
  public CustomButton RightArrowButton;
  public CustomButton BeginResearchButton;
  public CustomButton SpeedUpButton;
  public Label ResearchTimer;
  public Sprite SkillSprite;
  public ChildCanvas ResearchSkillButtonOverlay;
  public UnsortedList ComponentSkills;
  public List<ResearchSkillPresentation> Skills = new();
  private ResearchSkillPresentation _selectedSkill;
  private ResearchSkillPresentation _skillBeingResearched;
  private bool _isShowingResearchableSkillLevel;
  private bool _isResearching;
  private float _researchCompletionTimer;
  private int _buildingLevel;
  private int _buildingMaxLevel;
  private bool _waitingForBeginResearchResponse;
  private int _selectedSkillLevelIndex;
  private float _lastUpdateTime;
  private bool _isInitialized;
  private bool _canAfford;

  public override ViewType Type => ViewType.Research;
  /// <summary>
  /// Begin is allowed only when the shown level is the next researchable one, the building level is
  /// high enough, nothing is researching or awaiting a server reply, and the cost is affordable.
  /// </summary>
  private bool CanBeginResearch =>
    _selectedSkill != null &&
    _selectedSkill.CanResearchSkill &&
    !_isResearching &&
    _isShowingResearchableSkillLevel &&
    _selectedSkill.Skill.RequiredBuildingLevel <= _buildingLevel &&
    !_waitingForBeginResearchResponse &&
    _canAfford;

  /// <summary>
  /// Registers this view with the manager so that completion can call back into CompleteResearch.
  /// </summary>
  private void Start()
  {
    ResearchManager.Instance.ResearchView = this;
    SelectedSkillCostColor = Colors.GoldYellow;
  }

  /// <summary>
  /// The first call builds the skill list and restores any research already running; later calls
  /// only refresh state, because the presentations are kept between openings. Building level is
  /// re-read each time, since the building may have been upgraded in between.
  /// </summary>
  public override void Setup()
  {
    ClientWorldObject item = GridPlacer.Selected.Item;
    _buildingMaxLevel = Globals.GameObjects.Buildings[item.ObjectId].MaxLevel;
    _buildingLevel = item.CurrentLevel();
    if (!_isInitialized)
    {
      _isInitialized = true;
      InitializeList();
      SetChanged(() => Skills);
      SharedResearchStatus activeResearchStatus = ResearchManager.Instance.GetActiveResearchStatus();
      if (activeResearchStatus != null)
        InitializeResearchInProgress(activeResearchStatus);
      // Selects the first list item, so the list must hold at least one skill after
      // InitializeList.
      SelectSkill((ResearchSkillPresentation) ComponentSkills.Items[0]);
    }
    else
    {
      UpdateList();
      UpdateViews();
      UpdateCost();
      UpdateBeginResearchButton();
    }

    UpdateResources();
  }

  /// <summary>
  /// Creates one presentation per skill, grouped into columns by RequiredBuildingLevel. Skills
  /// whose required level is above the building's max level are never added.
  /// </summary>
  private void InitializeList()
  {
    Skills = new List<ResearchSkillPresentation>();
    ResearchSkillImageMapper skillImageMapper = new ResearchSkillImageMapper();
    Dictionary<int, SharedResearchSkill> researchSkillMap = Globals.Research.Skills;
    for (int levelIndex = 0; levelIndex < _buildingMaxLevel; ++levelIndex)
    {
      int levelNumber = levelIndex + 1;
      bool levelLocked = levelNumber > _buildingLevel;
      UpdateLevelTab(levelNumber, levelLocked);
      // Filters by level index + 1, so column 0 holds the skills that need building level 1.
      List<KeyValuePair<int, SharedResearchSkill>> list = researchSkillMap.Where(p => p.Value.RequiredBuildingLevel == levelIndex + 1).ToList();
      for (int skillIndex = 0; skillIndex < list.Count; ++skillIndex)
      {
        KeyValuePair<int, SharedResearchSkill> keyValuePair = list[skillIndex];
        ResearchSkillPresentation skillPresentation =
          new ResearchSkillPresentation(keyValuePair.Value)
          {
            UiOffset = new Margin
            {
              Left = new ElementSize((float) ((levelIndex + 1) * 22 + 3), ElementSizeUnit.Elements),
              Top = new ElementSize(skillIndex * 15.3f, ElementSizeUnit.Elements),
              Right = new ElementSize(0f, ElementSizeUnit.Elements),
              Bottom = new ElementSize(0f, ElementSizeUnit.Elements)
            },
            Sprite = skillImageMapper.GetSprite(keyValuePair.Key)
          };
        Skills.Add(skillPresentation);
        UpdateResearchSkillPresentation(skillPresentation, levelLocked);
      }
    }
  }

  /// <summary>
  /// Refreshes lock state and points on the existing presentations. First throws if a skill was not
  /// built by InitializeList.
  /// </summary>
  private void UpdateList()
  {
    Dictionary<int, SharedResearchSkill> researchSkillMap = Globals.Research.Skills;
    for (int levelIndex = 0; levelIndex < _buildingMaxLevel; ++levelIndex)
    {
      int levelNumber = levelIndex + 1;
      bool levelLocked = levelNumber > _buildingLevel;
      UpdateLevelTab(levelNumber, levelLocked);
      List<KeyValuePair<int, SharedResearchSkill>> list = researchSkillMap.Where(p => p.Value.RequiredBuildingLevel == levelIndex + 1).ToList();
      for (int skillIndex = 0; skillIndex < list.Count; ++skillIndex)
      {
        KeyValuePair<int, SharedResearchSkill> skill = list[skillIndex];
        ResearchSkillPresentation skillPresentation = Skills
          .First(p => p.Skill.Id == skill.Key);
        UpdateResearchSkillPresentation(skillPresentation, levelLocked);
      }
    }
  }

  /// <summary>
  /// Restores a research that was started earlier. The remaining seconds come from the server
  /// timestamp, so the countdown survives closing the view.
  /// </summary>
  private void InitializeResearchInProgress(SharedResearchStatus activeResearchStatus)
  {
    _isResearching = true;
    _skillBeingResearched =
      ComponentSkills.Items.Cast<ResearchSkillPresentation>().First(p =>
        p.Skill.Id == activeResearchStatus.ResearchSkillId);
    _skillBeingResearched.IsResearching = true;
    _researchCompletionTimer = activeResearchStatus.AvailableFrom - Server.TimeStamp;
    StartTimer();
    ActivateSkillBeingResearched();
  }

  /// <summary>
  /// Runs once per second through InvokeRepeating. It subtracts the real elapsed time, not a fixed
  /// 1, so a late tick does not make the countdown drift.
  /// </summary>
  private void UpdateTimer()
  {
    if (!_isResearching)
      return;
    if (_researchCompletionTimer > 0.0)
    {
      SetValue(() => ResearchTimerText,
        FormatTime.GetTwoMostSignificant(
          (int) Math.Round((double) _researchCompletionTimer), string.Empty));
      UpdateSpeedUpCost();
    }
    else
    {
      // Clamps at zero and stops ticking. Completion is driven by the scheduled message, not by
      // this timer.
      _researchCompletionTimer = 0f;
      CancelInvoke("UpdateTimer");
    }

    _researchCompletionTimer -= Time.time - _lastUpdateTime;
    _lastUpdateTime = Time.time;
  }

  /// <summary>
  /// Recomputes the gold price from the time left on each tick. When gold is short, the button is
  /// disabled and both colours turn red.
  /// </summary>
  private void UpdateSpeedUpCost()
  {
    SharedResearchStatus researchStatus = ResearchManager.Instance.GetActiveResearchStatus();
    if (researchStatus == null)
      return;
    int now = Server.TimeStamp;
    IGameBalanceHandler gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
    int timeLeft = GetResearchTimeLeft(researchStatus, now);
    SharedResource speedUpCost = gameBalanceHandler.SpeedupCostNeverFree(timeLeft);
    bool canAffordSpeedUp = speedUpCost.Amount <= (double) UserObject.MyUser.Gold;
    ColorUtility.TryParseHtmlString("#FFCC26", out Color color);
    SetValue(() => CostSpeedUp,
      (int) speedUpCost.Amount);
    SetValue(() => SpeedUpCostResourceColor, canAffordSpeedUp ? Color.white : Colors.ErrorRed);
    SetValue(() => SpeedUpCostColor, canAffordSpeedUp ? color : Colors.ErrorRed);
    SetValue(() => SpeedUpButton.Disabled, !canAffordSpeedUp);
  }

  /// <summary>
  /// Scales the skill's configured duration by the fraction of the server-side window that remains.
  /// For example, a window from 1000 to 1600 with now = 1300 gives a ratio of 0.5. A configured 600
  /// s then leaves 300 s. A zero-length window divides by zero.
  /// </summary>
  public int GetResearchTimeLeft(SharedResearchStatus status, long now)
  {
    var ratioTimeLeft = ((float) (status.AvailableFrom - now))/(status.AvailableFrom - status.StartTime);
    int researchTime = Globals.Research.Skills[status.ResearchSkillId].ResearchTimePerLevel[status.Points];
    int timeLeft = (int) Math.Floor(researchTime * ratioTimeLeft);
    return timeLeft;
  }

  private void ActivateSkillBeingResearched()
  {
    ResearchTimer.SetValue(() => Offset, _skillBeingResearched.UiOffset);
    ResearchSkillButtonOverlay.SetValue(() => Enabled, true);
  }

  private void DeactivateSkillBeingResearched()
  {
    SetValue(() => ResearchTimerText, string.Empty);
    _skillBeingResearched.UpdateGlow(false);
    ResearchSkillButtonOverlay.SetValue(() => Enabled, false);
  }

  /// <summary>
  /// Each level maps to one tab flag. The flag holds the locked state, and levels above 5 share tab
  /// 5.
  /// </summary>
  private void UpdateLevelTab(int level, bool levelLocked)
  {
    if (level >= 5)
      SetValue(() => EnableTab5, levelLocked);
    else if (level >= 4)
      SetValue(() => EnableTab4, levelLocked);
    else if (level >= 3)
      SetValue(() => EnableTab3, levelLocked);
    else if (level >= 2)
      SetValue(() => EnableTab2, levelLocked);
    else if (level >= 1)
      SetValue(() => EnableTab1, levelLocked);
  }

  private void UpdateResearchSkillPresentation(ResearchSkillPresentation skillPresentation, bool levelLocked)
  {
    skillPresentation.UpdateCalculatedPoints();
    skillPresentation.UpdateButtons(levelLocked);
    skillPresentation.UpdateConnections();
  }

  /// <summary>
  /// Both buttons are cleared first so that only one is ever shown. Speed-up is shown only while
  /// the selected skill is the one researching.
  /// </summary>
  private void UpdateBeginResearchButton()
  {
    SetValue(() => BeginResearchButtonEnabled, false);
    SetValue(() => SpeedUpResearchButtonEnabled, false);
    if (_isResearching && _selectedSkill == _skillBeingResearched)
    {
      SetValue(() => SpeedUpResearchButtonEnabled, true);
    }
    else
    {
      SetValue(() => BeginResearchButtonEnabled, true);
      if (CanBeginResearch)
        SetValue(() => BeginResearchButton.Disabled, false);
      else
        SetValue(() => BeginResearchButton.Disabled, true);
    }
  }

  private void UpdateInfo()
  {
    int count = _selectedSkill.Skill.CostsPerLevel.Count;
    LeftArrowButton.SetValue(() => Enabled, true);
    RightArrowButton.SetValue(() => Enabled, true);
    // The arrows are clamped to the range 0..count-1 of the skill's levels.
    if (_selectedSkillLevelIndex < 1)
      LeftArrowButton.SetValue(() => Enabled, false);
    if (_selectedSkillLevelIndex >= count - 1)
      RightArrowButton.SetValue(() => Enabled, false);
    string text = LanguageManager.getText(_selectedSkill.Skill.DescriptionTextIdPerLevel[_selectedSkillLevelIndex]);
    // Not every level has a modifier. When one exists, it is shown as a percentage off 1. For
    // example, 0.85 or 1.15 both show as "15%".
    if (_selectedSkillLevelIndex < _selectedSkill.Skill.ModifierItemAtLevel.Count)
    {
      float num = _selectedSkill.Skill.ModifierItemAtLevel[_selectedSkillLevelIndex].Value;
      // Rounding to a whole percent before formatting keeps decimals out of the text.
      float value = Mathf.RoundToInt(Math.Abs(1f - num) * 100f);
      text = string.Format(text, value + "%");
    }

    SetValue(() => Description, text);
    SetValue(() => Title,
      LanguageManager.getText(_selectedSkill.Skill.TitleTextId));
    SetValue(() => Points, _selectedSkillLevelIndex + 1 + "/" + count);
    SetValue(() => SkillResearchTime,
      FormatTime.GetTwoMostSignificant(_selectedSkill.Skill.ResearchTimePerLevel[_selectedSkillLevelIndex], "Now"));
    SetValue(() => SelectedSkillCost,
      Util.FormatComma((int) _selectedSkill.Skill.CostsPerLevel[_selectedSkillLevelIndex][0].Amount));
    SetValue(() => SelectedSkillCostColor,
      _canAfford ? Color.white : Colors.ErrorRed);
    SetValue(() => SkillSprite, _selectedSkill.Sprite);
    UpdateCost();
    UpdateResources();
    if (_isResearching && _selectedSkill == _skillBeingResearched)
      UpdateSpeedUpCost();
  }

  private void UpdateCost()
  {
    // Only the first cost entry is shown and checked for affordability.
    SharedResource cost = _selectedSkill.Skill.CostsPerLevel[_selectedSkillLevelIndex][0];
    _canAfford = World.Instance.CurrentBase.CanAfford(cost);
    // Only mutagen and food costs are displayed. Any other currency leaves the previous visibility
    // flags in place.
    if (cost.Currency == Currency.Mutagen)
    {
      ShowCostFood = false;
      ShowCostMutagen = true;
    }
    else if (cost.Currency == Currency.Food)
    {
      ShowCostFood = true;
      ShowCostMutagen = false;
    }

    SetValue(() => SelectedSkillCostColor,
      _canAfford ? Color.white : Colors.ErrorRed);
    SetValue(() => SelectedSkillCost, Util.FormatComma((int) cost.Amount));
    SetChanged(() => ShowCostMutagen);
    SetChanged(() => ShowCostFood);
  }

  private void UpdateResources()
  {
    SharedResource resource = _selectedSkill.Skill.CostsPerLevel[_selectedSkillLevelIndex][0];
    if (resource.Currency == Currency.Mutagen)
    {
      SetValue(() => ResourceFoodOrMutagen, Util.FormatComma(UserObject.MyUser.Mutagen));
    }
    else if (resource.Currency == Currency.Food)
    {
      int food = (int) World.Instance.CurrentBase.GetResourceAmount(GameObjectId.FoodSilo);
      SetValue(() => ResourceFoodOrMutagen, Util.FormatComma(food));
    }

    SetValue(() => ResourceGold, Util.FormatComma(UserObject.MyUser.Gold));
  }

  private void Update()
  {
#if UNITY_EDITOR
    if (Input.GetKeyUp(KeyCode.A))
      UserObject.MyUser.Gold = 0;
    else if (Input.GetKeyUp(KeyCode.S))
      UserObject.MyUser.Gold = 10000;
#endif
  }

  /// <summary>
  /// Opens the skill at its next unresearched level. A fully researched skill opens at its last
  /// level, and there begin stays off because index no longer equals points.
  /// </summary>
  private void SelectSkill(ResearchSkillPresentation skillToSelect)
  {
    if (_selectedSkill != null)
      _selectedSkill.IsSelected = false;
    _selectedSkill = skillToSelect;
    _selectedSkill.IsSelected = true;
    int points = ResearchManager.Instance.GetPointsBySkillId(_selectedSkill.Skill.Id);
    int levelCount = _selectedSkill.Skill.CostsPerLevel.Count;
    // Example: 3 levels with 3 points gives index 2, which differs from 3, so the skill is not
    // researchable.
    int index = points < levelCount ? points : levelCount - 1;
    _selectedSkillLevelIndex = points < levelCount ? points : levelCount - 1;
    _isShowingResearchableSkillLevel = index == points;
    UpdateInfo();
    UpdateBeginResearchButton();
    UpdateViews();
  }

  private void HandleArrowButtonClick(int offset)
  {
    // No bounds check happens here; the arrow buttons are disabled at the ends by UpdateInfo.
    _selectedSkillLevelIndex += offset;
    int pointsBySkillId = ResearchManager.Instance.GetPointsBySkillId(_selectedSkill.Skill.Id);
    _isShowingResearchableSkillLevel = _selectedSkillLevelIndex == pointsBySkillId;
    UpdateInfo();
    UpdateBeginResearchButton();
    UpdateViews();
  }

  /// <summary>
  /// Cancels any earlier repeat so that a restart never runs two timers at once.
  /// </summary>
  private void StartTimer()
  {
    CancelInvoke("UpdateTimer");
    _lastUpdateTime = Time.time;
    InvokeRepeating("UpdateTimer", 0.0f, 1f);
  }

  /// <summary>
  /// Schedules the local completion message after the given duration, keyed by skill id, so that it
  /// can be completed early.
  /// </summary>
  private void QueueResearch(float duration, int points)
  {
    QueueItem queueItem = new QueueItem
    {
      ItemId = _skillBeingResearched.Skill.Id,
      Delay = TimeSpan.FromSeconds(duration),
      Message = new TinyResearchCompletedMessage(null)
      {
        ResearchSkillId = _skillBeingResearched.Skill.Id,
        Points = points
      }
    };
    ScheduleManager.Instance.QueueItem((int)ScheduleType.Research, queueItem);
  }

  /// <summary>
  /// Invoked when a research finishes, whether by timer or speed-up. An unknown skill id is
  /// ignored.
  /// </summary>
  public void CompleteResearch(int skillId)
  {
    ResearchSkillPresentation completedSkill = Skills.FirstOrDefault(p => p.Skill.Id == skillId);
    if (completedSkill == null)
      return;
    _isResearching = false;
    if (ViewManager.Instance.IsActiveView(ViewType.Research))
    {
      int pointsBySkillId = ResearchManager.Instance.GetPointsBySkillId(_selectedSkill.Skill.Id);
      // Unlocks the skill that lists the completed one as its prerequisite. Only the first such
      // skill is updated.
      ResearchSkillPresentation unlockedSkill = Skills.FirstOrDefault(p => p.Prerequisite == completedSkill.Skill);
      if (unlockedSkill != null)
      {
        bool levelLocked = unlockedSkill.Skill.RequiredBuildingLevel > _buildingLevel;
        unlockedSkill.UpdateButtons(levelLocked);
        unlockedSkill.UpdateConnections();
      }

      _isShowingResearchableSkillLevel =
        _selectedSkillLevelIndex >= pointsBySkillId &&
        pointsBySkillId < _selectedSkill.Skill.CostsPerLevel.Count;
      UpdateIsShowingResearchableSkillLevelAfterSpeedUp();
      UpdateResearchSkillPresentation(completedSkill, false);
      UpdateInfo();
      UpdateBeginResearchButton();
    }

    DeactivateSkillBeingResearched();
    _skillBeingResearched = null;
    UpdateViews();
  }

  /// <summary>
  /// Shows the research as running before the server replies. The waiting flag blocks a second
  /// begin until the reply arrives.
  /// </summary>
  public void BeginResearchClick()
  {
    if (BeginResearchButton.Disabled)
      return;
    _waitingForBeginResearchResponse = true;
    _isResearching = true;
    _skillBeingResearched = _selectedSkill;
    _skillBeingResearched.IsResearching = true;
    int pointsBySkillId = ResearchManager.Instance.GetPointsBySkillId(_skillBeingResearched.Skill.Id);
    // The current points count is used as the index of the level being researched.
    _researchCompletionTimer = _skillBeingResearched.Skill.ResearchTimePerLevel[pointsBySkillId];
    SetValue(() => ResearchTimerText,
      FormatTime.GetTwoMostSignificant(
        (int) Math.Round((double) _researchCompletionTimer), string.Empty));
    ActivateSkillBeingResearched();
    SetValue(() => BeginResearchButton.Disabled, true);
    UpdateViews();
    ClientRequestQueue.AddItem(
      new BeginResearchRequest(World.Instance.CurrentBase.ResearchCenterId, _selectedSkill.Skill.Id),
      BeginResearchSuccess, BeginResearchFailed);
  }

  public void CloseClick() => ViewManager.Instance.CloseView();

  public void SkillButtonOverlayClick()
  {
    if (_selectedSkill == _skillBeingResearched)
      return;
    if (_isResearching)
    {
      object obj = ComponentSkills.Items.First(p => p == _skillBeingResearched);
      ComponentSkills.SelectItem(obj, false);
    }
  }

  public void LeftArrowButtonClick()
  {
    HandleArrowButtonClick(-1);
  }

  public void RightArrowButtonClick()
  {
    HandleArrowButtonClick(1);
  }

  public void OnSelectionChanged(CustomListSelectionActionData data)
  {
    if (data.ListItem == null)
      return;
    ResearchSkillPresentation skill = (ResearchSkillPresentation) data.ListItem.Item;
    ChildCanvas[] componentsInChildren = data.ListItem.transform.GetComponentsInChildren<ChildCanvas>();
    if (componentsInChildren != null)
      MarkTweener.Instance.PlayClickTween(MarkTweenClick.PunchIn, true,
        componentsInChildren[0].GetComponent<RectTransform>(), this);
    SelectSkill(skill);
  }

  public void SpeedUpClick()
  {
    if (SpeedUpButton.Disabled)
      return;
    CancelInvoke("UpdateTimer");
    SetValue(() => SpeedUpButton.Disabled, true);
    ClientRequestQueue.AddItem(
      new SpeedUpResearchRequest(World.Instance.CurrentBase.ResearchCenterId, _skillBeingResearched.Skill.Id),
      SpeedUpResearchSuccess,
      SpeedUpResearchFailed);
  }

  /// <summary>
  /// Resources are deducted and completion is scheduled only after the server accepts the request.
  /// The points read here must still be the pre-completion value, matching what was read at click
  /// time.
  /// </summary>
  private void BeginResearchSuccess(WelveRix.Network.Response response)
  {
    _waitingForBeginResearchResponse = false;
    int pointsBySkillId = ResearchManager.Instance.GetPointsBySkillId(_skillBeingResearched.Skill.Id);
    SharedResource[] sharedResourceArray = _skillBeingResearched.Skill.CostsPerLevel[pointsBySkillId].ToArray();
    ResearchManager.Instance.BeginResearch(_skillBeingResearched.Skill.Id,
      (int) _researchCompletionTimer);
    World.Instance.CurrentBase.ReduceResources(sharedResourceArray, 1,
      GoldChangeSource.None);
    UpdateResources();
    if (_skillBeingResearched == _selectedSkill)
      UpdateBeginResearchButton();
    PlayerBuildingObject researchCenter = (PlayerBuildingObject)
      World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).First();
    SharedResearchStatus statusBySkillId = ResearchManager.Instance.GetStatusBySkillId(_skillBeingResearched.Skill.Id);
    UIBase.SetBuildingHuds(researchCenter, statusBySkillId.StartTime, statusBySkillId.AvailableFrom,
      ProgressType.Research);
    QueueResearch(_researchCompletionTimer, pointsBySkillId);
    // Resets to the full duration after scheduling so that the visible countdown restarts from the
    // configured time.
    _researchCompletionTimer = _skillBeingResearched.Skill.ResearchTimePerLevel[pointsBySkillId];
    StartTimer();
  }

  private void BeginResearchFailed(WelveRix.Network.Response response)
  {
    _waitingForBeginResearchResponse = false;
    _isResearching = false;
    _skillBeingResearched.IsResearching = false;
    DeactivateSkillBeingResearched();
    _skillBeingResearched = null;
    UpdateBeginResearchButton();
    UpdateViews();
  }

  /// <summary>
  /// The price is recomputed from the server time at success, and that amount is deducted locally.
  /// CompleteNow then fires the scheduled message, which leads to CompleteResearch.
  /// </summary>
  private void SpeedUpResearchSuccess(WelveRix.Network.Response response)
  {
    if (_skillBeingResearched == null)
      return;
    SharedResearchStatus researchStatus = ResearchManager.Instance.GetStatusBySkillId(_skillBeingResearched.Skill.Id);
    int now = Server.TimeStamp;
    IGameBalanceHandler gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
    int timeLeft = GetResearchTimeLeft(researchStatus, now);
    SharedResource sharedResource = gameBalanceHandler.SpeedupCostNeverFree(timeLeft);
    World.Instance.CurrentBase.ReduceResources(new SharedResource[1]
    {
      sharedResource
    }, 1, GoldChangeSource.None);
    PlayerBuildingObject playerBuildingObject = (PlayerBuildingObject)
      World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.ResearchCenter).First();
    playerBuildingObject.GetHudOfType(ProgressType.Research).FinishNow();
    ScheduleManager.Instance.CompleteNow((int)ScheduleType.Research,
      _skillBeingResearched.Skill.Id);
  }

  /// <summary>
  /// Re-evaluates whether the selected level is now the next researchable one, after the completion
  /// has raised the points.
  /// </summary>
  private void UpdateIsShowingResearchableSkillLevelAfterSpeedUp()
  {
    if (_selectedSkill != null)
      _isShowingResearchableSkillLevel = false;
    int pointsBySkillId = ResearchManager.Instance.GetPointsBySkillId(_selectedSkill.Skill.Id);
    _isShowingResearchableSkillLevel = _selectedSkillLevelIndex == pointsBySkillId;
  }

  private void SpeedUpResearchFailed(WelveRix.Network.Response response)
  {
    if (!_isResearching)
      return;
    SetValue(() => SpeedUpButton.Disabled, false);
    InvokeRepeating("UpdateTimer", 0.0f, 1f);
  }
}
