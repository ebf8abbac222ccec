namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// A unit that a building produces: its time in seconds, its costs and the building level
    /// that unlocks it.
    /// </summary>
    public class SharedUnitProduction {
        public int BuildTime;
        public SharedResource[] Costs;
        public int UnlockAtLevel;
    }
}
