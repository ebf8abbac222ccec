/*
 * Forwards presses and drag starts to GridPlacer, passing on press-down the PlayerBuildingObject
 * on this object's grandparent, which Start finds once.
 */
using UnityEngine;

public class Obsticle : InputDetector {
    private PlayerBuildingObject _intersection;

    private void Start() {
        _intersection = transform.parent.parent.gameObject.GetComponent<PlayerBuildingObject>();
    }

    public override void OnPress(bool isPressed) {
        if (isPressed)
            GridPlacer.Instance.OnPressDown(_intersection);
        else GridPlacer.Instance.OnPressUp();
    }

    public override void OnDragStart() {
        GridPlacer.Instance.DragStart();
    }
}
