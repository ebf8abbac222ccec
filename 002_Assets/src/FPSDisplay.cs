/*
 * Shows a frame-rate readout in the top-left corner through the immediate-mode GUI, unless
 * Debugger.Publish is set. Update averages per-frame rates over half-second intervals, and OnGUI
 * draws the latest average in red below 10, yellow below 30 and green otherwise.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
    private const float UpdateInterval = 0.5f;

    private Rect _rect;
    private GUIStyle _style;

    private float _accum = 0;
    private int _frames = 0;
    private float _timeleft;
    private float _fps;

    void Start()
    {
        _style = new GUIStyle();
        // Label height and font size are 2% of the screen height as measured at Start.
        _rect = new Rect(5, 5, Screen.width, Screen.height * 0.02f);
        _style.alignment = TextAnchor.UpperLeft;
        _style.fontSize = (int)(Screen.height * 0.02f);
        _style.normal.textColor = Color.white;
        _style.fontStyle = FontStyle.Bold;

        _timeleft = UpdateInterval;
    }

    void Update()
    {
        _timeleft -= Time.deltaTime;
        // Adds this frame's rate scaled by timeScale; at timeScale 1, frames of 0.02 s and 0.025 s
        // add 50 and 40, which average to 45 fps.
        _accum += Time.timeScale / Time.deltaTime;
        ++_frames;

        // Interval ended - update GUI text and start new interval
        if (_timeleft <= 0.0)
        {
            _fps = _accum / _frames;
            _timeleft = UpdateInterval;

            _accum = 0.0F;
            _frames = 0;
        }
    }

    void OnGUI()
    {
        if (Debugger.Publish)
            return;

        if (_fps < 10)
        {
            _style.normal.textColor = Color.red;
        }
        else if (_fps < 30)
        {
            _style.normal.textColor = Color.yellow;
        }
        else
        {
            _style.normal.textColor = Color.green;
        }

        string text = $"{_fps:0.} fps";

        GUI.Label(_rect, text, _style);
    }
}
