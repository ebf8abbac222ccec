// Stand-in for NGUI's UISlider (outside Unity asset): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A slider holding a value from 0 to 1, snapped to numberOfSteps positions when that is above 1.</summary>
public class UISlider : MonoBehaviour
{
    /// <summary>The slider whose onChange is running (a value set from inside it notifies no one again).</summary>
    public static UISlider current;

    public int numberOfSteps;

    /// <summary>Runs when the value changes, by a drag of the thumb or set from code.</summary>
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private float mValue = 1f;

    public float value
    {
        get => mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            if (v == mValue) return;
            mValue = v;
            if (current != null) return;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = null;
            }
        }
    }
}
