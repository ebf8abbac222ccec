/*
 * Plays sound effects on the Fx channel. It handles one-shots, a click sound followed by a looping
 * building sound, collection count-up sounds picked at random, a timed money roll, and waterfall
 * ambience found by tag. The base GameStateAudio supplies Channel, CurrentClipId and the
 * Play/ClipOver cycle; this class sets the channel in Awake and gates most calls on the sound
 * setting. Waterfalls are gathered and stopped on each game-state change, then restarted only on
 * the base screen with sound on. A building click starts the building's loop through the
 * completion callback of the click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using UnityEngine;
using Random = System.Random;

public partial class FxManager : GameStateAudio
{
    /// <summary>
    /// Empty until the first GameStateChanged call, so a sound toggle before that call affects no
    /// waterfalls.
    /// </summary>
    private List<AudioSource> _waterfalls = new List<AudioSource>();

    private void Awake()
    {
        CallbackDelay = 0f;
        Channel = AudioChannel.Fx;
    }

    /// <summary>
    /// This method hides the base method rather than overriding it. Only calls made through an
    /// FxManager reference run the waterfall step before the base handling.
    /// </summary>
    public new void AudioToggled()
    {
        if (!ShouldPlay())
        {
            DisableWaterfalls();
        }
        else
        {
            EnableWaterfalls();
        }

        base.AudioToggled();
    }

    /// <summary>
    /// Rebuilds the list on each call and stops each source it finds. Every object tagged
    /// "waterfall" must carry an AudioSource.
    /// </summary>
    private void getWaterfalls()
    {
        var waterfallObjects = GameObject.FindGameObjectsWithTag("waterfall");
        _waterfalls = new List<AudioSource>();
        foreach (var waterfallObject in waterfallObjects)
        {
            var source = waterfallObject.GetComponent<AudioSource>();
            _waterfalls.Add(source);
            source.Stop();
        }
    }

    private void DisableWaterfalls()
    {
        foreach (var waterfall in _waterfalls)
        {
            waterfall.Stop();
        }
    }

    private void EnableWaterfalls()
    {
        foreach (var waterfall in _waterfalls)
        {
            waterfall.Play();
        }
    }

    public override void GameStateChanged(GameState state)
    {
        getWaterfalls();
        // Waterfalls keep silent except on the base screen with sound on. There, after getWaterfalls
        // has stopped them, they are started again.
        if (!(state == GameState.Base && ShouldPlay()))
        {
            DisableWaterfalls();
        }
        else
        {
            EnableWaterfalls();
        }
    }

    protected override bool ShouldPlay()
    {
        return JalberelGame.IsSoundOn;
    }

    /// <summary>
    /// Refuses only a restart of the current clip while the channel is still playing. Any other
    /// clip is allowed.
    /// </summary>
    protected override bool ShouldStartNew(string newClipId)
    {
        return !(newClipId == CurrentClipId && AudioHandler.Instance.AudioChannelIsPlaying(Channel));
    }

    public void PlayOneShot(string clipId, float pitch = 1)
    {
        if (!ShouldPlay())
        {
            return;
        }

        AudioHandler.Instance.PlayOneShot(clipId, pitch);
    }

    public void PlayFxAudio(string clipId, float volume = 1, float pitch = 1, bool loop = false)
    {
        // Unlike PlayOneShot, this does not check ShouldPlay. Volume is passed as the last
        // argument.
        AudioHandler.Instance.PlayAudio(clipId, AudioChannel.Fx, loop, null, 0f, null, pitch, volume);
    }

    public void PlayMoneyRollSound(float duration = 0.25f, float repeatRate = 0.05f)
    {
        StartCoroutine(PlayMoneyRollSoundIEnumerator(duration, repeatRate));
    }

    /// <summary>
    /// Plays one swish, then plays money_countup_2 every repeatRate seconds, each at a random pitch
    /// between 0.9 and 1.1, until the elapsed time reaches duration. The defaults give about five
    /// count-up plays. A repeatRate of zero or less never ends the loop.
    /// </summary>
    private IEnumerator PlayMoneyRollSoundIEnumerator(float duration = 0.25f, float repeatRate = 0.05f)
    {
        AudioHandler.Instance.PlayOneShot("ui_add_troop_swish", 1f);
        var timePlayed = 0f;
        while (duration > timePlayed)
        {
            var pitch = UnityEngine.Random.Range(0.9f, 1.1f);
            AudioHandler.Instance.PlayOneShot("money_countup_2", pitch);
            yield return new WaitForSeconds(repeatRate);
            timePlayed += repeatRate;
        }
    }

    /// <summary>
    /// Plays the click clip, then starts the building loop from the completion callback with no
    /// delay.
    /// </summary>
    public void BuildingClickAndLoop(GameObjectId gameObjectId)
    {
        if (!ShouldPlay())
        {
            return;
        }

        var clipId = BuildingClickAudioClipId(gameObjectId);
        if (clipId != null)
        {
            AudioHandler.Instance.PlayAudio(clipId, Channel, false, () => BuildingLoop(gameObjectId), 0f);
        }
        else
        {
            Debugger.Warning("Missing click audio for building " + gameObjectId, Debugger.LogCategory.None);
        }
    }

    private void BuildingLoop(GameObjectId gameObjectId)
    {
        var clipId = BuildingLoopAudioClipId(gameObjectId);
        if (clipId != null)
        {
            // PlayAndForget checks ShouldPlay again, so turning sound off during the click stops
            // the loop from starting.
            PlayAndForget(clipId, true);
        }
        else
        {
            Debugger.Warning("Missing loop audio for building " + gameObjectId, Debugger.LogCategory.None);
        }
    }

    /// <summary>
    /// Maps a collection type to a random count-up clip. Food shares the money clips.
    /// </summary>
    public void PlayCollect(string what)
    {
        if (!ShouldPlay())
        {
            return;
        }

        // This value is kept only when `what` matches none of the cases.
        var clipId = "Oil";
        switch (what)
        {
            case "Oil":
                clipId = RandomOilCountUpClip();
                break;
            case "Money":
                clipId = RandomMoneyCountUp();
                break;
            case "Food":
                clipId = RandomMoneyCountUp();
                break;
            case "Xp":
                clipId = RandomXPCountUp();
                break;
        }

        // This goes through the handler's FxManager, whose PlayOneShot checks the sound setting
        // again before playing.
        AudioHandler.Instance.FxManager.PlayOneShot(clipId);
    }

    /// <summary>
    /// Any building without its own case, Farm included, gets "ui_click", so the result is never
    /// null.
    /// </summary>
    private string BuildingClickAudioClipId(GameObjectId buildingId)
    {
        switch (buildingId)
        {
            case GameObjectId.Airfield:
                return "airfield_select";
            case GameObjectId.Barrack:
                return "barrack_select";
            case GameObjectId.GuardTower:
            case GameObjectId.Bunker:
            case GameObjectId.AaTower:
                return "defense_building_select";
            case GameObjectId.Factory:
                return "factory_select";
            case GameObjectId.GeneralsMansion:
                return "generals_mansion_select";
            case GameObjectId.Radar:
                return "radar_select";
            case GameObjectId.OilPump:
            case GameObjectId.OilTank:
            case GameObjectId.Refinery:
                return "oiltank_select";
            case GameObjectId.ResearchCenter:
                return "engineer_workshop_select";
            default:
                return "ui_click";
        }
    }

    /// <summary>
    /// Returns null for buildings without a loop, and BuildingLoop then logs a warning instead.
    /// </summary>
    private string BuildingLoopAudioClipId(GameObjectId buildingId)
    {
        switch (buildingId)
        {
            case GameObjectId.Farm:
                return "farm_loop";
            case GameObjectId.Airfield:
                return "airfield_loop";
            case GameObjectId.Barrack:
                return "barrack_loop";
            case GameObjectId.GuardTower:
            case GameObjectId.Bunker:
            case GameObjectId.AaTower:
                return "defense_building_loop";
            case GameObjectId.Factory:
                return "factory_loop";
            case GameObjectId.GeneralsMansion:
                return "generals_mansion_loop";
            case GameObjectId.Radar:
                return "radar_loop";
            case GameObjectId.OilPump:
            case GameObjectId.OilTank:
            case GameObjectId.Refinery:
                return "oiltank_loop";
            case GameObjectId.ResearchCenter:
                return "engineer_workshop_loop";
            default:
                return null;
        }
    }

    private string RandomOilCountUpClip()
    {
        // The list holds a single clip, so the pick is always oil_countup_2.
        var clips = new[] { "oil_countup_2" };
        var randomizer = new Random();
        var setClip = randomizer.Next(0, clips.Length);
        return clips[setClip];
    }

    private string RandomMoneyCountUp()
    {
        var clips = new[]
        {
            "money_countup_1",
            "money_countup_2",
            "money_countup_3",
            "money_countup_4",
            "money_countup_5",
            "money_countup_6",
        };
        var randomizer = new Random();
        // Next's upper bound is exclusive, so the index runs from 0 to 5 and can reach all six
        // clips.
        var setClip = randomizer.Next(0, clips.Length);
        return clips[setClip];
    }

    private string RandomXPCountUp()
    {
        var clips = new[]
        {
            "exp_countup_1",
            "exp_countup_2",
            "exp_countup_3",
            "exp_countup_4",
        };
        var randomizer = new Random();
        var setClip = randomizer.Next(0, clips.Length);
        return clips[setClip];
    }
}
