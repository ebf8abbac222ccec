/*
 * Handles UI button clicks by splitting the GameObject's name at underscores and switching on the
 * first part, while later parts carry arguments such as a base id. Clicks can switch bases, open
 * the building info or upgrade screen, assign civilians, speed up work, open unit production and
 * open research. Upgrades are applied locally first (level, timers, XP, resources, HUD) and then
 * queued to the server through ClientRequestQueue, whose success callbacks here have empty bodies.
 * A tutorial flag lets a click advance the tutorial once.
 */
using System;
using WelveRix.Network;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Tutorial.Scripts;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;

public class Button : MonoBehaviour
{
    /// <summary>
    /// Set by BuildingInfo.SetUpgradeSpecifics when the upgrade cost is unaffordable;
    /// UpgradeBuilding checks it and shows an alert instead of upgrading.
    /// </summary>
    public bool isDisabled;
    /// <summary>
    /// One-shot flag, cleared after the tutorial sequence is played.
    /// </summary>
    public bool TutorialSequence;

    /// <summary>
    /// Found by tag in Start and used by the buildingTrain and buildingViewTroops cases.
    /// </summary>
    private GameObject _units;

    void Start()
    {
        _units = GameObject.FindGameObjectWithTag("units");
    }

    void SetGameWorldSuccess(Response response)
    {
        SceneManager.LoadScene("main");
    }

    /// <summary>
    /// Hides any troop notification popup before every action. A name like "baseItem_42" splits
    /// into "baseItem" and "42". Cases that return early also skip the tutorial step at the end,
    /// while cases that break still reach it.
    /// </summary>
    public void OnClicked()
    {
        Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>().HidePopupWindow(); // for auto-hiding
        var buttonName = gameObject.name.Split('_');

        switch (buttonName[0])
        {
            case "baseItem":
                // int.Parse throws if the name has no second part or that part is not numeric.
                int baseId = int.Parse(buttonName[1]);
                foreach (var playerBase in UserObject.MyUser.Bases)
                {
                    if (playerBase.Id == baseId)
                    {
                        // The camera always moves to the clicked base, but the current base and
                        // the base UI change only when it is a different base.
                        World.Instance.MoveCameraToPositionAndReveal(false, playerBase.X(), playerBase.Y());

                        if (World.Instance.CurrentBase.Id != baseId)
                        {
                            World.Instance.CurrentBase = (OwnBase)playerBase;
                            UserObject.Instance.loadBaseUI();
                        }
                        break;
                    }
                }
                break;
            case "buildingInfo":
                var uiBuildingInfo = Init.Instance.UiObjectsRoot.FindChild("BuildingInfo/InfoItem");
                if (uiBuildingInfo != null && GridPlacer.Selected != null)
                    uiBuildingInfo.GetComponent<BuildingInfo>().InitInfoScreen(GridPlacer.Selected.Item);
                break;
            case "buildingUpgradeWindow":
                if (!GridPlacer.Selected)
                    return;
                // Upgrades are locked below user level 5. The number 5 is passed into localized
                // text 2950 for the alert.
                if (UserObject.MyUser.Level() < 5)
                {
                    AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2950), 5), HudAlertType.Info, HudAlertDuration.Normal);
                    return;
                }
                var uiBuildingInfoUpgrade = Init.Instance.UiObjectsRoot.FindChild("BuildingInfo/InfoItem");
                if (uiBuildingInfoUpgrade != null)
                    uiBuildingInfoUpgrade.GetComponent<BuildingInfo>().InitUpgradeScreen(GridPlacer.Selected.Item);
                break;
            case "buildingUpgrade":
                UpgradeBuilding();
                break;
            case "civilianPlus":
                var selectedPlus = GridPlacer.Selected;
                if (selectedPlus == null)
                    return;
                
                selectedPlus.AddCivilianToBuilding(ProgressType.Upgrade);
                break;
            case "civilianMinus":
                var selectedMinus = GridPlacer.Selected;
                if (selectedMinus == null)
                    return;
                
                selectedMinus.RemoveCivilianFromBuilding(ProgressType.Upgrade);
                break;
            case "buildingSpeedUp":
                FinishBuilding();
                break;
            case "finishNearestConstruction":
                FinishNearestConstruction();
                break;
            case "buildingTrain":
                var selectedBuilding = GridPlacer.Selected;
                _units.GetComponent<Units>().OpenUnitProduction(selectedBuilding);
                break;
            case "buildingViewTroops":
                _units.GetComponent<CommandCenterScreen>().open();
                break;
            case "buildingCancel":
                WarningPopup.Instance.CancelBuildingWarning();
                break;
            case "unitSpeedUp":
                var unitIProducing = Units.Instance.GetCurrentlyProducingUnit();
                if (unitIProducing == null)
                    return;
                // Speed-up is skipped when the remaining time is within
                // SkipSpeedUpTimeLeftSeconds. With AvailableFrom 1000, a skip window of 30 and a
                // server time of 975, 970 <= 975 returns.
                if ((unitIProducing.AvailableFrom - ClientSettings.SkipSpeedUpTimeLeftSeconds) <= Server.TimeStamp)
                    return;
                // The price is read back from the button's own price label with Int32.Parse, so
                // the label must hold a plain integer.
                var price = Int32.Parse(this.transform.FindChild("price").GetComponent<TMPro.TextMeshPro>().text);
                if (price > UserObject.MyUser.Gold)
                {
                    AlertsManager.Instance.Add(LanguageManager.getText(293), HudAlertType.Info, HudAlertDuration.Normal);
                    return;
                }
                // The request is queued with the unit as context, and then gold is deducted
                // locally and the speed-up applied without waiting for the response.
                ClientRequestQueue.AddItem(
                    new FinishUnitProductionRequest((World.Instance.CurrentBase).Id, unitIProducing.BuiltIn.Value, unitIProducing.Id),
                    FinishUnitSuccess, null, unitIProducing);

                UserObject.MyUser.ModifyGold(-price, GoldChangeSource.Unit);
                Units.Instance.SpeedUp();
                break;
            case "unitInfo":
                // The unit id comes from the UnitItem on the parent of the collider last hit by
                // UICamera.
                var objectId = UICamera.lastHit.collider.transform.parent.GetComponent<UnitItem>().Data.ObjectId;
                var unitInfo = Init.Instance.UiObjectsRoot.FindChild("UnitInfo/0");
                if (unitInfo != null)
                {
                    unitInfo.GetComponent<Info>().InitInfoScreen(objectId);
                }
                break;
            case "buildingResearch":
                OpenResearchView();
                break;
        }

        if (TutorialSequence)
        {
            TutorialSequence = false;
            TutorialManager.Instance.PlaySequence(-1);
        }
    }

    private static void FinishBuilding()
    {
        var selectedBuilding = GridPlacer.Selected;
        if (selectedBuilding == null)
            return;
        World.Instance.CurrentBase.FinishBuilding(selectedBuilding);
    }

    /// <summary>
    /// Captures the selection before closing the finish-construction query and finishes the
    /// building nearest completion. If a shop item was pending (nonzero id), it places that new
    /// building. Otherwise it restores the captured selection, because UpgradeBuilding reads
    /// GridPlacer.Selected, and retries the upgrade that opened the query.
    /// </summary>
    private void FinishNearestConstruction()
    {
        var selected = GridPlacer.Selected;
        ShopManager.Instance.FinishConstructionQueryClose();
        var buildingInConstruction = World.Instance.CurrentBase.GetBuildingNearestCompletion() as PlayerBuildingObject;
        if (buildingInConstruction == null)
            return;

        World.Instance.CurrentBase.FinishBuilding(buildingInConstruction);

        var lastShopItem = ShopManager.Instance.LastClickedShopItemId;
        if (lastShopItem != 0)
        {
            // place new building
            GridPlacer.Instance.PlaceNewBuilding(lastShopItem);
        }
        else
        {
            // upgrade building clicked
            GridPlacer.Selected = selected;
            UpgradeBuilding();
        }
    }

    private static void OpenResearchView()
    {
        ViewManager.Instance.SwitchView(ViewType.Research);
    }

    /// <summary>
    /// Returns without change when nothing is selected, the building is under production, or
    /// isDisabled is set (which shows an alert). When no civilian is free, it opens the
    /// finish-construction query handled by FinishNearestConstruction. Otherwise it mutates the
    /// building locally, charges resources and then queues the server request.
    /// </summary>
    private void UpgradeBuilding()
    {
        var selectedBuilding = GridPlacer.Selected;
        if (selectedBuilding == null || selectedBuilding.Item == null)
            return;
        var building = selectedBuilding.Item;
        if (building.IsUnderProduction())
            return;

        if (isDisabled)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2339), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        if (!World.Instance.CurrentBase.HasFreeCivilian())
        {
            ShopManager.Instance.FinishConstructionQueryOpen();
            return;
        }

        var buildingObject = GameObjects.Buildings[building.ObjectId];
        selectedBuilding.UpdateBuildingGraphics(true);

        if (building.ObjectId == GameObjectId.Refinery)
        {
            selectedBuilding.transform.GetComponent<Refinery>().DestroySmokeParticles();
        }

        // The build time is computed for the already incremented InternalLevel with one worker.
        // With a server time of 1000 and a build time of 300.7, AvailableFrom becomes 1300.
        building.StartTime = Server.TimeStamp;
        building.InternalLevel++;
        building.AssignedWorkers = 1;
        
        var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;
        var modifierHandler = ServiceLocator<IModifierHandler>.Service;
        var buildTime = gameBalance.GetBuildTime(building.ObjectId, building.InternalLevel, building.AssignedWorkers, modifierHandler);

        building.AvailableFrom = Server.TimeStamp + (int)buildTime.ResultValue;

        UIBase.SetBuildingHuds(selectedBuilding, building.StartTime, building.AvailableFrom, ProgressType.Upgrade);

        // XP and the cost index are read after the level increment, using Xp() and CurrentLevel()
        // as they stand at that point.
        var xp = building.Xp();
        UserObject.Instance.UserUiValues.UpdateExperience(xp);
        var costs = buildingObject.Costs[building.CurrentLevel()];
        World.Instance.CurrentBase.ReduceResources(costs, 1);

        // close and open menu to update ui elements
        GridPlacer.Instance.OpenSelectedBuildingMenu();
        
        ClientRequestQueue.AddItem(new UpgradeBuildingRequest(
                World.Instance.CurrentBase.Id,
                building.Id,
                building.CurrentLevel() + 1),
            UpgradeBuildingSuccess, null, selectedBuilding);

        // Plays the start sound and refreshes the civilian and power UI after the request is
        // queued.
        AudioHandler.Instance.FxManager.PlayOneShot("upgrade_start");
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
        UiUser.Instance.UpdateUiPower();
    }

    /// <summary>
    /// The success callbacks are empty; UpgradeBuildingSuccess and FinishUnitSuccess are passed to
    /// the request queue, so a server success triggers no further change here.
    /// </summary>
    void FinishBuildingSuccess(Response response)
    {

    }

    void UpgradeBuildingSuccess(Response response)
    {
    }

    void FinishUnitSuccess(Response response)
    {
    }

    void ChangeBaseNameSuccess(Response response)
    {
    }
}
