/*
 * Tweens this object's world position or local scale between From and To, optionally going through
 * BridgeScale first. Bridged tweens run the bridge leg over BridgeDuration and then chain Lerp
 * over Duration. For a bridged reverse the two durations are swapped for the run and swapped back
 * when the final leg ends, so each reverse leg takes as long as its mirror forward leg.
 * PlayReverse can also deactivate the object once the tween finishes.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TweenSpecialScale : MonoBehaviour
{
    public enum Vector3Type
    {
        Position,
        Scale
    }

    public Vector3Type LerpType = Vector3Type.Scale;

    public Vector3 From;
    public Vector3 To;
    public float Duration;
    public bool UseTweenBridge;
    public float BridgeDuration;

    public Vector3 BridgeScale; 

    float _startTime;
    float _progress;

    Vector3 _vectorUpdate;

    TextMeshPro _tkText;
    tk2dSprite _tkSprite;

    /// <summary>
    /// Read only when a Lerp finishes, so setting it just after scheduling the reverse still takes
    /// effect; it is cleared once used.
    /// </summary>
    bool _disableAfter;
    /// <summary>
    /// Set by each bridged run so the closing Lerp knows to swap the durations back.
    /// </summary>
    bool _playingReverse;

    #region External methods

    public float GetDuration()
    {
        return Duration + BridgeDuration;
    }

    public void PlayForward(float delay = 0)
    {
        Invoke("PlayForwardDelay", delay);
    }

    void PlayForwardDelay()
    {
        if (!gameObject.activeSelf)
            return;

        StartCoroutine(UseTweenBridge ? LerpBridge(From, BridgeScale, false) : Lerp(From, To));
    }

    public void PlayReverse(float delay = 0, bool disableAfter = false)
    {
        // The tween starts after the delay through Invoke by method name.
        Invoke("PlayReverseDelay", delay);
        _disableAfter = disableAfter;
    }

    void PlayReverseDelay()
    {
        if (!gameObject.activeSelf)
            return;

        var reverse = UseTweenBridge ? LerpBridge(To, BridgeScale, true) : Lerp(To, From);

        StartCoroutine(reverse);
    }

    #endregion
    #region Lerping
    /// <summary>
    /// t is elapsed time over Duration, and Vector3.Lerp clamps it, so the final frame lands
    /// exactly on iTo.
    /// </summary>
    IEnumerator Lerp(Vector3 iFrom, Vector3 iTo)
    {
        _startTime = Time.time;
        _progress = GetProgress();
        while (_progress < 1)
        {
            if (!gameObject.activeSelf)
                yield break;

            _progress = GetProgress();
            _vectorUpdate = Vector3.Lerp(iFrom, iTo, _progress);
            UpdateVector();
            yield return null;
        }
        yield return null;
        if(_playingReverse == true)
        {
            SwapDurations();
        }
        if(_disableAfter)
        {
            gameObject.SetActive(false);
            _disableAfter = false;
        }
    }

    IEnumerator LerpBridge(Vector3 iFrom, Vector3 iTo, bool isReverse)
    {
        _playingReverse = isReverse;

        // With Duration 1 and BridgeDuration 0.25, forward takes 0.25 s to the bridge and 1 s to
        // To; after this swap, reverse takes 1 s from To to the bridge and 0.25 s back to From.
        if (isReverse)
        {
            SwapDurations();
        }

        _startTime = Time.time;
        _progress = GetProgress();
        while (_progress < 1)
        {
            if (!gameObject.activeSelf)
                yield break;

            _progress = GetBrigeProgress(isReverse);
            _vectorUpdate = Vector3.Lerp(iFrom, iTo, _progress);
            UpdateVector();
            yield return null;
        }
        // _vectorUpdate now equals BridgeScale, so the chained Lerp starts where the bridge ended.
        var target = isReverse ? From : To;
        StartCoroutine(Lerp(_vectorUpdate, target));
        yield return null;
    }

    void UpdateVector()
    {
        if(LerpType == Vector3Type.Position)
        {
            // Position mode writes world space, so From and To are world coordinates.
            transform.position = _vectorUpdate;
        }else if(LerpType == Vector3Type.Scale)
        {
            transform.localScale = _vectorUpdate;
        }
    }

    float GetProgress()
    {
        var lrpValue = (Time.time - _startTime) / Duration;
        return lrpValue;
    }
    float GetBrigeProgress(bool isReverse)
    {
        var lrpValue = (Time.time - _startTime) / BridgeDuration;
        return lrpValue;
    }

    void SwapDurations()
    {
        var swap = Duration;
        Duration = BridgeDuration;
        BridgeDuration = swap;
    }
    #endregion
}
