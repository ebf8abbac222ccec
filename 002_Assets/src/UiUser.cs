/*
 * Runs the player's heads-up display: Start looks up each HUD element by its path under the UI
 * root and groups them into two static arrays, and Load then fills in the player name, power, base
 * list and experience bar. Experience changes go through UpdateExperience, which stores the new
 * XP, refreshes the label and animates the fill bar from the previous in-level amount. Level
 * changes update the base level labels, build the unlock preview sprites and set or clear shop-tag
 * preferences. Items are shown and hidden with DOTween scale tweens, and optional pop effects run
 * as coroutines on the singleton. Awake, then Start, must run before Load or any show/hide call,
 * because those use the fields set there.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Script.Utility.Messaging.MessageTypes;
using Assets.Tutorial.Scripts;
using DG.Tweening;
using GameAnalyticsSDK;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;
using TMPro;
using UnityEngine;
using DateTime = System.DateTime;

public class UiUser : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static show helpers start their pop coroutines through it, so it must
    /// exist before a pop tween finishes.
    /// </summary>
    public static UiUser Instance;

    #region UI Items

    [HideInInspector]
    public GameObject UiGold;

    [HideInInspector]
    public GameObject UiMetal;

    [HideInInspector]
    public GameObject UiOil;

    [HideInInspector]
    public GameObject UiFood;

    [HideInInspector]
    public GameObject UiBadge;

    [HideInInspector]
    public GameObject UiAlliance;

    [HideInInspector]
    public GameObject UiMenu;

    [HideInInspector]
    public GameObject UiShop;

    [HideInInspector]
    public GameObject UiBaseList;

    [HideInInspector]
    public GameObject UiBeta;

    [HideInInspector]
    public GameObject UiCoords;

    [HideInInspector]
    public GameObject UiAttackWarning;

    [HideInInspector]
    public GameObject UiWorkers;

    [HideInInspector]
    public GameObject UiMutagen;

    [HideInInspector]
    public GameObject UiBaseResources;

    [HideInInspector]
    public GameObject UiUserResources;

    [HideInInspector]
    public GameObject UiAchievement;

    #endregion

    /// <summary>
    /// Resource meters, workers and the shop button, which ShowBaseUi and HideBaseUi switch
    /// together; null until Start runs.
    /// </summary>
    private static GameObject[] _baseViewItems;
    /// <summary>
    /// Remaining HUD elements; HideAllUiItems hides these together with the base view items.
    /// </summary>
    private static GameObject[] _allViewItems;

    [HideInInspector]
    public Filler filler;

    [HideInInspector]
    public TextMeshPro goldLabel;

    [HideInInspector]
    public TextMeshPro level;

    private UISprite _experienceFillBar;
    private GameObject _levelUp;
    private GameObject _newObjects;
    private GameObject _blockCollider;
    private ConquerScreenAnim _conquerScreenSequencer;
    private TextMeshPro _playername;
    private TextMeshPro _power;
    private TextMeshPro _stratViewCoordsX;
    private TextMeshPro _stratViewCoordsY;
    private LevelUpAnim _levelAnimScript;
    /// <summary>
    /// Set by GetNewObject and read by RunLevelUpScreen in the same LevelUp call, telling the
    /// level-up animation whether any preview sprites were added.
    /// </summary>
    private bool _newItemsThisLevel;
    private Visibility _genericBackground;
    private Transform _experiencePoints;
    private TextMeshPro _experiencePointsUntilNextLevel;

    //Initialisations
    private void Awake()
    {
        // The first instance stays registered; a later one only logs an error.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }
    }
    public void Start()
    {
        // Every lookup below goes by hierarchy path from the UI root, so a renamed or moved child
        // makes FindChild return null and the chained member access throws, leaving later fields
        // unset.
        Transform uiObj = Init
            .Instance.UiObjectsRoot;
        _blockCollider = uiObj
            .FindChild("BlockActions").gameObject;

        _genericBackground = uiObj
            .FindChild("GenericBackground")
            .GetComponent<Visibility>();

        #region UI Items

        UiGold = uiObj
            .FindChild("UserResources/shopCategory0")
            .gameObject;

        UiMetal = uiObj
            .FindChild("BaseResources/cashMeterBg")
            .gameObject;

        UiMutagen = uiObj
            .FindChild("UserResources/mutagenMeterBG")
            .gameObject;

        UiFood = uiObj
            .FindChild("BaseResources/foodMeterBg")
            .gameObject;

        UiOil = uiObj
            .FindChild("BaseResources/oilMeterBg")
            .gameObject;

        UiWorkers = uiObj
            .FindChild("BaseResources/workerCountBG")
            .gameObject;

        UiBaseResources = uiObj
            .FindChild("BaseResources")
            .gameObject;

        UiUserResources = uiObj
            .FindChild("UserResources")
            .gameObject;

        UiBadge = uiObj
            .FindChild("Level")
            .gameObject;

        UiAlliance = uiObj
            .FindChild("Alliance")
            .gameObject;

        UiMenu = uiObj
            .FindChild("MenuBtn")
            .gameObject;

        UiShop = uiObj
            .FindChild("ShopBtn")
            .gameObject;

        UiBaseList = uiObj
            .FindChild("BaseListPanel")
            .gameObject;

        UiBeta = uiObj
            .FindChild("BETA")
            .gameObject;

        UiCoords = uiObj
            .FindChild("Strategy/Labels/Coords")
            .gameObject;

        UiAttackWarning = uiObj
            .FindChild("AttackWarning")
            .gameObject;

        UiAchievement = uiObj
            .FindChild("AchievementBtn")
            .gameObject;

        #endregion

        goldLabel = UiGold
            .transform
            .FindChild("goldLabel")
            .GetComponent<TextMeshPro>();

        // The Filler sits beside the UI root, under its parent, not under the root itself.
        filler = uiObj
            .parent
            .FindChild("Filler")
            .GetComponent<Filler>();

        level = uiObj
            .FindChild("Level/bg/level")
            .GetComponent<TextMeshPro>();

        _playername = uiObj
            .FindChild("Level/playername")
            .GetComponent<TextMeshPro>();

        _power = uiObj
            .FindChild("Level/power")
            .GetComponent<TextMeshPro>();

        _experienceFillBar = uiObj
            .FindChild("Level/bg/barFill")
            .GetComponent<UISprite>();

        _experiencePoints = uiObj
            .FindChild("Level/ExperiencePoints");

        _experiencePointsUntilNextLevel = _experiencePoints
            .FindChild("bg/untilNextLevel")
            .GetComponent<TextMeshPro>();

        _stratViewCoordsX = uiObj
            .FindChild("Strategy/Labels/Coords/CoordsX")
            .GetComponent<TextMeshPro>();

        _stratViewCoordsY = uiObj
           .FindChild("Strategy/Labels/Coords/CoordsY")
           .GetComponent<TextMeshPro>();

        _levelUp = uiObj
            .FindChild("LevelUp")
            .gameObject;

        _newObjects = _levelUp
            .transform
            .FindChild("NewObjects")
            .gameObject;

        _levelAnimScript = _levelUp
            .GetComponent<LevelUpAnim>();

        // Found through a tagged camera object, outside the UI root hierarchy.
        _conquerScreenSequencer = GameObject
            .FindGameObjectWithTag("particleCamera")
            .FindChild("ConquerScreen")
            .GetComponent<ConquerScreenAnim>();

        // The arrays hold references read from Instance at this moment, so they point at the
        // registered instance's elements.
        _baseViewItems = new[]
        {
            Instance.UiOil,
            Instance.UiGold,
            Instance.UiMetal,
            Instance.UiFood,
            Instance.UiShop,
            Instance.UiWorkers,
            Instance.UiMutagen,
        };

        _allViewItems = new[]
        {
            Instance.UiMenu,
            Instance.UiBadge,
            Instance.UiBaseList,
            Instance.UiCoords,
            Instance.UiAlliance,
            Instance.UiAttackWarning,
            Instance.UiAchievement,
        };

    }

    private void FixedUpdate()
    {
        // Only in map state: each physics step shows the map coordinates of the point under the
        // main camera.
        if (JalberelGame.GameState == GameState.Map)
        {
            var camPosition = Init.Instance.mainCamera.transform.position;
            var coords = Map.ConvertWorldPosititionToCoordinate(camPosition);
            _stratViewCoordsX.text = "X: " + coords.X;
            _stratViewCoordsY.text = "Y: " + coords.Y;
        }
    }
    public void Load()
    {
        PowerManager.InitializePower();
        // Every attack/defence report message triggers a power recalculation and label refresh.
        MessageHub.Instance.Subscribe<TinyAttDefReportMessage>(delegate { UpdateUiPower(); });
        _playername.text = UserObject.MyUser.Name;
        _power.text = PowerManager.GetPowerString();
        // Clones are stacked downward from the template's height in steps of 0.12; with the
        // template at y 0.5 the clones land at 0.5, 0.38, 0.26 and so on.
        var baseItemsHeight = UserObject.Instance.baseItem.position.y;
        foreach (ClientPlayerBase baseObject in UserObject.MyUser.Bases)
        {
            // Instantiate returns an Object, so it is cast back to Transform before being parented
            // under the base grid.
            var newBaseObj = Instantiate(UserObject.Instance.baseItem, Vector3.zero, new Quaternion(0, 0, 0, 1)) as Transform;
            newBaseObj.parent = UserObject.Instance.baseGrid;
            newBaseObj.position = new Vector3(UserObject.Instance.baseItem.position.x, baseItemsHeight);
            newBaseObj.localScale = Vector3.one;
            newBaseObj.name = "baseItem_" + baseObject.Id;
            newBaseObj.Find("baseItemLabel").GetComponent<TextMeshPro>().text = baseObject.Name;
            newBaseObj.gameObject.SetActive(true);
            baseItemsHeight -= .12f;
        }
        // The label is refreshed first, then SetExperienceLevel with no argument fills the bar
        // starting from 0.
        UpdateExperienceInformation();
        SetExperienceLevel();
    }

    public void UpdateUiPower()
    {
        PowerManager.CalculatePlayerPower();
        _power.text = PowerManager.GetPowerString();
    }

    #region visibility

    public static void HideAllUiItems()
    {
        HideItems(_baseViewItems);
        HideItems(_allViewItems);
    }

    public void ShowExperienceInformation()
    {
        _experiencePoints
            .GetComponent<Visibility>()
            .toggle();
        UpdateExperienceInformation();
    }
    #endregion

    public void UpdateExperience(int xp)
    {
        // A zero gain changes nothing: no effect, no label or bar refresh, no power recalculation.
        if (xp == 0)
        {
            return;
        }

        // The flying XP effect starts from the selected building, so it only plays when one is
        // selected.
        if (GridPlacer.Selected != null)
        {
            RunXpCollectionEffect(xp);
        }

        // The in-level XP is captured before the gain so the bar can animate from the old value;
        // if the new in-level value is lower, as after entering a new level, SetExperienceLevel
        // restarts the fill from 0.
        var currentlevelXp = UserObject.MyUser.CurrentLevelXp();

        UserObject.MyUser.SetXp(UserObject.MyUser.Xp + xp);

        UpdateExperienceInformation();

        SetExperienceLevel(currentlevelXp);

        UpdateUiPower();
    }

    private void RunXpCollectionEffect(int xp)
    {
        var buildingObject = GridPlacer.Selected;

        // The building's centre is projected into screen space with the game's main camera.
        var buildingScreenPosition = Init.Instance.mainCamera.WorldToScreenPoint(buildingObject.transform.position);

        //Calculate the top position of the building collider to know where the effect should appear (in screen space)
        var bounds = buildingObject.GraphSprite.GetComponent<Renderer>().bounds;

        var min = Camera.main.WorldToScreenPoint(bounds.min);
        var max = Camera.main.WorldToScreenPoint(bounds.max);

        // Half the projected width and height of the sprite bounds is added to the centre; with
        // min (100,200) and max (180,320) the offset is (40,60), moving the start point toward the
        // sprite's upper right.
        var heightDifference = new Vector3((max.x - min.x) * 0.5f, (max.y - min.y) * 0.5f, 0);

        buildingScreenPosition += heightDifference;
        // Depth is cleared before the screen point is converted into the UI camera's world space.
        buildingScreenPosition.z = 0;

        //Play the effect
        StartCoroutine(CollectionManager.CollectXpEffect.PlayEffect(Init.Instance.uiCamera.ScreenToWorldPoint(buildingScreenPosition), buildingObject.transform, Mathf.RoundToInt(10), xp));
    }

    /// <summary>
    /// During development phase the exp can be added this way
    /// </summary>
    /// <param name="xp"></param>
    public void AdminUpdateExperience(int xp)
    {
        if (xp == 0)
        {
            return;
        }

        // Here xp is the new total, not a gain; the previous total becomes the fill start, which
        // SetExperienceLevel resets to 0 whenever it exceeds the new in-level XP.
        var currentlevelXp = UserObject.MyUser.Xp;

        UserObject.MyUser.SetXp(xp);

        UpdateExperienceInformation();

        SetExperienceLevel(currentlevelXp);

        UpdateUiPower();
    }

    private void UpdateExperienceInformation()
    {
        // The localised text with id 151 is formatted with the in-level XP and the XP still needed
        // for the level.
        _experiencePointsUntilNextLevel.text = string.Format(LanguageManager.getText(151), UserObject.MyUser.CurrentLevelXp(), UserObject.MyUser.XpNeeded());
    }

    public void LevelUp()
    {
        // The analytics event and the base labels both use Level()+1 as the level being reached;
        // GetNewObject must run before RunLevelUpScreen because it sets _newItemsThisLevel and
        // fills the animation's NewObjects list.
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "Levelup", (UserObject.MyUser.Level() + 1).ToString());

        foreach (BaseInteraction baseInteraction in BaseInteractionPool.OwnBaseInteractions)
        {
            baseInteraction.LevelLabel.text = (UserObject.MyUser.Level() + 1).ToString();
        }
        GetNewObject();
        RunLevelUpScreen();
        ShopManager.Instance.UpdateShopNewTag();
    }

    /// <summary>
    /// Mutagen depends only on player level; oil needs both the level and an oil pump in the
    /// current base; food and metal need their building in the current base; every other currency
    /// counts as unlocked.
    /// </summary>
    private bool IsCurrencyUnlocked(Currency currency)
    {
        switch (currency)
        {
            case Currency.Mutagen:
                return UserObject.MyUser.Level() >= ServiceLocator<IGameBalanceHandler>.Service.GetPlayerLevelWhenMutagenUnlocks();
            case Currency.Oil:
                return UserObject.MyUser.Level() >= ServiceLocator<IGameBalanceHandler>.Service.GetPlayerLevelWhenOilUnlocks() && World.Instance.CurrentBase.WorldObjects.Any(p => p.ObjectId == GameObjectId.OilPump);
            case Currency.Food:
                return World.Instance.CurrentBase.WorldObjects.Any(p => p.ObjectId == GameObjectId.Farm);
            case Currency.Metal:
                return World.Instance.CurrentBase.WorldObjects.Any(p => p.ObjectId == GameObjectId.Metalworks);
            default:
                return true;
        }
    }

    public void CheckUiUnlocks()
    {
        // During the extended tutorial the meters keep whatever state the tutorial gave them.
        if (TutorialManager.Instance.InExtendedTutorial)
        {
            return;
        }

        // A locked meter is scaled out and an unlocked one is shown, each time this runs.
        SetItemActive(UiOil, IsCurrencyUnlocked(Currency.Oil), true, 0);
        SetItemActive(UiMutagen, IsCurrencyUnlocked(Currency.Mutagen), true, 0);
        SetItemActive(UiFood, IsCurrencyUnlocked(Currency.Food), true, 0);
        SetItemActive(UiMetal, IsCurrencyUnlocked(Currency.Metal), true, 0);
    }

    public void ShowGenericBackground()
    {
        _genericBackground
            .show();
    }

    public void HideGenericBackground()
    {
        _genericBackground
            .hide();
    }

    /// <summary>
    /// A building counts as new when any of its UnlocksOneAtLevels entries minus 1 equals the
    /// current level, so at level 4 an entry of 5 matches; disabled buildings are skipped.
    /// </summary>
    private void GetNewObject()
    {
        _newItemsThisLevel = false;

        foreach (var building in GameObjects.Buildings)
        {
            if (building.Value.IsDisabled)
            {
                continue;
            }

            var gameObjectId = building.Value.Id;

            var unlockedAtLevel = GameObjects.Buildings[gameObjectId].UnlocksOneAtLevels.Any(x => x - 1 == UserObject.MyUser.Level());

            if (!unlockedAtLevel)
            {
                continue;
            }

            _newItemsThisLevel = true;
            //Create New Building Object Void Class and Sprite
            CreateNewObject(gameObjectId);
        }
    }

    /// <summary>
    /// Builds an inactive preview sprite under NewObjects and hands it to the level-up animation
    /// through its NewObjects list; when its bounce-in scale tween finishes, AnimateNewItems is
    /// called.
    /// </summary>
    private void CreateNewObject(GameObjectId objectId)
    {
        var newBuildingObject = new GameObject()
        {
            name = objectId.ToString(),
            layer = LayerMask.NameToLayer("gui")
        };
        newBuildingObject.SetActive(false);
        newBuildingObject.transform.parent = _newObjects.transform;
        newBuildingObject.AddComponent<UISprite>().atlas = AtlasDictionary.Instance.SpriteAtlas["shopcontent"];

        newBuildingObject.GetComponent<UISprite>().pivot = UIWidget.Pivot.TopLeft;

        newBuildingObject.AddComponent<TweenScale>();
        newBuildingObject.GetComponent<TweenScale>().method = UITweener.Method.BounceIn;
        newBuildingObject.GetComponent<TweenScale>().from = Vector3.zero;
        newBuildingObject.GetComponent<TweenScale>().to = Vector3.one;
        newBuildingObject.GetComponent<TweenScale>().duration = .4f;
        newBuildingObject.GetComponent<TweenScale>().AddOnFinished(_levelAnimScript.AnimateNewItems);

        // The sprite name is the numeric enum value followed by "_shop", taken from the
        // shopcontent atlas.
        newBuildingObject.GetComponent<UISprite>().spriteName = (int)objectId + "_shop";
        newBuildingObject.GetComponent<UISprite>().width = 256;
        newBuildingObject.GetComponent<UISprite>().height = 256;
        newBuildingObject.GetComponent<UISprite>().depth = 6;

        // A copy of the shop's new-tag prefab marks the preview; its root TextMeshPro and UIAnchor
        // are removed so it stays at the local offset set below instead of anchoring itself.
        var shopTag = Instantiate(ShopManager.Instance.NewTag) as GameObject;
        shopTag.transform.parent = newBuildingObject.transform;
        Destroy(shopTag.GetComponent<TextMeshPro>());
        Destroy(shopTag.GetComponent<UIAnchor>());
        shopTag.transform.localPosition = new Vector3(200, -180, 0);
        shopTag.transform.FindChild("glow").GetComponent<UISprite>().depth = 9;
        shopTag.transform.FindChild("text").GetComponent<TextMeshPro>().sortingOrder = 125;

        _levelAnimScript.NewObjects.Add(newBuildingObject);

        // The key "shoptag" plus the object id, set to 1 and saved, marks the item as new in the
        // shop; LevelDownShopTags deletes keys built the same way.
        PlayerPrefsManager.SetInt("shoptag" + objectId,1);
        PlayerPrefsManager.Save();
    }

    private void RunLevelUpScreen()
    {
        AudioHandler.Instance.FxManager.PlayOneShot("level_up");
        _levelAnimScript.StartAnim(_newItemsThisLevel);
    }

    public void LevelDown()
    {
        // Mirrors LevelUp with Level()-1, but only clears shop tags; no preview sprites or screen
        // are shown.
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "Leveldown", (UserObject.MyUser.Level() - 1).ToString());
        foreach (BaseInteraction baseInteraction in BaseInteractionPool.OwnBaseInteractions)
        {
            baseInteraction.LevelLabel.text = (UserObject.MyUser.Level() - 1).ToString();
        }
        LevelDownShopTags();
    }

    public static void ResetDraggable(GameObject go)
    {
        // Outside play mode nothing is changed.
        if (!Application.isPlaying) return;

        // Get the panel and the scroll view components
        UIPanel panel = go.GetComponent<UIPanel>();
        UIScrollView scrollView = go.GetComponent<UIScrollView>();

        // The panel's clip offset and position are restored only when both components exist and
        // the panel's _ran_ flag is set.
        if (panel && scrollView && panel._ran_)
        {
            // Reset scroll view only if Restrict Within Panel is on
            // Only if not reset yet (in case other steps triggered earlier)
            panel.clipOffset = panel._clipPos;
            panel.transform.localPosition = panel._startingPos;
        }
    }

    public void BlockActions(bool block)
    {
        _blockCollider.SetActive(block);
    }

    /// <summary>
    /// The match here is entry == Level(), one higher than in GetNewObject: a tag set at level 4
    /// for an entry of 5 is deleted by a level-down at level 5. Disabled buildings are not skipped
    /// here.
    /// </summary>
    private void LevelDownShopTags()
    {
        foreach (var building in GameObjects.Buildings)
        {
            var gameObjectId = building.Value.Id;

            var buildingUnlockedAtLevel = GameObjects.Buildings[gameObjectId].UnlocksOneAtLevels.Any(x => x  == UserObject.MyUser.Level());

            if (buildingUnlockedAtLevel)
            {
                var key = "shoptag" + gameObjectId;
                PlayerPrefsManager.DeleteKey(key);
                PlayerPrefsManager.Save();
            }
        }
    }

    public void ShowBaseUi()
    {
        // In planning view or the extended tutorial nothing changes, not even the unlock check.
        if (Attack.Instance.IsInPlanningView || TutorialManager.Instance.InExtendedTutorial)
        {
            return;
        }

        foreach (var baseViewItem in _baseViewItems)
        {
            if (baseViewItem.name != "MenuPanel")
            {
                // During the normal tutorial the base items stay as they are, but CheckUiUnlocks
                // below still runs.
                if (!TutorialManager.Instance.InTutorial)
                {
                    SetItemActive(baseViewItem, true, false, 0);
                }
            }
            else
            {
                //Hackz used because ONLY the central mutli module jewel of the menu panel has an enable tweener (which causes the confinement button to conflict with this). Revert this if someone ever decides to shrink the menu after all :l
                baseViewItem.GetComponent<UIPanel>().enabled = true;
            }
        }

        CheckUiUnlocks();
    }

    public void HideBaseUi()
    {
        // The UIManager group is hidden first, then each base view item is scaled out.
        UIManager.Instance.HideUi(HidableGroupType.BaseAndStrategyView);

        foreach (var baseViewItem in _baseViewItems)
        {
            SetItemActive(baseViewItem, false, false, 0);
        }
    }

    public static void SetItemActive(GameObject item, bool active, bool popAnimation = false, float popDelay = 0)
    {
        if (active == true)
        {
            ShowItems(new[] { item });
        }
        else
        {
            HideItems(new[] { item });
        }
    }

    public static void ShowItems(GameObject[] items, bool popAnimation = false, float popDelay = 0)
    {
        for (int i = 0; i < items.Length; i++)
        {
            var uiItem = items[i];
            // The object is activated before scaling so the tween is visible; it grows to scale 1
            // over 0.2 seconds.
            uiItem.SetActive(true);

            Tweener tween = uiItem
                .transform
                .DOScale(1, 0.2f)
                .SetEase(Ease.InOutQuart);

            Debugger.Info("#UiUser# Showing Item: " + uiItem + " Pop Animation: " + popAnimation);

            if (popAnimation == false)
            {
                continue;
            }

            // Pop delays grow with the index: i 0 gives 0, i 1 gives 0.5, i 2 gives 1.0, i 3 gives
            // 1.5 seconds, each added to popDelay.
            float iterationDelay = i;
            if (i > 0) iterationDelay *= 0.5f;

            Debugger.Info("#UiUser# Showing Item And Running Highlight Pop On: " + uiItem + " Iteration Delay: " + iterationDelay);

            // The pop is queued only after the show tween completes, and it runs as a coroutine on
            // the singleton.
            tween.OnComplete(delegate { Instance.PerformSequenceAction(HighlightPop(uiItem, popDelay + iterationDelay)); });
        }
    }

    private static IEnumerator HighlightPop(GameObject item, float popDelay = 0)
    {
        Debugger.Info("#UiUser# Running Highlight Pop On: " + item + " Delay: " + popDelay);
        yield return new WaitForSeconds(popDelay);

        Debugger.Info("#UiUser# Pop Revealed Ui Item: " + item + " Delay: " + popDelay);
        AudioHandler.Instance.PlayOneShot("Pom");

        // After the sound, the item swells to 1.5 over 0.15 seconds and then returns to 1 over
        // another 0.15 seconds.
        item.transform.DOScale(1.5f, .15f).OnComplete(
() =>
{
    item.transform.DOScale(1, .15f);
});
    }

    public static void HideItems(GameObject[] item)
    {
        foreach (var uiItem in item)
        {
            // Items are scaled to 0 over 0.2 seconds but not deactivated, so they stay active at
            // zero scale.
            uiItem.transform.DOScale(0f, 0.2f).SetEase(Ease.InOutQuart).OnComplete(OnHideTweenComplete(uiItem));
        }
    }

    private static TweenCallback OnHideTweenComplete(GameObject uiItem)
    {
        return null;
    }

    public void ShowBaseConqueredScreen()
    {
        _conquerScreenSequencer.PlaySequence(false);
    }

    public void CloseBaseConqueredScreen()
    {
        _conquerScreenSequencer.CloseScreen();
    }

    public void UpdateCost(SharedResource[] cost)
    {
        // Only oil entries trigger a refresh, one refresh per oil entry in the cost.
        for (int i = 0; i < cost.Length; i++)
        {
            if (cost[i].Currency == Currency.Oil)
            {
                UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
            }
        }
    }

    public void SetInitialUiValues()
    {
        // Sets gold and mutagen, fills the level bar from 0 and then shows or hides the resource
        // meters by their unlock state.
        UserObject.Instance.UpdateGold(UserObject.MyUser.Gold);
        UserObject.Instance.UpdateMutagen(UserObject.MyUser.Mutagen);
        SetExperienceLevel();
        CheckUiUnlocks();
    }

    private void SetExperienceLevel(int fillFrom = 0)
    {
        level.text = string.Empty + UserObject.MyUser.Level();
        // A start value above the current in-level XP, such as the previous level's amount, is
        // reset so the bar fills from empty.
        if (fillFrom > UserObject.MyUser.CurrentLevelXp())
        {
            fillFrom = 0;
        }
        // Passes the start value, the current in-level XP and XpNeeded for _experienceFillBar to
        // the shared Filler.
        filler.add(fillFrom, UserObject.MyUser.CurrentLevelXp(), null, _experienceFillBar, UserObject.MyUser.XpNeeded());
    }

    public void UpdateExperienceFromAttackReport(SharedAttackReport attackReport)
    {
        var addXp = 0;
        // Sums XpGained over every report entry whose Id belongs to the local user; if none match,
        // the sum is 0 and UpdateExperience returns at once.
        var users = attackReport.AttackContext.Users;
        for (int i = 0; i < users.Count; i++)
        {
            var user = users.ElementAt(i);
            if (UserObject.Instance.IsMe(user.Value.Id))
            {
                addXp += user.Value.XpGained;
            }
        }

        UpdateExperience(addXp);
    }

    public void PerformSequenceAction(Action action, float delay, float repeatInterval = 0)
    {
        StartCoroutine(ExecuteSequenceActionAfterDelay(action, delay, repeatInterval));
    }

    public void PerformSequenceAction(IEnumerator action)
    {
        StartCoroutine(action);
    }

    /// <summary>
    /// Runs the action once after the delay; with a positive repeatInterval it then repeats without
    /// end until CancelSequenceAction is called.
    /// </summary>
    private static IEnumerator ExecuteSequenceActionAfterDelay(Action action, float delay, float repeatInterval)
    {
        yield return new WaitForSeconds(delay);

        action.Invoke();

        if (repeatInterval <= 0)
        {
            yield break;
        }

        while (true)
        {
            yield return new WaitForSeconds(repeatInterval);
            action.Invoke();
        }
        // ReSharper disable once IteratorNeverReturns Doesnt need to break here, Cancel will do it.
    }

    public void CancelSequenceAction()
    {
        // Stops every coroutine on this component, including pop animations and XP collection
        // effects started here, not only sequence actions.
        StopAllCoroutines();
    }
}
