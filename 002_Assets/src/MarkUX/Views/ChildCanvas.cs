namespace MarkUX.Views
{
    /// <summary>
    /// A content view drawn on its own canvas, shown and hidden through Enabled.
    /// </summary>
    public class ChildCanvas : ContentView
    {
    }
}
