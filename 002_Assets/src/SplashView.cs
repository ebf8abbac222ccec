using System;
using MarkUX;
using Jalberel.Shared.Models.Util;
using MarkUX.Views;
using UnityEngine;
using UnityEngine.CrashLog;
using UnityEngine.SceneManagement;
using Version = Jalberel.Shared.Models.Util.Version;

/// <summary>
/// Splash screen.
/// </summary>
public class SplashView : View
{
    [HideInInspector]
    public ComboBox ServerList;
    [HideInInspector]
    public ComboBox UserList;

    /// <inheritdoc/>
    public override void Initialize()
    {
        // Skip for the game restart scene
        if (SceneManager.GetActiveScene().name == "restart")
        {
            // The restart scene goes straight into production start, skipping analytics, crash
            // reporting and the server and user pickers.
            StartGameInProductionMode();
            return;
        }

        /// http://gameAnalytics.com/docs/unity
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus", "LoadedSplashScene");
        // A second event tagged with the device class lets splash-load counts be split by device
        // tier.
        AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "LoadingStatus", "LoadedSplashScene_" + Util.GetHighEndDeviceString());

        // Initialize crash reporting API
        CrashReporting.Init("YOUR_CRASH_REPORTING_PROJECT_ID", JalberelGame.AppVersion.ToString(), SystemInfo.deviceUniqueIdentifier);

        // Initialize AppsFlyer
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        // Called before init so the SDK has both key and app id when it starts tracking.
        AppsFlyer.setAppID("YOUR_APP_ID"); // bundle id
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY"); // app id
        AppsFlyer.trackAppLaunch();

        // With development settings forced off, the branch below always runs and StartGame fires
        // before the combo boxes are set up.
        StartSettings.ShouldUseDevelopmentSettings = false;

        // Start directly, don't show splash if not needed on device.
        if (!StartSettings.ShouldUseDevelopmentSettings)
        {
            StartGameInProductionMode();
        }

        // Init base class
        base.Initialize();

        // Initialize first item as default.
        ServerList.SetValue(() => ServerList.ComboBoxList.SelectedIndex, "0");
        // Index 0 in both lists matches the production defaults: the first host and the
        // device-unique login.
        UserList.SetValue(() => UserList.ComboBoxList.SelectedIndex, "0");
    }

    private void StartGameInProductionMode()
    {
        // The device-unique id is the default identity, the same one the user picker uses for
        // index 0.
        StartSettings.LoginUnique = Util.GetDeviceUnique();

        // Production
        StartSettings.Host = Jalberel.Shared.Enums.AzureHost.ServiceFabricProduction;

        // Keep the screen awake.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The screen is set to stay awake before StartGame so the long load cannot dim or lock the
        // device.
        StartGame();
    }

    // Called on ValueChanged
    public void ServerSelectionChanged(ListSelectionActionData item)
    {
        // The list order must match the AzureHost enum values, because the zero-based index is
        // cast directly.
        StartSettings.Host = (Jalberel.Shared.Enums.AzureHost)item.ListItem.ZeroBasedIndex;
    }

    // Called on ValueChanged
    public void UserSelectionChanged(ListSelectionActionData item)
    {
        // Index 1 makes a fresh identity on every selection, index 2 a shared fixed user, and
        // index 0 the device identity.
        if (item.ListItem.ZeroBasedIndex == 1)
        {
            StartSettings.LoginUnique = Guid.NewGuid().ToString();
        }
        else if (item.ListItem.ZeroBasedIndex == 2)
        {
            StartSettings.LoginUnique = "DemoUser";
        }
        else if (item.ListItem.ZeroBasedIndex == 0)
        {
            StartSettings.LoginUnique = Util.GetDeviceUnique();
        }
    }

    /// <summary>
    /// Start game in production mode
    /// </summary>
    public void StartGame()
    {
        // Enable debugger
        Debugger.Publish = true;
        
        // Destroy loadingCanvas and show loading screen
        Destroy(GameObject.Find("/Canvas"));
        // A scene object named "/Splash" with a SplashObject must exist; otherwise this throws
        // after the canvas is already destroyed.
        GameObject.Find("/Splash").GetComponent<SplashObject>().StartSequence();
    }

    // Called from start game button
    public void StartGameDebugMode()
    {
        // Disable debugger
        Debugger.Publish = false;

        // Destroy loadingCanvas and show loading screen
        Destroy(GameObject.Find("/Canvas"));
        GameObject.Find("/Splash").GetComponent<SplashObject>().StartSequence();
    }
}
