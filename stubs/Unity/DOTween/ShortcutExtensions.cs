// Stand-in for DOTween's shortcut extensions on Unity components (outside Unity asset): only the ones the game's scripts call.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // ---- Transform ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // The snapping argument is ignored here and in every other shortcut in this file that
            // takes it; in DOTween, true rounds the tweened values to whole numbers.
            return V3(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                target.localPosition = new Vector3(p.x, y, p.z);
            }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tween = new ValueTweener<Vector3>(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, Vector3.LerpUnclamped, RotationEnd(mode));
            return DOTween.Register(tween, target);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            var tween = new ValueTweener<Vector3>(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, Vector3.LerpUnclamped, RotationEnd(mode));
            return DOTween.Register(tween, target);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.x, x =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(x, s.y, s.z);
            }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return F(target, () => target.localScale.y, y =>
            {
                Vector3 s = target.localScale;
                target.localScale = new Vector3(s.x, y, s.z);
            }, endValue, duration);
        }

        /// <summary>Pushes the scale by punch and springs back to the original scale; vibrato is the number of swings.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            var tween = new PunchTweener(() => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);
            return DOTween.Register(tween, target);
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return F(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        // ---- SpriteRenderer ----

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return C(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // ---- UI ----

        public static Tweener DOColor(this UnityEngine.UI.Image target, Color endValue, float duration)
        {
            return C(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this UnityEngine.UI.Text target, float endValue, float duration)
        {
            return Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // ---- Any component ----

        /// <summary>Kills the tweens whose target is this component; returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>Sends the tweens whose target is this component to their end; returns how many.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target);
        }

        // ---- helpers shared with the other shortcut files ----

        internal static Tweener F(object target, System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t), target);
        }

        internal static Tweener V3(object target, System.Func<Vector3> getter, System.Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped), target);
        }

        internal static Tweener C(object target, System.Func<Color> getter, System.Action<Color> setter, Color endValue, float duration)
        {
            return DOTween.Register(new ValueTweener<Color>(getter, setter, endValue, duration, LerpColor), target);
        }

        /// <summary>Tweens only the alpha; the colour channels keep whatever they are on each frame.</summary>
        internal static Tweener Fade(object target, System.Func<Color> getter, System.Action<Color> setter, float endAlpha, float duration)
        {
            return F(target, () => getter().a, a =>
            {
                Color c = getter();
                setter(new Color(c.r, c.g, c.b, a));
            }, endAlpha, duration);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        private static System.Func<Vector3, Vector3, Vector3> RotationEnd(RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return null;
            return (start, end) => new Vector3(start.x + Shortest(end.x - start.x), start.y + Shortest(end.y - start.y), start.z + Shortest(end.z - start.z));
        }

        private static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }
    }
}
