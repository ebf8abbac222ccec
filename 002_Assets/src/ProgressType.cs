/// <summary>
/// What a building's progress bar (WorldHud) is counting down.
/// </summary>
public enum ProgressType
{
    Upgrade,
    Train,
    Research,
    Explore
}
