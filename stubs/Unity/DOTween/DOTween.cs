// Stand-in for DOTween's static DOTween class (outside Unity asset): keeps the running tweens and advances them every frame.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_Tweens = new List<Tween>();
        private static DOTweenRunner s_Runner;

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            var tween = new ValueTweener<float>(() => getter(), v => setter(v), endValue, duration, (a, b, t) => a + (b - a) * t);
            return Register(tween, null);
        }

        /// <summary>True while a tween whose target or id equals the given object is active (and, if asked, playing).</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            foreach (Tween t in s_Tweens)
            {
                if (!t.active || !Matches(t, targetOrId)) continue;
                if (!alsoCheckIfIsPlaying || t.isPlaying) return true;
            }
            return false;
        }

        /// <summary>Kills every tween except those whose target or id is in the exclusion list. Returns how many were killed.</summary>
        public static int KillAll(bool complete = false, params object[] idsOrTargetsToExclude)
        {
            int killed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active) continue;
                bool excluded = false;
                if (idsOrTargetsToExclude != null)
                {
                    foreach (object o in idsOrTargetsToExclude)
                    {
                        if (Matches(t, o))
                        {
                            excluded = true;
                            break;
                        }
                    }
                }
                if (excluded) continue;
                t.Kill(complete);
                killed++;
            }
            Prune();
            return killed;
        }

        /// <summary>Kills the tweens whose target or id equals the given object. Returns how many were killed.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || !Matches(t, targetOrId)) continue;
                t.Kill(complete);
                killed++;
            }
            Prune();
            return killed;
        }

        internal static int Complete(object target)
        {
            int completed = 0;
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!t.active || t.isComplete || !ReferenceEquals(t.target, target)) continue;
                t.Complete();
                completed++;
            }
            Prune();
            return completed;
        }

        internal static T Register<T>(T tween, object target) where T : Tween
        {
            tween.target = target;
            s_Tweens.Add(tween);
            EnsureRunner();
            return tween;
        }

        /// <summary>Advances every active tween; called once a frame by the hidden runner.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                try
                {
                    t.Update(deltaTime);
                }
                catch (Exception e)
                {
                    t.active = false;
                    Debug.LogException(e);
                }
            }
            Prune();
        }

        private static bool Matches(Tween t, object targetOrId)
        {
            if (targetOrId == null) return false;
            return ReferenceEquals(t.target, targetOrId) || (t.id != null && t.id.Equals(targetOrId));
        }

        private static void Prune()
        {
            s_Tweens.RemoveAll(t => !t.active);
        }

        private static void EnsureRunner()
        {
            if (s_Runner != null) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<DOTweenRunner>();
        }
    }

    /// <summary>Hidden component that advances the tweens by the frame's delta time.</summary>
    internal sealed class DOTweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
