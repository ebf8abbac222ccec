// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles are simulated; the play state and start values are kept.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        private bool m_Playing;
        private float m_StartedAt;

        public float startSize { get; set; } = 1f;
        public float startLifetime { get; set; } = 5f;
        public float startSpeed { get; set; } = 5f;
        public Color startColor { get; set; } = Color.white;
        public float duration { get; set; } = 5f;
        public bool loop { get; set; } = true;
        public bool playOnAwake { get; set; } = true;
        public float time => m_Playing ? Time.time - m_StartedAt : 0f;
        public bool isStopped => !isPlaying;
        public bool isPaused { get; private set; }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing) return false;
                if (loop || Time.time - m_StartedAt < duration + startLifetime) return true;
                m_Playing = false;
                return false;
            }
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!isPaused || !m_Playing) m_StartedAt = Time.time;
            m_Playing = true;
            isPaused = false;
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            isPaused = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }

        public void Pause() => Pause(true);

        public void Pause(bool withChildren)
        {
            isPaused = true;
            if (withChildren) ForChildren(p => p.Pause(false));
        }

        public void Clear() => Clear(true);

        public void Clear(bool withChildren)
        {
        }

        /// <summary>
        /// This stub emits nothing; Unity spawns count particles at once.
        /// </summary>
        public void Emit(int count)
        {
        }

        public EmissionModule emission => new EmissionModule(this);

        internal bool m_EmissionEnabled = true;
        internal MinMaxCurve m_Rate = new MinMaxCurve(10f);

        public bool IsAlive() => isPlaying;

        /// <summary>
        /// withChildren is ignored here; Unity also reports true while any child system is still
        /// alive.
        /// </summary>
        public bool IsAlive(bool withChildren) => isPlaying;

        private void ForChildren(System.Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                if ((object)p != this) action(p);
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get => m_System.m_EmissionEnabled;
                set => m_System.m_EmissionEnabled = value;
            }

            public MinMaxCurve rate
            {
                get => m_System.m_Rate;
                set => m_System.m_Rate = value;
            }

            public MinMaxCurve rateOverTime
            {
                get => m_System.m_Rate;
                set => m_System.m_Rate = value;
            }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                constantMin = constant;
                constantMax = constant;
            }

            public float constantMin { get; set; }
            public float constantMax { get; set; }

            public float constant
            {
                get => constantMax;
                set
                {
                    constantMin = value;
                    constantMax = value;
                }
            }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
