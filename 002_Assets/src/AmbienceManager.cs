/*
 * Drives the ambience channel from game-state changes. Entering the base state picks a looping
 * ambience clip and starts a self-repeating chain of randomly timed one-shot triggers. Any other
 * state stops the channel and every coroutine on this component. The chosen id, or null, then goes
 * to the inherited Play, and this class overrides the sound-on check and the restart check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

public class AmbienceManager : GameStateAudio
{
    private void Awake()
    {
        CallbackDelay = 0.1f;
        Channel = AudioChannel.Ambience;
    }

    public override void GameStateChanged(GameState state)
    {
        var clipId = string.Empty;
        switch (state)
        {
            case GameState.Base:
                clipId = RandomAmbienceLoop();
                BeginAmbienceTriggers();
                break;
            case GameState.Map:
            case GameState.AttackScreen:
            default:
		        AudioHandler.Instance.StopAudioChannel(Channel);
		        // Ends the pending trigger coroutine started by BeginAmbienceTriggers; without
		        // this the trigger chain would keep rescheduling itself outside the base.
		        StopAllCoroutines();
		        clipId = null;
		        break;
        }

        Play(clipId);
    }

    protected override bool ShouldPlay()
    {
	    return JalberelGame.IsSoundOn;
    }

    IEnumerator CallbackAfterSeconds(float timer, Action callback)
    {
        yield return new WaitForSeconds(timer);
        callback();
    }

    protected override bool ShouldStartNew(string newClipId)
    {
        // A new clip starts unless the same id is already sounding on this channel. For example,
        // re-entering the base while ambience_loop still plays keeps it instead of restarting it.
        return !(newClipId == CurrentClipId && AudioHandler.Instance.AudioChannelIsPlaying(Channel));
    }

    private void BeginAmbienceTriggers()
    {
        var rand = new Random();
        // Next's upper bound is exclusive, so the wait is a whole number of seconds from 10 to 39.
        float timer = rand.Next(10, 40);
        Debugger.Info("Playing ambience trigger in " + timer + "s", Debugger.LogCategory.Audio);
        StartCoroutine(
            CallbackAfterSeconds(timer, PlayRandomAmbienceTrigger)
            );
    }

    private void PlayRandomAmbienceTrigger()
    {
        Debugger.Info("Playing ambience trigger now", Debugger.LogCategory.Audio);
        if (ShouldPlay())
        {
            AudioHandler.Instance.PlayAudio(RandomAmbienceTrigger(), AudioChannel.Ambience);
        }
        // Reschedules even when sound is off, so the chain keeps running silently; only
        // StopAllCoroutines in GameStateChanged ends it.
        BeginAmbienceTriggers();
    }


    private string RandomAmbienceTrigger()
    {
        var clips = new[]
        {
            "ambience_trigger_1", "ambience_trigger_2", "ambience_trigger_3", "ambience_trigger_4", "ambience_trigger_5",
            "ambience_trigger_6", "ambience_trigger_7", "ambience_trigger_8", "ambience_trigger_9"
        };
        var rand = new Random();
        // With 9 names, Next(0, 9) yields an index from 0 to 8, so every entry is reachable and
        // none is out of range.
        var newClip = rand.Next(0, clips.Length);
        return clips[newClip];
    }

    public string RandomAmbienceLoop()
    {
        var clips = new[]
        {
            "ambience_loop"
        };
        var rand = new Random();
        var newClip = rand.Next(0, clips.Length);
        return clips[newClip];
    }

}
