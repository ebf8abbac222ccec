// Stand-in for UnityEngine.CrashLog.CrashReporting (Unity Cloud crash reporting): records the settings; nothing is sent anywhere.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static string projectId { get; private set; }
        public static string version { get; private set; }
        public static string userId { get; private set; }
        public static bool isInitialized { get; private set; }

        public static void Init(string crashReportingProjectID, string appVersion = "", string userId = "")
        {
            projectId = crashReportingProjectID;
            version = appVersion;
            CrashReporting.userId = userId;
            isInitialized = true;
        }
    }
}
