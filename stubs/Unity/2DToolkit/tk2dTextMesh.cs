// Stand-in for 2D Toolkit's tk2dTextMesh (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A bitmap-font text in the world.</summary>
public class tk2dTextMesh : MonoBehaviour
{
    private string mText = string.Empty;

    public string text
    {
        get => mText;
        set => mText = value ?? string.Empty;
    }
}
