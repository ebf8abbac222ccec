/*
 * Scrolls the main texture offset of the renderer's material at the configured speeds, only while
 * the renderer is visible.
 */
using UnityEngine;

/// <summary>
/// Handles custom animated materials that support scrolling textures.
/// </summary>
public class WaterfallAnimation : MonoBehaviour
{
    public float Texture1XSpeed;
    public float Texture1YSpeed;

    private Renderer _renderer;

    private void Start()
    {
        _renderer = GetComponent<Renderer>();
    }

    private void Update()
    {
        if (_renderer.isVisible)
        {
            // Offsets come from total elapsed time rather than accumulating, so a speed of 0.5
            // gives offset 2 after 4 seconds.
            float offset1 = Time.time*Texture1XSpeed;
            float offset2 = Time.time*Texture1YSpeed;

            _renderer.material.SetTextureOffset("_MainTex", new Vector2(offset1, offset2));
        } 
    }
}
