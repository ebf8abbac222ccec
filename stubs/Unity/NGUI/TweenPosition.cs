// Stand-in for NGUI's TweenPosition (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Tweens the transform's local position from 'from' to 'to'.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 value
    {
        get => transform.localPosition;
        set => transform.localPosition = value;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = from * (1f - factor) + to * factor;
    }
}
