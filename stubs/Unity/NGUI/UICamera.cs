// Stand-in for NGUI's UICamera (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>The NGUI event camera: which input kinds it takes, and the static state of the last touch.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>What the last touch or click hit.</summary>
    public static RaycastHit lastHit;

    /// <summary>Screen position of the last touch or click.</summary>
    public static Vector2 lastTouchPosition = Vector2.zero;

    /// <summary>The object that received the last press or click.</summary>
    public static GameObject selectedObject;

    /// <summary>Receives events that hit no UI element.</summary>
    public static GameObject fallThrough;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useController = true;

    /// <summary>The object pressed and not yet released.</summary>
    private static GameObject s_Pressed;

    private static int s_LastFrame = -1;

    /// <summary>
    /// Turns the pointer into NGUI's events, once a frame: OnPress(true) when the button goes down,
    /// OnPress(false) and OnClick when it comes up. Widgets have no layout outside Unity, so no widget
    /// is ever under the pointer and the events go to fallThrough.
    /// </summary>
    private void Update()
    {
        if (!useMouse || s_LastFrame == Time.frameCount)
        {
            return;
        }
        s_LastFrame = Time.frameCount;
        if (Input.GetMouseButtonDown(0))
        {
            lastTouchPosition = Input.mousePosition;
            s_Pressed = fallThrough;
            selectedObject = s_Pressed;
            if (s_Pressed != null)
            {
                s_Pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            }
        }
        else if (Input.GetMouseButtonUp(0) && s_Pressed != null)
        {
            var pressed = s_Pressed;
            s_Pressed = null;
            pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}
