/// <summary>
/// A corner of the screen, for UiEffectsCamera.GetWorldUiCornerPosition.
/// </summary>
public enum Corner
{
    BottomLeft,
    TopLeft,
    TopRight,
    BottomRight
}
