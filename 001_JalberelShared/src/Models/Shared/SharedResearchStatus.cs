namespace Jalberel.Shared.Models.Shared {

    /// <summary>
    /// How far a user has researched one skill; times are server timestamps in seconds.
    /// </summary>
    public class SharedResearchStatus {
        public int ResearchSkillId;
        public int Points;
        public bool IsResearching;
        public long StartTime;
        public long AvailableFrom;
    }
}
