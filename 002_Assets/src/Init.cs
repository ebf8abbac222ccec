/*
 * Bootstrap component for the main scene. Awake registers the instance, sends analytics, caches
 * the UI and loading-screen objects, removes splash objects, loads the sprite animations and fills
 * the service locator. Start sets the loading bar to half, sets up networking, and in non-Publish
 * builds enables admin commands and resets per-user prefs. Loading progress goes through
 * addLoading and SmoothFillLoading; once the bar is full, FadeLoadScreen plays a tween whose end
 * calls Finished, which removes the loading screen and enters the game. The class also keeps the
 * list of graphics layers read by IsThisLayerLocked and handles pause and quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Tutorial.Scripts;
using WelveRix.Network;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Handlers.Implementations;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Services;
using UnityEngine;

public partial class Init : MonoBehaviour
{
    public enum LogLevel
    {
        Info,
        Warning,
        Error,
        Exception
    }

    /// <summary>
    /// Set by the first Awake only.
    /// </summary>
    public static Init Instance;

    /// <summary>
    /// Cleared when the loading bar reaches full; while true, returning from pause does not restart
    /// the game.
    /// </summary>
    public static bool IsGameRestarting = false;
    /// <summary>
    /// While true, pausing neither restarts the game nor tells the network handler to quit.
    /// </summary>
    public static bool IsPurchasing = false;
    /// <summary>
    /// Set true only when the loading bar reaches full; returning from pause restarts the game only
    /// after that.
    /// </summary>
    public static bool IsGameStarted { get; set; }
    public static tk2dSpriteAnimation AnimationLibrary;
    public static bool ShowDebugInfo = false;
    public static string UserLanguage = "en";
    public bool PublishInEditor = false;

    /// <summary>
    /// Compared in Start with the "NewDevUser" value saved in prefs.
    /// </summary>
    public string loginUnique = string.Empty;
    public AzureHost AzureHost = AzureHost.ServiceFabricProduction;
    public Camera mainCamera;
    /// <summary>
    /// Any layer that appears in this list is reported as locked by IsThisLayerLocked.
    /// </summary>
    public List<GraphicsLayer> CurrentGraphicsLayers = new List<GraphicsLayer>();
    public Camera uiCamera;

    [HideInInspector] public Visibility BackgroundBig;

    [HideInInspector] public Transform UiObjectsRoot;

    [HideInInspector] public bool ShouldShowSplash = false;

    /// <summary>
    /// The main camera's mask as it was in Awake; cullingMaskReset restores it.
    /// </summary>
    private int _cullingMask;
    private Transform _loading;
    private UISprite _loadingBar;
    /// <summary>
    /// Full width of a tiled bar, recorded by SetLoading; zero means it was never recorded.
    /// </summary>
    private int _loadingWidth;
    private UITweener _loadingTween;

    /// <summary>
    ///     Called at the main scene only.
    /// </summary>
    private void Awake()
    {
        if (Init.Instance == null)
        {
            Init.Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...",
                Debugger.LogCategory.None);
        }

        // Sends one plain event and one whose name carries the device-class suffix.
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus",
            "LoadedMainScene");
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus",
            "LoadedMainScene_" + Util.GetHighEndDeviceString());

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        IsGameStarted = false;
        IsPurchasing = false;
        // The lookups below expect BackgroundBig, Loading and Loading/Meter/Bar under the UI
        // camera; if one is missing, FindChild returns null and the chained call throws.
        UiObjectsRoot = uiCamera.transform;
		BackgroundBig = UiObjectsRoot.FindChild("BackgroundBig").GetComponent<Visibility>();
        this._cullingMask = this.mainCamera.cullingMask;
        _loading = UiObjectsRoot.FindChild("Loading");
        _loadingBar = _loading.FindChild("Meter/Bar").GetComponent<UISprite>();
        _loadingTween = _loading.GetComponent<UITweener>();

        GameObject uiSplash = GameObject.Find("/UISplash");
        
        if (uiSplash != null)
        {
            Destroy(uiSplash);
        }

        GameObject splash = GameObject.Find("/Splash");
        if (splash != null)
        {
            Destroy(splash);
        }

        AnimationLibrary = Resources.Load<tk2dSpriteAnimation>("SpriteAnimation");

        // Done at the end of Awake so the shared services are set before any Start runs.
        this.InitializeServiceLocator();
    }


    private void Start()
    {
        // On a filled bar this shows half; on a tiled bar it records the full width, sets the
        // width to zero and ignores the value.
        this.SetLoading(0.5f);

        BestHTTP.HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(5);
        
        NetworkHandler.Instance.Initialize();

        // In Publish builds the admin and dev-user steps below never run.
        if (Debugger.Publish)
        {
            return;
        }

        UiObjectsRoot.FindChild("Settings/adminCommands").gameObject.SetActive(true);

        // The saved id is written only when no key exists, so while it differs from loginUnique
        // the shop tags and saved level are cleared on every start.
        if (PlayerPrefsManager.HasKey("NewDevUser")) {
            if (PlayerPrefsManager.GetString("NewDevUser") != this.loginUnique) {
                this.RemoveShopTagMemory();
                PlayerPrefs.DeleteKey("Level");
            }
        } else {

            PlayerPrefsManager.SetString("NewDevUser", this.loginUnique);
            this.RemoveShopTagMemory();
            PlayerPrefs.DeleteKey("Level");
        }
    }
    /// <summary>
    /// Registers the implementations that the shared code gets through ServiceLocator.
    /// </summary>
    private void InitializeServiceLocator() {
        ServiceLocator<ISharedLogger>.Service = new MockedSharedLogger();
        ServiceLocator<IModifierHandler>.Service = new ModifierHandler();
        ServiceLocator<IGameBalanceHandler>.Service = new GameBalanceHandler();
        ServiceLocator<IModifierHandler>.Service = new ModifierHandler();
    }

    public void FadeLoadScreen()
    {
        _loadingTween.PlayForward();
        // Finished runs when the fade tween ends.
        _loadingTween.AddOnFinished(Finished);
    }

    private void Finished()
    {
        // -2 is Unity's SleepTimeout.SystemSetting, so screen dimming goes back to the device
        // setting.
        Screen.sleepTimeout = -2;

        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus", "GameStarted");
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus", "GameStarted" + Util.GetHighEndDeviceString());

        GameStateManager.SetGameState(GameState.Base);

        // Unregisters the callback before the loading object is destroyed.
        _loadingTween.RemoveOnFinished(new EventDelegate(Finished));
        _loading.gameObject.SetActive(false);
        Destroy(_loading.gameObject);
        _loading = null;



        // Reads the level saved at the last quit, so it must run after the game state is set.
        CheckIfLeveledUp();


        Troops.Instance.ReloadTroopMovements();

        // In the tutorial the screen is kept awake again, overriding the system setting set above.
        if (TutorialManager.Instance.InTutorial)
        {
            TutorialManager.Instance.PlaySequence(-1);
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            GameStateManager.SetGameState(GameState.Base);
        }
    }

    private void CheckIfLeveledUp()
    {
        if (PlayerPrefs.HasKey("Level"))
        {
            // Invoke calls LevelUp by its name after 2 seconds, so renaming LevelUp silently stops
            // the level-up popup.
            if (PlayerPrefs.GetInt("Level") != UserObject.MyUser.Level())
                this.Invoke("LevelUp", 2);
        }
    }

    private void LevelUp()
    {
        UiUser.Instance.LevelUp();
    }

    /// <summary>
    /// Removes the loading screen without the fade or Finished; after this, SetLoading and
    /// addLoading return at once.
    /// </summary>
    public void DisableLoadScreen()
    {
        _loading.gameObject.SetActive(false);
        Destroy(_loading.gameObject);
        _loading = null;
    }

    /// <summary>
    ///     Sets the current load screen bar fill.
    /// </summary>
    private void SetLoading(float f)
    {
        if (_loading == null)
        {
            return;
        }

        if (_loadingBar.type == UISprite.Type.Filled)
        {
            _loadingBar.fillAmount = f;
        }
        else if (_loadingBar.type == UISprite.Type.Tiled)
        {
            _loadingWidth = _loadingBar.width;
            _loadingBar.width = 0;
        }
    }

    /// <summary>
    ///     Adds to current load screen bar fill.
    /// </summary>
    public void addLoading(float f)
    {
        if (_loading == null)
        {
            return;
        }

        if (_loadingBar.type == UISprite.Type.Tiled)
        {
            if (_loadingWidth == 0)
            {
                StartCoroutine(SmoothFillLoading(f));
            }
            else
            {
                _loadingBar.width += Mathf.RoundToInt(f*_loadingWidth);
            }
        }
        else
        {
            StartCoroutine(SmoothFillLoading(f));
        }
    }

    /// <summary>
    ///     Smooths the loading screen bar fill.
    /// </summary>
    private IEnumerator SmoothFillLoading(float to)
    {
        // The step size is also the speed per second, so each fill takes about one second: fill
        // 0.5 plus 0.3 targets 0.8 and moves 0.3 per second.
        var increment = to;
        to = _loadingBar.fillAmount + to;
        if (to >= 1)
        {
            to = 1;
        }

        while (_loadingBar.fillAmount < to)
        {
            // Stops if the loading screen was removed while the fill was running.
            if (_loading == null)
            {
                yield break;
            }
            _loadingBar.fillAmount = Mathf.MoveTowards(_loadingBar.fillAmount, to, increment*Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // A full bar marks the game as started and starts the fade that leads to Finished.
        if (_loadingBar.fillAmount >= 1)
        {
            IsGameStarted = true;
            IsGameRestarting = false;
            FadeLoadScreen();
        }
    }

    /// <summary>
    /// Only the UI camera draws, clearing to a solid color, because the main camera is turned off.
    /// </summary>
    public void glToUI()
    {
        uiCamera.clearFlags = CameraClearFlags.SolidColor;
        CurrentGraphicsLayers.Add(GraphicsLayer.Ui);
        mainCamera.enabled = false;
    }

    public void glToGame()
    {
        CurrentGraphicsLayers.Add(GraphicsLayer.Game);
        mainCamera.enabled = true;
        // The world is shown again under the UI, but scrolling stays off until glRelease.
        Scrolling.Instance.CanScroll = false;
        uiCamera.clearFlags = CameraClearFlags.Depth;
    }

    public void glRelease()
    {
        CurrentGraphicsLayers.Clear();
        uiCamera.clearFlags = CameraClearFlags.Depth;
        Scrolling.Instance.CanScroll = true;
        CurrentGraphicsLayers.Add(GraphicsLayer.All);
        // The list ends up empty, so afterwards IsThisLayerLocked is false for every layer.
        CurrentGraphicsLayers.Clear();
        mainCamera.enabled = true;
    }

    public void glLock()
    {
        CurrentGraphicsLayers.Add(GraphicsLayer.LockAll);
    }

    /// <summary>
    /// Replaces every entry with a single Ui entry; glUnlockAll does the same with All.
    /// </summary>
    public void glUIToggle()
    {
        CurrentGraphicsLayers.Clear();
        CurrentGraphicsLayers.Add(GraphicsLayer.Ui);
    }

    public void glUnlockAll()
    {
        CurrentGraphicsLayers.Clear();
        CurrentGraphicsLayers.Add(GraphicsLayer.All);
    }
    public void cullingMaskReset()
    {
        this.mainCamera.cullingMask = this._cullingMask;
    }

    private void OnApplicationPause(bool pause)
    {
        if (IsGameStarted)
        {
            // On resume, outside the editor, a started game that is not restarting or purchasing
            // is restarted in full.
            if (!IsGameRestarting && !pause && !IsPurchasing)
            {
                if (Application.isEditor)
                {
                    return;
                }

                AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Restart",
                    "ReturnFromPause");
                AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Restart",
                    "ReturnFromPause_" + Util.GetHighEndDeviceString());

                JalberelGame.Instance.Restart();
            }
        }

        // Pausing outside the editor, unless purchasing, is passed to the network handler as a
        // quit.
        if (pause && (Application.isEditor == false) && (IsPurchasing == false))
        {
            NetworkHandler.Instance.OnApplicationQuit();
        }
    }

    public bool IsThisLayerLocked(GraphicsLayer gfxLayer)
    {
        // Matches only the exact value, so an All or LockAll entry does not make other layers
        // count as locked.
        foreach (GraphicsLayer gl in CurrentGraphicsLayers)
        {
            if (gl == gfxLayer)
                return true;
        }

        return false;
    }

    private void OnApplicationQuit()
    {
        if (UserObject.MyUser != null) {
            // Level 0 is not saved; CheckIfLeveledUp compares the saved value on the next run.
            if (UserObject.MyUser.Level() != 0) {
                PlayerPrefs.SetInt("Level", UserObject.MyUser.Level());
                PlayerPrefsManager.Save();
            }

        }
    }

    public void OpenAppStore()
    {
        // Only Android opens the store page, but the app quits on every platform.
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=com.elvinix.oilwars");
        }
        Application.Quit();
    }
}
