/*
 * A storage building that also produces its resource over time, which the player collects into the
 * base's storage buildings of type MyStorageBuilding. Collect checks readiness, fills those
 * storages in list order with whole units, deducts what was placed, queues a
 * CollectResourceRequest and plays a flying-resource effect. IncreaseResource adds production
 * scaled by damage and boost state. A collect icon is shown or hidden through two flags. _isHidden
 * makes show and hide run only once each. ForceHiddenCollectIcon blocks showing, either for
 * ReappearDelay seconds after HideCollectIcon or until SetHiddenCollectIcon(false) after a
 * permanent hide. The icon names, audio clips, storage type and error ids are not assigned in this
 * class.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;
using DG.Tweening;
using System;

public class ResourceProductionBuilding : StorageBuilding
{
    /// <summary>
    /// Seconds that HideCollectIcon keeps the icon blocked before AllowIconVisibility clears the
    /// block.
    /// </summary>
    public const float ReappearDelay = 5f;

    protected tk2dSprite CollectIcon;
    protected TweenScale BounceScale;
    protected GameObjectId MyStorageBuilding;
    protected string CollectIconName;
    protected string CollectIconFullName;
    protected string CollectSuccessAudioClip;
    protected string CollectFailAudioClip;
    protected OwnBase ThisBase;
    protected bool IsStorageFull;
    /// <summary>
    /// Indexes used by IsReadyToCollect: 0 when storage is full, 1 when there is no storage
    /// building, 2 when there is less than one unit to collect.
    /// </summary>
    protected int[] ErrorStringIds;

    public bool ForceHiddenCollectIcon { get; protected set; }

    /// <summary>
    /// Production per second: the hourly rate for the current level divided by 3600.
    /// </summary>
    private float _increaseAmount;
    private tk2dSprite _collectIconGlow;
    /// <summary>
    /// True while the icon is hidden or fading out; it keeps ShowCollectIcon and the hide methods
    /// from running twice in a row.
    /// </summary>
    protected bool _isHidden;

    public override void Load()
    {
        // First throws if the user has no base with this id, and the cast requires that base to be
        // an OwnBase.
        ThisBase = (OwnBase) UserObject.MyUser.Bases.First(x => x.Id == BuildingObj.Item.BaseId);

        CollectIcon = transform.FindChild("collectIcon").gameObject.GetComponent<tk2dSprite>();
        _collectIconGlow = transform.FindChild("collectIconGlow").gameObject.GetComponent<tk2dSprite>();

        BounceScale = CollectIcon.gameObject.GetComponent<TweenScale>();

        UpdateIconDisplayStatus();

        base.Load();
    }

    private void Update()
    {
        // Polled every frame; once the icon is hidden, HideCollectIcon returns at once, so
        // repeated calls cost little.
        if(!BuildingObj.isConstructed && BounceScale != null)
            HideCollectIcon();
    }

    public override void BuildingUpgrade()
    {
        base.BuildingUpgrade();
        // The upgrade changes MaxStorage, so the icon's 5% threshold and the full-storage sprite
        // are re-evaluated.
        UpdateIconDisplayStatus();
    }

    protected void Collect()
    {
        // The icon is hidden and blocked for ReappearDelay seconds even when the checks below
        // fail.
        HideCollectIcon();

        var storageBuildings = ThisBase.GetBuildingObjectsOfType(MyStorageBuilding);

        if (!IsReadyToCollect(storageBuildings))
        {
            AudioHandler.Instance.FxManager.PlayOneShot(CollectFailAudioClip, 1);
            return;
        }

        // Only whole units are moved, and the fraction stays behind: a CurrentAmount of 37.6 moves
        // 37.
        float remainingResource = Mathf.FloorToInt(CurrentAmount);
        var deposited = 0f;

        AudioHandler.Instance.FxManager.PlayOneShot(CollectSuccessAudioClip, 1);
        // Example: 37 to move, with built storages that have 20 and 50 free in that order. The
        // first storage gets 20, leaving 17; the second gets 17, so 37 is deposited. Free space is
        // MaxStorage minus the rounded current amount.
        if (remainingResource >= 1)
        {
            foreach (var warehouseBuilding in storageBuildings)
            {
                if (!warehouseBuilding.isBuilt())
                    continue;

                var storageBuilding = warehouseBuilding.GetComponent<StorageBuilding>();
                var current = Mathf.RoundToInt(storageBuilding.CurrentAmount);
                var space = storageBuilding.MaxStorage - current;

                if (space <= 0) continue;

                if (space >= remainingResource)
                {
                    // all remaining resources fits into this building
                    storageBuilding.CurrentAmount += remainingResource;
                    deposited += remainingResource;
                    remainingResource = 0;
                }
                else
                {
                    // take just a part of what's left
                    remainingResource -= space;
                    // and put it in the building
                    storageBuilding.CurrentAmount += space;
                    deposited += space;
                }
            }
        }

        // Nothing fitted anywhere.
        if (deposited <= 0f)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(422), HudAlertType.Info);
            return;
        }

        // Goes through the CurrentAmount setter, which clamps to the range 0 to MaxStorage and
        // redraws the bars when the change is at least one unit.
        CurrentAmount -= deposited;

        // Local amounts are already updated before this request is queued, and the response
        // callback does nothing.
        ClientRequestQueue.AddItem(
            new CollectResourceRequest(World.Instance.CurrentBase.Id, BuildingObj.Item.Id), r => { });

        PlayCollectEffect(deposited);
    }

    private void PlayCollectEffect(float filled)
    {
        var collected = filled;
        // The effect size scales with the share of capacity collected and is clamped to 1..10: 300
        // of 1000 gives 3, and any small amount gives 1.
        var effectFrameCount = (collected / MaxStorage) * 10;
        effectFrameCount = Mathf.Clamp(effectFrameCount, 1, 10);

        // The icon's world position is taken to screen space with the main camera, then into
        // UI-camera world space, so the effect starts over the icon.
        var screenPos = (Vector2)Init.Instance.mainCamera.WorldToScreenPoint(CollectIcon.transform.position);
        // Only OilPump, Metalworks and Farm have an effect; other building types collect with no
        // animation.
        if (BuildingObj.Item.ObjectId == GameObjectId.OilPump)
            StartCoroutine(CollectionManager.CollectOilEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(screenPos), CollectIcon.transform, Mathf.RoundToInt(effectFrameCount), collected));
        if (BuildingObj.Item.ObjectId == GameObjectId.Metalworks)
            StartCoroutine(CollectionManager.CollectMetalEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(screenPos), CollectIcon.transform, Mathf.RoundToInt(effectFrameCount), collected));
        if (BuildingObj.Item.ObjectId == GameObjectId.Farm)
            StartCoroutine(CollectionManager.CollectFoodEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(screenPos), CollectIcon.transform, Mathf.RoundToInt(effectFrameCount), collected));

    }

    protected override void SetupLevelSpecificValues()
    {
        // Example: 1800 per hour gives 0.5 per second.
        _increaseAmount = World.Instance.CurrentBase.GetProductionRateForBuildingAtLevel(BuildingObj.Item.ObjectId,
            BuildingObj.Item.CurrentLevel()) / 3600;

        base.SetupLevelSpecificValues();
    }

    protected void IncreaseResource()
    {
        if (!BuildingObj.isConstructed)
            return;

        var increase = _increaseAmount;

        if (BuildingObj.Item.IsDamaged)
            increase *= GameSettings.DamagedProduction;

        if (BuildingObj.Item.IsBoosted)
            increase *= GameSettings.BoostIncrease;

        // Each call adds five seconds of production; at 0.5 per second that is 2.5, before any
        // damage or boost multipliers.
        CurrentAmount += increase * 5f;
    }

    protected virtual void DoUpdateBarsGraphic()
    {
        UpdateBarsGraphic();
    }

    protected void UpdateIconDisplayStatus()
    {
        if (!Init.IsGameStarted)
            return;

        if (ShouldBeHidden())
            HideCollectIcon();
        else
            ShowCollectIcon();

        // Fullness is judged from the whole base's total and capacity for MyStorageBuilding, not
        // from this building; when full, the full sprite is shown and the bounce is turned off.
        IsStorageFull = (ThisBase.GetResourceAmount(MyStorageBuilding) >=
                          ThisBase.GetMaxStorage(MyStorageBuilding));

        if (IsStorageFull)
        {
            CollectIcon.SetSprite(CollectIconFullName);
            if (BounceScale != null)
                BounceScale.enabled = false;
        }
        else
            CollectIcon.SetSprite(CollectIconName);
    }

    /// <summary>
    /// Checks run in a fixed order (no storage, then less than one unit, then storage full), and
    /// only the first failing check raises an alert.
    /// </summary>
    protected bool IsReadyToCollect(List<GraphicalBaseObject> storageBuildings)
    {
        if (!storageBuildings.Any())
        {
            AlertsManager.Instance.Add(LanguageManager.getText(ErrorStringIds[1]), HudAlertType.Info);
            return false;
        }

        if (CurrentAmount < 1)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(ErrorStringIds[2]), HudAlertType.Info);
            return false;
        }

        if (IsStorageFull)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(ErrorStringIds[0]), HudAlertType.Info);
            return false;
        }

        return true;
    }

    public void DoResourceAction()
    {
        Collect();
    }

    public void SetHiddenCollectIcon(bool forceHide)
    {
        // A permanent hide has no timed release; passing false clears the block and tries to show
        // the icon.
        if (forceHide)
            HideCollectIconPermanently();
        else
        {
            ForceHiddenCollectIcon = false;
            ShowCollectIcon();
        }
    }

    /// <summary>
    /// Does nothing unless the icon is hidden and not blocked, so within ReappearDelay after
    /// HideCollectIcon this call has no effect.
    /// </summary>
    public void ShowCollectIcon()
    {
        if (!_isHidden || ForceHiddenCollectIcon)
            return;

        _isHidden = false;

        CollectIcon.gameObject.SetActive(true);
        _collectIconGlow.gameObject.SetActive(true);

        EnterTween();
        if (BounceScale != null)
            BounceScale.enabled = true;
    }

    public void HideCollectIcon()
    {
        if (_isHidden)
            return;

        _isHidden = true;
        ForceHiddenCollectIcon = true;
        // Invoke finds the method by its name string, so renaming AllowIconVisibility silently
        // stops the timed release.
        Invoke("AllowIconVisibility", ReappearDelay);

        ExitTween();
        if (BounceScale != null)
            BounceScale.enabled = false;
    }

    /// <summary>
    /// Unlike HideCollectIcon, this schedules no release; if the icon is already hidden, it returns
    /// without changing anything.
    /// </summary>
    public void HideCollectIconPermanently()
    {
        if (_isHidden)
            return;

        _isHidden = true;
        ForceHiddenCollectIcon = true;

        ExitTween();
        if (BounceScale != null)
            BounceScale.enabled = false;
    }

    private void EnterTween()
    {
        // The icon grows to 1.1 and fades in together with its glow over 0.8 s; the objects were
        // reactivated just before this in ShowCollectIcon.
        CollectIcon.DOScale(Vector3.one * 1.1f, 0.8f);
        CollectIcon.DOFade(1f, 0.8f).OnComplete(OnEnterFinished);
        _collectIconGlow.DOFade(1f, 0.8f);
    }

    public void OnEnterFinished()
    {

    }

    private void ExitTween()
    {
        //scale to something bigger than 1 and with hard ease to indicate effect of an initial push
        //after which, descale it to something smaller then 1f which will crate a die back boing effect
        CollectIcon.DOScale(Vector3.one * 1.6f, 0.07f)
            .SetEase(Ease.OutQuint);

        CollectIcon.DOScale(Vector3.zero, 0.15f)
            .SetEase(Ease.OutQuint)
            .SetDelay(0.1f);

        CollectIcon.DOFade(0f, 0.22f).SetEase(Ease.InQuint);

        // The objects are deactivated only when the glow fade completes, about 0.22 s after the
        // exit starts.
        _collectIconGlow.DOFade(0f, 0.22f).OnComplete(OnExitFinished);
    }

    private void OnExitFinished()
    {
        CollectIcon.gameObject.SetActive(false);
        _collectIconGlow.gameObject.SetActive(false);

    }

    private void AllowIconVisibility()
    {
        // Cancels every pending invoke of this method, so a later timed hide does not leave a
        // duplicate release queued.
        CancelInvoke("AllowIconVisibility");
        ForceHiddenCollectIcon = false;
    }

    /// <summary>
    /// Hidden while a building is being moved or placed, when damaged or unconstructed, or when at
    /// or below 5% of capacity (for example, 50 or less of 1000).
    /// </summary>
    private bool ShouldBeHidden()
    {
        if (GridPlacer.Instance.CurrentState == BuildingInteractionState.Moving)
            return true;

        if (GridPlacer.Instance.CurrentState == BuildingInteractionState.Placing)
            return true;

        if (BuildingObj.Item.IsDamaged)
            return true;

        if (CurrentAmount <= MaxStorage * 0.05f) // lower than 5%
            return true;

        if (!BuildingObj.isConstructed)
            return true;

        return false;
    }
}
