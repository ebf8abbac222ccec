using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared
{
    /// <summary>
    /// Game rules and settings that the client and the server share.
    /// </summary>
    public static class GameSettings
    {
        public const int IdNotSet = 0;
        public const int NoAllianceId = 0;
        public const int ZombieUserId = -1;

        public const string ClientPackageName = "com.jalberel.game";
        /// <summary>
        /// The store's licence key is not kept in the source; a build fills it in.
        /// </summary>
        public const string GooglePlayPublicKey = "";

        public const string AzureHubName = "GameHub";
        /// <summary>
        /// Every host points at this machine.
        /// </summary>
        public static readonly Dictionary<AzureHost, string> AzureHostnames = new Dictionary<AzureHost, string>
        {
            { AzureHost.ServiceFabricProduction, "http://localhost/signalr" },
            { AzureHost.ServiceFabricDevelop, "http://localhost/signalr" },
            { AzureHost.ServiceFabricLocal, "http://localhost/signalr" },
            { AzureHost.ServiceFabricLocalHttps, "https://localhost/signalr" },
            { AzureHost.Caldatia, "http://localhost/signalr" }
        };
        public static readonly Version LatestApiVersion = new Version("1.0.0");

        public const int SpeedMultiplier = 1;
        /// <summary>
        /// Seconds a unit of speed 1 takes for one tile.
        /// </summary>
        public const int UnitSpeedConst = 60;
        public const int FreeSpeedupMinutes = 5;
        public const float RepairCostModifier = 0.5f;
        public const float CancelBuildingRefundModifier = 0.5f;
        public const float CancelUnitRefundModifier = 0.5f;
        public const float DamagedProduction = 0.5f;
        public const float BoostIncrease = 2f;

        /// <summary>
        /// Xp needed for each level; level 1 starts at 0.
        /// </summary>
        public static readonly int[] XpLevels = { 0, 10, 30, 60, 110, 190, 290, 420, 590, 800 };

        public const int WorldAreaSize = 100;
        public const int NoRadarViewDistance = 100;
        public const int BuildingMinDistanceTiles = 1;

        public const int MinAllianceNameLength = 3;
        public const int MaxAllianceNameLength = 20;
        public const int AllianceDefaultMaxMembers = 20;
        public const int MaximumMinimumRequiredAllianceLevel = 50;

        /// <summary>
        /// Base types that are resource tiles on the world map rather than bases.
        /// </summary>
        public static BaseType[] ResourceTileBaseTypes()
        {
            return new[] { BaseType.Meteorite, BaseType.FoodTile, BaseType.MetalTile, BaseType.OilTile, BaseType.GoldTile };
        }
    }
}
