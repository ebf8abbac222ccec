namespace MarkUX.Views
{
    /// <summary>
    /// The game's button view; scripts use only what Button offers (Click, Disabled, Id, Name).
    /// </summary>
    public class CustomButton : Button
    {
    }
}
