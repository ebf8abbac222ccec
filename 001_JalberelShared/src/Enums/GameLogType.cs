/*
 * Numbers the kinds of gameplay log entry. Each member has an explicit value from 0 to 32, so
 * reordering the lines does not change the number a stored or sent entry maps to.
 */
using System.Collections.Generic;

namespace Jalberel.Shared.Enums
{
    /// <summary>
    /// List of loggable messages for gameplay logs.
    /// </summary>
    public enum GameLogType
    {
        WorldUserCreated = 0,
        Buildingconstructed = 1,
        BuildingUpgraded = 2,
        ConstructionCancelled = 3,
        ConstructionSpeedup = 4,
        ProductionStarted = 5,
        ProductionCancelled = 6,
        ProductionSpeedup = 7,
        AttackSent = 8,
        AttackCancelled = 9,
        Baseconstructed = 10,
        BaseConquered = 11,
        /// <summary>
        /// The oil-specific OilSold and OilCollected (12, 13) sit next to the general ResourceSold
        /// and ResourceCollected (31, 30) as separate kinds.
        /// </summary>
        OilSold = 12,
        OilCollected = 13,
        BuildingDestroyed = 14,
        BaseAbandoned = 15,
        CivilianRecieved = 16,
        GoldPurchased = 17,
        UserNameChanged = 18,
        AllianceCreated = 19,
        AllianceJoined = 20,
        AllianceLeft = 21,
        AllianceDisbanded = 22,
        MutagenCollected = 23,
        CivilianReassigned = 24,
        BaseNameChanged = 25,
        UserUniqueChanged = 26,
        UnitMovement = 27,
        ObstacleRemoved = 28,
        UnitCreated = 29,
        ResourceCollected = 30,
        ResourceSold = 31,
        ResearchSpeedup = 32,
    }
}
