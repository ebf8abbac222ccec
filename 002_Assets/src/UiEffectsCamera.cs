/*
 * Singleton that gives access to the Camera on its own GameObject, plus a static helper that maps
 * a viewport corner to world space. The corner's viewport coordinates are converted with the given
 * object's world z as depth. Any unlisted corner value gives the viewport centre (0.5, 0.5).
 */
using UnityEngine;

public class UiEffectsCamera : MonoBehaviour
{
    /// <summary>
    /// Only the first instance is stored.
    /// </summary>
    public static UiEffectsCamera Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    /// <summary>
    /// Gets EffectsCamera component
    /// </summary>
    /// <returns><see cref="Camera"/> component</returns>
    public Camera GetEffectsCamera()
    {
        return GetComponent<Camera>();
    }

    /// <summary>
    /// Gets desired corner position in world coordinates
    /// </summary>
    /// <returns>desired corner position in world coordinates</returns>
    public static Vector3 GetWorldUiCornerPosition(GameObject go, Corner corner)
    {
        // A scene object named UIParticleCamera with a Camera is required. It is looked up by name
        // on every call.
        Camera uiParticleCamera = GameObject.Find("UIParticleCamera").GetComponent<Camera>();

        switch (corner)
        {
            case Corner.BottomLeft:
                return uiParticleCamera.ViewportToWorldPoint(new Vector3(0, 0, go.transform.position.z));
            case Corner.TopLeft:
                return uiParticleCamera.ViewportToWorldPoint(new Vector3(0, 1, go.transform.position.z));
            case Corner.TopRight:
                return uiParticleCamera.ViewportToWorldPoint(new Vector3(1, 1, go.transform.position.z));
            case Corner.BottomRight:
                return uiParticleCamera.ViewportToWorldPoint(new Vector3(1, 0, go.transform.position.z));
            default:
                return uiParticleCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, go.transform.position.z));
        }
    }

}
