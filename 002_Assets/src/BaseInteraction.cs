/*
 * Drives one pooled strategy-map icon for a base. Awake caches the child sprites, labels, dome and
 * shared selection quad under the parent root. The pool then calls one Setup method chosen by base
 * type, followed by UpdateInfo, to set sprites and HUD labels. SetupOwnPlayerBase does the same
 * for the player's own base, enlarges its click collider and registers it in
 * BaseInteractionPool.OwnBaseInteractions. Clicking toggles the base info popup, moves the
 * selection quad and pans the camera, while ReturnTroops asks the server to send units back and,
 * on success, rewrites their world objects as travelling home.
 */
using System.Linq;
using DG.Tweening;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;

public class BaseInteraction : InputDetector
{
    /// <summary>
    /// Selection quad under the object tagged troops; one shared quad that every icon's
    /// PlaceSelectionCircle moves.
    /// </summary>
    private Transform _selectionIcon;

    private GameObject _hudObject;
    private Visibility _experiencePopupUi;
    private tk2dSprite _baseIcon;
    private tk2dSprite _occupationFigure;
    private TextMeshPro _playerNameLabel;
    private TextMeshPro _baseNameLabel;
    private tk2dSprite _levelSprite;
    private TextMeshPro _resourceLevelLabel;
    private tk2dSpriteAnimator _dome;
    private MeshRenderer _iconRenderer;
    private IGameBalanceHandler _gameBalanceHandler;

    private float _updateFigureTimer = 0f;

    /// <summary>
    /// Base shown by this icon; pool slots start with an empty ClientBase and get null when parked,
    /// and most setup methods read it, so it must be assigned before they run.
    /// </summary>
    public ClientBase TheBase;
    [HideInInspector]
    public string Level;
    [HideInInspector]
    public BaseIconType ThisBaseIconType;
    [HideInInspector]
    public TextMeshPro LevelLabel;

    /// <summary>
    /// Cached transform, read every other frame by the pool's visibility check.
    /// </summary>
    [HideInInspector]
    public Transform TheTransform;
    /// <summary>
    /// Parent of this icon, the pooled prefab instance; showing or hiding it toggles the whole icon
    /// with its HUD, dome and occupation marker.
    /// </summary>
    [HideInInspector]
    public GameObject RootObject;

    /// <summary>
    /// Child lookups use fixed paths relative to the prefab root, so renaming a child in the prefab
    /// breaks the matching lookup here.
    /// </summary>
    void Awake()
    {
        _experiencePopupUi = Init.Instance.UiObjectsRoot.FindChild("Level/ExperiencePoints").GetComponent<Visibility>();
        _selectionIcon = GameObject.FindGameObjectWithTag("troops").transform.FindChild("selectionQuad");

        _baseIcon = GetComponent<tk2dSprite>();

        _baseIcon = GetComponent<tk2dSprite>();

        RootObject = transform.parent.gameObject;
        _occupationFigure = RootObject.FindChild("OccupationIcon").GetComponent<tk2dSprite>();
        _dome = RootObject.FindChild("Dome").GetComponent<tk2dSpriteAnimator>();

        _hudObject = RootObject.FindChild("BaseIconHud").gameObject;
        _playerNameLabel = _hudObject.transform.FindChild("baseIcon_player").GetComponent<TextMeshPro>();
        _baseNameLabel = _hudObject.transform.FindChild("baseIcon_base").GetComponent<TextMeshPro>();
        LevelLabel = _hudObject.transform.FindChild("baseIcon_level/baseIcon_levelLabel").GetComponent<TextMeshPro>();
        _levelSprite = _hudObject.transform.FindChild("baseIcon_level").GetComponent<tk2dSprite>();
        _resourceLevelLabel = _hudObject.transform.FindChild("baseIcon_resourceLevelLabel").GetComponent<TextMeshPro>();

        _iconRenderer = GetComponent<MeshRenderer>();
        _gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;
        
        TheTransform = transform;
    }

    public void SetupOwnPlayerBase(ClientBase ownBase)
    {
        TheBase = ownBase;
        // The cast throws InvalidCastException if ownBase is not a ClientPlayerBase.
        var playerBase = (ClientPlayerBase)TheBase;
        // The base's Xp is overwritten with the user's own Xp so the level label computed in
        // UpdateInfo matches the player.
        playerBase.Xp = UserObject.MyUser.Xp;

        var collider = transform.FindChild("BaseDisplayColliderContainer/CamColliderForBaseDisplay").GetComponent<BoxCollider>();
        // The own base gets a fixed 475 by 475 collider on its display container.
        var newSize = new Vector3(475, 475, 0.1f);
        collider.size = newSize;

        // Order matters: TheBase is set above because SetupOtherPlayerBase and UpdateInfo read it,
        // and ShowInteraction then activates the root even if the pool had parked it.
        SetupOtherPlayerBase();
        UpdateInfo(ownBase);
        ShowInteraction();

        DisableOccupationFigure();
          
        if (playerBase.IsShielded())
        {
            ShowDome();
            // The dome hides after JammerDate minus Server.TimeStamp, passed to Invoke as seconds;
            // e.g. a shield ending 600 after the current timestamp hides it 600 seconds later.
            Invoke("HideDome", (float)playerBase.JammerDate - (float)Server.TimeStamp);
        }

        // Each call appends; the list is not checked for this icon already being present.
        BaseInteractionPool.OwnBaseInteractions.Add(this);
    }

    public void SetupOtherPlayerBase()
    {
        var playerBase = (ClientPlayerBase)TheBase;
        // Player bases sort at 0, above resource tiles at -10.
        _iconRenderer.sortingOrder = 0;
        ThisBaseIconType = BaseIconType.EmptyIcon;

        var basePowerScore = playerBase.Power;
        if (basePowerScore < 10) basePowerScore = 10;

        // Icon index is the floor of log10 of Power, with Power clamped to at least 10 so the
        // index is at least 1; e.g. Power 250 gives log10 about 2.4, index 2, sprite 30_icon_2.
        int numIcons = (int) Mathf.Log(basePowerScore, 10);
        _baseIcon.SetSprite("30_icon_" + numIcons);
        _hudObject.SetActive(true);

        // Shielded bases show the dome; SetupResourceTile and SetupEmptySpot hide it, so a slot
        // reused for those types drops the previous dome.
        if (playerBase.IsShielded())
        {
            _dome.gameObject.SetActive(true);
            _dome.enabled = true;
        }
        else
        {
            _dome.gameObject.SetActive(false);
            _dome.enabled = false;
        }
    }
    
    public void SetupResourceTile(BaseIconType iconType, string iconString)
    {
        // Resource tiles sort at -10 so player base icons draw over them.
        _iconRenderer.sortingOrder = -10;

        // Meteorites pick a size-suffixed sprite; a WorldBaseSize outside Tiny to Huge leaves the
        // previous sprite in place.
        if (TheBase.BaseType == BaseType.Meteorite)
        {
            switch (TheBase.WorldBaseSize)
            {
                case WorldBaseSize.Tiny:
                    _baseIcon.SetSprite(iconString + "_1");
                    break;
                case WorldBaseSize.Small:
                    _baseIcon.SetSprite(iconString + "_2");
                    break;
                case WorldBaseSize.Medium:
                    _baseIcon.SetSprite(iconString + "_3");
                    break;
                case WorldBaseSize.Large:
                    _baseIcon.SetSprite(iconString + "_4");
                    break;
                case WorldBaseSize.Huge:
                    _baseIcon.SetSprite(iconString + "_5");
                    break;
            }
        }
        else
        {
            _baseIcon.SetSprite(iconString);
        }

        // The occupation marker follows OccupationState; EnableOccupationFigure then tints it by
        // troop arrival.
        if (TheBase.OccupationState == BaseOccupationState.Occupied)
        {
            EnableOccupationFigure();
        }
        else
        {
            DisableOccupationFigure();
        }

        HideDome();
    }

    public void SetupEmptySpot()
    {
        var playerBase = ((ClientPlayerBase) TheBase);
        // The cast requires City bases to be ClientPlayerBase instances, and the name is written
        // onto the base object itself, so anything later reading UserName sees this text.
        playerBase.UserName = "Abandoned Free Zone";
        ThisBaseIconType = BaseIconType.AllianceIcon;
        _baseIcon.SetSprite("30_icon_1");
        
        HideDome();
        // Hiding the HUD hides every label for empty spots, whatever UpdateInfo writes to them.
        _hudObject.SetActive(false);
    }

    public void UpdateInfo(ClientBase theBase)
    {
        // Cities (abandoned zones) only set the player name; the other labels keep whatever the
        // pooled icon showed before.
        if (theBase.BaseType == BaseType.City)
        {
            _playerNameLabel.text = "Abandoned Zone";
            return;
        }

        if (theBase.BaseType == BaseType.PlayerBase)
        {
            // Player base labels: the level comes from XpToLevel on the game balance handler, fed
            // with the Xp copied in SetupOwnPlayerBase for the own base.
            var baseToSetup = (ClientPlayerBase)theBase;
            _playerNameLabel.text = baseToSetup.UserName;
            _baseNameLabel.text = theBase.Name();
            LevelLabel.text = _gameBalanceHandler.XpToLevel(baseToSetup.Xp).ToString();

            _playerNameLabel.gameObject.SetActive(true);
            _levelSprite.gameObject.SetActive(true);
            _baseNameLabel.gameObject.SetActive(true);
            _resourceLevelLabel.gameObject.SetActive(false);

            SetLevelSprite(theBase);
        }
        else
        {
            // Resource tiles show only the resource label; its text comes from TheBase, not the
            // argument, so TheBase must already hold the same base, as SetupInteraction ensures by
            // assigning it first.
            _resourceLevelLabel.gameObject.SetActive(true);
            _playerNameLabel.gameObject.SetActive(false);
            _baseNameLabel.gameObject.SetActive(false);
            _levelSprite.gameObject.SetActive(false);
            _resourceLevelLabel.text = TheBase.NameAsResourceTile();
        }
    }

    private void SetLevelSprite(ClientBase theBase)
    {
        var baseToCheck = (ClientPlayerBase)theBase;
        // Checks run in order, so the player's own base shows LevelOwn even if its alliance also
        // matches.
        if (UserObject.Instance.IsMe(baseToCheck.UserId))
        {
            _levelSprite.SetSprite("LevelOwn");
        }
        else if (UserObject.Instance.IsMyAlliance(baseToCheck.AllianceId))
        {
            _levelSprite.SetSprite("LevelAlliance");
        }
        else
        {
            _levelSprite.SetSprite("LevelEnemy");
        }
    }

    /// <summary>
    /// A first click on a base selects it and opens the popup; a repeat click on the same icon only
    /// closes the popup and leaves LastSelectedBase unchanged.
    /// </summary>
    public override void OnClick()
    {
        if (Map.LastSelectedBase == this)
        {
            Debugger.Info("LastSelected Was This - Returning");
            ViewManager2.Instance.CloseBaseInfoPopup();
            return;
        }

        Map.LastSelectedBase = this;
        PlayerProfile.LastUserId = TheBase.UserId;
        ViewManager2.Instance.OpenBaseInfoPopupFromStrategy(transform.position, TheBase.Id);

        // The experience points popup is hidden while the base info popup opens.
        _experiencePopupUi.hide();
        
        AudioHandler.Instance.FxManager.PlayOneShot("base_select", 1f);
        PlaceSelectionCircle();
        // Pans the camera to the base's grid coordinates.
        World.Instance.MoveCameraToPositionAndReveal(false, TheBase.X(), TheBase.Y(), 0, true);
    }

    public void PlaceSelectionCircle()
    {
        // The quad sits 1.3 units left of and 1 unit above the icon root.
        Vector3 position = RootObject.transform.position - Vector3.right*1.3f;
        position.y++;
        _selectionIcon.position = position;
    }

    public void ReturnTroops()
    {
        var gamebalancehandler = ServiceLocator<IGameBalanceHandler>.Service;
        // State is set to None and the marker hidden before the server answers, and neither is
        // restored on failure.
        TheBase.OccupationState = BaseOccupationState.None;
        DisableOccupationFigure();
        
        // The success handler runs when the queued request completes and sends home the current
        // base's units stationed here.
        ClientRequestQueue.AddItem(new ReturnUnitsRequest(TheBase.Id, UserObject.MyUser.Id),
            success =>
            {
                var unitsCurrentlyInBase = TheBase.UnitsCurrentlyInBase();
                // Only units sent from the player's current base are returned; other units at this
                // base stay.
                var playerUnits = unitsCurrentlyInBase.Where(unit => unit.SourceBaseId == World.Instance.CurrentBase.Id).ToList();
                // Unit counts are summed per ObjectId, e.g. two stacks of one type with 5 and 3
                // give that type 8, and the slowest type sets the speed for the whole group.
                int speedOfSlowestUnit =
                    gamebalancehandler.GetSpeedOfSlowestUnit(playerUnits.GroupBy(unit => unit.ObjectId).ToDictionary(group => group.Key, group => group.Sum(unit => unit.Count)));
                // Travel time runs between the two bases' centres at that speed.
                var travelTime = ServiceLocator<IGameBalanceHandler>.Service.GetTravelTime(
                    TheBase.Bounds.Center,
                    World.Instance.CurrentBase.Bounds.Center,
                    speedOfSlowestUnit);

                foreach (var unit in playerUnits)
                {
                    // Each unit's entry in the current base's WorldObjects is retargeted: it
                    // belongs to its source base, counts as coming from this base and becomes
                    // available after the travel time, while its copy is dropped from this base's
                    // list.
                    var wo = World.Instance.CurrentBase.WorldObjects.SingleOrDefault(p => p.Id == unit.Id);
                    wo.BaseId = unit.SourceBaseId;
                    wo.SourceBaseId = TheBase.Id;

                    wo.AvailableFrom = Server.TimeStamp + travelTime;
                    wo.StartTime = Server.TimeStamp;
                    TheBase.WorldObjects.RemoveAll(p => p.Id == unit.Id);
                }

                // Rebuilds the troop movement display from the updated objects.
                Troops.Instance.ReloadTroopMovements();
            },
            failure =>
            {
                Debugger.LogResult("Return Troops", "Troops did not return due to unexpected error", Debugger.DebugLevel.Error);
            }
        );
    }

    /// <summary>
    /// Only deactivates the dome object; SetupOtherPlayerBase also toggles the animator's enabled
    /// flag.
    /// </summary>
    public void HideDome()
    {
        _dome.gameObject.SetActive(false);
    }

    public void ShowDome()
    {
        _dome.gameObject.SetActive(true);
    }

    public void ShowInteraction()
    {
        RootObject.SetActive(true);
    }

    public void HideInteraction()
    {
        RootObject.SetActive(false);
    }

    public void EnableOccupationFigure()
    {
        
        // White when any of the user's world objects at this base is already available, light red
        // while all are still on their way or none are listed.
        if ( UserObject.MyUser.WorldObjects.Any(p => p.BaseId == TheBase.Id
                    && p.AvailableFrom < Server.TimeStamp))
            _occupationFigure.color = Color.white;
        else
            _occupationFigure.color = new Color(1f, 0.55f, 0.55f);

        _occupationFigure.gameObject.SetActive(true);
    }

    public void DisableOccupationFigure()
    {
        _occupationFigure.gameObject.SetActive(false);
    }
}
