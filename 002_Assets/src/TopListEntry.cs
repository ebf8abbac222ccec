/*
 * Holds one leaderboard row; Level is recomputed from Xp by the game balance service on every
 * read.
 */
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Services;

public class TopListEntry
{
    public int Id;
    public string Name;
    public int Xp;

    public int Rank;
    
    public int Power;

    public int Level
    {
        get
        {
            return ServiceLocator<IGameBalanceHandler>.Service.XpToLevel(Xp);
        }
    }
}
