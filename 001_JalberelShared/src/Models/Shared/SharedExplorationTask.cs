using System.Collections.Generic;
using Jalberel.Shared.Enums;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// An exploration a base can send civilians on; times are server timestamps in seconds.
    /// </summary>
    public class SharedExplorationTask {
        public int Id;
        public ExplorationType Type;
        public ExplorationGrade Grade;
        public int Duration;
        public long Created;
        public long StartTime;
        public long AvailableFrom;
        public bool IsCollected;
        public List<ISharedReward> Rewards;
    }
}
