// Stand-in for NGUI's TweenWidth (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Tweens the width of the UIWidget on the same object.</summary>
public class TweenWidth : UITweener
{
    public int from = 100;
    public int to = 100;

    private int mValue;

    public int value
    {
        get
        {
            UIWidget widget = GetComponent<UIWidget>();
            return widget != null ? widget.width : mValue;
        }
        set
        {
            mValue = value;
            UIWidget widget = GetComponent<UIWidget>();
            if (widget != null) widget.width = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
    }
}
