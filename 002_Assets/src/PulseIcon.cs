/*
 * Pulses an NGUI sprite by laying a copy over it that repeatedly fades from opaque to clear and
 * grows from the original size by up to 0.75. InitializeDuplicate must be called before
 * StartPulse, since it creates the copy. StartPulse runs two independent coroutines, one for alpha
 * and one for scale. Each finishes its lerp, waits RepeatDelay and asks PulseCheck to start again;
 * once _pulse is false, PulseCheck hides the copy instead.
 */
using UnityEngine;

public class PulseIcon : MonoBehaviour
{
    public float Duration;
    public float RepeatDelay;
    public float AutoStopAfterSeconds;
    public bool OneShot;

    private tk2dSprite _tk2DSprite;
    private UISprite _nguiSprite;
    private UISprite _pulseSprite;
    private float _scaleValue;
    private float _alphaValue;
    private Color _startColor;
    private Vector3 _startSize;
    private Color _alphaUpdate;
    private bool _pulse;
    private float _startTimeAlpha;
    private float _startTimeScale;

    /// <summary>
    /// Builds the overlay copy from this object's UISprite.
    /// </summary>
    public void InitializeDuplicate()
    {
        _nguiSprite = this.GetComponent<UISprite>();
        CreateDuplicate();
    }

    public void StartPulse(float startDelay = 0)
    {
        // The delay is in seconds before the first cycle.
        Invoke("StartPulseDelay",startDelay);
    }

    void StartPulseDelay()
    {
        _pulse = true;
        _pulseSprite.gameObject.SetActive(true);
        PulseCheck("alpha");
        PulseCheck("scale");
        _alphaUpdate.a = _alphaValue;
        _pulseSprite.color = _alphaUpdate;
        if (AutoStopAfterSeconds > 0F)
        {
            Invoke("StopPulse", AutoStopAfterSeconds);
        }
    }

    /// <summary>
    /// Only clears the flag: running cycles finish, and the copy is hidden at the next PulseCheck.
    /// </summary>
    public void StopPulse()
    {
        _pulse = false;
    }

    System.Collections.IEnumerator PulseAlpha(float iFrom, float iTo)
    {
        _alphaValue = iFrom;
        _startTimeAlpha = Time.time;
        while (System.Math.Abs(_alphaValue - iTo) > .001)
        {
            // Ends the cycle without restarting it if the object was deactivated.
            if (!this.gameObject.activeSelf)
            {
                yield break;
            }
            // Progress is elapsed time over Duration, so with a Duration of 0.5, 0.25 s in gives t
            // = 0.5; the loop ends once the value is within 0.001 of the target.
            float lrpValue = (Time.time - _startTimeAlpha) / Duration;
            _alphaValue = Mathf.Lerp(iFrom, iTo, lrpValue);
            UpdateAlpha();
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(RepeatDelay);
        PulseCheck("alpha");
    }

    System.Collections.IEnumerator PulseScale(float iFrom, float iTo)
    {
        _scaleValue = iFrom;
        _startTimeScale = Time.time;
        while (System.Math.Abs(_scaleValue - iTo) > .001)
        {
            if (!this.gameObject.activeSelf)
            {
                yield break;
            }
            float lrpValue = (Time.time - _startTimeScale) / Duration;
            _scaleValue = Mathf.Lerp(iFrom, iTo, lrpValue);
            UpdateScale();
            yield return new WaitForFixedUpdate();
        }
        // In one-shot mode the first finished scale cycle clears the flag, so the next PulseCheck
        // hides the copy.
        if (OneShot)
        {
            _pulse = false;
        }
        yield return new WaitForSeconds(RepeatDelay);
        PulseCheck("scale");
    }

    void PulseCheck(string type)
    {
        if (!_pulse)
        {
            _pulseSprite.gameObject.SetActive(false);
            return;
        }
        if (type == "alpha")
        {
            // Resets to the original sprite color, whose alpha is then overwritten at each step.
            _alphaUpdate = _startColor;
            _alphaValue = 1F;
            StartCoroutine(PulseAlpha(1F,0F));
        }
        else
        {
            _scaleValue = 1F;
            StartCoroutine(PulseScale(0F, 0.75F));
        }
    }

    void CreateDuplicate()
    {
        // The copy is a child placed on the original and uses the same atlas, sprite name and
        // size.
        var duplicateObject = NGUITools.AddChild(gameObject, new GameObject("duplicateObject"));
        _pulseSprite = duplicateObject.AddComponent<UISprite>();
        _pulseSprite.atlas = _nguiSprite.atlas;
        _pulseSprite.spriteName = _nguiSprite.spriteName;
        _pulseSprite.width = _nguiSprite.width;
        _pulseSprite.height = _nguiSprite.height;
        _pulseSprite.transform.localPosition = Vector3.zero;
        _startColor = _nguiSprite.color;
        _startSize = _nguiSprite.transform.localScale;
        if (!_pulse)
        {
            _pulseSprite.gameObject.SetActive(false);
        }
    }

    void UpdateAlpha()
    {
        _alphaUpdate.a = _alphaValue;
        _pulseSprite.color = _alphaUpdate;
    }

    void UpdateScale()
    {
        // The offset is added to each axis, so a start scale of (1,1,1) reaches (1.75,1.75,1.75).
        _pulseSprite.transform.localScale = new Vector3(_startSize.x + _scaleValue, _startSize.y + _scaleValue, _startSize.z + _scaleValue);
    }
}
