using System.Collections.Generic;
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// The game's definitions as the server sends them: objects, research, store and achievements.
    /// </summary>
    public class SharedAssets
    {
        public Dictionary<GameObjectId, SharedBuilding> Buildings;
        public Dictionary<GameObjectId, SharedUnit> Units;
        public Dictionary<GameObjectId, SharedObstacle> Obstacles;
        public Dictionary<int, SharedResearchSkill> ResearchSkills;
        public Dictionary<int, SharedAchievement> Achievements;
        public Dictionary<PlatformStore, SharedStoreItem[]> StoreItems;
    }
}
