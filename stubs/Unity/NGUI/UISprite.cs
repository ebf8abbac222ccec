// Stand-in for NGUI's UISprite (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A widget showing one named sprite of an atlas, optionally filled or tiled.</summary>
public class UISprite : UIWidget
{
    public enum Type
    {
        Simple,
        Sliced,
        Tiled,
        Filled,
        Advanced,
    }

    private float mFillAmount = 1f;

    public UIAtlas atlas { get; set; }

    public string spriteName { get; set; }

    public Type type { get; set; } = Type.Simple;

    public float fillAmount
    {
        get => mFillAmount;
        set => mFillAmount = Mathf.Clamp01(value);
    }

    /// <summary>Takes the width and height of the named sprite in the atlas, when the atlas has it.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data == null) return;
        width = data.width;
        height = data.height;
    }
}
