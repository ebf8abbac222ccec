// Stand-in for NGUI's UIToggle (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>A checkbox or option button holding an on/off value.</summary>
public class UIToggle : MonoBehaviour
{
    public bool value { get; set; }
}
