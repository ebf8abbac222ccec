// Stand-in for NGUI's UIInput (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A text field: holds the typed value and shows it on its label.</summary>
public class UIInput : MonoBehaviour
{
    public UILabel label;

    private string mValue = string.Empty;

    public string value
    {
        get => mValue;
        set
        {
            mValue = value ?? string.Empty;
            if (label != null) label.text = mValue;
        }
    }

    /// <summary>True while the field has the keyboard focus.</summary>
    public bool isSelected { get; set; }
}
