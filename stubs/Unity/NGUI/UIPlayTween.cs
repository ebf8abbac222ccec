// Stand-in for NGUI's UIPlayTween (outside Unity asset): only what the game's scripts call.
using AnimationOrTween;
using UnityEngine;

/// <summary>Plays the tweens of one group on a target object (and optionally its children).</summary>
public class UIPlayTween : MonoBehaviour
{
    public GameObject tweenTarget;
    public int tweenGroup;
    public Direction playDirection = Direction.Forward;
    public bool includeChildren;

    /// <summary>Plays each matching tween forward when forward and playDirection agree, else in reverse; Toggle flips each tween.</summary>
    public void Play(bool forward)
    {
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
        {
            if (tw.tweenGroup != tweenGroup) continue;
            if (playDirection == Direction.Toggle)
            {
                tw.Toggle();
            }
            else
            {
                bool fw = playDirection == Direction.Reverse ? !forward : forward;
                tw.Play(fw);
            }
        }
    }
}
