namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// The camera a mirrored button's target is drawn by, used to place the button over it.
    /// </summary>
    public enum ActionSourceCamera
    {
        NguiCamera,
        UiCanvas,
        WorldCamera
    }
}
