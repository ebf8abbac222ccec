/// <summary>
/// Tabs of the highscore view; Player is the one shown first.
/// </summary>
public enum HighscoreTab
{
    Player,
    Alliance
}
