// Stand-in for DOTween's Tween and Tweener (outside Unity asset): a timed animation of one value, advanced each frame by DOTween's runner.
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool started;
        internal bool isComplete;
        internal float delayElapsed;
        internal float elapsed;

        internal float TotalDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        /// <summary>Reads the start value from the target; runs once, when the delay has passed.</summary>
        internal abstract void Startup();

        /// <summary>Writes the value at the given eased progress (0 = start, 1 = end; may overshoot).</summary>
        internal abstract void Apply(float easedProgress);

        /// <summary>Turns the tween around: the target jumps to the end value and tweens back to its current value.</summary>
        internal abstract void SwapToFrom();

        internal bool TargetDestroyed => target is UnityEngine.Object o && o == null;

        internal void Update(float deltaTime)
        {
            if (!active || !isPlaying) return;
            if (TargetDestroyed)
            {
                active = false;
                return;
            }
            if (!isBackwards && delayElapsed < delay)
            {
                delayElapsed += deltaTime;
                if (delayElapsed < delay) return;
                deltaTime = delayElapsed - delay;
            }
            EnsureStarted();
            float total = TotalDuration;
            elapsed = isBackwards ? Math.Max(0f, elapsed - deltaTime) : Math.Min(total, elapsed + deltaTime);
            ApplyAt(elapsed);
            onUpdate?.Invoke();
            if (!isBackwards && elapsed >= total)
            {
                Finish();
            }
            else if (isBackwards && elapsed <= 0f)
            {
                isPlaying = false;
            }
        }

        internal void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        internal void ApplyAt(float time)
        {
            if (duration <= 0f)
            {
                Apply(EaseCurves.Evaluate(ease, loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f));
                return;
            }
            int loop = (int)Math.Floor(time / duration);
            float t = (time - loop * duration) / duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                t = 1f;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(EaseCurves.Evaluate(ease, t));
        }

        private void Finish()
        {
            isComplete = true;
            isPlaying = false;
            if (autoKill) active = false;
            onComplete?.Invoke();
        }

        /// <summary>Jumps to the end (infinite loops stop at the end of the current loop) and runs OnComplete.</summary>
        public void Complete()
        {
            if (!active || isComplete) return;
            EnsureStarted();
            if (loops < 0)
            {
                float loopEnd = (float)Math.Floor(elapsed / Math.Max(duration, 1e-6f)) * duration + duration;
                ApplyAt(loopEnd);
                elapsed = loopEnd;
            }
            else
            {
                elapsed = TotalDuration;
                ApplyAt(elapsed);
            }
            Finish();
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            active = false;
        }

        /// <summary>
        /// Play and Pause return nothing here, whereas DOTween's Play and Pause return the tween so
        /// that calls can be chained.
        /// </summary>
        public void Play()
        {
            if (!active) return;
            isPlaying = true;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void PlayForward()
        {
            if (!active) return;
            isBackwards = false;
            if (elapsed >= TotalDuration) return;
            isComplete = false;
            isPlaying = true;
        }

        public void PlayBackwards()
        {
            if (!active) return;
            EnsureStarted();
            isBackwards = true;
            isComplete = false;
            isPlaying = elapsed > 0f;
        }

        /// <summary>Goes back to the start value and pauses.</summary>
        public void Rewind()
        {
            if (!active) return;
            if (started) ApplyAt(0f);
            elapsed = 0f;
            delayElapsed = 0f;
            isComplete = false;
            isBackwards = false;
            isPlaying = false;
        }

        public void Restart()
        {
            Rewind();
            if (!active) return;
            isPlaying = true;
        }

        public bool IsActive() => active;

        public bool IsPlaying() => active && isPlaying;
    }

    public abstract class Tweener : Tween
    {
    }

    /// <summary>A tweener between two values of one type, read and written through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, T> _adjustEnd;
        private T _start;
        private T _end;

        public ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> adjustEnd = null)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
            _adjustEnd = adjustEnd;
            this.duration = duration;
        }

        internal override void Startup()
        {
            _start = _getter();
            if (_adjustEnd != null) _end = _adjustEnd(_start, _end);
        }

        internal override void Apply(float easedProgress)
        {
            _setter(_lerp(_start, _end, easedProgress));
        }

        internal override void SwapToFrom()
        {
            T current = _getter();
            _setter(_end);
            _end = current;
        }
    }

    /// <summary>Shakes a value away from its start and back: it ends where it started.</summary>
    internal sealed class PunchTweener : Tweener
    {
        private readonly Func<UnityEngine.Vector3> _getter;
        private readonly Action<UnityEngine.Vector3> _setter;
        private readonly UnityEngine.Vector3 _punch;
        private readonly int _halfWaves;
        private readonly float _elasticity;
        private UnityEngine.Vector3 _start;

        public PunchTweener(Func<UnityEngine.Vector3> getter, Action<UnityEngine.Vector3> setter, UnityEngine.Vector3 punch, float duration, int vibrato, float elasticity)
        {
            _getter = getter;
            _setter = setter;
            _punch = punch;
            _halfWaves = Math.Max(1, vibrato);
            _elasticity = Math.Max(0f, Math.Min(1f, elasticity));
            this.duration = duration;
        }

        internal override void Startup()
        {
            _start = _getter();
        }

        internal override void Apply(float easedProgress)
        {
            float t = Math.Max(0f, Math.Min(1f, easedProgress));
            float wave = (float)Math.Sin(Math.PI * _halfWaves * t);
            if (wave < 0f) wave *= _elasticity;
            if (_halfWaves > 1) wave *= 1f - t;
            _setter(_start + _punch * wave);
        }

        internal override void SwapToFrom()
        {
        }
    }
}
