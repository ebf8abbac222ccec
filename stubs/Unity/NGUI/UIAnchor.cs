// Stand-in for NGUI's UIAnchor (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Keeps the object at the centre of the container offset by relativeOffset times the container widget's size.</summary>
public class UIAnchor : MonoBehaviour
{
    public GameObject container;
    public Vector2 relativeOffset = Vector2.zero;

    protected virtual void Update()
    {
        if (container == null) return;
        UIWidget widget = container.GetComponent<UIWidget>();
        Vector3 offset = widget != null
            ? new Vector3(relativeOffset.x * widget.width, relativeOffset.y * widget.height, 0f)
            : Vector3.zero;
        Vector3 pos = container.transform.position + Vector3.Scale(offset, container.transform.lossyScale);
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
