// Stand-in for NGUI's UIScrollView (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Scrolls the content of the panel on the same object by moving the panel against its clip offset.</summary>
public class UIScrollView : MonoBehaviour
{
    /// <summary>True while the user drags the view; nothing drags it outside Unity's input.</summary>
    public bool isDragging { get; set; }

    /// <summary>Returns the panel to the clip offset and position it started with.</summary>
    public void ResetPosition()
    {
        UIPanel panel = GetComponent<UIPanel>();
        if (panel == null || !panel._ran_) return;
        panel.clipOffset = panel._clipPos;
        panel.transform.localPosition = panel._startingPos;
    }
}
