/*
 * Shows and hides a UI object by playing every tween component on it forward or in reverse,
 * setting its active state and switching the renderers of its TextMeshPro children. Awake measures
 * the longest tween once. show and hide then use that length to stamp a static finish time, and
 * IsBusy stays true until the most recently stamped time passes. hide deactivates the object
 * through a delayed Invoke, which show cancels.
 */
using UnityEngine;
using DG.Tweening;

public class Visibility : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances share it: the last show or hide called on any instance overwrites
    /// it, even with a shorter time.
    /// </summary>
    private static float _visibilityFinishTime = 0;

    [HideInInspector]
    public float MaxTime = 0;
    private TweenScale _tweenScale;
    private TweenAlpha _tweenAlpha;
    private TweenPosition _tweenPosition;
    private TweenWidth _tweenWidth;
    private TweenRotation _tweenRotation;
    private TweenSpecial _tweenSpecial;

    public static bool IsBusy
    {
        get { return Time.time < _visibilityFinishTime; }
    }

    void Awake()
    {
        _tweenScale = GetComponent<TweenScale>();
        _tweenAlpha = GetComponent<TweenAlpha>();
        _tweenPosition = GetComponent<TweenPosition>();
        _tweenWidth = GetComponent<TweenWidth>();
        _tweenRotation = GetComponent<TweenRotation>();
        _tweenSpecial = GetComponent<TweenSpecial>();

        // Keeps the longest of the scale, alpha, position and width durations. Rotation is not
        // counted, and a TweenSpecial replaces the result outright. For example, scale 0.3 and
        // alpha 0.5 give 0.5, which becomes 0.6 after the padding below.
        if (_tweenScale)
        {
            MaxTime = _tweenScale.duration;
        }

        if (_tweenAlpha && MaxTime < _tweenAlpha.duration)
        {
            MaxTime = _tweenAlpha.duration;
        }

        if (_tweenPosition && MaxTime < _tweenPosition.duration)
        {
            MaxTime = _tweenPosition.duration;
        }

        if (_tweenWidth && MaxTime < _tweenWidth.duration)
        {
            MaxTime = _tweenWidth.duration;
        }

        if (_tweenSpecial)
        {
            MaxTime = _tweenSpecial.GetDuration();
        }

        MaxTime += 0.1f;
    }

    public void show()
    {
        _visibilityFinishTime = Time.time + MaxTime;
        gameObject.SetActive(true);
        // Cancelling the pending deactivation lets show interrupt a hide that is still inside its
        // 0.3 second delay.
        CancelInvoke("SetToFalse");
        PlayNow();
        ShowTMComponents();
    }

    public void hide()
    {
        _visibilityFinishTime = Time.time + MaxTime;
        CancelInvoke("SetToFalse");
        // Deactivation waits a fixed 0.3 seconds, not MaxTime.
        Invoke("SetToFalse", 0.3f);
        Playback();
        HideTMComponents();
    }

    public void reload()
    {
        hide();
        // show runs only after MaxTime has passed, following the hide and its reverse tweens.
        Invoke("show", MaxTime);
    }

    void HideTMComponents()
    {
        // Without the includeInactive flag only active children are visited. ShowTMComponents
        // passes true, so inactive children are re-enabled too.
        foreach (var child in gameObject.GetComponentsInChildren<Transform>())
        {
            if (child.GetComponent<TMPro.TextMeshPro>())
            {
                child.GetComponent<MeshRenderer>().enabled = false;
            }
        }
    }

    void ShowTMComponents()
    {
        foreach (var child in gameObject.GetComponentsInChildren<Transform>(true))
        {
            if (child.GetComponent<TMPro.TextMeshPro>())
            {
                child.GetComponent<MeshRenderer>().enabled = true;
            }
        }
    }

    void PlayNow()
    {
        if (_tweenScale != null)
        {
            _tweenScale.PlayForward();
        }
        if (_tweenAlpha != null)
        {
            _tweenAlpha.PlayForward();
        }
        if (_tweenPosition != null)
        {
            _tweenPosition.PlayForward();
        }
        if (_tweenWidth != null)
        {
            _tweenWidth.PlayForward();
        }
        if (_tweenRotation != null)
        {
            _tweenRotation.PlayForward();
        }
        if (_tweenSpecial != null)
        {
            _tweenSpecial.PlayForward(0f);
        }
    }

    void Playback()
    {
        if (_tweenScale != null)
        {
            _tweenScale.PlayReverse();
        }
        if (_tweenAlpha != null)
        {
            _tweenAlpha.PlayReverse();
        }
        if (_tweenPosition != null)
        {
            _tweenPosition.PlayReverse();
        }
        if (_tweenWidth != null)
        {
            _tweenWidth.PlayReverse();
        }
        if (_tweenRotation != null)
        {
            _tweenRotation.PlayReverse();
        }
        if (_tweenSpecial != null)
        {
            _tweenSpecial.PlayReverse(0f);
        }
    }

    public void hideInstantly()
    {
        CancelInvoke("SetToFalse");
        // Deactivates at once, then starts the reverse tweens. It does not touch
        // _visibilityFinishTime, so IsBusy is not extended.
        SetToFalse();
        Playback();
    }

    public void toggle()
    {
        if (gameObject.activeSelf)
        {
            hide();
        }
        else
        {
            show();
        }
    }

    void SetToFalse()
    {
        gameObject.SetActive(false);
    }
}
