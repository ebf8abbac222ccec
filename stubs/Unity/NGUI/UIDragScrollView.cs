// Stand-in for NGUI's UIDragScrollView (outside Unity asset): only what the game's scripts call.
using UnityEngine;

/// <summary>Lets drags on this object scroll the given scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
