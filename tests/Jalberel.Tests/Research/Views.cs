namespace Jalberel.Tests.Research
{
    /// <summary>Opens a view as the player's button does.</summary>
    internal static class Views
    {
        /// <summary>
        /// ViewManager.SwitchView, then frames until the screen's in-transition has ended (its end runs the
        /// view's SetData and Setup).
        /// </summary>
        public static void OpenView(ViewType type)
        {
            ViewManager.Instance.SwitchView(type);
            StartedGame.RunFrames(15);
        }
    }
}
