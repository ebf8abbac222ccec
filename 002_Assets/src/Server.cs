using System;
using UnityEngine;

/// <summary>
/// Server state of the game. Singleton. Holds the session, the selected world, asset ids and the synced server time.
/// </summary>
public class Server : Cacher
{
    /// <summary>The singleton instance of server.</summary>
    public static Server Instance;

    /// <summary>The current world.</summary>
    string _currentWorld;

    /// <summary>The current assets id.</summary>
    int _currentAssetsId;
    
    /// <summary>The current language assets id.</summary>
    int _currentLanguageAssetsId;
    
    /// <summary>The time stamp that's synced with the server on login.</summary>
    static double _timeStamp;
    
    /// <summary>The session hash.</summary>
    public string SessionHash { get; set; }

    /// <summary>Current World.</summary>
    public string CurrentWorld
    {
        get
        {
            return _currentWorld;
        }
        set
        {
            _currentWorld = value;
            // Persisting here means the chosen world survives a restart; only the setter writes
            // it, so Awake does not read it back.
            PlayerPrefsManager.SetString("gameworld", value);
        }
    }

    /// <summary>Gets the current version of the game.</summary>
    public Jalberel.Shared.Models.Util.Version CurrentAppVersion
    {
        get
        {
            return JalberelGame.AppVersion;
        }
    }

    /// <summary>Current id of the assets</summary>
    public int CurrentAssetsId
    {
        get
        {
            return _currentAssetsId;
        }
        set
        {
            _currentAssetsId = value;
            PlayerPrefs.SetInt("assetsId", value);
        }
    }

    /// <summary>
    /// Current language id of the assets.
    /// </summary>
    public int CurrentLanguageAssetsId
    {
        get
        {
            return _currentLanguageAssetsId;
        }
        set
        {
            _currentLanguageAssetsId = value;
            PlayerPrefs.SetInt("languageAssetsId", value);
        }
    }

    /// <summary>Unix timestamp equal to server time.</summary>
    public static int TimeStamp
    {
        // Truncates toward zero, so fractional seconds are dropped; the value fits an int only
        // while the Unix time stays within its range.
        get { return (int)_timeStamp; }
    }

    /// <summary>Unix timestamp equal to server time, in milliseconds.</summary>
    public static long TimeStampMs
    {
        // Multiplying the seconds back by 1000 keeps the fraction, e.g. 1500000000.25 s gives
        // 1500000000250 ms.
        get { return (long)(_timeStamp * 1000); }
    }

    #region Initialization and Updating

    /// <summary>Called when the script instance is being loaded.</summary>
    void Awake()
    {
        // Set instance
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second instance is only logged; Instance keeps pointing at the first one.
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }

        // Find GameInitializer
        GameInitializer.Instance = GetComponent<GameInitializer>();

        // Set current assets
        _currentAssetsId = PlayerPrefs.GetInt("assetsId", 0);

        // Set current language assets
        _currentLanguageAssetsId = PlayerPrefs.GetInt("languageAssetsId", -1);
    }

    /// <summary>Called once every frame to update this script.</summary>
    void Update()
    {
        // Skip if we haven't been initialized yet
        if (Math.Abs(_timeStamp) < 0.001)
        {
            return;
        }

        // Update our timestamp
        _timeStamp += Time.deltaTime;
    }

    #endregion

    /// <summary>Updates the timestamp on login.</summary>
    /// <param name="serverTime">Unix timestamp equal to server time, in milliseconds.</param>
    public static void InitializeServerTimeStamp(double serverTime)
    {
        // Zero or negative input is ignored and leaves the previous value, so a bad login response
        // cannot reset the clock to the "not initialized" state.
        if (serverTime > 0)
        {
            // Converts milliseconds to seconds, e.g. 1500000000250 becomes 1500000000.25.
            _timeStamp = ((serverTime * 0.001));
        }
    }
}
