/// <summary>
/// Stage of the rewards collector's show and collect animation.
/// </summary>
public enum CollectionState
{
    None = 0,
    AnimatingIn,
    ShowingCollect,
    AnimatingOut
}
