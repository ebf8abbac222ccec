// Stand-in for NGUI's UIPopupList (outside Unity asset): only what the game's scripts call.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A drop-down list of strings; changing the value runs onChange.</summary>
public class UIPopupList : MonoBehaviour
{
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    private string mValue;

    public string value
    {
        get => mValue;
        set
        {
            if (mValue == value) return;
            mValue = value;
            UIPopupList before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
            }
            finally
            {
                current = before;
            }
        }
    }
}
