/*
 * Plays an inspector-built list of steps, where each event can start an animation clip, an audio
 * clip, a callback or a DOTween animation after its own delay. PlaySequencer starts a run.
 * PlaySequence and PlayEvents launch one step's delayed coroutines, and an Invoke of
 * NextSequenceDelay after the step's longest length moves to the next or previous step until
 * FinishedSequence ends the run. Runs go forward from the first step or backward from the last. A
 * request for the opposite direction made during a run is queued and started when the run
 * finishes. GetLongestTime and CalculateTotalLength share the timing rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class AnimationSequence : MonoBehaviour
{
    /// <summary>
    /// True from a run's setup in PlaySequence until FinishedSequence or StopSequence; while it is
    /// set, PlaySequencer queues a request instead of starting one.
    /// </summary>
    private bool _playing;
    /// <summary>
    /// Holds an opposite-direction request made during a run. At most one of the two flags can be
    /// set, since each depends on the opposite value of _lastWasForward, and the next run's setup
    /// clears both.
    /// </summary>
    private bool _queueReverse;
    private bool _queueForward;
    /// <summary>
    /// Direction of the current run: when set, NextSequenceDelay steps by -1 and tween events play
    /// backwards.
    /// </summary>
    private bool _reverse;
    /// <summary>
    /// Direction of the current or last run, which PlaySequencer compares a new request against.
    /// </summary>
    private bool _lastWasForward;
    public AnimSequence[] Sequences;
    public static AnimationSequence Instance;
    [HideInInspector]
    public float TotalAnimationTime;
    [HideInInspector]
    public int CurrentSequence;
    [HideInInspector]
    public ScriptableObject SaveData;
    [HideInInspector]
    public float ElapsedTime;
    [SerializeField]
    [HideInInspector]
    public readonly List<string> CurrentEvents = new List<string>();
    private Animation _animation;
    private AudioSource _audio;

    /// <summary>
    /// Runs in the editor after inspector edits, so totals and event numbers stay current without
    /// entering play mode.
    /// </summary>
    private void OnValidate()
    {
        CalculateTotalLength();

        SetEventIndexReferences();
    }

    void Awake()
    {
        // Animation and audio events use these cached components, so events of those kinds require
        // them on this GameObject.
        _animation = GetComponent<Animation>();
        _audio = GetComponent<AudioSource>();
    }

    public void PlaySequencer(bool reverse = false)
    {
        // While a run is playing, a request in the same direction is dropped and one in the
        // opposite direction is queued for FinishedSequence.
        if (!_playing)
        {
            PlaySequence(0, reverse);
        }
        else
        {
            if (_lastWasForward)
            {
                if (reverse)
                {
                    _queueReverse = true;
                }
            }
            else
            {
                if (!reverse)
                {
                    _queueForward = true;
                }
            }
        }
    }

    /// <summary>
    /// Cancels waiting event coroutines, the progress coroutine and the pending NextSequenceDelay
    /// invoke. Tweens, animation and audio already started keep going. The next forward run
    /// starts again at the first step.
    /// </summary>
    public void StopSequence()
    {
        StopAllCoroutines();
        CancelInvoke();
        _playing = false;
        CurrentSequence = 0;
    }

    private void PlaySequence(int sequence = 0, bool rewind = false)
    {
        //If its the first time being called, do some setup
        if (!_playing)
        {
            // Setup happens only when no run is active. Later calls from NextSequenceDelay pass no
            // rewind flag, so the direction fixed here holds for the whole run.
            _lastWasForward = !rewind;
            _reverse = rewind;
            _playing = true;
            CurrentEvents.Clear();
            _queueForward = false;
            _queueReverse = false;
            if (_reverse)
            {
                // A reverse run ignores the passed index and starts at the last step; with no
                // steps this is -1, and the run finishes at once.
                sequence = Sequences.Length - 1;
                CurrentSequence = sequence;
            }
            else
            {
                // Forward runs rewind every tween first so DOPlayForward starts from the
                // beginning; reverse runs play backwards from where the tweens stand.
                ResetTweens();
            }
            StartCoroutine(ProgressIterator());
        }

        //If we're not done the show, keep going.
        if (!_reverse)
        {
            // Forward runs use indexes 0 to Length-1 and then finish; with three steps,
            // NextSequenceDelay passes 1, 2 and then 3, which ends the run.
            if (sequence < Sequences.Length)
            {
                //Set up the events
                PlayEvents(sequence);
            }
            else
            {
                //Done the show.
                FinishedSequence();
            }
        }

        else
        {
            if (0 <= sequence)
            {
                PlayEvents(sequence);
            }
            else
            {
                //Done the show.
                FinishedSequence();
            }
        }
    }

    private IEnumerator PlaySequenceEvents(float delay, SequenceEventType type, AnimSequenceEvent sequenceEvent)
    {
        // Each channel of an event waits for its own delay, so the kinds within one event can
        // start at different times; StopSequence cancels any still waiting.
        yield return new WaitForSeconds(delay);

        switch (type)
        {
            case SequenceEventType.AnimEvent:
                if (_animation.isPlaying)
                {
                    _animation.CrossFade(sequenceEvent.AnimationAction.name, 0.2f);
                }
                _animation.clip = sequenceEvent.AnimationAction;
                _animation.Play();
                CurrentEvents.Add(sequenceEvent.AnimationAction.name + "*ANIMATION*" + "  Event# " + sequenceEvent.EventIndex + "  Sequence Point# " + sequenceEvent.SequencePointIndex + "  Elapsed Time: "+ElapsedTime);
                break;
            case SequenceEventType.AudioEvent:
                _audio.clip = sequenceEvent.AudioAction;
                _audio.Play();
                CurrentEvents.Add(sequenceEvent.AudioAction.name + "*AUDIO*" + "  Event# " + sequenceEvent.EventIndex + "  Sequence Point# " + sequenceEvent.SequencePointIndex + "  Elapsed Time: " + ElapsedTime);
                break;
            case SequenceEventType.FunctionEvent:
                sequenceEvent.EventAction.Invoke();
                CurrentEvents.Add(sequenceEvent.EventAction + "*SCRIPTFUNCTION*" + "  Event# " + sequenceEvent.EventIndex + "  Sequence Point# " + sequenceEvent.SequencePointIndex + "  Elapsed Time: " + ElapsedTime);
                break;
            case SequenceEventType.TweenEvent:
                // The same loaded tween serves both directions, and the run's direction picks
                // which way it plays.
                if (_reverse)
                {
                    sequenceEvent.LoadedTween.DOPlayBackwards();
                }
                else
                {
                    sequenceEvent.LoadedTween.DOPlayForward();
                }

                CurrentEvents.Add(sequenceEvent.LoadedTween + "*SCRIPTFUNCTION*" + "  Event# " + sequenceEvent.EventIndex + "  Sequence Point# " + sequenceEvent.SequencePointIndex + "  Elapsed Time: " + ElapsedTime);
                break;
        }
    }

    private void PlayEvents(int index)
    {
        var seqeunceProp = (Sequences[index]);

        for (int j = 0; j < seqeunceProp.SequenceEvents.Count; j++)
        {
            var sequenceEvent = seqeunceProp.SequenceEvents[j];
            
            // The longest event sets the wait below, as in TotalAnimationTime. In a step with an
            // override, every event returns the override.
            seqeunceProp.LongestEvent = Mathf.Max(seqeunceProp.LongestEvent, GetLongestTime(sequenceEvent));

            // Each enabled channel gets its own coroutine.
            if (sequenceEvent.UseAudio)
            {
                StartCoroutine(PlaySequenceEvents(sequenceEvent.AudioActionDelay, SequenceEventType.AudioEvent, sequenceEvent));
            }

            if (sequenceEvent.UseAnimation)
            {
                StartCoroutine(PlaySequenceEvents(sequenceEvent.AnimationActionDelay, SequenceEventType.AnimEvent, sequenceEvent));
            }

            if (sequenceEvent.UseEvent)
            {
                StartCoroutine(PlaySequenceEvents(sequenceEvent.EventActionDelay, SequenceEventType.FunctionEvent, sequenceEvent));
            }

            if (sequenceEvent.UseTween)
            {
                StartCoroutine(PlaySequenceEvents(sequenceEvent.TweenActionDelay, SequenceEventType.TweenEvent, sequenceEvent));
            }
        }
        CurrentEvents.Add("----------");
        // The step advances after LongestEvent seconds whether or not the coroutines have
        // finished, so audio and callbacks never lengthen a step. LongestEvent is stored on the
        // step and is only ever raised through Mathf.Max.
        Invoke("NextSequenceDelay", seqeunceProp.LongestEvent);
    }

    public float GetLongestTime(AnimSequenceEvent sequenceEvent)
    {
        // An override wins outright: the first step in array order that contains this event and
        // has any OverrideNextStepTime above 0 returns that step's largest override.
        for (var index = 0; index < Sequences.Length; index++)
        {
            var thisSequence = Sequences[index];
            if (thisSequence.SequenceEvents.Contains(sequenceEvent) && HasLengthOverride(Sequences[index]) > 0)
            {
                return (HasLengthOverride(Sequences[index]));
            }
        }

        // Otherwise the result is the longer of two sums: clip length plus its delay, and tween
        // duration plus both delays. A 2 s clip with a 0.5 s delay gives 2.5, and a 1 s tween with
        // a 1.5 s event delay and a 0.5 s tween delay gives 3, so 3 is returned. Audio and
        // callbacks add nothing, and the result is 0 when neither sum applies.
        var longestTime = 0f;

        if (sequenceEvent.UseAnimation && sequenceEvent.AnimationAction != null )
        {
            var animationActionLength = sequenceEvent.AnimationAction.length + sequenceEvent.AnimationActionDelay;
            if (animationActionLength > longestTime)
            {
                longestTime = animationActionLength;
            }
        }

        if (sequenceEvent.UseTween && sequenceEvent.LoadedTween != null)
        {
            var tweenActionLength = sequenceEvent.LoadedTween.duration + sequenceEvent.TweenActionDelay + sequenceEvent.LoadedTween.delay;
            if (tweenActionLength > longestTime)
            {
                longestTime = tweenActionLength;
            }
        }

        return longestTime;
    }

    public float HasLengthOverride(AnimSequence sequencePoint)
    {
        // Largest OverrideNextStepTime in the step. It is 0 for an empty step or when none is
        // positive, which callers treat as no override.
        var foundValue = 0f;
        foreach (var sequenceEvent in sequencePoint.SequenceEvents)
        {
            if (sequenceEvent.OverrideNextStepTime > foundValue)
            {
                foundValue = sequenceEvent.OverrideNextStepTime;
            }
        }
        return foundValue;
    }

    private void CalculateTotalLength()
    {
        // Each step counts its override if any event has one above 0, and its longest event
        // otherwise; the step lengths add up to TotalAnimationTime.
        var totalLength = 0f;
        for (var index = 0; index < Sequences.Length; index++)
        {
            var sequencePoint = Sequences[index];
            var sequencePointLength = 0f;
            var overrideLength = 0f;
            for (var index1 = 0; index1 < sequencePoint.SequenceEvents.Count; index1++)
            {
                var sequenceEvent = sequencePoint.SequenceEvents[index1];
                if (sequenceEvent.OverrideNextStepTime > 0 && sequenceEvent.OverrideNextStepTime > overrideLength)
                {
                    overrideLength = sequenceEvent.OverrideNextStepTime;
                }

                if (GetLongestTime(sequenceEvent) > sequencePointLength)
                {
                    sequencePointLength = GetLongestTime(sequenceEvent);
                }
            }

            if (overrideLength > 0)
            {
                sequencePointLength = overrideLength;
            }

            totalLength += sequencePointLength;
            //Add the length of the event for future display.
            for (var index1 = 0; index1 < sequencePoint.SequenceEvents.Count; index1++)
            {
                // Each event stores the running total up to the end of its step, rounded to two
                // places: steps of 1.234 s and 2 s store 1.23 and 3.23, while TotalAnimationTime
                // keeps 3.234.
                sequencePoint.SequenceEvents[index1].SequencePointLength = (float)Math.Round(totalLength, 2);
            }
        }
        TotalAnimationTime = totalLength;
    }

    IEnumerator ProgressIterator()
    {
        var startTime = Time.time;
        while (_playing)
        {
            // Mathf.Lerp clamps its fraction to 0..1, so ElapsedTime stops at TotalAnimationTime
            // if the run takes longer than computed.
            ElapsedTime = Mathf.Lerp(0, TotalAnimationTime, (Time.time - startTime) / TotalAnimationTime);
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Called by the Invoke in PlayEvents. PlaySequence finishes the run once the index leaves the
    /// array.
    /// </summary>
    private void NextSequenceDelay()
    {
        if (_reverse)
        {
            CurrentSequence--;
        }
        else
        {
            CurrentSequence++;
        }
        PlaySequence(CurrentSequence);
    }

    private void FinishedSequence()
    {
        CurrentEvents.Add("Finished At: " + ElapsedTime);
        ElapsedTime = 0;
        _playing = false;
        CurrentSequence = 0;
        // A queued run starts from here, and its setup clears both queue flags.
        _lastWasForward = !_reverse;
        if (_queueReverse)
        {
            PlaySequencer(true);
        }

        if (_queueForward)
        {
            PlaySequencer(false);
        }
    }

    public void ClearEvents()
    {
        // With no steps left, any later run finishes as soon as it starts.
        Sequences = new AnimSequence[0];
        CurrentEvents.Clear();
        CalculateTotalLength();
    }

    private void OnDisabled()
    {
        CurrentEvents.Clear();
    }

    public int GetSequenceOfEvent(AnimSequenceEvent sequenceEvent)
    {
        // Returns the zero-based index of the first step containing the event, or -1 when no step
        // does, while the log uses one-based numbers.
        var thisSequence = Sequences.FirstOrDefault(x => x.SequenceEvents.Contains(sequenceEvent));

        return Array.IndexOf(Sequences, thisSequence);
    }

    private void SetEventIndexReferences()
    {
        for (var index = 0; index < Sequences.Length; index++)
        {
            var sequencePoint = Sequences[index];
            for (var index1 = 0; index1 < sequencePoint.SequenceEvents.Count; index1++)
            {
                var sequenceEvent = sequencePoint.SequenceEvents[index1];
                // One-based numbers shown in CurrentEvents entries.
                sequenceEvent.SequencePointIndex = index + 1;
                sequenceEvent.EventIndex = index1 + 1;
            }
        }
    }

    public void LoadTweens()
    {
        CurrentEvents.Clear();

        var hasError = false;

        for (var index = 0; index < Sequences.Length; index++)
        {
            var sequencePoint = Sequences[index];
            for (var index1 = 0; index1 < sequencePoint.SequenceEvents.Count; index1++)
            {
                var sequenceEvent = sequencePoint.SequenceEvents[index1];
                if (sequenceEvent.UseTween)
                {
                    // Picks the tween for each tween event. If TweenObject has exactly one
                    // DOTweenAnimation, that one is used whatever its id; otherwise the single one
                    // whose id equals TweenId is used.
                    var allTweens = new List<DOTweenAnimation>();
                    
                    if (sequenceEvent.TweenObject.GetComponents<DOTweenAnimation>() != null)
                    {
                        allTweens.AddRange(sequenceEvent.TweenObject.GetComponents<DOTweenAnimation>());
                    }

                    var possibleTweens = new List<DOTweenAnimation>();
                    
                    if (sequenceEvent.TweenObject.GetComponents<DOTweenAnimation>() != null)
                    {
                        foreach (var dotTween in allTweens)
                        {
                            if (dotTween.id == sequenceEvent.TweenId)
                            {
                                possibleTweens.Add(dotTween);
                            }
                        }
                    }

                    // With ids a, b, a and TweenId b, one match is found. With TweenId a there are
                    // two matches and nothing is assigned here. When neither count is one,
                    // LoadedTween keeps whatever it held before, and the check below reports on
                    // that value.
                    if (possibleTweens.Count == 1 || allTweens.Count == 1)
                    {
                        if (allTweens.Count == 1)
                        {
                            sequenceEvent.LoadedTween = allTweens[0];
                        }
                        else if (possibleTweens.Count == 1)
                        {
                            sequenceEvent.LoadedTween = possibleTweens[0];
                        }
                    }

                    if (sequenceEvent.LoadedTween != null)
                    {
                        CurrentEvents.Add("Added tween " + sequenceEvent.TweenId + " on " + sequenceEvent.TweenObject.name);
                    }
                    else
                    {
                        CurrentEvents.Add("Failed to find a tween on Event");
                        hasError = true;
                    }
                }
            }
        }
        
        CurrentEvents.Add(!hasError ? "Loading completed without errors" : "Loading completed WITH errors");

        // Tween durations feed GetLongestTime, so totals are recomputed after loading.
        CalculateTotalLength();
    }

    /// <summary>
    /// Selects which action PlaySequenceEvents performs after its delay.
    /// </summary>
    public enum SequenceEventType
    {
        AnimEvent,
        FunctionEvent,
        AudioEvent,
        TweenEvent
    }

    private void ResetTweens()
    {
        foreach (var sequencePoint in Sequences)
        {
            foreach (var sequenceEvent in sequencePoint.SequenceEvents)
            {
                if (sequenceEvent.UseTween)
                {
                    // Rewinds every DOTweenAnimation on the object, not just the loaded one.
                    var allTweens = sequenceEvent.TweenObject.GetComponents<DOTweenAnimation>();
                    foreach (var dotTween in allTweens)
                    {
                        dotTween.DORewind();
                    }
                }
            }
        }
    }
}
