// Stand-in for 2D Toolkit's tk2dClippedSprite (outside Unity asset): only what the game's scripts call.

/// <summary>A sprite drawn only partly; the game only tints it.</summary>
public class tk2dClippedSprite : tk2dBaseSprite
{
}
