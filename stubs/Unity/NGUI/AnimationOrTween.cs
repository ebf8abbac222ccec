// Stand-in for NGUI's AnimationOrTween namespace (outside Unity asset): only what the game's scripts call.
namespace AnimationOrTween
{
    public enum Direction
    {
        Reverse = -1,
        Toggle = 0,
        Forward = 1,
    }
}
