// Stand-in for DOTween's shortcuts on TextMesh Pro and 2D Toolkit objects (DOTween's TMP and tk2d modules, outside Unity asset): only the ones the game calls.
using System;
using System.Text;
using UnityEngine;

namespace DG.Tweening
{
    public static class ExternalShortcutExtensions
    {
        // ---- TextMesh Pro ----

        public static Tweener DOFade(this TMPro.TextMeshPro target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOScale(this TMPro.TextMeshPro target, float endValue, float duration)
        {
            Transform t = target.transform;
            return ShortcutExtensions.V3(target, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Types the end text in over the duration; with scrambling, the not yet revealed part shows random characters.</summary>
        public static Tweener DOText(this TMPro.TextMeshPro target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            var random = new System.Random();
            string end = endValue ?? string.Empty;
            var tween = new ValueTweener<string>(() => target.text ?? string.Empty, s => target.text = s, end, duration,
                (start, finish, p) => TypeText(start, finish, p, scrambleMode, random));
            return DOTween.Register(tween, target);
        }

        private static string TypeText(string start, string end, float progress, ScrambleMode scramble, System.Random random)
        {
            progress = Math.Max(0f, Math.Min(1f, progress));
            if (progress >= 1f) return end;
            int revealed = (int)Math.Round(end.Length * progress);
            int length = (int)Math.Round(start.Length + (end.Length - start.Length) * progress);
            var sb = new StringBuilder(end.Substring(0, Math.Min(revealed, end.Length)));
            for (int i = sb.Length; i < length; i++)
            {
                sb.Append(scramble == ScrambleMode.Uppercase ? (char)('A' + random.Next(26)) : (i < start.Length ? start[i] : ' '));
            }
            return sb.ToString();
        }

        // ---- 2D Toolkit ----

        public static Tweener DOColor(this tk2dBaseSprite target, Color endValue, float duration)
        {
            return ShortcutExtensions.C(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this tk2dBaseSprite target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>Tweens the sprite's scale, which is its transform's local scale in this stand-in.</summary>
        public static Tweener DOScale(this tk2dBaseSprite target, Vector3 endValue, float duration)
        {
            Transform t = target.transform;
            return ShortcutExtensions.V3(target, () => t.localScale, v => t.localScale = v, endValue, duration);
        }
    }
}
