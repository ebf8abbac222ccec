using System.Collections.Generic;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// One level of an achievement and what completing it gives.
    /// </summary>
    public class SharedAchievementTask {
        public int Level;
        public int DescriptionTextId;
        public string Requirement;
        public List<ISharedReward> Rewards;
    }
}
