using System.Collections.Generic;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// An achievement and its tasks, one a level.
    /// </summary>
    public class SharedAchievement {
        public int Id;
        public int TitleTextId;
        public int SortIndex;
        public bool IsDisabled;
        public List<SharedAchievementTask> Tasks;
    }
}
