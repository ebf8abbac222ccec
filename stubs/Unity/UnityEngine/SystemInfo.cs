// Stand-in for UnityEngine.SystemInfo (Unity engine): plain device values; the unique id is stable for the process.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static readonly string s_DeviceId = Guid.NewGuid().ToString("N");

        public static string deviceUniqueIdentifier => s_DeviceId;
        public static string deviceModel => "UnityPlayer stand-in";
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => Environment.OSVersion.ToString();
        /// <summary>
        /// Fixed at 4096 here, unlike Unity, which reports the device's actual memory in megabytes.
        /// </summary>
        public static int systemMemorySize => 4096;
        public static int processorCount => Environment.ProcessorCount;
        public static DeviceType deviceType => DeviceType.Handheld;
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }
}
