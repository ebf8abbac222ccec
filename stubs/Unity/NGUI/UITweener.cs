// Stand-in for NGUI's UITweener (outside Unity asset): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of the Tween* components: moves a factor from 0 to 1 (or back) over duration each frame and samples the target.</summary>
public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    public float delay;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private bool mStarted;
    private float mDelayLeft;
    private float mFactor;
    private int mDirection = 1;

    /// <summary>Current position of the tween, 0 at the start, 1 at the end.</summary>
    public float tweenFactor
    {
        get => mFactor;
        set => mFactor = Mathf.Clamp01(value);
    }

    protected virtual void Update()
    {
        if (!mStarted)
        {
            mStarted = true;
            mDelayLeft = delay;
        }
        if (mDelayLeft > 0f)
        {
            mDelayLeft -= Time.deltaTime;
            if (mDelayLeft > 0f) return;
        }

        mFactor += (duration == 0f ? 1f : Time.deltaTime / duration) * mDirection;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor += Mathf.Ceil(-mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                EventDelegate.Execute(onFinished);
                current = before;
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    public void AddOnFinished(EventDelegate.Callback del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void RemoveOnFinished(EventDelegate del)
    {
        EventDelegate.Remove(onFinished, del);
    }

    /// <summary>Applies the eased value of factor to the target.</summary>
    public void Sample(float factor, bool isFinished)
    {
        OnUpdate(Ease(Mathf.Clamp01(factor)), isFinished);
    }

    private float Ease(float f)
    {
        switch (method)
        {
            case Method.EaseIn:
                return 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - f));
            case Method.EaseOut:
                return Mathf.Sin(0.5f * Mathf.PI * f);
            case Method.EaseInOut:
                return f - Mathf.Sin(2f * Mathf.PI * f) / (2f * Mathf.PI);
            case Method.BounceIn:
                return 1f - BounceOut(1f - f);
            case Method.BounceOut:
                return BounceOut(f);
            default:
                return f;
        }
    }

    // Piecewise parabolas that touch 1 three times before settling there.
    private static float BounceOut(float f)
    {
        const float k = 7.5625f;
        if (f < 1f / 2.75f) return k * f * f;
        if (f < 2f / 2.75f)
        {
            f -= 1.5f / 2.75f;
            return k * f * f + 0.75f;
        }
        if (f < 2.5f / 2.75f)
        {
            f -= 2.25f / 2.75f;
            return k * f * f + 0.9375f;
        }
        f -= 2.625f / 2.75f;
        return k * f * f + 0.984375f;
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>Plays from the current factor towards 1 (forward) or 0 (reverse), enabling the component.</summary>
    public virtual void Play(bool forward)
    {
        mDirection = forward ? 1 : -1;
        if (!enabled) enabled = true;
        Update();
    }

    /// <summary>Rewinds to the start of the current direction and applies that value.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0 ? 1f : 0f;
        Sample(mFactor, false);
    }

    public void Toggle()
    {
        mDirection = -mDirection;
        enabled = true;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>Gets or adds a tweener of type T on go and restarts it from the beginning with the given duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.mStarted = false;
        comp.mDirection = 1;
        comp.mFactor = 0f;
        comp.duration = duration;
        comp.delay = 0f;
        comp.style = Style.Once;
        comp.enabled = true;
        return comp;
    }
}
