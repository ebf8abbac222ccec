// Stand-in for NGUI's TweenRotation (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Tweens the transform's local rotation between the Euler angles 'from' and 'to'.</summary>
public class TweenRotation : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Quaternion value
    {
        get => transform.localRotation;
        set => transform.localRotation = value;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        value = Quaternion.Euler(from * (1f - factor) + to * factor);
    }
}
