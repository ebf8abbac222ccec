// Stand-in for NGUI's UILabel (outside Unity asset): only what the game's scripts call.

/// <summary>A widget showing a line of text.</summary>
public class UILabel : UIWidget
{
    public string text { get; set; } = string.Empty;
}
