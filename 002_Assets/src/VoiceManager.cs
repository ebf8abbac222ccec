/*
 * Plays voice lines on the Voice channel, gated by the sound setting. Clips play once without loop
 * or tracking, and game-state changes start nothing.
 */
using UnityEngine;

public class VoiceManager : GameStateAudio
{
    private void Awake()
    {
        CallbackDelay = 0f;
        Channel = AudioChannel.Voice;
    }

    /// <summary>
    /// Because this does nothing, turning sound back on resumes no voice line.
    /// </summary>
    public override void GameStateChanged(GameState state)
    {
    }

    protected override bool ShouldPlay()
    {
        return JalberelGame.IsSoundOn;
    }

    protected override bool ShouldStartNew(string newClipId)
    {
        return !(newClipId == CurrentClipId && AudioHandler.Instance.AudioChannelIsPlaying(Channel));
    }

    public void PlayOneShot(string clipId)
    {
        if (!ShouldPlay())
        {
            return;
        }

        AudioHandler.Instance.PlayOneShot(clipId);
    }
    
    public void PlayVoice(string clipId)
    {
        // PlayAndForget applies the ShouldPlay check, so this is silent when sound is off.
        PlayAndForget(clipId);
    }
}
