// Stand-in for the AppsFlyer Unity plugin (outside Unity asset): only what the game's scripts call.
// It keeps the settings it is given and counts launches; nothing is sent.
public static class AppsFlyer
{
    public static string DevKey { get; private set; }

    public static string AppId { get; private set; }

    public static bool IsInitialized { get; private set; }

    public static int TrackedLaunches { get; private set; }

    public static void setAppsFlyerKey(string key)
    {
        DevKey = key;
    }

    public static void setAppID(string appId)
    {
        AppId = appId;
    }

    public static void init(string devKey)
    {
        DevKey = devKey;
        IsInitialized = true;
    }

    public static void trackAppLaunch()
    {
        TrackedLaunches++;
    }
}
