/// <summary>
/// How UIManager hides or shows a registered HUD object: by its tween, its Visibility component
/// or by deactivating the GameObject.
/// </summary>
public enum VisibilityType
{
    PlayTween,
    Visibility,
    GameObject
}
