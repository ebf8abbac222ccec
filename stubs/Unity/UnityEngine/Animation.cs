// Stand-in for UnityEngine.Animation, AnimationState and Animator (Unity engine): no poses are computed; the play state,
// parameters and clip times the game reads are kept and advance with game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        internal float m_StartedAt;
        internal bool m_Playing;

        internal AnimationState(string name, AnimationClip clip)
        {
            this.name = name;
            this.clip = clip;
        }

        public string name { get; }
        public AnimationClip clip { get; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public float weight { get; set; } = 1f;
        public float length => (object)clip != null ? clip.length : 0f;

        public float time
        {
            get => m_Playing ? (Time.time - m_StartedAt) * speed : 0f;
            set => m_StartedAt = Time.time - (speed == 0f ? 0f : value / speed);
        }

        public float normalizedTime
        {
            get => length > 0f ? time / length : 1f;
            set => time = value * length;
        }

        internal bool IsRunning => m_Playing && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in m_States.Values)
                {
                    if (s.IsRunning) return true;
                }
                return false;
            }
        }

        public AnimationState this[string name] => GetState(name);

        public void AddClip(AnimationClip clip, string newName)
        {
            m_States[newName] = new AnimationState(newName, clip) { wrapMode = clip.wrapMode };
        }

        /// <summary>The named clip; a missing clip is a blank placeholder of length zero.</summary>
        public AnimationClip GetClip(string name) => GetState(name).clip;

        public bool Play() => Play((object)clip != null ? clip.name : string.Empty);

        public bool Play(string animation)
        {
            Stop();
            AnimationState s = GetState(animation);
            s.m_Playing = true;
            s.m_StartedAt = Time.time;
            // Always true here, even for a name no clip was added under. Unity returns false when
            // the animation cannot be played.
            return true;
        }

        /// <summary>
        /// The mode is ignored and every state stops, where Unity's StopSameLayer stops only that
        /// layer.
        /// </summary>
        public bool Play(PlayMode mode) => Play();

        public bool Play(string animation, PlayMode mode) => Play(animation);

        public void CrossFade(string animation) => Play(animation);

        /// <summary>
        /// fadeLength is ignored and the clip starts at once, without Unity's blend over that time.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public bool IsPlaying(string name) => m_States.TryGetValue(name, out AnimationState s) && s.IsRunning;

        public void Stop()
        {
            foreach (AnimationState s in m_States.Values)
            {
                s.m_Playing = false;
            }
        }

        public void Stop(string name)
        {
            if (m_States.TryGetValue(name, out AnimationState s)) s.m_Playing = false;
        }

        public void Rewind()
        {
            foreach (AnimationState s in m_States.Values)
            {
                s.m_StartedAt = Time.time;
            }
        }

        /// <summary>
        /// Empty here, while Unity applies the current state of the animations to the object.
        /// </summary>
        public void Sample()
        {
        }

        public IEnumerator GetEnumerator() => new List<AnimationState>(m_States.Values).GetEnumerator();

        private AnimationState GetState(string name)
        {
            if (!m_States.TryGetValue(name, out AnimationState s))
            {
                AnimationClip c = (object)clip != null && clip.name == name ? clip : new AnimationClip { name = name };
                s = new AnimationState(name, c) { wrapMode = wrapMode };
                m_States[name] = s;
            }
            return s;
        }
    }

    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        /// <summary>The last state passed to Play.</summary>
        public string currentStateName { get; private set; }

        /// <summary>
        /// Stays set until ResetTrigger, since no transition consumes it as in Unity's Animator.
        /// </summary>
        public void SetTrigger(string name) => m_Parameters[name] = true;
        public void ResetTrigger(string name) => m_Parameters[name] = false;
        public void SetBool(string name, bool value) => m_Parameters[name] = value;
        public bool GetBool(string name) => m_Parameters.TryGetValue(name, out object v) && v is bool b && b;
        public void SetInteger(string name, int value) => m_Parameters[name] = value;
        public int GetInteger(string name) => m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0;
        public void SetFloat(string name, float value) => m_Parameters[name] = value;
        public float GetFloat(string name) => m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f;

        public void Play(string stateName) => currentStateName = stateName;

        public void Play(string stateName, int layer) => currentStateName = stateName;

        /// <summary>
        /// The layer and normalizedTime are ignored and only the name is kept.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime) => currentStateName = stateName;
    }
}
