// Stand-in for NGUI's UITexture (outside Unity asset): only what the game's scripts call.

/// <summary>A widget showing a whole texture; the game only sizes it.</summary>
public class UITexture : UIWidget
{
}
