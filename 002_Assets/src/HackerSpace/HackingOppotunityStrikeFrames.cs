namespace HackerSpace
{
    /// <summary>
    /// The callback (Awake, Start or Update) in which a ChooseYourHack entry runs.
    /// </summary>
    public enum HackingOppotunityStrikeFrames
    {
        Awake,
        Start,
        Update
    }
}
