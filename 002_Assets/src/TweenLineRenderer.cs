/*
 * Fades a LineRenderer's end and start alpha in two phases and fades them back the same way. Both
 * directions run as coroutines stepped on each fixed update. _progress carries the current alpha
 * between directions, so a reverse starts from wherever a forward stopped. Each phase ends early
 * if the object is deactivated.
 */
using System;
using System.Collections;
using UnityEngine;

public class TweenLineRenderer : MonoBehaviour
{
	public Color StartColor;
	public Color EndColor;
    
    [Range(0,1)]
    public float From;
    [Range(0,1)]
    public float To;
    /// <summary>
    /// Each phase runs for 1 / Rate seconds, because the lerp t is elapsed seconds times Rate; Rate
    /// 2 gives 0.5 s per phase.
    /// </summary>
    [Range(0,3)]
    public float Rate;

    float _startTime;
    public float _progress;

    public EventDelegate OnFinished;

    LineRenderer _lRenderer;

    void Awake()
    {
        _lRenderer = GetComponent<LineRenderer>();
    }

    #region External methods

    public void PlayForward()
    {
        if (!gameObject.activeSelf)
            return;
        
        // Stops any tween still running so two coroutines never write the colours at once.
        StopAllCoroutines();
        _startTime = Time.time;
        StartCoroutine(LerpForward());
    }

    public void PlayReverse()
    {
        if (!gameObject.activeSelf)
            return;

        StopAllCoroutines();
        // Both alphas jump to the current progress so the reverse starts from the same level on
        // both ends.
        EndColor.a = _progress;
        StartColor.a = _progress;
        _lRenderer.SetColors(StartColor, EndColor);
        _startTime = Time.time;
        StartCoroutine(LerpReverse());
    }

    public void ResetToBeginning()
    {
        _progress = From;
    }

    #endregion
    #region Lerping

    IEnumerator LerpForward()
    {
        while (_progress < To)
        {
            if (!gameObject.activeSelf)
                yield break;
            // Mathf.Lerp clamps t to 0..1, so _progress lands exactly on To and ends the loop.
            var lrpValue = (Time.time - _startTime) * Rate;
            _progress =  Mathf.Lerp(From, To, lrpValue);

            EndColor.a = _progress;
            _lRenderer.SetColors(StartColor, EndColor);
            yield return new WaitForFixedUpdate();
        }

        // The second phase starts again from From, now fading the start colour while the end
        // colour keeps its reached alpha.
        _progress = 0;
        _startTime = Time.time;
        while (_progress < To)
        {
            if (!gameObject.activeSelf)
                yield break;
            var lrpValue = (Time.time - _startTime) * Rate;
            _progress = Mathf.Lerp(From, To, lrpValue);

            StartColor.a = _progress;
            _lRenderer.SetColors(StartColor, EndColor);
            yield return new WaitForFixedUpdate();
        }

        yield return null;
    }

    IEnumerator LerpReverse()
    {
        // The end alpha fades from wherever the tween stopped, not from To.
        var reverseFrom = _progress;
        while (_progress > From)
        {
            if (!gameObject.activeSelf)
                yield break;

            var lrpValue = (Time.time - _startTime) * Rate;
            _progress = Mathf.Lerp(reverseFrom, From, lrpValue);
            
            EndColor.a = _progress;
            _lRenderer.SetColors(StartColor, EndColor);
            yield return new WaitForFixedUpdate();
        }

        // The start alpha then fades over a full phase from To down to From.
        _progress = To;
        _startTime = Time.time;
        while (_progress > From)
        {
            if (!gameObject.activeSelf)
                yield break;

            var lrpValue = (Time.time - _startTime) * Rate;
            _progress = Mathf.Lerp(To, From, lrpValue);

            StartColor.a = _progress;
            _lRenderer.SetColors(StartColor, EndColor);
            yield return new WaitForFixedUpdate();
        }
        yield return null;
        // Only the reverse direction signals completion.
        OnFinished.Execute();
    }
    #endregion
}
