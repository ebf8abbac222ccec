/*
 * Plays audio by pooling AudioSource components on this GameObject and assigning their indices to
 * channels. PlayAudio either takes a requested index or reuses an idle source of the channel,
 * growing the pool when none is free. It then sets the clip and its settings, fades Music and
 * Ambience in, lowers music while Voice plays, and can run a callback once the clip's length plus
 * a delay has passed. Game-state and sound-toggle notifications are forwarded to the four channel
 * managers found among its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = System.Random;


public enum AudioChannel
{
    Ambience,
    Music,
    Voice,
    Fx
};

public class AudioHandler : MonoBehaviour
{
    public static AudioHandler Instance;

    public Dictionary<string, AudioClip> AudioClips = new Dictionary<string, AudioClip>();

    /// <summary>
    /// Each channel's list holds indices into GetComponents&lt;AudioSource&gt;(). An index is
    /// registered only to the channel that created it.
    /// </summary>
    private readonly Dictionary<AudioChannel, List<int>> _audioSources = new Dictionary<AudioChannel, List<int>>();
    /// <summary>
    /// Callback coroutines are stored by source id; the array grows when a larger source id is
    /// given a callback.
    /// </summary>
    private IEnumerator[] _callbacks = new IEnumerator[20];

    private AudioSource _oneShotSource;

    [HideInInspector] public AmbienceManager AmbienceManager;
    [HideInInspector] public FxManager FxManager;
    [HideInInspector] public MusicManager MusicManager;
    [HideInInspector] public VoiceManager VoiceManager;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // Every channel gets an empty list up front, so later lookups by channel always find a
            // key on the first instance.
            foreach (AudioChannel value in Enum.GetValues(typeof(AudioChannel)))
            {
                _audioSources.Add(value, new List<int>());
            }
        }

        // GetComponent returns the first AudioSource, which is kept for PlayOneShot.
        _oneShotSource = GetComponent<AudioSource>();
        AmbienceManager = GetComponentInChildren<AmbienceManager>();
        MusicManager = GetComponentInChildren<MusicManager>();
        FxManager = GetComponentInChildren<FxManager>();
        VoiceManager = GetComponentInChildren<VoiceManager>();
        LoadPreparedSounds();
    }

    /// <summary>
    /// Clips and ids are paired by position in the two lists. A repeated id makes Dictionary.Add
    /// throw.
    /// </summary>
    private void LoadPreparedSounds()
    {
        var exec = GetComponent<ExecuteInEdit>();
        for (var i = 0; i < exec.AudioClips.Count; i++)
        {
            var clip = exec.AudioClips[i];
            var id = exec.AudioClipIds[i];
            AudioClips.Add(id, clip);
        }
    }

    public void GameStateChanged(GameState newGameState)
	{
        MusicManager.GameStateChanged(newGameState);
        AmbienceManager.GameStateChanged(newGameState);
        FxManager.GameStateChanged(newGameState);
        VoiceManager.GameStateChanged(newGameState);
    }

    public void AudioToggled()
    {
        MusicManager.AudioToggled();
        AmbienceManager.AudioToggled();
        FxManager.AudioToggled();
        VoiceManager.AudioToggled();
    }

    public int PlayAudio(string clip, AudioChannel audioChannel = AudioChannel.Fx, bool loop = false,
        Action callback = null, float callbackDelay = 0f, int? requestedSourceId = null, float pitch = 1, float volume = 1)
    {
        // A requested id skips the search for a free source of the channel.
        var sourceId = requestedSourceId ?? GetFreeAudioSource(audioChannel);

        // An explicitly requested id beyond the pool grows it, and that new source is registered
        // to the requested channel.
        if (GetComponents<AudioSource>().Length <= sourceId)
        {
            // For example, requesting id 5 with three sources present adds indices 3, 4 and 5, and
            // only 5 is registered to the channel.
            CreateAudioSources(sourceId, audioChannel);
        }

        // An unknown key returns -1 without playing, but any sources created above stay in the
        // pool.
        if (!AudioClips.ContainsKey(clip))
        {
            if (clip == null)
            {
                Debugger.Warning("AudioClip is null", Debugger.LogCategory.Audio);
            }
            else
            {
                Debugger.Warning("AudioClip missing for key " + clip + " , not playing", Debugger.LogCategory.Audio);
            }
            return -1;
        }

        var targetSource = GetComponents<AudioSource>()[sourceId];
        // A null clip under a known key only logs a warning; playback is still attempted.
        if (AudioClips[clip] == null )
            Debugger.Warning("AudioClip not found for key " + clip + " , not playing", Debugger.LogCategory.Audio);

        targetSource.clip = AudioClips[clip];
        targetSource.pitch = pitch;
        targetSource.loop = loop;
        targetSource.volume = volume;
        targetSource.Play();

        // Voice playback lowers music to 0.8; ClipEnded restores it.
        SetChannelSpecificActions(audioChannel);

        if (audioChannel == AudioChannel.Music || audioChannel == AudioChannel.Ambience)
        {
            // For Music and Ambience the fade overwrites the volume argument, starting at 0 and
            // ending at 1.
            StartCoroutine(FadeIn(sourceId));
        }

        if (callback != null)
        {
            Debugger.Info("Callback is set, playing after " +
                          GetComponents<AudioSource>()[sourceId].clip.length + callbackDelay + "s", Debugger.LogCategory.Audio);
            if (sourceId >= _callbacks.Length)
            {
                Array.Resize(ref _callbacks, sourceId + 1);
            }
            // The callback fires after one clip length plus the delay, ignoring pitch and looping.
            // For example, a 3s clip with a 0.5s delay fires at 3.5s.
            _callbacks[sourceId] =
                HandleCallback(GetComponents<AudioSource>()[sourceId].clip.length + callbackDelay, callback);
            StartCoroutine(_callbacks[sourceId]);
        }

        // Runs after one clip length to undo the voice music ducking when the source belongs to
        // Voice.
        var clipEnded = ClipEnded(GetComponents<AudioSource>()[sourceId].clip.length, sourceId);
        StartCoroutine(clipEnded);
        return sourceId;
    }

    private IEnumerator HandleCallback(float timer, Action callback)
    {
        yield return new WaitForSeconds(timer);
        callback();
    }

    private void SetChannelSpecificActions(AudioChannel audioChannel)
    {
        switch (audioChannel)
        {
            case AudioChannel.Voice:
                SetMusicVolume(0.8f);
                break;
        }
    }

    private IEnumerator ClipEnded(float timer, int sourceId)
    {
        yield return new WaitForSeconds(timer);
        Debugger.Info("Audio on AudioSource " + sourceId + " ended", Debugger.LogCategory.Audio);
        if (_audioSources[AudioChannel.Voice].Contains(sourceId))
        {
            SetMusicVolume(1);
        }
    }

    /// <summary>
    /// Returns the first registered source of the channel that is not playing. For example, if the
    /// channel owns [1, 4] and 1 is busy, it returns 4; if all are busy, it creates a new one.
    /// </summary>
    private int GetFreeAudioSource(AudioChannel audioChannel)
    {
        var audioSources = GetComponents<AudioSource>();
        for (var i = 0; i <= _audioSources[audioChannel].Count - 1; i++)
        {
            var source = audioSources[_audioSources[audioChannel][i]];
            if (!AudioSourceIsPlaying(_audioSources[audioChannel][i])) return _audioSources[audioChannel][i];
        }
        // Passing the current count as the index makes CreateAudioSources add exactly one source.
        // With 5 sources it adds index 5 and returns it.
        return CreateAudioSources(audioSources.Length, audioChannel);
    }

    private int CreateAudioSources(int minLength = 1, AudioChannel audioChannel = AudioChannel.Fx)
    {
        // The argument is an index, so adding one turns it into the number of sources needed.
        minLength++;
        while (GetComponents<AudioSource>().Length < minLength)
        {
            Debugger.Info("Creating audio source", Debugger.LogCategory.Audio);
            gameObject.AddComponent<AudioSource>();
        }
        var newSourceId = GetComponents<AudioSource>().Length - 1;
        // Only the last index is registered; any sources added before it in the loop belong to no
        // channel.
        _audioSources[audioChannel].Add(newSourceId);
        return newSourceId;
    }

    public void StopAudioSource(int sourceId, bool fadeOut = false)
    {
        Debugger.Info("Stopping playback of audio source " + sourceId + (fadeOut ? " (fadeout)" : String.Empty),
            Debugger.LogCategory.Audio);
        if (GetComponents<AudioSource>().Length <= sourceId)
        {
            // A source created here is registered to Fx, the default channel.
            CreateAudioSources(sourceId);
        }

        // Cancelling the pending callback keeps a stopped source from firing its end-of-clip
        // action.
        if (_callbacks.Length > sourceId && _callbacks[sourceId] != null)
        {
            StopCoroutine(_callbacks[sourceId]);
        }

        if (fadeOut)
        {
            StartCoroutine(FadeOut(sourceId));
        }
        else
        {
            GetComponents<AudioSource>()[sourceId].Stop();
        }
    }
    
    public bool AudioChannelIsPlaying(AudioChannel audioChannel)
    {
        var audioSources = GetComponents<AudioSource>();
        for (var i = 0; i <= _audioSources[audioChannel].Count - 1; i++)
        {
            var source = audioSources[_audioSources[audioChannel][i]];
            if (AudioSourceIsPlaying(_audioSources[audioChannel][i]))
            {
                return true;
            }
        }
        return false;
    }

    public bool AudioSourceIsPlaying(int sourceId)
    {
        // An index beyond the pool counts as not playing instead of throwing.
        return GetComponents<AudioSource>().Length > sourceId && GetComponents<AudioSource>()[sourceId].isPlaying;
    }

    /// <summary>
    /// Only playing sources change. In percentage mode the current volume is multiplied, so 0.8
    /// with 0.5 becomes 0.4.
    /// </summary>
    public void SetAudioChannelVolume(AudioChannel audioChannel, float volume, bool percentageVolume = false)
    {
        var audioSources = GetComponents<AudioSource>();
        for (var i = 0; i <= _audioSources[audioChannel].Count - 1; i++)
        {
            if (AudioSourceIsPlaying(_audioSources[audioChannel][i]))
            {
                var source = audioSources[_audioSources[audioChannel][i]];
                if (!percentageVolume)
                {
                    source.volume = volume;
                }
                else
                {
                    source.volume *= volume;
                }
            }
        }
    }

    /// <summary>
    /// Reports the volume of the first playing source in the channel, or 0 when none plays.
    /// </summary>
    public float GetAudioChannelVolume(AudioChannel audioChannel)
    {
        var audioSources = GetComponents<AudioSource>();
        for (var i = 0; i <= _audioSources[audioChannel].Count - 1; i++)
        {
            if (!AudioSourceIsPlaying(_audioSources[audioChannel][i])) continue;

            var source = audioSources[_audioSources[audioChannel][i]];
            return source.volume;
        }

        return 0;
    }

    public void StopAudioChannel(AudioChannel audioChannel)
    {
        Debugger.Info("Stopping audio channel " + Enum.GetName(typeof(AudioChannel), audioChannel),
            Debugger.LogCategory.Audio);
        for (var i = 0; i <= _audioSources[audioChannel].Count - 1; i++)
        {
            if (AudioSourceIsPlaying(_audioSources[audioChannel][i]))
            {
                // Music and Ambience fade out; other channels stop at once.
                StopAudioSource(_audioSources[audioChannel][i],
                    audioChannel == AudioChannel.Music || audioChannel == AudioChannel.Ambience);
            }
        }
    }

    /// <summary>
    /// Covers every AudioSource on the object, including the one-shot source and unregistered ones,
    /// and stops them without fading.
    /// </summary>
    public void StopAll()
    {
        var audioSources = GetComponents<AudioSource>();
        for (var i = 0; i <= audioSources.Length - 1; i++)
        {
            if (AudioSourceIsPlaying(i))
            {
                StopAudioSource(i);
            }
        }
    }

    public IEnumerator FadeOut(int sourceId, float speed = 2)
    {
        var audioSource = GetComponents<AudioSource>()[sourceId];
        // Starts from full volume whatever the current level is. Each frame t moves toward 0 by
        // deltaTime times speed: at 60 fps with speed 2, t keeps about 96.7% per frame and drops
        // below 0.1 after about 68 frames, roughly 1.1s, before the source stops.
        var t = 1f;
        while (t > 0.1f)
        {
            t = Mathf.Lerp(t, 0f, Time.deltaTime * speed);
            audioSource.volume = t;
            yield return 0;
        }

        Debugger.Info("FadeOut " + sourceId + " completed", Debugger.LogCategory.Audio);
        GetComponents<AudioSource>()[sourceId].Stop();
    }

    public IEnumerator FadeIn(int sourceId, float speed = 2)
    {
        var audioSource = GetComponents<AudioSource>()[sourceId];
        var t = 0f;
        // Rises from 0 toward 1 at the same rate as FadeOut until it passes 0.9, about 68 frames
        // at 60 fps and speed 2.
        while (t < 0.9f)
        {
            t = Mathf.Lerp(t, 1f, Time.deltaTime * speed);
            audioSource.volume = t;
            yield return 0;
        }
        // Lerp only approaches 1, so the volume is set to exactly 1 once the loop ends.
        audioSource.volume = 1f;
        Debugger.Info("FadeIn " + sourceId + " completed", Debugger.LogCategory.Audio);
    }

    /// <summary>
    /// Does nothing while music is turned off, and affects only music sources that are currently
    /// playing.
    /// </summary>
    public void SetMusicVolume(float level)
    {
        if (!JalberelGame.IsMusicOn)
            return;
        
        SetAudioChannelVolume(AudioChannel.Music, level);
    }

    /// <summary>
    /// One-shots use the first AudioSource, overlap without interrupting each other, and are not
    /// tracked by any channel.
    /// </summary>
    public void PlayOneShot(string clipId, float sourcePitch = 1)
    {
        if (!AudioClips.ContainsKey(clipId))
        {
            Debugger.Warning("AudioClip missing for key " + clipId + " , not playing", Debugger.LogCategory.Audio);
            return;
        }

        // The pitch stays set on the shared source and applies to later one-shots.
        _oneShotSource.pitch = sourcePitch;
        _oneShotSource.PlayOneShot(AudioClips[clipId]);
    }
}
