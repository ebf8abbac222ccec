// Stand-in for UnityEngine.Application (Unity engine): plain player values and the log/quit events.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string s_PersistentDataPath;

        /// <summary>
        /// Settable here, with Android as the default. Unity's platform is read-only and reports
        /// the platform that is actually running.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static string version => "1.0";
        public static string bundleIdentifier => identifier;
        /// <summary>Stand-in only: the player settings' bundle identifier, set by the host.</summary>
        public static string identifier { get; set; } = string.Empty;
        public static string productName { get; set; } = string.Empty;
        public static string companyName { get; set; } = string.Empty;
        public static string unityVersion => "5.6.0f3";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Stand-in only: the last URL passed to OpenURL (nothing is opened outside the process).</summary>
        public static string lastOpenedURL { get; private set; }

        /// <summary>Stand-in only: true once the game called Quit (the host decides what to do).</summary>
        public static bool quitRequested { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    // A new temp folder named after the process id, created on first read. Unity's
                    // persistentDataPath persists across runs.
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "jalberel-unity-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        /// <summary>
        /// Here these give the same folder as persistentDataPath. In Unity the cache and data paths
        /// are separate folders.
        /// </summary>
        public static string temporaryCachePath => persistentDataPath;
        public static string dataPath => persistentDataPath;
        public static string streamingAssetsPath => Path.Combine(persistentDataPath, "StreamingAssets");

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        internal static void Reset()
        {
            platform = RuntimePlatform.Android;
            targetFrameRate = -1;
            runInBackground = false;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            lastOpenedURL = null;
            quitRequested = false;
        }
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }
}
