/*
 * Drives a timed progress bar over a building for upgrades, training, research or exploration.
 * InitializeHudBar adds the bar to the building's myHuds, sets its icon and colour, lays out all
 * of that building's bars and starts a refresh loop. In that loop, RefreshBuildTimeLeft redraws
 * the bar and label and starts UpdateBuildtimeBar, which waits a second and calls it again until
 * the end time passes. The bar is then filled quickly, upgrades finish the building locally, and
 * CleanUpHud unregisters the bar and destroys it after its hide animation. SetupBuildingHudBar
 * must run first, because the finish and cleanup code read _building, which InitializeHudBar does
 * not set.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;

public class WorldHud : MonoBehaviour
{
    public tk2dClippedSprite Sprite;
    public tk2dSprite Bg;
    public tk2dUIProgressBar ProgressBar;
    public tk2dSprite IconBg;
    public tk2dSprite TypeIcon;
    public TMPro.TextMeshPro Label;

    /// <summary>
    /// Set only by SetupBuildingHudBar.
    /// </summary>
    private PlayerBuildingObject _building;
    /// <summary>
    /// Guards OnHudBarFull so the finish runs only once, even if FinishNow is started again.
    /// </summary>
    private bool _done;
    /// <summary>
    /// Server timestamps. The bar fraction is (now - start) / (end - start).
    /// </summary>
    private long _startTime;
    private long _endTime;
    private float _totalBuildTime;
    private float _timeElapsed;
    private float _timeLeft;

    readonly Color _unitsColor = ColorHelper.Get(200, 200, 0);
    readonly Color _buildingColor = ColorHelper.Get(227, 132, 19);
    readonly Color _researchColor = ColorHelper.Get(35, 136, 142);
    readonly Color _explorationColor = ColorHelper.Get(149, 186, 10);

    #region props

    public ProgressType BarType { get; set; }

    public bool IsVisible { get; set; }

    public bool IsActive { get; set; }

    #endregion

    public void SetupBuildingHudBar(PlayerBuildingObject buildingObject)
    {
        _building = buildingObject;
    }

    public void InitializeHudBar(long startTime, long endTime, PlayerBuildingObject buildingObject, ProgressType barType)
    {
        IsActive = true;
        BarType = barType;

        HandleBarType(barType);

        buildingObject.myHuds.Add(this);

        _startTime = startTime;
        _endTime = endTime;
        // Example: start 100, end 160 and now 130 give 30 elapsed, 30 left and 60 in total, so the
        // bar opens half full. If start equals end, the later float division gives NaN or
        // infinity.
        _timeElapsed = Server.TimeStamp - _startTime;
        _timeLeft = endTime - Server.TimeStamp;
        _totalBuildTime = endTime - startTime;

        _done = false;

        // Only upgrade and explore bars refresh the civilians display here.
        if (barType == ProgressType.Upgrade || barType == ProgressType.Explore)
        {
            UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        }

        // Runs after the Add above, so the layout includes the new bar.
        SetHudPositions(buildingObject);
        RefreshBuildTimeLeft();
        ShowBar();
    }

    public void ShowBar()
    {
        IsVisible = true;
        GetComponent<AnimationSequence>().PlaySequencer(false);
    }

    public void HideBar(bool destroy = false)
    {
        GetComponent<AnimationSequence>().PlaySequencer(true);
        IsVisible = false;
        if (destroy)
        {
            // Destruction waits for the sequence's total time plus 0.1 seconds, so the hide
            // animation can play out first.
            Invoke("DestroyBar", GetComponent<AnimationSequence>().TotalAnimationTime + 0.1f);
        }
    }

    private void DestroyBar()
    {
        Destroy(gameObject);
    }

    public void CleanUpHud()
    {
        // Stops the refresh loop and any DestroyBar still pending from an earlier HideBar before a
        // new one is scheduled.
        CancelInvoke();
        StopAllCoroutines();
        
        IsActive = false;
        _building.myHuds.Remove(this);
        HideBar(true);
    }

    void OnHudBarFull()
    {
        if (_done) return;
        _done = true;

        if (BarType == ProgressType.Upgrade)
        {
            FinishBuilding();
        }
        CleanUpHud();
    }


    void ShowBuildingCompleteMessage()
    {
        // First throws if none of the user's bases matches the building's BaseId.
        var currentClientBase = ((ClientUser)(UserObject.MyUser)).Bases.First(x => x.Id == _building.Item.BaseId);
        var baseName = currentClientBase.Name;
        var buildingName = _building.Item.GetLocalizedName();

        AudioHandler.Instance.FxManager.PlayOneShot("upgrade_finish", 1f);
        string message;

        // Text 434 names the base and is used for buildings outside the base being viewed. Text
        // 440 is used for the current base.
        if (currentClientBase.Id != World.Instance.CurrentBase.Id)
        {
            //Your building {0} of base {1} has finished!
            message = string.Format(LanguageManager.getText(434), buildingName, baseName);
        }
        else
        {
            //Your {0} has finished!
            message = string.Format(LanguageManager.getText(440), buildingName);
        }

        AlertsManager.Instance.Add(message, HudAlertType.Info,
                                   HudAlertDuration.Normal);
    }

    public void FinishNow()
    {
        // Stops the one-second refresh loop, so it cannot start FinishNow again while the fill
        // runs.
        StopAllCoroutines();
        StartCoroutine(LerpFinishNowValue());
    }

    private IEnumerator LerpFinishNowValue()
    {
        //instead of instantly finishing the progress bar, we lerp it up 
        while (ProgressBar.Value < 1f)
        {
            // Each fixed step adds 0.04, so an empty bar fills in 25 steps and a half-full one in
            // about 13.
            ProgressBar.Value += 0.04f;
            yield return new WaitForFixedUpdate();
        }
        yield return null;
        //then we invoke the finish event
        Sprite.DOColor(Color.green, 0.4f);
        OnHudBarFull();
    }

    IEnumerator UpdateBuildtimeBar()
    {
        // The check runs before the wait, so the bar finishes on the first pass after the end time
        // is reached or _done is set.
        if (_endTime <= Server.TimeStamp || _done)
        {
            FinishNow();
            yield break;
        }
        yield return new WaitForSeconds(1);
        // Starts a fresh UpdateBuildtimeBar coroutine each cycle instead of looping in place.
        RefreshBuildTimeLeft();
    }

    private void HandleBarType(ProgressType barType)
    {
        switch (barType)
        {
            case ProgressType.Upgrade:
                TypeIcon.SetSprite("hammer");
                IconBg.color = _buildingColor;
                Sprite.color = _buildingColor;
                break;
            case ProgressType.Train:
                TypeIcon.SetSprite("unit");
                IconBg.color = _unitsColor;
                Sprite.color = _unitsColor;
                break;
            case ProgressType.Research:
                TypeIcon.SetSprite("Mutagen_Small");
                IconBg.color = _researchColor;
                Sprite.color = _researchColor;
                break;
            case ProgressType.Explore:
                TypeIcon.SetSprite("BaseExplore");
                IconBg.color = _explorationColor;
                Sprite.color = _explorationColor;
                break;
            default:
                TypeIcon.SetSprite("hammer");
                IconBg.color = _buildingColor;
                Sprite.color = _buildingColor;
                break;
        }
    }

    public void SetNewFinishTime(int newNumWorkers)
    {
        int currentTime = Server.TimeStamp;
        // If the item is already due, this only releases its workers and leaves the times alone.
        if (_building.Item.AvailableFrom <= currentTime)
        {
            _building.Item.AssignedWorkers = 0;
            return;
        }

        // Remaining time scales by old workers over new workers: 100 seconds with 2 workers
        // becomes 50 with 4. The result is truncated to whole units, and AssignedWorkers itself is
        // not changed here.
        double timeLeft = _building.Item.AvailableFrom - currentTime;
        double scaledTimeLeft = timeLeft * ((double)_building.Item.AssignedWorkers / (double)newNumWorkers);

        _building.Item.AvailableFrom = currentTime + (int)scaledTimeLeft;
        // Only _endTime follows the new finish time; _timeLeft and the bar catch up on the next
        // refresh.
        _endTime = _building.Item.AvailableFrom;
    }

    private void RefreshBuildTimeLeft()
    {
        UpdateTimeValues();

        ProgressBar.Value = _timeElapsed / _totalBuildTime;
        Label.text = FormatTime.GetTwoMostSignificant((int)_timeLeft, "Now");

        StartCoroutine(UpdateBuildtimeBar());
    }

    public float GetTimeLeft()
    {
        // Becomes negative once the end time has passed.
        return _endTime - Server.TimeStamp;
    }

    private void FinishBuilding()
    {
        // Deselects the building first if it is the one currently selected in GridPlacer.
        if (GridPlacer.Selected != null)
        {
            if (GridPlacer.Selected.Item.Id == this._building.Item.Id)
            {
                GridPlacer.Instance.ResetSelection();
            }
        }

        GameObjectId gameObjectId = _building.Item.ObjectId;
        ObjectCategory category = _building.Item.GetCategory();

        if (gameObjectId == GameObjectId.ExploringCamp)
        {
            ExplorationManager.Instance.RequestExplorationTasks();
        }

        ShowBuildingCompleteMessage();
        //Making sure that we can continue upgrading
        _building.Item.AvailableFrom = Server.TimeStamp - 1;
        // Above level zero, a radar reactivates and reloads troop movements and a refinery reloads
        // its smoke. At level zero, a refinery runs its full Load.
        if (_building.Item.InternalLevel > 0)
        {
            if (gameObjectId == GameObjectId.Radar)
            {
                _building.GetComponent<Radar>().ActivateRadar();
                Troops.Instance.ReloadTroopMovements();
            }
            if (gameObjectId == GameObjectId.Refinery)
            {
                _building.GetComponent<Refinery>().LoadSmokeParticles();
            }
        }
        else if (gameObjectId == GameObjectId.Refinery)
        {
            _building.GetComponent<Refinery>().Load();
        }

        //Upgrade the graphics (just for the very rare case where the timer isn't being executed!).
        _building.UpdateBuildingGraphics(false);

        if (category == ObjectCategory.ResourceBuilding)
        {
            StorageBuilding storageBuilding = _building.GetComponent<StorageBuilding>();

            if (storageBuilding != null)
            {
                // At InternalLevel 1, the storage amount is first seeded with the building's
                // InitialStorage before BuildingUpgrade runs.
                if (_building.Item.InternalLevel == 1)
                {
                    storageBuilding.CurrentAmount = GameObjects.Buildings[gameObjectId].InitialStorage;
                }
                storageBuilding.BuildingUpgrade();
            }
        }
        if (gameObjectId == GameObjectId.ExploringCamp || gameObjectId == GameObjectId.Barrack || category == ObjectCategory.ResearchBuilding)
            Building.ShowIdleIndicatorForBuilding(gameObjectId);

        _building.ClearAssignedCivilians();
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        TutorialTriggerConditions.CheckTrainConditions(_building);
        TutorialTriggerConditions.CheckResearchConditions(_building);
    }

    private void SetHudPositions(PlayerBuildingObject buildingObject)
    {
        var hudCount = buildingObject.myHuds.Count;
        // Extents are half sizes, so doubling them gives the sprite's full bounds size.
        Vector3 buildingBound = buildingObject.GraphSprite.GetComponent<Renderer>().bounds.extents * 2;
        switch (hudCount)
        {
            case 0:
                break;
            case 1:
                if (buildingObject.Item.ObjectId == GameObjectId.ExploringCamp)
                {
                    // A single bar sits at half the width, one unit further right except on
                    // exploring camps, at height 50 and half the depth.
                    buildingObject.myHuds[0].transform.localPosition = new Vector3(buildingBound.x * 0.5f, 50, buildingBound.z / 2);
                }
                else
                {
                    buildingObject.myHuds[0].transform.localPosition = new Vector3(buildingBound.x * 0.5f + 1, 50, buildingBound.z / 2);                    
                }
                break;
            default:
                // With several bars, z is the depth divided by index plus one, so a depth of 6
                // places bars at 6, 3 and 2.
                for (int hudIndex = 0; hudIndex < hudCount; hudIndex++)
                {
                    var hud = buildingObject.myHuds[hudIndex];
                    if (buildingObject.Item.ObjectId == GameObjectId.ExploringCamp)
                    {
                        hud.transform.localPosition = new Vector3(buildingBound.x * 0.5f, 50, buildingBound.z / (1 + hudIndex));
                    }
                    else
                    {
                        hud.transform.localPosition = new Vector3(buildingBound.x * 0.5f + 1, 50, buildingBound.z / (1 + hudIndex));                        
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Both values are recomputed from the server clock on each refresh rather than counted up, so
    /// delays in the coroutine do not add up.
    /// </summary>
    private void UpdateTimeValues()
    {
        _timeElapsed = Server.TimeStamp - _startTime;
        _timeLeft = GetTimeLeft();
    }
}
