/*
 * Drives the troop movement popup and its attack warning icon, showing one incoming or outgoing
 * movement at a time from the lists kept by Troops. Initialize must run first, since the other
 * methods use the widgets it caches. The tab value picks which list is browsed and _index picks
 * the entry in it. OpenAttackList resets the index to zero, UpdatePopupInformation redraws the
 * popup from the tab and index, and prev and next step the index. ReadAttack refreshes the
 * countdown texts and pulls _index back into range, and MovementFinished chains these calls after
 * a movement ends, hiding the warning once both lists are empty.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Tutorial.Scripts;
using Jalberel.Shared;
using UnityEngine;
using Point = Jalberel.Shared.Models.Util.Point;

/// <summary>
/// Handle the popup displayed when a troopmovement is near a base
/// </summary>
public class TroopMovementNotification : MonoBehaviour
{
    private TMPro.TextMeshPro _allianceName;

    private TroopsFinderArrow _attackArrow;
    private TMPro.TextMeshPro _attackTypeLabel;
    /// <summary>
    /// Warning icon panel that lives under the shared UI root, outside this popup; HidePopupWindow
    /// checks whether it is active.
    /// </summary>
    private Visibility _attackWarning;
    private GameObject _badge;
    private UISprite _btnNext;
    private UISprite _btnPrev;
    /// <summary>
    /// Position of the shown movement in the list picked by currentAttackStatusTab; OpenAttackList
    /// sets it to 0 and ReadAttack resets it to 0 when it runs past the end.
    /// </summary>
    private int _index;
    private TMPro.TextMeshPro _indexLabel;

    private TMPro.TextMeshPro _numMovements;
    private TMPro.TextMeshPro _otherBase;
    /// <summary>
    /// The popup itself, taken from this object's own Visibility component.
    /// </summary>
    private Visibility _popupContainer;
    private TMPro.TextMeshPro _timer;
    private TMPro.TextMeshPro _timeUntilImpact;

    private UISprite _toggleView;
    private Transform _troopsContainer;
    private GameObject _troopsItem;

    private Texture[] _unitPortraits;
    private TMPro.TextMeshPro _userLevel;
    private TMPro.TextMeshPro _userName;
    /// <summary>
    /// Background behind the warning icon's countdown; it is hidden while the popup is open and
    /// shown again when it closes.
    /// </summary>
    private Visibility _warningIconCountdownBg;
    /// <summary>
    /// None is the default and is also set by ToggleIncomingInterface when both lists are empty;
    /// ReadAttack turns it into Incoming or Outgoing.
    /// </summary>
    AttackStatus currentAttackStatusTab;
    /// <summary>
    /// Set only in ReadAttack; UpdatePopupInformation reads the list directly instead of this
    /// field.
    /// </summary>
    TroopMovement currentMovement;

    private enum AttackStatus { None, Incoming, Outgoing }

    /// <summary>
    /// Returns the incoming list for the Incoming tab and the outgoing list for any other tab, so
    /// code reading it while the tab is None sees OutgoingMovements.
    /// </summary>
    private List<TroopMovement> _currentMovementList
    {
        get
        {
            return currentAttackStatusTab == AttackStatus.Incoming ? Troops.IncomingMovements : Troops.OutgoingMovements;
        }
    }

    public void Initialize()
    {
        _popupContainer = GetComponent<Visibility>();
        // The warning icon's widgets are looked up under the shared UI root, while the popup
        // widgets below come from this transform.
        var attackPanel = Init.Instance.UiObjectsRoot.FindChild("AttackWarning");
        _attackWarning = attackPanel.GetComponent<Visibility>();
        _warningIconCountdownBg = attackPanel.FindChild("bg").GetComponent<Visibility>();
        _numMovements = attackPanel.FindChild("notifications/Label").GetComponent<TMPro.TextMeshPro>();
        _timeUntilImpact = attackPanel.FindChild("bg/label").GetComponent<TMPro.TextMeshPro>();
        _troopsContainer = transform.FindChild("bg/sentTroops/troopspanel");
        _troopsItem = transform.FindChild("bg/sentTroops/unit").gameObject;
        _toggleView = transform.FindChild("bg/ToggleView").GetComponent<UISprite>();
        _btnPrev = transform.FindChild("bg/prevArrow").GetComponent<UISprite>();
        _btnNext = transform.FindChild("bg/nextArrow").GetComponent<UISprite>();
        _allianceName = transform.FindChild("bg/allianceValue").GetComponent<TMPro.TextMeshPro>();
        _otherBase = transform.FindChild("bg/fromBase").GetComponent<TMPro.TextMeshPro>();
        _indexLabel = transform.FindChild("bg/attacker").GetComponent<TMPro.TextMeshPro>();
        _timer = transform.FindChild("bg/incomingAttackTime").GetComponent<TMPro.TextMeshPro>();
        _badge = transform.FindChild("bg/badge").gameObject;
        _userName = transform.FindChild("bg/badge/attackerValue").GetComponent<TMPro.TextMeshPro>();
        _userLevel = transform.FindChild("bg/badge/levelValue").GetComponent<TMPro.TextMeshPro>();
        _attackTypeLabel = transform.FindChild("bg/incomingAttacksLabel").GetComponent<TMPro.TextMeshPro>();
        _attackArrow = transform.FindChild("bg/TroopsFinderArrow").GetComponent<TroopsFinderArrow>();
        // The arrow is initialized here, before any SetupArrowForCurrentAttack call made by
        // UpdatePopupInformation.
        _attackArrow.Initialize();
    }

    /// <summary>
    /// Works as an open/close switch: an open popup is hidden, and a closed one picks a tab that
    /// prefers incoming, then outgoing, then None when both lists are empty.
    /// </summary>
    public void ToggleIncomingInterface()
    {
        if (_popupContainer.gameObject.activeSelf)
        {
            HidePopupWindow();
        }
        else
        {
            if (Troops.IncomingMovements.Count > 0)
            {
                currentAttackStatusTab = AttackStatus.Incoming;
            }
            else if (Troops.OutgoingMovements.Count > 0)
            {
                currentAttackStatusTab = AttackStatus.Outgoing;
            }
            else
            {
                currentAttackStatusTab = AttackStatus.None;
            }

            // ShowPopupWindow hides the popup again for None, so with no movements at all this
            // toggle leaves it closed.
            ShowPopupWindow();
        }
    }

    /// <summary>
    /// Updates the incoming attacks notification with latest attack data
    /// </summary>
    public void ReadAttack()
    {
        // A None tab left over from an empty toggle is replaced here so the list lookups below
        // read a real tab; incoming still wins when both lists have entries.
        if (currentAttackStatusTab == AttackStatus.None)
        {
            currentAttackStatusTab = Troops.IncomingMovements.Count > 0 ? AttackStatus.Incoming : AttackStatus.Outgoing;
        }

        // With no movements anywhere the popup is closed and no text is updated.
        if (Troops.AllMovements.Count == 0)
        {
            if (_popupContainer.gameObject.activeSelf)
            {
                HidePopupWindow();
            }
            return;
        }

        // Display time until soonest movement impact
        var time = Troops.Instance.GetTroopMovementWithLowestTimeLeft();
        // A zero result while nothing is moving shows a count instead of a countdown, e.g. "3
        // Active" for three entries in the current tab's list; otherwise the soonest arrival time
        // minus the server timestamp is formatted in its two most significant units, with "Now"
        // passed as the second argument.
        if (time == 0 && !Troops.Instance.AnyMovingUnits())
        {
            _timeUntilImpact.text = string.Format("{0} Active", _currentMovementList.Count.ToString());
        }
        else
        {
            _timeUntilImpact.text = FormatTime.GetTwoMostSignificant((int)(time - Server.TimeStamp), "Now");
        }

        // Init Values
        if (_currentMovementList.Count > 0)
        {
            // Pulls a stale index back to the first entry before indexing the list, e.g. _index 4
            // with 2 movements left becomes 0.
            if (_index > _currentMovementList.Count - 1)
            {
                _index = 0;
            }

            currentMovement = _currentMovementList[_index];
            // ArrivalTime is cast to int before the server timestamp is subtracted, giving the
            // time left shown on the popup timer.
            var timeLeft = (int)currentMovement.ArrivalTime - Server.TimeStamp;
            _timer.text = FormatTime.GetTwoMostSignificant(timeLeft, "Now");
        }
    }

    /// <summary>
    /// Update incoming attack tab when a troop movement finished.
    /// </summary>
    public void MovementFinished(TroopMovement troopMovement)
    {
        // Stops the arrow before the lists change, then redraws the popup; OpenAttackList resets
        // the index to 0 and redraws it once more.
        _attackArrow.StopArrowUpdate();
        UpdatePopupInformation();
        OpenAttackList();

        // With both lists empty the popup and the warning icon are both hidden and no reload
        // happens.
        if (Troops.IncomingMovements.Count <= 0 && Troops.OutgoingMovements.Count <= 0)
        {
            HideAttackWarning();
            return;
        }

        // Otherwise the current base's movements are reloaded, then the texts, popup and warning
        // icon are refreshed in that order, so ReadAttack clamps the index before
        // UpdatePopupInformation reads the list.
        Troops.Instance.ReloadStaticMovements(World.Instance.CurrentBase);
        ReadAttack();
        UpdatePopupInformation();
        ShowAttackWarning();
    }

    public void UpdatePopupInformation()
    {
        // An index past the last entry hides the popup; an empty list passes on to the later
        // Count > 0 branch, which shows the empty state.
        if (currentAttackStatusTab == AttackStatus.None || (_index >= _currentMovementList.Count && _currentMovementList.Count > 0))
        {
            HidePopupWindow();
            return;
        }

        // The incoming counter uses localized text 399 with a one-based position and the incoming
        // count, e.g. index 0 of 3 entries passes 1 and 3; the outgoing counter is built directly,
        // as in "1/3".
        if (currentAttackStatusTab == AttackStatus.Incoming)
        {
            _indexLabel.text = string.Format(LanguageManager.getText(399), _index + 1, Troops.IncomingMovements.Count);
            _attackTypeLabel.text = LanguageManager.getText(2795);
        }
        else if (currentAttackStatusTab == AttackStatus.Outgoing)
        {
            _indexLabel.text = (_index + 1) + "/" + Troops.OutgoingMovements.Count;
            _attackTypeLabel.text = LanguageManager.getText(2796);
        }

        // A non-empty list sets the buttons, the arrow, the total count across both lists, the
        // unit portraits and the player fields from the entry at _index.
        if (_currentMovementList.Count > 0)
        {
            SetNavigationButtonsVisibility();

            var currentTroopMovement = _currentMovementList[_index];
            _attackArrow.SetupArrowForCurrentAttack(currentTroopMovement);
            _numMovements.text = Troops.AllMovements.Count.ToString();
            UpdateUnitPortraits(currentTroopMovement);
            SetPopupValues(currentTroopMovement);
        }
        else
        {
            ShowNoMovements();
            ResetPopup();
        }
    }

    /// <summary>
    /// Closes the popup first, while the warning panel is still active, because HidePopupWindow
    /// hides the container and arrow only when that panel is active.
    /// </summary>
    public void HideAttackWarning()
    {
        HidePopupWindow();
        _attackWarning.hide();
    }

    public void ShowAttackWarning()
    {
        // Scale is set back to one before showing, so the icon appears at full size whatever scale
        // it was last left at.
        _attackWarning.transform.localScale = Vector3.one;
        _attackWarning.show();
    }

    /// <summary>
    /// Go to prev attack
    /// </summary>
    public void prev()
    {
        // SetNavigationButtonsVisibility hides _btnPrev at index 0, and UpdatePopupInformation
        // redraws from the new index.
        _index--;
        UpdatePopupInformation();
    }

    /// <summary>
    /// Go to next attack
    /// </summary>
    public void next()
    {
        // UpdatePopupInformation hides the popup when the index passes the last entry;
        // SetNavigationButtonsVisibility hides _btnNext at the last index.
        _index++;
        UpdatePopupInformation();
    }

    public void ToggleAttackList()
    {
        // Flips between Incoming and Outgoing, and any other tab, including None, becomes
        // Incoming; OpenAttackList then starts the new list at index 0.
        currentAttackStatusTab = currentAttackStatusTab == AttackStatus.Incoming ? AttackStatus.Outgoing : AttackStatus.Incoming;
        OpenAttackList();
    }

    public void HidePopupWindow()
    {
        // Hides the widgets for a single movement and sets the toggle sprite to match the current
        // tab.
        _allianceName.gameObject.SetActive(false);
        _timer.gameObject.SetActive(false);
        _badge.SetActive(false);
        SetToggleSprite();

        // The container and arrow are hidden only while the warning panel is active; otherwise
        // they keep their current state.
        if (_attackWarning.gameObject.activeSelf)
        {
            _popupContainer.hide();
            _attackArrow.gameObject.SetActive(false);
        }

        // Shows again the countdown background that ShowPopupWindow hid, so the warning icon shows
        // its countdown while the popup is closed.
        if (!_warningIconCountdownBg.gameObject.activeSelf)
        {
            _warningIconCountdownBg.show();
        }
    }

    /// <summary>
    /// Show or hide the incoming attacks popup
    /// </summary>
    void ShowPopupWindow()
    {
        // Nothing opens during the tutorial.
        if (TutorialManager.Instance.InTutorial)
            return;

        // None means both lists were empty, so the popup and arrow are hidden instead of shown.
        if (currentAttackStatusTab == AttackStatus.None)
        {
            _attackArrow.gameObject.SetActive(false);
            _popupContainer.hide();
            return;
        }

        // The tab is picked again here, so the window opens on incoming whenever there are
        // incoming entries.
        currentAttackStatusTab = Troops.IncomingMovements.Count > 0 ? AttackStatus.Incoming : AttackStatus.Outgoing;

        // Restarts the toggle's rotation tween from its beginning each time the window opens.
        _toggleView.GetComponent<TweenRotation>().ResetToBeginning();
        _toggleView.GetComponent<TweenRotation>().PlayForward();
        // Hides the warning icon's countdown background while the popup is open; HidePopupWindow
        // shows it again.
        _warningIconCountdownBg.hide();

        _attackArrow.gameObject.SetActive(true);
        _popupContainer.show();
        OpenAttackList();
    }

    private void OpenAttackList()
    {
        // Starts at the first entry and re-enables the widgets that ShowNoMovements and ResetPopup
        // turn off; UpdatePopupInformation turns them off again if the list is empty.
        _index = 0;
        _timer.gameObject.SetActive(true);

        // Replays the label's scale tween from its start each time a list is opened.
        _attackTypeLabel.GetComponent<TweenScale>().ResetToBeginning();
        _attackTypeLabel.GetComponent<TweenScale>().PlayForward();

        _otherBase.gameObject.SetActive(true);
        _allianceName.gameObject.SetActive(true);
        _userName.gameObject.SetActive(true);
        _attackArrow.gameObject.SetActive(true);
        _numMovements.gameObject.SetActive(true);
        _badge.SetActive(true);
        _troopsContainer.transform.parent.gameObject.SetActive(true);
        transform.FindChild("bg/attacker").gameObject.SetActive(true);
        transform.FindChild("bg/noAttacks").gameObject.SetActive(false);
        SetToggleSprite();

        UpdatePopupInformation();
    }

    private void ResetPopup()
    {
        // Hides the player widgets and blanks their texts, leaving SetPopupValues an empty state
        // that it fills only for the cases that apply.
        _allianceName.gameObject.SetActive(false);
        _userName.gameObject.SetActive(false);
        _userLevel.gameObject.SetActive(false);
        _badge.gameObject.SetActive(false);

        _userName.text = string.Empty;
        _allianceName.text = string.Empty;
        _otherBase.text = string.Empty;
    }

    private void SetPopupValues(TroopMovement troopMovement)
    {
        // During the tutorial the fields are left as they are, not even reset.
        if (TutorialManager.Instance.InTutorial)
            return;
        
        ResetPopup();

        // A movement with any unit owned by the zombie user id keeps the blank state left by
        // ResetPopup.
        if (troopMovement.Units.Any(p => (p.UserId == GameSettings.ZombieUserId)))
            return;

        if (troopMovement.IsAttack)
        {
            // The attack record is matched on the movement's AttackId; SingleOrDefault throws if
            // more than one attack has that id.
            var attack = Troops.Attacks.SingleOrDefault(p => p.Id == troopMovement.AttackId);

            // An attack on a resource tile shows only the tile's coordinates, converted from
            // TargetPoint, and the player badge stays hidden.
            if (troopMovement.TargetBase.IsResourceTile())
            {
                var coordinate = Map.ConvertGridPosititionToCoordinate(troopMovement.TargetPoint);
                _otherBase.text = string.Format("Resource tile ({0},{1})", coordinate.X, coordinate.Y);
            }
            else
            {
                _userName.gameObject.SetActive(true);
                _userLevel.gameObject.SetActive(true);
                _badge.gameObject.SetActive(true);

                // The other party is the first player in the attack whose id is not the local
                // user's.
                var player = attack.PlayersInAttack.FirstOrDefault(x => x.Id != UserObject.MyUser.Id);

                // With an alliance, the base label moves 50 units below the alliance label, e.g.
                // an alliance label at y 120 puts it at y 70; without one it takes the alliance
                // label's own y and fills that empty slot.
                if (player.HasAlliance)
                {
                    _allianceName.gameObject.SetActive(true);
                    _allianceName.text = player.AllianceName;
                    _otherBase.transform.localPosition = new Vector3(_otherBase.transform.localPosition.x,
                        _allianceName.transform.localPosition.y - 50, _otherBase.transform.localPosition.z);
                }
                else
                {
                    _otherBase.transform.localPosition = new Vector3(_otherBase.transform.localPosition.x,
                        _allianceName.transform.localPosition.y, _otherBase.transform.localPosition.z);
                }

                // An incoming movement names its source base with text 401, an outgoing one names
                // its target base with text 402.
                _otherBase.text = troopMovement.IsIncoming
                    ? string.Format(LanguageManager.getText(401), troopMovement.SourceBase.Name)
                    : string.Format(LanguageManager.getText(402), troopMovement.TargetBase.Name);

                _userName.text = player.Name;
                _userLevel.text = player.Level().ToString();
            }
        }
        else
        {
            // Other movements aimed at a base of the local user name their source, either by base
            // name or by resource tile coordinates; any other target is shown as a resource tile
            // at TargetPoint.
            if (troopMovement.TargetBase.UserId == UserObject.MyUser.Id)
            {
                if (troopMovement.SourceBase.IsResourceTile())
                {
                    var coordinate = Map.ConvertGridPosititionToCoordinate(troopMovement.SourcePoint);
                    _otherBase.text = string.Format(LanguageManager.getText(401), string.Format("Resource tile ({0},{1})", coordinate.X, coordinate.Y));
                }
                else
                {
                    _otherBase.text = string.Format(LanguageManager.getText(401), troopMovement.SourceBase.Name);
                }
            }
            else
            {
                var point = Map.ConvertGridPosititionToCoordinate(troopMovement.TargetPoint);
                _otherBase.text = string.Format("At {0}", string.Format("resource tile ({0},{1})", point.X, point.Y));
            }
        }
    }

    private void UpdateUnitPortraits(TroopMovement troopMovement)
    {
        // Clears the previous portraits first; the new ones are parented only after this loop, so
        // they are not part of this enumeration.
        foreach (Transform child in _troopsContainer)
        {
            Destroy(child.gameObject);
        }

        // Portraits are laid out left to right at y -40, starting at x 30 in steps of 140, e.g.
        // three unit entries sit at x 30, 170 and 310.
        int horizonPos = 30;
        int offset = 140;

        foreach (var item in troopMovement.Units)
        {
            // _troopsItem is the template cloned for each unit entry; each clone is parented to
            // the panel, has its scale reset to one and is activated.
            var portrait = Instantiate(_troopsItem, Vector3.zero, Quaternion.identity) as GameObject;
            portrait.transform.parent = _troopsContainer;
            portrait.transform.localPosition = new Vector3(horizonPos, -40, 0);
            portrait.transform.localScale = Vector3.one;
            portrait.SetActive(true);

            // The sprite name is the unit id as an integer string, and the count label shows how
            // many of that unit travel.
            portrait.transform.FindChild("unitType").GetComponent<UISprite>().spriteName = ((int)item.Id).ToString();
            portrait.transform.FindChild("wall/troopsSentValue").GetComponent<TMPro.TextMeshPro>().text = item.Count.ToString();
            horizonPos += offset;
        }
    }

    /// <summary>
    /// Show default values if the user hasnt any movements
    /// </summary>
    private void ShowNoMovements()
    {
        // Mirrors OpenAttackList: the widgets it enables are hidden here, the noAttacks node is
        // shown instead and the counter text is cleared.
        _otherBase.gameObject.SetActive(false);
        _allianceName.gameObject.SetActive(false);
        _userName.gameObject.SetActive(false);
        _attackArrow.gameObject.SetActive(false);
        transform.FindChild("bg/attacker").gameObject.SetActive(false);
        _numMovements.gameObject.SetActive(false);
        _troopsContainer.transform.parent.gameObject.SetActive(false);
        transform.FindChild("bg/noAttacks").gameObject.SetActive(true);
        _indexLabel.text = string.Empty;
    }

    private void SetNavigationButtonsVisibility()
    {
        // default show both navigation buttons
        _btnNext.gameObject.SetActive(true);
        _btnPrev.gameObject.SetActive(true);

        // With a single entry, index 0 is also the last index, so both buttons end up hidden.
        if (_index == _currentMovementList.Count - 1)
        {
            _btnNext.gameObject.SetActive(false);
        }

        if (_index == 0)
        {
            _btnPrev.gameObject.SetActive(false);
        }
    }

    private void SetToggleSprite()
    {
        // Sets both the sprite and the button's normal sprite so the button shows the same colour
        // in its normal state; a None tab leaves the sprite unchanged.
        if (currentAttackStatusTab == AttackStatus.Incoming)
        {
            _toggleView.spriteName = "IncomingSwitch_Red";
            _toggleView.gameObject.GetComponent<UIButton>().normalSprite = "IncomingSwitch_Red";
        }
        else if (currentAttackStatusTab == AttackStatus.Outgoing)
        {
            _toggleView.spriteName = "IncomingSwitch_Green";
            _toggleView.gameObject.GetComponent<UIButton>().normalSprite = "IncomingSwitch_Green";
        }
    }
}
