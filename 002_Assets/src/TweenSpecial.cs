/*
 * Tweens the colour of a tk2d sprite, clipped sprite or TextMeshPro chosen by TargetType, from the
 * colour found in Awake to To and back. With UseTweenBridge, each direction first goes to
 * BridgeColor over BridgeDuration and then chains a second coroutine to the final colour over
 * Duration. Public calls only schedule the start by method name after an optional delay, and the
 * start is dropped if the object is inactive by then.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;


public class TweenSpecial : MonoBehaviour
{
    public enum ObjectType
    {
        Tk2DSprite,
        TextMesh,
        Tk2DClippedSprite
    }

    public ObjectType TargetType;
    [HideInInspector]
    public Color From;
    public Color To;
    public float Duration;
    public bool UseTweenBridge;
    public Color BridgeColor;
    public float BridgeDuration;

    float _startTime;
    float _progress;

    Color _colorUpdate;

    TextMeshPro _tkText;
    tk2dSprite _tkSprite;
    tk2dClippedSprite _tkClippedSprite;

    /// <summary>
    /// Only the component matching TargetType is fetched; UpdateColor writes to that same one.
    /// </summary>
    void Awake()
    {
        if (TargetType == ObjectType.Tk2DSprite)
        {
            _tkSprite = GetComponent<tk2dSprite>();
            From = _tkSprite.color;
        }
        if (TargetType == ObjectType.TextMesh)
        {
            _tkText = GetComponent<TextMeshPro>();
            From = _tkText.color;
        }
        if (TargetType == ObjectType.Tk2DClippedSprite)
        {
            _tkClippedSprite = GetComponent<tk2dClippedSprite>();
            From = _tkClippedSprite.color;
        }
    }

    #region External methods

    /// <summary>
    /// Total length of a bridged tween; for Duration 1 and BridgeDuration 0.5 a bridged play takes
    /// 1.5 s, while an unbridged one takes only Duration.
    /// </summary>
    public float GetDuration()
    {
        return Duration+BridgeDuration;
    }

    public void PlayForward(float delay = 0)
    {
        // Invoke calls by method name, so renaming PlayForwardDelay would silently stop the tween
        // starting.
        Invoke("PlayForwardDelay", delay);
    }

    void PlayForwardDelay()
    {
        if (!gameObject.activeSelf)
            return;

        StartCoroutine(UseTweenBridge ? LerpBridge(From, BridgeColor, false) : Lerp(From, To));
    }

    public void PlayReverse(float delay = 0)
    {
        Invoke("PlayReverseDelay", delay);
    }

    void PlayReverseDelay()
    {
        if (!gameObject.activeSelf)
            return;

        if (UseTweenBridge)
        {
            StartCoroutine(LerpBridge(To, BridgeColor, true));
            return;
        }
        
        StartCoroutine(Lerp(To, From));
    }
    
    #endregion

    #region Lerping
    /// <summary>
    /// t is elapsed time over Duration, and Color.Lerp clamps it, so the final frame lands exactly
    /// on iTo.
    /// </summary>
    IEnumerator Lerp(Color iFrom, Color iTo)
    {
        _startTime = Time.time;
        _progress = GetProgress();
        while (_progress < 1)
        {
            if (!gameObject.activeSelf)
                yield break;

            _progress = GetProgress();
            _colorUpdate = Color.Lerp(iFrom, iTo, _progress);
            UpdateColor();
            yield return null;
        }
        yield return null;
    }

    IEnumerator LerpBridge(Color iFrom, Color iTo, bool isReverse)
    {
        _startTime = Time.time;
        _progress = GetProgress();
        while (_progress < 1)
        {
            if (!gameObject.activeSelf)
                yield break;

            _progress = GetBrigeProgress(isReverse);
            _colorUpdate = Color.Lerp(iFrom, iTo, _progress);
            UpdateColor();
            yield return null;
        }
        // By now _colorUpdate equals BridgeColor, because t reached at least 1 and was clamped, so
        // the second leg starts where the bridge ended.
        var toColor = isReverse ? From : To;
        StartCoroutine(Lerp(_colorUpdate, toColor));
        yield return null;
    }

    void UpdateColor()
    {
        if (TargetType == ObjectType.Tk2DSprite)
        {
            _tkSprite.color = _colorUpdate;
            return;
        }
        if (TargetType == ObjectType.TextMesh)
        {
            _tkText.color = _colorUpdate;
            return;
        }
        if (TargetType == ObjectType.Tk2DClippedSprite)
        {
            _tkClippedSprite.color = _colorUpdate;
            return;
        }
    }

    /// <summary>
    /// Returns elapsed seconds divided by Duration; it can exceed 1, which is what ends the loops.
    /// </summary>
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
    #endregion
}
