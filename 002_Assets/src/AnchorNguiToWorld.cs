/*
 * Keeps this UI object floating near a world object. Each frame it measures the child "bg"
 * collider, computes a target offset from the anchor and eases toward it with SmoothDamp, jumping
 * straight there when it is more than 500 units away. Its scale is set directly from the main
 * camera's orthographic size.
 */
using UnityEngine;

public class AnchorNguiToWorld : MonoBehaviour
{
    public GameObject AnchorObject;
    public float ObjectXBounds;
    public float ObjectZBounds;
    public float SmoothPositionSpeed = 0.1F;
    public float SmoothScaleSpeed = 0.05F;

    private BoxCollider _objectBoundBox;

    private Vector3 targetPos;
    private Vector3 targetSize;
    private Vector3 _positionVelocity = Vector3.zero;
    private Vector3 _scaleVelocity = Vector3.zero;

    void Awake()
    {
        _objectBoundBox = transform.FindChild("bg").GetComponent<BoxCollider>();
    }

    void Update()
    {
        if (AnchorObject == null) return;
        CalculateBounds();
        CalculatePosition();
        SmoothPosition();
    }

    void CalculateBounds()
    {
        ObjectXBounds = _objectBoundBox.bounds.size.x;
        ObjectZBounds = _objectBoundBox.bounds.size.z;
    }

    void CalculatePosition()
    {
        // Places the panel half its width plus 20 to the left of the anchor, half its depth plus
        // 10 below it, and 50 above it in y.
        var targetX = AnchorObject.transform.position.x - (ObjectXBounds * 0.5f) - 20;
        var targetZ = AnchorObject.transform.position.z - (ObjectZBounds * 0.5f) - 10;
        targetPos = new Vector3(targetX, AnchorObject.transform.position.y + 50, targetZ);
        // An orthographic size of 200 gives a scale of 0.35, and halving the size halves the
        // scale.
        targetSize = (Vector3.one * (0.35f * Camera.main.orthographicSize / 200));
    }

    public void SetPosition()
    {
        CalculateBounds();
        CalculatePosition();
        transform.position = targetPos;
    }
    
    void SmoothPosition()
    {
        if (Vector3.Distance(transform.position, targetPos) > 500.0f)
        {
            SetPosition();
        }

        transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref _positionVelocity, SmoothPositionSpeed);
        transform.localScale = targetSize;
    }
}
