// Stand-in for NGUI's UISlider (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A slider holding a value from 0 to 1, snapped to numberOfSteps positions when that is above 1.</summary>
public class UISlider : MonoBehaviour
{
    public int numberOfSteps;

    private float mValue = 1f;

    public float value
    {
        get => mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            mValue = v;
        }
    }
}
