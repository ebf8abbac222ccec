namespace MarkUX.Views
{
    /// <summary>
    /// The game's view switcher; it switches views as ViewSwitcher does.
    /// </summary>
    public class CustomViewSwitcher : ViewSwitcher
    {
    }
}
