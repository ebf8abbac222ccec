using UnityEngine;

/// <summary>
/// Handles custom animated materials that support scrolling textures, water ripple effect.
/// </summary>
public class RiverAnimation : MonoBehaviour
{
    /// <summary>
    /// Selects which entry of the renderer's materials gets the speed; it must be in range.
    /// </summary>
    public int MaterialIndex = 0;
    public float Texture1XSpeed = 0.0f;
    public float Texture1YSpeed = 0.0f;
    public float Texture2YSpeed = 0.1f;
    public float DistMapXSpeed = 0.0f;
    public float DistMapYSpeed = 0.0f;
    public float DistortionSpeed = 0.0f;

    private Renderer _rend;

    // Use this for initialization
    private void Start()
    {
        _rend = GetComponent<Renderer>();
        // Set once at start; changing DistortionSpeed later has no effect, and reading materials
        // makes per-object copies.
        _rend.materials[MaterialIndex].SetFloat("_DistortionSpeed", DistortionSpeed);
    }

    private void Update()
    {
    }
}
