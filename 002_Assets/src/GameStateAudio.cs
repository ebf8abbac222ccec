/*
 * Base for the per-channel audio players. Subclasses set Channel and CallbackDelay in Awake and
 * define ShouldPlay, ShouldStartNew and GameStateChanged. Play stops the channel and starts the
 * new clip with ClipOver as its completion callback. ClipOver replays the same clip after
 * CallbackDelay, so a clip started by Play repeats while ShouldPlay holds. AudioToggled stops the
 * channel when playback is off and reapplies the current game state when it is on.
 */
using UnityEngine;

public abstract class GameStateAudio : MonoBehaviour
{
    protected float CallbackDelay;
    protected AudioChannel Channel;

    protected string CurrentClipId;

    public void AudioToggled()
    {
        if (!ShouldPlay())
        {
            Debugger.Info("Should not be playing on channel " + Channel + ", stopping", Debugger.LogCategory.Audio);

            AudioHandler.Instance.StopAudioChannel(Channel);
            // Forgetting the clip means the next GameStateChanged call won't treat it as still
            // current.
            CurrentClipId = null;
        }
        else
        {
            GameStateChanged(JalberelGame.GameState);
        }
    }

    public void StopAll()
    {
        Debugger.Info("Stopping all in channel " + Channel, Debugger.LogCategory.Audio);
        AudioHandler.Instance.StopAudioChannel(Channel);
    }

    protected void ClipOver()
    {
        var clipId = CurrentClipId;
        // The id is cleared before replaying so that ShouldStartNew no longer sees it as current,
        // and the same clip can start again.
        CurrentClipId = null;
        Play(clipId);
    }

    public void PlayAndForget(string clipId, bool loop = false, float sPitch = 1)
    {
        if (ShouldPlay())
        {
            // This call neither records CurrentClipId nor passes a ClipOver callback, so the clip
            // is not tracked or repeated.
            AudioHandler.Instance.PlayAudio(clipId, Channel, loop);
        }
    }

    protected void Play(string newClipId = null)
    {
        if (!ShouldStartNew(newClipId))
        {
            Debugger.Info("Already playing this clip, skipping", Debugger.LogCategory.Audio);
            return;
        }

        if (!ShouldPlay())
        {
            Debugger.Info("Should not be playing on channel " + Channel + ", stopping", Debugger.LogCategory.Audio);
            AudioHandler.Instance.StopAudioChannel(Channel);
        }
        else
        {
            CurrentClipId = newClipId;
            // Stopping first keeps only one clip on the channel. In the branch above,
            // CurrentClipId keeps its old value.
            AudioHandler.Instance.StopAudioChannel(Channel);
            if (CurrentClipId != null)
            {
                Debugger.Info("Playing audio " + newClipId + " on channel " + Channel, Debugger.LogCategory.Audio);
                AudioHandler.Instance.PlayAudio(
                    CurrentClipId,
                    Channel,
                    false, 
                    ClipOver,
                    CallbackDelay
                );
            }
            else
            {
                Debugger.Info("Clip is null on channel " + Channel, Debugger.LogCategory.Audio);
            }
        }
    }

    public abstract void GameStateChanged(GameState state);
    protected abstract bool ShouldPlay();

    protected abstract bool ShouldStartNew(string newClipId);
}
