/*
 * Process-wide static holders. DataKeys supplies string names for keyed data fields. GameObjects,
 * Research, Store and Achievements expose settable static configuration tables. These tables start
 * null until something assigns them, so any read before that returns null, and one assignment is
 * seen by every caller in the process.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Shared;

namespace Jalberel.Shared
{
    /// <summary>
    /// A static class that holds commonly used string keys
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// This class holds string constants regarding Data keys
        /// </summary>
        public static class DataKeys
        {
            /// <summary>
            /// Const keys are copied into each calling assembly at compile time, so changing one of
            /// these texts only takes effect where callers are rebuilt.
            /// </summary>
            public const string Name = "Name";
            public const string X = "X";
            public const string Y = "Y";
            public const string Radius = "Radius";
            public const string WithBuildings = "WithBuildings";
            public const string Text = "Text";
            public const string Type = "Type";
            public const string RequiredLevel = "RequiredLevel";
            public const string Message = "Message";
            public const string UserId = "UserId";
            public const string BaseId = "BaseId";
            public const string From = "From";
            public const string Units = "Units";
            public const string TargetX = "TargetX";
            public const string TargetY = "TargetY";
            public const string Debug = "Debug";
            public const string Unique = "Unique";
            public const string UserHash = "UserHash";
            public const string DeviceUnique = "DeviceUnique";
            public const string Model = "Model";
            public const string Os = "Os";
            public const string OsVersion = "OsVersion";
            public const string AppVersion = "AppVersion";
            public const string Resolution = "Resolution";
            public const string GameObjectId = "GameObjectId";
            public const string XMin = "XMin";
            public const string YMin = "YMin";
            public const string AssignedWorkers = "AssignedWorkers";
            public const string Gold = "Gold";
            public const string Language = "Language";
            public const string AllianceId = "AllianceId";
            public const string Incoming = "Incoming";
            public const string Outgoing = "Outgoing";
            public const string Level = "Level";
            public const string AvailableFrom = "AvailableFrom";
            public const string IsCollected = "IsCollected";
            public const string IsDamaged = "IsDamaged";
            public const string SearchId = "SearchId";
            public const string Amount = "Amount";
            public const string Count = "Count";
            public const string Xp = "Xp";
            public const string Topic = "Topic";
            public const string SetUserId = "SetUserId";
            public const string UnsetUserId = "UnsetUserId";
            public const string Subscribe = "Subscribe";
            public const string UnSubscribe = "UnSubscribe";
            public const string IsRead = "IsRead";
            /// <summary>
            /// From StartTime onward the keys are static fields rather than const. They are read at
            /// run time, can be reassigned, and cannot appear in switch case labels or attribute
            /// arguments.
            /// </summary>
            public static string StartTime = "StartTime";
            public static string AreaInfo = "AreaInfo";
            public static string TaskLevel = "TaskLevel";
            public static string Storage = "Storage";
            public static string CivilianPoolSize = "CivilianPoolSize";
            /// <summary>
            /// The member is named Receipts, but the key text it holds is "ReceiptId".
            /// </summary>
            public static string Receipts = "ReceiptId";
            public static string StoreItemId = "StoreItemId";
            public static string PlatformStore = "PlatformStore";
            public static string Platform = "Platform";
            public static string Ip = "Ip";
        }

        /// <summary>
        /// This class holds all available GameObject configurations
        /// </summary>
        public static class GameObjects
        {
            /// <summary>
            /// Keyed by GameObjectId, and null until assigned. A lookup of an id with no entry
            /// throws when using the indexer, so TryGetValue is the non-throwing route.
            /// </summary>
            public static Dictionary<GameObjectId, SharedBuilding> Buildings { get; set; }
            public static Dictionary<GameObjectId, SharedUnit> Units { get; set; }
            public static Dictionary<GameObjectId, SharedObstacle> Obstacles { get; set; }
            /// <summary>
            /// AllGameObjects is a separate property; nothing in this class fills it from
            /// Buildings, Units or Obstacles, so keeping it consistent with them is up to whoever
            /// assigns it.
            /// </summary>
            public static Dictionary<GameObjectId, SharedGameObject> AllGameObjects { get; set; }
        }

        /// <summary>
        /// This class holds all research skill configurations
        /// </summary>
        public static class Research
        {
            /// <summary>
            /// Research skills keyed by an integer id; null until assigned.
            /// </summary>
            public static Dictionary<int, SharedResearchSkill> Skills { get; set; }
        }

        /// <summary>
        /// This class holds all available store item configurations
        /// </summary>
        public static class Store
        {
            /// <summary>
            /// Each store has its own array, so code needing one store's items must read the
            /// matching property.
            /// </summary>
            public static SharedStoreItem[] GooglePlayItems { get; set; }
            public static SharedStoreItem[] AppStoreItems { get; set; }
        }

        /// <summary>
        /// This class holds all available achievement configurations
        /// </summary>
        public static class Achievements
        {
            /// <summary>
            /// Achievement configurations keyed by integer id; null until assigned.
            /// </summary>
            public static Dictionary<int, SharedAchievement> AchievementsList { get; set; }
        }
    }
}
