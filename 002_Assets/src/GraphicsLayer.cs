/// <summary>
/// Layers listed in Init.CurrentGraphicsLayers; a listed layer counts as locked for input.
/// </summary>
public enum GraphicsLayer
{
    Ui,
    Game,
    All,
    LockAll
}
