// Stand-in for UnityEngine.Screen (Unity engine): plain screen values (a 1280x720 landscape screen at 320 dpi).
namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Unity's width, height and dpi are read-only device values, but here they are settable
        /// and start from fixed defaults.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi { get; set; } = 320f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;

        internal static void Reset()
        {
            width = 1280;
            height = 720;
            dpi = 320f;
            sleepTimeout = SleepTimeout.SystemSetting;
            fullScreen = true;
            orientation = ScreenOrientation.LandscapeLeft;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5
    }
}
