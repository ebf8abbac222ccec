using UnityEngine;

/// <summary>
/// Attach to a button and specify a target game object. You can also choose to toggle 'this' game object instead of the target one.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    /// <summary>
    /// Sets the target to state on every click rather than toggling it. A null target does nothing.
    /// </summary>
    void OnClick()
    {
        if (target != null)
        {
            NGUITools.SetActive(target, state);
        }
    }
}
