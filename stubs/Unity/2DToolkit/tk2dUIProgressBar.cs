// Stand-in for 2D Toolkit's tk2dUIProgressBar (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A progress bar holding a value from 0 to 1.</summary>
public class tk2dUIProgressBar : MonoBehaviour
{
    private float mValue;

    public float Value
    {
        get => mValue;
        set => mValue = Mathf.Clamp01(value);
    }
}
