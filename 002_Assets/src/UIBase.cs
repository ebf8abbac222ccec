/*
 * Keeps the base resource HUD in step with the current base: Start caches the oil, metal and food
 * widgets (metal uses the _money fields), the worker labels and the Filler that the update methods
 * feed. Each resource has a value update, which runs the Filler from the base's last known amount
 * to the current one for both the text and the progress bar and rewrites the production and quick
 * HUD labels. Each also has a storage update, which redraws the bar and the capacity label. Start
 * must run before any update method, since they use the fields it sets. SetBuildingHuds is static
 * and only attaches a progress HUD to a building.
 */
using Jalberel.Shared.Enums;
using UnityEngine;

public class UIBase : MonoBehaviour
{
    /// <summary>
    /// Set in Start from the Filler node beside the UI root, not in the Inspector; the resource
    /// update methods pass their animated values through it.
    /// </summary>
    [HideInInspector]
    public Filler filler;

    private Transform _resourcesUiObject;
    private UISprite _oilLevel;
    private TMPro.TextMeshPro _oilProduceLabel;
    private TMPro.TextMeshPro _oilStorageCapacityLabel;
    private TMPro.TextMeshPro _oil;

    private UISprite _moneyLevel;
    private TMPro.TextMeshPro _moneyProduceLabel;
    private TMPro.TextMeshPro _moneyStorageCapacityLabel;
    private TMPro.TextMeshPro _money;

    private UISprite _foodLevel;
    private TMPro.TextMeshPro _foodProduceLabel;
    private TMPro.TextMeshPro _foodStorageCapacityLabel;
    private TMPro.TextMeshPro _food;

    private TMPro.TextMeshPro _baseName;
    private TMPro.TextMeshPro _workerLabel;
    private TMPro.TextMeshPro _idleWorkersLabel;
    private TMPro.TextMeshPro _workersInBaseLabel;

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        // All resource widgets sit under the BaseResources node of the shared UI root.
        _resourcesUiObject = Init.Instance.UiObjectsRoot.FindChild("BaseResources");

        _oil = _resourcesUiObject.FindChild("oilMeterBg/oilLabel").GetComponent<TMPro.TextMeshPro>();
        _oilLevel = _resourcesUiObject.FindChild("oilMeterBg/oilMeterProgress").GetComponent<UISprite>();
        _oilProduceLabel = _resourcesUiObject.FindChild("OilInformation/bg/producePerHour").GetComponent<TMPro.TextMeshPro>();
        _oilStorageCapacityLabel = _resourcesUiObject.FindChild("OilInformation/bg/storageCapacity").GetComponent<TMPro.TextMeshPro>();

        _money = _resourcesUiObject.FindChild("cashMeterBg/cashLabel").GetComponent<TMPro.TextMeshPro>();
        _moneyLevel = _resourcesUiObject.FindChild("cashMeterBg/cashMeterProgress").GetComponent<UISprite>();
        _moneyProduceLabel = _resourcesUiObject.FindChild("CashInformation/bg/producePerHour").GetComponent<TMPro.TextMeshPro>();
        _moneyStorageCapacityLabel = _resourcesUiObject.FindChild("CashInformation/bg/storageCapacity").GetComponent<TMPro.TextMeshPro>();

        _food = _resourcesUiObject.FindChild("foodMeterBg/foodLabel").GetComponent<TMPro.TextMeshPro>();
        _foodLevel = _resourcesUiObject.FindChild("foodMeterBg/foodMeterProgress").GetComponent<UISprite>();
        _foodProduceLabel = _resourcesUiObject.FindChild("FoodInformation/bg/producePerHour").GetComponent<TMPro.TextMeshPro>();
        _foodStorageCapacityLabel = _resourcesUiObject.FindChild("FoodInformation/bg/storageCapacity").GetComponent<TMPro.TextMeshPro>();

        _workerLabel = _resourcesUiObject.FindChild("workerCountBG/workerLabel").GetComponent<TMPro.TextMeshPro>();
        _idleWorkersLabel = _resourcesUiObject.FindChild("WorkerInformation/bg/idleWorkers").GetComponent<TMPro.TextMeshPro>();
        _workersInBaseLabel = _resourcesUiObject.FindChild("WorkerInformation/bg/workersInBase").GetComponent<TMPro.TextMeshPro>();

        filler = Init.Instance.UiObjectsRoot.parent.FindChild("Filler").GetComponent<Filler>();
        // The base name label is found inside the baseCLONE entry of the base list panel.
        _baseName = Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/baseCLONE/baseName").GetComponent<TMPro.TextMeshPro>();
    }

    /// <summary>
    /// Sets the building huds.
    /// </summary>
    /// <param name="building">Building.</param>
    /// <param name="startTime">Start time.</param>
    /// <param name="endTime">End time.</param>
    public static void SetBuildingHuds(PlayerBuildingObject building, long startTime, long endTime, ProgressType type)
    {
        // Adds a HUD for the building, sets up its bar, then initializes the bar with the start
        // and end times and the progress type.
        WorldHud worldHud = Building.Instance.AddHud(building);
        worldHud.SetupBuildingHudBar(building);
        worldHud.InitializeHudBar(startTime, endTime, building, type);
    }

    /// <summary>
    /// Updates the oil.
    /// </summary>
    public void UpdateOilValueUi()
    {
        // With no current base this returns early and leaves the labels as they were.
        if (World.Instance.CurrentBase == null)
            return;

        OwnBase activeBase = World.Instance.CurrentBase;
        // The amount is read by the storage building id, while the production rate below uses the
        // id of the producing building.
        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.OilTank);

        // The Filler runs twice from LastOil to the current amount: once for the text label and
        // once for the progress sprite, measured against the maximum oil storage.
        filler.add(activeBase.LastOil, totalResourceAmount, _oil);
        filler.add(activeBase.LastOil, totalResourceAmount, null, _oilLevel, activeBase.GetMaxOilStorage());

        // Production count
        _oilProduceLabel.text = string.Format(LanguageManager.getText(153), activeBase.GetProductionRate(GameObjectId.OilPump));

        // Quick Information
        Init.Instance.UiObjectsRoot.FindChild("resourcesHud/Oil/label").GetComponent<TMPro.TextMeshPro>().text = Util.FormatComma(Mathf.RoundToInt(totalResourceAmount));
    }

    /// <summary>
    /// Updates the oil storage.
    /// </summary>
    public void UpdateOilStorageUi()
    {
        OwnBase activeBase = World.Instance.CurrentBase;
        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.OilTank);

        // Start and end are both the current amount, so unlike UpdateOilValueUi the bar starts
        // from the present value rather than from LastOil; text 154 then shows the maximum
        // storage.
        filler.add(totalResourceAmount, totalResourceAmount, null, _oilLevel, activeBase.GetMaxOilStorage());

        // Max storage
        _oilStorageCapacityLabel.text = string.Format(LanguageManager.getText(154), activeBase.GetMaxOilStorage());
    }

    /// <summary>
    /// Updates the metal.
    /// </summary>
    public void UpdateMetalValueUi()
    {
        if (World.Instance.CurrentBase == null)
            return;

        OwnBase activeBase = World.Instance.CurrentBase;
        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.Warehouse);

        // Metal is shown in the _money widgets and follows the same two Filler runs as oil,
        // starting from LastMetal.
        filler.add(activeBase.LastMetal, totalResourceAmount, _money);
        filler.add(activeBase.LastMetal, totalResourceAmount, null, _moneyLevel, activeBase.GetMaxMetalStorage());

        // Production count
        _moneyProduceLabel.text = string.Format(LanguageManager.getText(153), activeBase.GetProductionRate(GameObjectId.Metalworks));

        // Quick Information
        Init.Instance.UiObjectsRoot.FindChild("Unit/resources/labelCash").GetComponent<TMPro.TextMeshPro>().text = Util.FormatComma(Mathf.RoundToInt(totalResourceAmount));
        // The same rounded, comma-formatted amount is also written to the resources HUD money
        // label.
        Init.Instance.UiObjectsRoot.FindChild("resourcesHud/Money/label").GetComponent<TMPro.TextMeshPro>().text = Util.FormatComma(Mathf.RoundToInt(totalResourceAmount));
    }

    /// <summary>
    /// Updates the metal storage.
    /// </summary>
    public void UpdateMetalStorageUi()
    {
        OwnBase activeBase = World.Instance.CurrentBase;
        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.Warehouse);

        // As with oil, the bar is set from the current amount alone, against the maximum metal
        // storage.
        filler.add(totalResourceAmount, totalResourceAmount, null, _moneyLevel, activeBase.GetMaxMetalStorage());

        // Max storage
        _moneyStorageCapacityLabel.text = string.Format(LanguageManager.getText(154), activeBase.GetMaxMetalStorage());
    }

    /// <summary>
    /// Updates the food.
    /// </summary>
    public void UpdateFoodValueUi()
    {
        if (World.Instance.CurrentBase == null)
            return;

        OwnBase activeBase = World.Instance.CurrentBase;

        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.FoodSilo);
        // Food follows the oil pattern, starting from LastFood and measured against the maximum
        // food storage.
        filler.add(activeBase.LastFood, totalResourceAmount, _food);
        filler.add(activeBase.LastFood, totalResourceAmount, null, _foodLevel, activeBase.GetMaxFoodStorage());

        // Production count
        _foodProduceLabel.text = string.Format(LanguageManager.getText(153), activeBase.GetProductionRate(GameObjectId.Farm));

        // Food has only the resources HUD quick label, rounded to a whole number and
        // comma-formatted.
        Init.Instance.UiObjectsRoot.FindChild("resourcesHud/Food/label").GetComponent<TMPro.TextMeshPro>().text = Util.FormatComma(Mathf.RoundToInt(totalResourceAmount));
    }

    /// <summary>
    /// Updates the food storage.
    /// </summary>
    public void UpdateFoodStorageUi()
    {
        OwnBase activeBase = World.Instance.CurrentBase;
        float totalResourceAmount = activeBase.GetResourceAmount(GameObjectId.FoodSilo);

        filler.add(totalResourceAmount, totalResourceAmount, null, _foodLevel, activeBase.GetMaxFoodStorage());

        // Max storage
        _foodStorageCapacityLabel.text = string.Format(LanguageManager.getText(154), activeBase.GetMaxFoodStorage());
    }

    /// <summary>
    /// Updates Civilians count.
    /// </summary>
    public void UpdateCiviliansUi()
    {
        if (World.Instance.CurrentBase == null)
            return;

        // The free count is computed once and used for the compact label, the localized idle text
        // and the exploration manager.
        var freeCivilians = World.Instance.CurrentBase.GetFreeCivilians();

        // The compact label reads free over total, e.g. 3 free out of 10 civilians shows "3/10";
        // text 2937 shows the maximum capacity rather than the current count.
        _workerLabel.text = freeCivilians + "/" + World.Instance.CurrentBase.Civilians.Count;
        _idleWorkersLabel.text = string.Format(LanguageManager.getText(2936), freeCivilians, World.Instance.CurrentBase.Civilians.Count);
        _workersInBaseLabel.text = string.Format(LanguageManager.getText(2937), World.Instance.CurrentBase.GetMaxCivilianCapacity());
        ExplorationManager.Instance.UpdateCivilians(freeCivilians);
    }

    public void UpdateCurrentBaseNameLabel(string baseName)
    {
        _baseName.text = baseName;
    }
}
