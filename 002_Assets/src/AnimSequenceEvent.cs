/*
 * Holds the serialized settings for one step of an animation sequence. Four flags choose which of
 * an animation clip, an audio clip, a UnityEvent and a tween the step uses, and each of these has
 * its own delay.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class AnimSequenceEvent
{
    public bool UseAnimation;
    public bool UseEvent;
    public bool UseAudio;
    public bool UseTween;
    public float LongestTime;

    /// <summary>
    /// The [HideInInspector] fields below are still serialized, because they are public fields of a
    /// [Serializable] class, but Unity's default inspector does not draw them.
    /// </summary>
    [HideInInspector]
    public AnimationClip AnimationAction;
    [HideInInspector]
    public float AnimationActionDelay = 0f;

    [HideInInspector]
    public AudioClip AudioAction;
    [HideInInspector]
    public float AudioActionDelay = 0f;

    [HideInInspector]
    public UnityEvent EventAction;
    [HideInInspector]
    public float EventActionDelay = 0f;

    [HideInInspector]
    public GameObject TweenObject;
    [HideInInspector]
    public string TweenId;
    [HideInInspector]
    public float TweenActionDelay = 0f;
    [HideInInspector]
    public DG.Tweening.DOTweenAnimation LoadedTween;

    [HideInInspector]
    public int EventIndex;

    [HideInInspector]
    public int SequencePointIndex;

    [HideInInspector]
    public float SequencePointLength = 0f;

    [HideInInspector]
    public float OverrideNextStepTime = 0f;
    [HideInInspector]
    public bool HasOverride = false;
}
