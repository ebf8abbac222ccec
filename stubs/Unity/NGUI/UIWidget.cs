// Stand-in for NGUI's UIWidget (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A drawable rectangle: colour, alpha, size in pixels, depth and pivot.</summary>
public class UIWidget : UIRect
{
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight,
    }

    private Color mColor = Color.white;
    private int mWidth = 100;
    private int mHeight = 100;

    public Color color
    {
        get => mColor;
        set => mColor = value;
    }

    public override float alpha
    {
        get => mColor.a;
        set => mColor.a = Mathf.Clamp01(value);
    }

    public int width
    {
        get => mWidth;
        set => mWidth = Mathf.Max(0, value);
    }

    public int height
    {
        get => mHeight;
        set => mHeight = Mathf.Max(0, value);
    }

    public int depth { get; set; }

    public Pivot pivot { get; set; } = Pivot.Center;

    /// <summary>Sets the size to the natural size of what the widget shows; a plain widget keeps its size.</summary>
    public virtual void MakePixelPerfect()
    {
    }
}
