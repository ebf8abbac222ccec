namespace MarkUX
{
    /// <summary>
    /// The game's own base for content views (MarkTweener derives from it); it adds nothing to
    /// ContentView that the game uses.
    /// </summary>
    public class CustomContentView : ContentView
    {
    }
}
