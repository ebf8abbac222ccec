// Stand-in for NGUI's UIPanel (outside Unity asset), including the game's own patched fields
// (_ran_, _clipPos, _startingPos): only what the game's scripts call.
using UnityEngine;

/// <summary>Groups widgets and clips them to a region; nothing is drawn outside Unity.</summary>
public class UIPanel : UIRect
{
    private float mAlpha = 1f;

    /// <summary>Set once the panel has recorded its starting clip offset and position.</summary>
    public bool _ran_;
    public Vector2 _clipPos;
    public Vector3 _startingPos;

    public Vector2 clipOffset { get; set; }

    /// <summary>Clip region as (centre x, centre y, width, height).</summary>
    public Vector4 baseClipRegion { get; set; }

    public override float alpha
    {
        get => mAlpha;
        set => mAlpha = Mathf.Clamp01(value);
    }

    /// <summary>Records the starting clip offset and position, which ResetPosition of a scroll view returns to.</summary>
    protected virtual void Start()
    {
        if (_ran_) return;
        _clipPos = clipOffset;
        _startingPos = transform.localPosition;
        _ran_ = true;
    }

    /// <summary>Rebuilds the panel's draw calls; nothing is drawn outside Unity, so there is nothing to rebuild.</summary>
    public void Refresh()
    {
    }

    /// <summary>Updates the panel's widgets at once; nothing is drawn outside Unity, so there is nothing to update.</summary>
    public void UpdateSelf()
    {
    }
}
