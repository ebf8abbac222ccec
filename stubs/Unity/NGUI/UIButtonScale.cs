// Stand-in for NGUI's UIButtonScale (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Scales the target up while pressed and back when released.</summary>
public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    private Vector3 mScale;
    private bool mStarted;

    private void Init()
    {
        if (mStarted) return;
        mStarted = true;
        if (tweenTarget == null) tweenTarget = transform;
        mScale = tweenTarget.localScale;
    }

    public void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Init();
        TweenScale tween = TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : mScale);
        tween.method = UITweener.Method.EaseInOut;
    }
}
