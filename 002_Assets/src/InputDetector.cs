/*
 * Empty virtual press, click, select and drag handlers; subclasses such as Obsticle override only
 * what they need.
 */
using UnityEngine;

public class InputDetector : MonoBehaviour {
    public virtual void OnPress(bool isPressed) { }

    public virtual void OnClick() { }

    public virtual void OnSelect(bool isSelected) { }

    public virtual void OnDragStart() { }

    public virtual void OnDrag(Vector2 delta) { }

    public virtual void OnDragEnd() { }
}
