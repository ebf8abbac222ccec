using System;

namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// One round of play on a game world.
    /// </summary>
    public class SharedGameRound {
        public int Id;
        public string GameWorldId;
        public int Num;
        public int WorldRadius;
        public DateTime StartDate;
        public DateTime EndDate;
    }
}
