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
}
