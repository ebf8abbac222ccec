// Stand-in for UnityEngine.AudioSource and AudioListener (Unity engine): no sound is made; play state follows the clip length in game time.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private bool m_Playing;
        private float m_StartedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;

        public float time
        {
            get => m_Playing ? Time.time - m_StartedAt : 0f;
            set => m_StartedAt = Time.time - value;
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (loop) return true;
                float length = (object)clip != null ? clip.length : 0f;
                if (Time.time - m_StartedAt < length) return true;
                m_Playing = false;
                return false;
            }
        }

        public void Play()
        {
            m_Playing = (object)clip != null;
            m_StartedAt = Time.time;
        }

        public void PlayDelayed(float delay)
        {
            m_Playing = (object)clip != null;
            m_StartedAt = Time.time + delay;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        /// <summary>
        /// Empty body, so the call does nothing. Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public void Stop() => m_Playing = false;

        /// <summary>
        /// Same as Stop: time reads 0 while paused, and after UnPause it includes the paused span.
        /// Unity keeps the playback position on pause.
        /// </summary>
        public void Pause() => m_Playing = false;

        public void UnPause() => m_Playing = (object)clip != null;
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
