/*
 * Plays music on the Music channel. Base and Map get one of three main-game tracks, the attack
 * screen gets its own track, and every other state gets silence. With a 30-second CallbackDelay, a
 * finished track restarts half a minute after it ends. ShouldStartNew keeps a playing main-game
 * track instead of switching to another of the three.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = System.Random;

public class MusicManager : GameStateAudio
{
    private string[] musicClips =
    {
        "music_maingame_long",
        "music_maingame_short_1",
        "music_maingame_short_2",
    };

    private void Awake()
    {
        // This is the gap, in seconds, before ClipOver replays a finished track.
        CallbackDelay = 30f;
        Channel = AudioChannel.Music;
    }

    public override void GameStateChanged(GameState state)
    {
        var clipId = string.Empty;

        switch (state)
        {
            case GameState.Base:
            case GameState.Map:
                // The switch value is ignored here; JalberelGame.GameState decides, keeping the
                // current track when that state is already Map or Base.
                if (JalberelGame.GameState == GameState.Map || JalberelGame.GameState == GameState.Base) clipId = CurrentClipId ?? RandomMusicLoop();
                else clipId = RandomMusicLoop();

                break;
            case GameState.AttackScreen:
                clipId = "music_attack_screen";
                break;
            case GameState.Loading:
            default:
                // A null id makes Play stop the channel and log that the clip is null.
                clipId = null;
                break;
        }

        Play(clipId);
    }

    protected override bool ShouldPlay()
    {
        return JalberelGame.IsMusicOn;
    }

    protected override bool ShouldStartNew(string newClipId)
    {
        // For example, while "music_maingame_long" is playing, a request for
        // "music_maingame_short_1" is skipped. Once the channel stops, the request is allowed.
        return !(musicClips.Contains(newClipId) && musicClips.Contains(CurrentClipId) &&
                 AudioHandler.Instance.AudioChannelIsPlaying(Channel));
    }

    protected string RandomMusicLoop()
    {
        var randomizer = new Random();
        var setClip = randomizer.Next(0, musicClips.Length);

        return musicClips[setClip];
    }
}
