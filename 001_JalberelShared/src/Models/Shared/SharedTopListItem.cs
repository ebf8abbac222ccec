namespace Jalberel.Shared.Models.Shared
{
    /// <summary>
    /// One row of a toplist of players or alliances.
    /// </summary>
    public class SharedTopListItem
    {
        public int Id;
        public string Name;
        public int Rank;
        public int Xp;
        public float Power;
    }
}
