// Stand-in for TextMesh Pro's TextAlignmentOptions (outside Unity asset): only what the game's scripts call.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 0,
        Left = 1,
        Center = 2,
        Right = 3,
    }
}
