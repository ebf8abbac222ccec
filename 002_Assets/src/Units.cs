/*
 * Drives the unit-training screen of a player building: it lists the building's trainable units,
 * lets the player choose a batch size in a selector popup, queues the batch and sends it to the
 * server, then follows its countdown. Awake finds every UI node by path once. OpenUnitProduction
 * (or SetGameStartVisibility) rebuilds the queue from the current base's world objects. Update
 * then checks the head of _productionQueue once a second and completes it when its AvailableFrom
 * passes. _pendingUnit carries a selection from SelectSpecificUnit through the slider to
 * QueueUnit, and _lastHitObject carries a clicked queue item from ShowCancelUnitPopup to
 * CancelUnit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Models.Shared;
using TMPro;
using SharedGameObjects = Jalberel.Shared.Globals.GameObjects;
public class Units : MonoBehaviour
{
    private const int MaxQueueSlots = 6;
    /// <summary>
    /// Number of batches the queue accepts; with 1, SelectSpecificUnit rejects any new batch while
    /// one is already queued.
    /// </summary>
    private const int QueueSize = 1;

    /// <summary>
    /// Set by the first Awake; a later instance only logs an error and still wires its own UI.
    /// </summary>
    public static Units Instance;

    private GameObject _cancelUnitPopup;
    private TextMeshPro _capacityLabel;
    private Transform _container;
    private UnitItem _currentItem;

    private GameObject _finishNowObject;
    private GameObject _itemPrefabLarge;
    private GameObject _itemPrefabSmall;
    private UnitItem _lastHitObject;
    private PlayerBuildingObject _thisBuilding;

    /// <summary>
    /// Index 0 is the batch being trained (_currentItem); later entries wait behind it.
    /// </summary>
    private readonly List<UnitItem> _productionQueue = new List<UnitItem>();

    /// <summary>
    /// Built by SelectSpecificUnit, resized by SliderValueChanged, consumed by QueueUnit and
    /// cleared by DisableSelectorPopup.
    /// </summary>
    private ClientWorldObject _pendingUnit;

    /// <summary>
    /// Holds one fewer slot than MaxQueueSlots; Awake fills it with Slot1 upward, and
    /// LoadProduction and QueueUnit parent small items into it by queue index.
    /// </summary>
    private readonly GameObject[] _queueSlots = new GameObject[MaxQueueSlots -1];
    private UIButton _selectorBuildButton;
    private TextMeshPro _selectorCostLabel;
    private int _selectorMax;
    private GameObject _selectorPopup;
    private UISlider _selectorSlider;
    private TextMeshPro _selectorSlotsLabel;
    private TextMeshPro _selectorTimeLabel;
    private int _sliderCount;

    private TextMeshPro _speedupCostLabel;
    /// <summary>
    /// Earliest Time.time at which UpdateCurrentProduction may run again, so the countdown
    /// refreshes about once per second.
    /// </summary>
    private float _timeStep;
    private int _totalSlots;
    private TextMeshPro _unitLabel;
    private GameObject _unitListContainer;
    private UISprite _unitPortrait;

    private Transform _resourcesHud;
    private Transform _unitsUiObject;
    private TextMeshPro _unitTrainCount;
    /// <summary>
    /// _usedSlots and _totalSlots are refreshed by UpdateSlots and limit how many units the
    /// selector allows.
    /// </summary>
    private int _usedSlots;

    private Color _capacityLabelDefaultColor;
    private GameObject _popupCostSprite;

	void Awake()
	{
		// Only the first instance becomes Instance; the rest of Awake runs either way.
		if (Instance == null)
		{
			Instance = this;
		}
		else
		{
			Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
		}

        // HUD
	    _resourcesHud = Init.Instance.UiObjectsRoot.FindChild("resourcesHud");

        // UNIT
	    _unitsUiObject = Init.Instance.UiObjectsRoot.FindChild("Unit");
        // These lookups depend on the exact hierarchy names; renaming a node in the scene makes
        // FindChild return null and the chained call fail.
        _container = _unitsUiObject.FindChild("topSection/QueueSlots");
        _speedupCostLabel = _unitsUiObject.FindChild("topSection/finishNow/unitSpeedUp/price").GetComponent<TextMeshPro>();
        _capacityLabel = _unitsUiObject.FindChild("topSection/capacity/value").GetComponent<TextMeshPro>();
        _unitListContainer = _unitsUiObject.FindChild("bottomSection").gameObject;
        _finishNowObject = _unitsUiObject.FindChild("topSection/finishNow").gameObject;

        _selectorPopup = _unitsUiObject.FindChild("selectorPopup").gameObject;
        _selectorSlider = _unitsUiObject.FindChild("selectorPopup/slider").GetComponent<UISlider>();
        _selectorCostLabel = _unitsUiObject.FindChild("selectorPopup/buildButton/costLabel").GetComponent<TextMeshPro>();
        _selectorSlotsLabel = _unitsUiObject.FindChild("selectorPopup/slotsLabel").GetComponent<TextMeshPro>();
        _selectorTimeLabel = _unitsUiObject.FindChild("selectorPopup/timeLabel").GetComponent<TextMeshPro>();
        _selectorBuildButton = _unitsUiObject.FindChild("selectorPopup/buildButton").GetComponent<UIButton>();
        _cancelUnitPopup = _unitsUiObject.FindChild("cancelUnitPopup").gameObject;
        _unitPortrait = _selectorPopup.transform.FindChild("UnitItem/char").GetComponent<UISprite>();
        _unitTrainCount = _selectorPopup.transform.FindChild("UnitItem/countBg/count").GetComponent<TextMeshPro>();
        _unitLabel = _selectorPopup.transform.FindChild("UnitItem/unitLabel").GetComponent<TextMeshPro>();
        _popupCostSprite = _selectorPopup.transform.FindChild("buildButton/costSprite").gameObject;

        // Kept so UpdateSlots can restore the label after showing it red for a full base.
        _capacityLabelDefaultColor = _capacityLabel.color;


        _itemPrefabSmall = Resources.Load<GameObject>("Prefabs/UnitItemPrefabSmall");
        _itemPrefabLarge = Resources.Load<GameObject>("Prefabs/UnitItemPrefabLarge");

        // Slot names are 1-based, so _queueSlots[0] is "Slot1".
        for (var i = 0; i < _queueSlots.Length; i++)
        {
            _queueSlots[i] = _container.FindChild("Slot" + (i+1)).gameObject;
        }
	}

    void Update()
    {
        // No work while nothing is queued; _currentItem is only valid while the queue has entries.
        if (_productionQueue.Any()) UpdateCurrentProduction();
    }

    private void UpdateCurrentProduction()
    {
        // Throttle: if it last ran at Time.time 10.3, _timeStep is 11.3 and calls are skipped
        // until then.
        if (_timeStep > Time.time) return;
        _timeStep = Time.time + 1;


        // Compares server time, not local time, so the batch finishes when the server considers it
        // ready.
        if (_currentItem.Data.AvailableFrom <= Server.TimeStamp)
        {
            CompleteUnitProduction();

            if (!_productionQueue.Any())
            {
                // Returning here matters: _currentItem is null after ProductionQueueFinished and
                // the calls below would fail.
                ProductionQueueFinished();
                return;
            }
            else
            {
                ProcessNextInQueue();
            }
        }

        // Refreshes the countdown and the finish-now price for whichever item is current,
        // including one just promoted.
        _currentItem.UpdateTime();
        UpdateFinishNowCost();
    }

    public void OpenUnitProduction(PlayerBuildingObject building)
    {
        _thisBuilding = building;
        _finishNowObject.SetActive(false);
        
        // Rebuilds the UI from scratch so items from a previously opened building do not linger.
        ClearProduction();
        SetupBottomSectionUnits();

        _unitsUiObject.GetComponent<Visibility>().show();
        _resourcesHud.GetComponent<Visibility>().show();

        // Slots must be known before LoadProduction and before any selection checks capacity.
        UpdateSlots();
        LoadProduction();
	}

    /// <summary>
    /// Rebuilds only the queue and capacity for a building, without showing the panel or building
    /// the bottom unit list.
    /// </summary>
    public void SetGameStartVisibility(PlayerBuildingObject building)
    {
        _thisBuilding = building;

        ClearProduction();
        UpdateSlots();
        LoadProduction();
    }


    public void ClearProduction()
    {
        // Bottom-section items are recreated by SetupBottomSectionUnits each time the panel opens.
        foreach (Transform unit in _unitListContainer.transform) Destroy(unit.gameObject);
        foreach (Transform slot in _container.transform)
        {
            foreach (Transform i in slot)
            {
                // Keeps the slot's own named children such as SlotLock and SlotEmpty and destroys
                // only queued item objects.
                if (!i.name.Contains("Slot"))
                    Destroy(i.gameObject);
            }
        }

        for (var i = 2; i <= MaxQueueSlots; i++)
        {
            // Slots up to QueueSize hide their lock marker; all later slots hide their empty
            // marker so they appear locked.
            if (i <= QueueSize) _container.FindChild("Slot" + i + "/SlotLock").gameObject.SetActive(false);
            else _container.FindChild("Slot" + i + "/SlotEmpty").gameObject.SetActive(false);
        }

        _productionQueue.Clear();
    }

    private void SetupBottomSectionUnits()
    {
        var i = 0;
        // Sorted by unlock level so the row reads from earliest to latest unlock.
        var unitsInBuilding = SharedGameObjects.Buildings[_thisBuilding.Item.ObjectId].UnitsProducedInBuilding.OrderBy(p => p.Value.UnlockAtLevel);

        foreach (var productionItem in unitsInBuilding)
        {
            // Units that unlock above the building's max level can never be trained here and are
            // not shown at all.
            if (productionItem.Value.UnlockAtLevel > SharedGameObjects.Buildings[_thisBuilding.Item.ObjectId].MaxLevel)
                continue;

            var unit = SharedGameObjects.Units[productionItem.Key];
            var u = NGUITools.AddChild(_unitListContainer, _itemPrefabLarge);
            u.name = unit.Id.ToString();
            // Items are spaced 300 units apart horizontally: the third shown unit (i = 2) sits 600
            // to the right of the prefab's x.
            u.transform.localPosition = new Vector3(_itemPrefabLarge.transform.localPosition.x + 300 * i, _itemPrefabLarge.transform.localPosition.y);

            var eventDelegate = new EventDelegate();
            // NGUI resolves the handler by method name, so renaming SelectUnit breaks the click
            // without a compile error.
            eventDelegate.Set(this, "SelectUnit");

            u.GetComponent<UIButton>().onClick.Add(eventDelegate);

            var unitItem = u.GetComponent<UnitItem>();
            unitItem.SetupLarge(new ClientWorldObject{
                ObjectId = unit.Id,
                Count = 1,
            });

            u.SetActive(true);
            // Applies lock or affordability state right after creation; UpdateBottomSectionPrices
            // repeats this after resources change.
            SetPrice(unitItem);
            i++;
        }
    }

    private void UpdateBottomSectionPrices()
    {
        foreach (Transform u in _unitListContainer.transform)
        {
            var unitItem = u.gameObject.GetComponent<UnitItem>();
            SetPrice(unitItem);
        }
    }

    private void UpdateSlots()
    {
        _usedSlots = World.Instance.CurrentBase.GetTotalSlotsUsedInBase();
        _totalSlots = World.Instance.CurrentBase.GetTotalUnitSlots();
        // A base with no unit capacity shows a separate text instead of "used / total".
        if (_totalSlots == 0)
            _capacityLabel.text = LanguageManager.getText(319);
        else
            _capacityLabel.text = string.Format(LanguageManager.getText(133), _usedSlots + " / " + _totalSlots);

        // Red marks a full base; any other value restores the default colour.
        if (_usedSlots == _totalSlots)
            _capacityLabel.color = Color.red;
        else
            _capacityLabel.color = _capacityLabelDefaultColor;
    }

    /// <summary>
    /// Recreates queue items from the base's world objects for this building, so it restores
    /// production begun in earlier sessions.
    /// </summary>
    private void LoadProduction()
    {
        List<ClientWorldObject> unitsInBuilding = GetUnitsInCurrentBuilding();

        for (var i = 0; i < unitsInBuilding.Count; i++)
        {

            var u = NGUITools.AddChild(_queueSlots[i], _itemPrefabSmall);
            u.SetActive(true);
            var unitItem = u.GetComponent<UnitItem>();
            unitItem.SetupSmall(unitsInBuilding[i]);
            unitItem.Amount = unitsInBuilding[i].Count;
            // Shows each batch's full duration (AvailableFrom minus StartTime) with an empty
            // progress fill; the head item is then refreshed by ProcessNextInQueue.
            unitItem.time.text = FormatTime.format1(unitsInBuilding[i].AvailableFrom - unitsInBuilding[i].StartTime);
            unitItem.fill.fillAmount = 0;
            _productionQueue.Add(unitItem);
        }

        // With nothing in production the building is flagged as idle.
        if (_productionQueue.Any()) ProcessNextInQueue();
        else Building.ShowIdleIndicatorForBuilding(_thisBuilding.Item.ObjectId);
    }

    private void SetPrice(UnitItem unitItem)
    {
        // Only the first cost entry selects the currency icon and the displayed amount.
        var unitCostIconSpriteName = ClientSettings.CurrencySpriteNameMap[unitItem.Cost.First().Currency];

        // Resets the item to its unlocked, affordable look first, because the same item is reused
        // on every refresh and may have been locked or red before.
        unitItem.costIcon.GetComponent<UISprite>().spriteName = unitCostIconSpriteName;
        unitItem.costIcon.show();
        unitItem.locked.hideInstantly();
        unitItem.count.color = Colors.TroopMoneyColor;
        unitItem.GetComponent<UIButton>().enabled = true;

        var unlockLevel = SharedGameObjects.Buildings[_thisBuilding.Item.ObjectId].UnitsProducedInBuilding[unitItem.Data.ObjectId].UnlockAtLevel;
        // Level lock wins over affordability: a locked unit shows its required level and its
        // button is disabled whatever the resources.
        if (unlockLevel > _thisBuilding.Item.CurrentLevel())
        {
            unitItem.count.text = "LEVEL " + unlockLevel;
            unitItem.count.color = Color.red;
            unitItem.locked.show();
            unitItem.costIcon.hideInstantly();
            unitItem.GetComponent<UIButton>().enabled = false;
        }
        else
        {
            unitItem.count.text = unitItem.Cost[0].Amount.ToString();
            // Affordable units keep the money colour and an enabled button; unaffordable ones turn
            // red and are disabled.
            if (!unitItem.CanAfford())
            {
                unitItem.count.color = Color.red;
                unitItem.GetComponent<UIButton>().enabled = false;
            }
        }
    }

    public void SelectUnit()
    {
        // The clicked item is found through NGUI's last raycast hit, not through a parameter.
        var unitItem = UICamera.lastHit.collider.gameObject.GetComponent<UnitItem>();
        SelectSpecificUnit(unitItem);
    }

    public void SelectSpecificUnit(UnitItem unitItem)
    {
        // The checks run in order: affordability, then queue capacity, then base slots; the first
        // failure shows an alert and stops.
        if (!unitItem.CanAfford())
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2339), HudAlertType.Info);
            return;
        }

        if (_productionQueue.Count >= QueueSize)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2340), HudAlertType.Info);
            return;
        }

        var unitSlots = SharedGameObjects.Units[unitItem.Data.ObjectId].Slots;
        // Example: 18 of 20 slots used and a unit needing 3 slots gives 21 > 20, so selection is
        // refused.
        if (_usedSlots + unitSlots > _totalSlots)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(197), HudAlertType.Info);
            return;
        }

        // Starts at Count 1; the slider later sets the batch size on this same object.
        var unit = new ClientWorldObject{
            ObjectId = unitItem.Data.ObjectId,
            Count = 1,
            BuiltIn = _thisBuilding.Item.Id,
            SourceBaseId = 0,
            UserId = UserObject.MyUser.Id,
            BaseId = World.Instance.CurrentBase.Id,
        };

        // The portrait sprite is named by the numeric object id.
        _unitPortrait.spriteName = ((int)unit.ObjectId).ToString();
        _unitLabel.text = unit.GetLocalizedName();
        _pendingUnit = unit;

        ActivateSelectorPopup();
        AudioHandler.Instance.FxManager.PlayOneShot("unit_start_produce", 1);
    }

    private void ProductionQueueFinished()
    {
        _currentItem = null;
        _finishNowObject.SetActive(false);
    }

    private void CompleteUnitProduction()
    {
        HideCancelUnitPopup();
        ShowProductionCompleteMessage();

        _productionQueue.RemoveAt(0);

        Destroy(_currentItem.gameObject);
        AudioHandler.Instance.FxManager.PlayOneShot("unit_complete", 1);

        Building.ShowIdleIndicatorForBuilding(_thisBuilding.Item.ObjectId);
        UpdateSlots();
    }

    private void ShowProductionCompleteMessage()
    {
        var building = UserObject.MyUser.Bases.First(x => x.Id == _thisBuilding.Item.BaseId);
        var baseName = building.Name;
        var unitName = _currentItem.Data.GetLocalizedName();
        string message;

        if (building.Id != World.Instance.CurrentBase.Id)
            message = string.Format(LanguageManager.getText(435), unitName, baseName);
        else
            message = string.Format(LanguageManager.getText(442), unitName);

        AlertsManager.Instance.Add(message, HudAlertType.Info);
    }

    private int GetUnitProductionTime(GameObjectId unitId)
    {
        var modifierHandler = ServiceLocator<IModifierHandler>.Service;
        return (int)ServiceLocator<IGameBalanceHandler>.Service.UnitProductionTime(unitId, modifierHandler).ResultValue;
    }

    public void QueueUnit()
    {
        _selectorPopup.SetActive(false);

        SetPendingUnitAvailableFrom();

        // The new item goes into the slot indexed by how many units the base already has in
        // production in this building, before this batch joins the world objects.
        var u = NGUITools.AddChild(_queueSlots[GetUnitsInCurrentBuilding().Count], _itemPrefabSmall);
        u.SetActive(true);
        var eventDelegate = new EventDelegate();
        eventDelegate.Set(this, "ShowCancelUnitPopup");
        u.GetComponent<UIButton>().onClick.Add(eventDelegate);

        var unitItem = u.GetComponent<UnitItem>();
        unitItem.SetupSmall(_pendingUnit);
        unitItem.Amount = _sliderCount;

        _productionQueue.Add(unitItem);
        UpdateSlots();

        // Delays the next production check by a second after queueing.
        _timeStep = Time.time + 1;

        // Experience for the whole batch is granted at queue time; CancelUnit takes the same
        // amount back.
        var xpAmount = SharedGameObjects.Units[unitItem.Data.ObjectId].Xp * _sliderCount;
        UserObject.Instance.UserUiValues.UpdateExperience(xpAmount);

        World.Instance.CurrentBase.WorldObjects.Add(_pendingUnit);
        // Charges cost times batch size locally before the server answers, then reprices the
        // bottom list against the reduced resources.
        World.Instance.CurrentBase.ReduceResources(_productionQueue.Last().Cost, _productionQueue.Last().Amount);
        UpdateBottomSectionPrices();

        // The id returned by the request queue is stored first; ProduceUnitsSuccess later replaces
        // it with the server's id on the object passed along with the request.
        unitItem.Data.Id = ClientRequestQueue.AddItem(new ProduceUnitsRequest(unitItem.Data, _thisBuilding.Item.Id),
                                                             ProduceUnitsSuccess, null, unitItem.Data);

        UiUser.Instance.UpdateUiPower();

        // Only a batch that enters an empty queue starts immediately; later ones wait for the one
        // ahead.
        if (_productionQueue.Count == 1) ProcessNextInQueue();
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "BuildUnit", unitItem.Data.ObjectId.ToString());
    }

    /// <summary>
    /// Chains batches: a new batch starts when the last queued one ends, or now if the queue is
    /// empty.
    /// </summary>
    private void SetPendingUnitAvailableFrom()
    {
        long time = Server.TimeStamp;
        if (_productionQueue.Any()) { time = _productionQueue.Last().Data.AvailableFrom; }

        // Example: start 1000, 30 seconds per unit and Count 4 give AvailableFrom 1120.
        _pendingUnit.AvailableFrom = time + GetUnitProductionTime(_pendingUnit.ObjectId) * _pendingUnit.Count;
        _pendingUnit.StartTime = time;
    }

    /// <summary>
    /// Sets the server-assigned id on the ClientWorldObject passed with the request.
    /// </summary>
    private void ProduceUnitsSuccess(Response response)
    {
        var id = ResponseParser.ProduceUnits(response.DataJToken);
        ((ClientWorldObject) response.QueueItem.PassedOnObject).Id = id;
    }

    /// <summary>
    /// Promotes the head of the queue: it is renamed and scaled up to stand out, and its countdown
    /// and finish-now price are refreshed.
    /// </summary>
    private void ProcessNextInQueue()
    {
        _currentItem = _productionQueue.First();
        _currentItem.name = "current_" + _currentItem.Data.Id;
        _currentItem.transform.localScale = 1.2f*Vector3.one;
        _currentItem.UpdateTime();

        UpdateFinishNowCost();

        // The building's training HUD is created only if none is present, so an existing one is
        // not duplicated.
        if (_thisBuilding.GetHudOfType(ProgressType.Train) == null)
        {
            UIBase.SetBuildingHuds(_thisBuilding, _currentItem.Data.StartTime, _currentItem.Data.AvailableFrom, ProgressType.Train);
        }

        Building.HideIdleIndicatorForBuilding(_thisBuilding.Item.ObjectId);
    }

    /// <summary>
    /// Prices finishing the current batch from its remaining server-time seconds;
    /// SpeedupCostNeverFree is the pricing call, and the panel is shown each time.
    /// </summary>
    private void UpdateFinishNowCost()
    {
        var remainingTime = _currentItem.Data.AvailableFrom - Server.TimeStamp;

        var gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        var cost = gameBalanceHandler.SpeedupCostNeverFree((int)remainingTime).Amount;

        _speedupCostLabel.text = cost.ToString();
        _finishNowObject.SetActive(true);
    }

    /// <summary>
    /// Finishes the current item and the building's training HUD together.
    /// </summary>
    public void SpeedUp()
    {
        _currentItem.speedup();
        _thisBuilding.GetHudOfType(ProgressType.Train).FinishNow();
    }

    public void ShowCancelUnitPopup()
    {
        // Remembers which queue item was clicked so CancelUnit knows what to cancel after the
        // warning is confirmed.
        _lastHitObject = UICamera.lastHit.collider.gameObject.GetComponent<UnitItem>();
        WarningPopup.Instance.CancelUnitWarning();
    }

    public void HideCancelUnitPopup()
    {
        _cancelUnitPopup.SetActive(false);
    }

    /// <summary>
    /// Acts on _lastHitObject, set by ShowCancelUnitPopup.
    /// </summary>
    public void CancelUnit()
    {
        HideCancelUnitPopup();
        // Refund is cost times batch size times CancelUnitRefundModifier; with a modifier of 0.5,
        // a 4-unit batch returns the cost of 2 units.
        World.Instance.CurrentBase.IncreaseResources(_lastHitObject.Cost, _lastHitObject.Amount * GameSettings.CancelUnitRefundModifier);
        UpdateBottomSectionPrices();
        // The training HUD is cleaned up whichever batch is cancelled.
        _thisBuilding.GetHudOfType(ProgressType.Train).CleanUpHud();

        var cancelUnitItem = _lastHitObject;

        var cancelMessage = new CancelUnitProductionRequest(World.Instance.CurrentBase.Id,
                                                            _thisBuilding.Item.Id, cancelUnitItem.Data.Id);
        ClientRequestQueue.AddItem(cancelMessage, CancelUnitSuccess, null, cancelUnitItem.Data);

        // Removes the local world object whose id matches the cancelled batch, so slot counts drop
        // before UpdateSlots.
        for (var i = 0; i < World.Instance.CurrentBase.Units().Count; i++)
        {
            var unit = World.Instance.CurrentBase.Units()[i];
            if (unit.Id == cancelUnitItem.Data.Id)
            {
                World.Instance.CurrentBase.WorldObjects.Remove(unit);
            }
        }

        UpdateSlots();

        // Removes the XP of the whole batch, matching what QueueUnit granted.
        var xpLoss = SharedGameObjects.Units[cancelUnitItem.Data.ObjectId].Xp * cancelUnitItem.Amount;
        UserObject.Instance.UserUiValues.UpdateExperience(-xpLoss);

        _productionQueue.Remove(cancelUnitItem);
        // Destroyed after 0.2 seconds rather than at once.
        Destroy(cancelUnitItem.gameObject, 0.2f);

        // Cancelling a waiting batch leaves the current one running; cancelling the current one
        // promotes the next or ends production.
        if (cancelUnitItem == _currentItem)
        {
            if (_productionQueue.Any())
            {
                ProcessNextInQueue();
            }
            else
            {
                ProductionQueueFinished();
            }
        }
    }

    private void CancelUnitSuccess(Response response)
    {
    }

    private void ActivateSelectorPopup()
    {
        // Both operands are integers, so the division truncates: 30 free slots with a 3-slot unit
        // give 10.
        var max = Mathf.FloorToInt((_totalSlots - _usedSlots) / SharedGameObjects.Units[_pendingUnit.ObjectId].Slots);
        var maxAffordable = Int32.MaxValue;
        var unitCosts = _pendingUnit.GetCostsForUnit();
        var unitCostIconSpriteName = ClientSettings.CurrencySpriteNameMap[unitCosts.First().Currency];

        _popupCostSprite.GetComponent<UISprite>().spriteName = unitCostIconSpriteName;

        // Takes the smallest count over all cost currencies; with Count 1, 500 gold at 40 each
        // allows 12.
        foreach (var resource in unitCosts)
        {
            var number = (int)Mathf.Min(
                maxAffordable,
                (World.Instance.CurrentBase.GetResourceAmount(resource.Currency) / unitCosts.First(x => x.Currency == resource.Currency).Amount) *
                 _pendingUnit.Count);

            if (number < maxAffordable) maxAffordable = number;
        }

        // The batch limit is the smaller of what fits and what is affordable, e.g. min(12, 10) =
        // 10.
        _selectorMax = Mathf.Min(maxAffordable, max);

        // For 20 or fewer, the slider gets one step per whole count from 0 to the max; larger
        // maxima keep the slider's existing step setting.
        if (_selectorMax <= 20) _selectorSlider.numberOfSteps = _selectorMax + 1;

        // Starts the slider at a batch of one unit.
        _selectorSlider.value = 1f / _selectorMax;
        SliderValueChanged();
        _selectorPopup.SetActive(true);
    }

    /// <summary>
    /// Closing the selector drops the pending selection so QueueUnit cannot use a stale one.
    /// </summary>
    public void DisableSelectorPopup()
    {
        _selectorPopup.SetActive(false);
        _pendingUnit = null;
    }

    public void SliderValueChanged()
    {
        // Keeps at least one unit selected; the count is the slider fraction times _selectorMax,
        // e.g. 0.5 with a max of 10 gives 5.
        _selectorSlider.value = Mathf.Clamp(_selectorSlider.value, 1f / _selectorMax, _selectorMax);
        _sliderCount = Mathf.RoundToInt(_selectorSlider.value * _selectorMax);

        // Cost, slot use and time all scale linearly with the chosen count; only the first cost
        // entry is displayed.
        var unitCost = _sliderCount * _pendingUnit.GetCostsForUnit()[0].Amount;
        _selectorCostLabel.text = unitCost.ToString();

        var unitSlots = _sliderCount * SharedGameObjects.Units[_pendingUnit.ObjectId].Slots;
        _selectorSlotsLabel.text = unitSlots + " / " + (_totalSlots - _usedSlots);

        var sumProdTime = _sliderCount*GetUnitProductionTime(_pendingUnit.ObjectId);
        _selectorTimeLabel.text = FormatTime.GetTwoMostSignificant(sumProdTime, "Now");

        // Writes the count back to the pending unit so QueueUnit and SetPendingUnitAvailableFrom
        // use the chosen batch size.
        _pendingUnit.Count = _sliderCount;
        _unitTrainCount.text = "X" + _sliderCount;
    }

    /// <summary>
    /// Scans the base's units for ones built in this building that finish in the future; with the
    /// non-short-circuit operator all three tests run, and the last match in iteration order is
    /// returned, or null if none.
    /// </summary>
    public ClientWorldObject GetCurrentlyProducingUnit()
    {
        ClientWorldObject unit = null;

        var units = World.Instance.CurrentBase.Units();
        foreach (var currentUnit in units)
        {
            if (currentUnit.BuiltIn == _thisBuilding.Item.Id &
                currentUnit.BuiltIn != null &
                currentUnit.AvailableFrom > Server.TimeStamp)
            {
                unit = currentUnit;
            }
        }

        return unit;
    }

    /// <summary>
    /// Reads production state from the current base's world objects rather than from
    /// _productionQueue.
    /// </summary>
    public List<ClientWorldObject> GetUnitsInCurrentBuilding()
    {
        return World.Instance.CurrentBase.GetUnitsInProductionInBuilding(_thisBuilding.Item.Id);
    }
}
