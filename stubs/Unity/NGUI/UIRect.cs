// Stand-in for NGUI's UIRect (outside Unity asset): the common base of widgets and panels, for TweenAlpha.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}
