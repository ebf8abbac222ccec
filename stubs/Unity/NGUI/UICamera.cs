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

    /// <summary>How far in pixels the mouse moves while pressed before a drag starts.</summary>
    public float mouseDragThreshold = 4f;

    /// <summary>How far in pixels a drag may move before its release is no click.</summary>
    public float mouseClickThreshold = 10f;

    /// <summary>The object pressed and not yet released.</summary>
    private static GameObject s_Pressed;

    private static Vector2 s_PressedAt;
    private static bool s_DragStarted;
    private static bool s_ClickCancelled;

    private static int s_LastFrame = -1;

    /// <summary>
    /// Turns the pointer into NGUI's events, once a frame: OnPress(true) when the button goes down,
    /// OnPress(false) and OnClick when it comes up; while it is down and the pointer has moved past the drag
    /// threshold, OnDragStart, then OnDrag(delta) on each move, and OnDragEnd before the release (a drag past
    /// the click threshold sends no OnClick). Widgets have no layout outside Unity, so no widget is ever under
    /// the pointer and the events go to fallThrough.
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
            s_PressedAt = lastTouchPosition;
            s_DragStarted = s_ClickCancelled = false;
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
            lastTouchPosition = Input.mousePosition;
            if (s_DragStarted) pressed.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
            pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            if (!s_ClickCancelled) pressed.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
        else if (Input.GetMouseButton(0) && s_Pressed != null)
        {
            Vector2 position = Input.mousePosition;
            Vector2 delta = position - lastTouchPosition;
            lastTouchPosition = position;
            float moved = (position - s_PressedAt).magnitude;
            if (!s_DragStarted && moved > mouseDragThreshold)
            {
                s_DragStarted = true;
                s_Pressed.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
            }
            if (moved > mouseClickThreshold) s_ClickCancelled = true;
            if (s_DragStarted && delta != Vector2.zero)
            {
                s_Pressed.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
