using System.Collections.Generic;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers.Modifiers;
using Jalberel.Shared.Handlers.Modifiers.Models;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;

namespace Jalberel.Shared.Handlers
{
    public interface IGameBalanceHandler
    {

        /// <summary>
        /// Repair costs are passed through the supplied modifier handler, which applies research
        /// and card effects.
        /// </summary>
        SharedResource[] RepairCosts(GameObjectId gameObjectId, int level, IModifierHandler modifierHandler);

        /// <summary>
        /// This overload may return a zero cost when little time is left; the NeverFree variant
        /// below always charges.
        /// </summary>
        SharedResource SpeedupCostCanBeFree(int timeLeft);

        SharedResource SpeedupCostNeverFree(int timeLeft);

        /// <summary>
        /// now and the returned value both follow the timestamp unit the implementation uses; the
        /// two must match.
        /// </summary>
        int GetResearchTimeLeft(SharedResearchStatus status, long now);
        int GetExplorationTimeLeft(SharedExplorationTask task, long now, IModifierHandler modifierHandler);

        float OilValueAtLevel(int level);

        float OilIncreaseAtLevel(int level);

        float MetalIncreaseAtLevel(int level);

        float FoodIncreaseAtLevel(int level);

        int RadarViewDistance(int level);

        /// <summary>
        /// XpToLevel and LevelToXp are meant as inverses, so changing one curve requires changing
        /// the other.
        /// </summary>
        int XpToLevel(int xp);

        int LevelToXp(int level);

        /// <summary>
        /// Retrieves hitpoints for a given building at a specific level
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <param name="level"></param>
        /// <param name="modifierHandler"></param>
        /// <returns></returns>
        ModifierResult GetBuildingHitpoints(GameObjectId gameObjectId, int level, IModifierHandler modifierHandler);

        /// <summary>
        /// Retrieves hitpoints for a given building at a specific level
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        int GetBuildingHitpoints(GameObjectId gameObjectId, int level);

        /// <summary>
        /// Gets the time (in seconds) it takes to build a building and its dependent level and number of workers assigned
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <param name="level"></param>
        /// <param name="numWorkers"></param>
        /// <returns></returns>
        int GetBuildTime(GameObjectId gameObjectId, int level, int numWorkers);

        /// <summary>
        /// Gets the time (in seconds) it takes to build a building and its dependent level and number of workers assigned
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <param name="level"></param>
        /// <param name="numWorkers"></param>
        /// <param name="modifierHandler"></param>
        /// <returns></returns>
        ModifierResult GetBuildTime(GameObjectId gameObjectId, int level, int numWorkers, IModifierHandler modifierHandler = null);

        /// <summary>
        /// Gets attack against certain category of object
        /// </summary>
        /// <param name="gameObjectId"></param>
        /// <param name="buildingLevel"></param>
        /// <param name="category"></param>
        /// <param name="modifierHandler"></param>
        /// <returns></returns>
        ModifierResult GetBuildingAttackValueAgainstCategory(GameObjectId gameObjectId, int buildingLevel, ObjectCategory category, IModifierHandler modifierHandler);

        /// <summary>
        /// When modifierHandler is null, the unmodified base hitpoints are returned.
        /// </summary>
        int UnitHitpoints(GameObjectId gameObjectId, IModifierHandler modifierHandler = null);

        int GetLivingQuarterCivilianCapacityByLevel(int level);

        /// <summary>
        /// Gives the change in build time as a percentage when the number of assigned workers
        /// changes from the current count to the new one.
        /// </summary>
        double TimePercentDifferenceNewWorkerCount(int currentNumberOfWorkers, int newNumberOfWorkers);

        /// <summary>
        /// Get traveltime
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        long GetTravelTime(Point from, Point to, int speed);

        /// <summary>
        /// Gets the time in seconds required to complete a given task
        /// </summary>
        /// <param name="task"></param>
        /// <param name="modifierHandler"></param>
        /// <returns></returns>
        ModifierResult GetExplorationTime(SharedExplorationTask task, IModifierHandler modifierHandler);

        SharedResource[] ConstructionCostsAtLevel(GameObjectId gameObjectId, int level);

        ModifierResult UnitProductionTime(GameObjectId unitId, IModifierHandler modifierHandler);

        SharedResource[] UnitProductionCosts(GameObjectId unitId);

        int GetPlayerLevelWhenOilUnlocks();

        int GetPlayerLevelWhenMutagenUnlocks();

        /// <summary>
        /// Gets the collectable speed (in units) per hour depending on world base size and base type
        /// </summary>
        /// <param name="size"></param>
        /// <param name="baseType"></param>
        /// <returns></returns>
        float ResourceTileCollectSpeedPerHour(WorldBaseSize size, BaseType baseType);

        /// <summary>
        /// Gets the reward for removing a given obstacle
        /// </summary>
        /// <param name="obstacleId"></param>
        /// <returns></returns>
        SharedResource[] RemovedObstacleReward(GameObjectId obstacleId);

        float ProtectedResourcesByVault(int vaultLevel);

        float GetPowerFromUnit(GameObjectId gameObjectId, int amount);

        float GetPowerForBuilding(GameObjectId gameObjectId, int level);

        /// <summary>
        /// The whole group moves at the pace of its slowest member, so travel time is computed from
        /// this value.
        /// </summary>
        int GetSpeedOfSlowestUnit(Dictionary<GameObjectId, int> unitList);
    }
}
