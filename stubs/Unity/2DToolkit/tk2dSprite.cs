// Stand-in for 2D Toolkit's tk2dSprite (outside Unity asset): only what the game's scripts call.

/// <summary>A plain sprite of a collection.</summary>
public class tk2dSprite : tk2dBaseSprite
{
}
