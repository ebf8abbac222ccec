/*
 * Opens confirmation popups for disabling a shield before an attack, cancelling a building and
 * cancelling a unit, and carries out the confirmed action. Each warning method fills the popup
 * label from localized text, blocks world and NGUI input, and registers mirrored no/yes buttons.
 * The Confirm and Close methods clear those buttons, unblock input and hide the stored
 * _currentPopup. Cancelling a building rolls its state back locally as soon as the server request
 * is queued, and refunds part of its cost.
 */
using System.Collections.Generic;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;
using Assets.Tutorial.Scripts;

public class WarningPopup : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is kept; later instances leave Instance pointing at it.
    /// </summary>
    public static WarningPopup Instance;
    /// <summary>
    /// DisableShieldWarning sets this and ConfirmShieldDisablingAttack reads it, so that popup must
    /// be opened before the confirm runs.
    /// </summary>
    ClientPlayerBase _clientPlayerBase;

    private GameObject _finishBuildingButton;
    private GameObject _currentPopup;

    void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

    public void DisableShieldWarning(ClientPlayerBase clientPlayerBase)
    {
        _clientPlayerBase = clientPlayerBase;
        SetAndActivateWarningPopup("DisableShieldWarning", 2939);
    }

    public void CancelBuildingWarning()
    {
        // Truncated to a whole percent: a modifier of 0.5 gives 50, and 0.333 gives 33.
        int percentValue = (int)(GameSettings.CancelBuildingRefundModifier * 100);
        SetAndActivateWarningPopup("CancelBuildingWarning", 2940, percentValue);
    }

    public void CancelUnitWarning()
    {
        int percentValue = (int)(GameSettings.CancelUnitRefundModifier * 100);
        SetAndActivateWarningPopup("CancelUnitWarning", 2942, percentValue);
    }

    private void SetAndActivateWarningPopup(string name, int languageId, int refundPercent = 0)
    {
        // The popup is found by the name passed in, as a child of the UI root, so each warning
        // name must match a popup object there.
        _currentPopup = Init.Instance.UiObjectsRoot.FindChild(name).gameObject;
        var noObject = _currentPopup.FindChild("bg/no");
        var yesObject = _currentPopup.FindChild("bg/yes");
        var label = _currentPopup.FindChild("label").GetComponent<UILabel>();

        // A percent of zero skips formatting, so a refund modifier of zero also shows the raw
        // localized text.
        if (refundPercent != 0)
        {
            label.text = string.Format(LanguageManager.getText(languageId), refundPercent);
        }
        else
        {
            label.text = LanguageManager.getText(languageId);            
        }

        _currentPopup.SetActive(true);

        UIManager.BlockInput(new List<BlockInputType>(){BlockInputType.World, BlockInputType.MarkUx, BlockInputType.Ngui}, true, true);

        MirroredButtonSettings noButtonSettings = new MirroredButtonSettings
        {
            OnPointerDownAction = delegate ()
            {
                // The button is looked up again at press time through _currentPopup rather than
                // through noObject, so it follows whichever popup is current at that moment.
                _currentPopup.FindChild("bg/no").GetComponent<UIButtonScale>().OnPress(true);
            },
            OnPointerUpAction = delegate ()
            {
                _currentPopup.FindChild("bg/no").GetComponent<UIButtonScale>().OnPress(false);
            },
            SourceCamera = ActionSourceCamera.NguiCamera,
            TargetRendererObject = noObject.gameObject,
            RunNguiButton = true
        };

        MirroredButtonSettings yesButtonSettings = new MirroredButtonSettings
        {
            OnPointerDownAction = delegate ()
            {
                _currentPopup.FindChild("bg/yes").GetComponent<UIButtonScale>().OnPress(true);
            },
            OnPointerUpAction = delegate ()
            {
                _currentPopup.FindChild("bg/yes").GetComponent<UIButtonScale>().OnPress(false);
            },
            SourceCamera = ActionSourceCamera.NguiCamera,
            TargetRendererObject = yesObject.gameObject,
            RunNguiButton = true
        };

        MirroredButtonsManager.CreateMirroredButton(noButtonSettings);
        MirroredButtonsManager.CreateMirroredButton(yesButtonSettings);
    }

    public void ClosePopup()
    {
        if (JalberelGame.GameState == GameState.Map)
        {
            JalberelGame.Instance.ResetBaseSelection();
        }

        MirroredButtonsManager.ClearMirroredButtons();
        UIManager.UnblockInputs(false, false);
        _currentPopup.SetActive(false);
    }

    public void ConfirmShieldDisablingAttack()
    {
        // Unlike ClosePopup, this path does not reset the map base selection.
        Attack.Instance.AttackFromBaseInteraction(_clientPlayerBase.Id);
        _clientPlayerBase = null;

        MirroredButtonsManager.ClearMirroredButtons();
        UIManager.UnblockInputs(false, false);
        _currentPopup.SetActive(false);
    }

    public void ConfirmCancelBuilding()
    {
        CancelBuilding();
        ClosePopup();
    }

    public void ConfirmCancelUnit()
    {
        Units.Instance.CancelUnit();
        ClosePopup();
    }

    private void CancelBuilding()
    {
        PlayerBuildingObject buildingObject = GridPlacer.Selected;
        ClientWorldObject item = buildingObject.Item;
        SharedBuilding buildingData = GameObjects.Buildings[item.ObjectId];
        int level = item.CurrentLevel();

        //Don't allow canceling buildings that are about to finish logically to avoid weird cracking behaviour
        if ((item.AvailableFrom - Server.TimeStamp) <= 3f) return;

        // Reached only with more than three seconds left. When the early return is taken nothing
        // is cancelled, but ConfirmCancelBuilding still closes the popup. The rollback below does
        // not wait for a response to this request.
        ClientRequestQueue.AddItem(new CancelBuildingRequest(World.Instance.CurrentBase.Id, buildingObject.Item.Id, item.CurrentLevel()), CancelBuildingSuccess, null, buildingObject);
        
        int itemXp = item.Xp();
        buildingObject.GetHudOfType(ProgressType.Upgrade).CleanUpHud();

        // Start and end are set just in the past, so the item reads as finished at the level below
        // the one under construction.
        item.StartTime = Server.TimeStamp - 2;
        item.AvailableFrom = Server.TimeStamp - 1;
        item.InternalLevel--;
        buildingObject.ClearAssignedCivilians();

        UserObject.Instance.UserUiValues.UpdateExperience(-itemXp);//necessary to update experience label before next line changes the global var

        // level was read before InternalLevel was decremented, so these are the costs of the level
        // being cancelled, each scaled by the refund modifier. For example, a cost of 1000 at 0.5
        // refunds 500.
        SharedResource[] buildingInitCosts = buildingData.Costs[level];
        SharedResource[] cancelCosts = new SharedResource[buildingInitCosts.Length];
        for (int i = 0; i < buildingInitCosts.Length; i++)
        {
            cancelCosts[i].Amount = buildingInitCosts[i].Amount * GameSettings.CancelBuildingRefundModifier;
            cancelCosts[i].Currency = buildingInitCosts[i].Currency;
        }
        World.Instance.CurrentBase.IncreaseResources(cancelCosts, 1, GoldChangeSource.None);

        // A level of zero means the first construction was cancelled, so the building is removed
        // from both base lists and destroyed. Otherwise it keeps its previous level and only its
        // graphics are updated.
        if (item.InternalLevel == 0)
        {
            World.Instance.CurrentBase.BaseSceneObjects.Remove(buildingObject);
            World.Instance.CurrentBase.WorldObjects.Remove(item);
            Destroy(buildingObject.gameObject);

        }
        else
        {
            buildingObject.UpdateBuildingGraphics(false);
        }

        GridPlacer.Instance.CancelMovement();
        UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
    }

    private void CancelBuildingSuccess(WelveRix.Network.Response response)
    {
    }
}
