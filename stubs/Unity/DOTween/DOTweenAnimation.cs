// Stand-in for DOTween Pro's DOTweenAnimation component (outside Unity asset): an inspector-set tween on its own GameObject, played on demand.
using UnityEngine;

namespace DG.Tweening
{
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade
    }

    public class DOTweenAnimation : MonoBehaviour
    {
        public string id = string.Empty;
        public float duration = 1f;
        public float delay;
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = Color.white;

        private Tween _tween;

        public void DOPlayForward()
        {
            Tween t = GetTween();
            t?.PlayForward();
        }

        public void DOPlayBackwards()
        {
            Tween t = GetTween();
            t?.PlayBackwards();
        }

        /// <summary>Plays from the start again; fromHere re-reads the start values from the object's current state.</summary>
        public void DORestart(bool fromHere = false)
        {
            if (fromHere && _tween != null)
            {
                _tween.Kill();
                _tween = null;
            }
            Tween t = GetTween();
            t?.Restart();
        }

        public void DORewind()
        {
            _tween?.Rewind();
        }

        private Tween GetTween()
        {
            if (_tween != null && _tween.active) return _tween;
            _tween = CreateTween();
            if (_tween == null) return null;
            _tween.autoKill = false;
            _tween.isPlaying = false;
            _tween.SetEase(easeType).SetLoops(loops, loopType).SetDelay(delay).SetId(id);
            return _tween;
        }

        private Tween CreateTween()
        {
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    return transform.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove:
                    return transform.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.Rotate:
                    return transform.DORotate(endValueV3, duration);
                case DOTweenAnimationType.LocalRotate:
                    return transform.DOLocalRotate(endValueV3, duration);
                case DOTweenAnimationType.Scale:
                    return transform.DOScale(endValueV3, duration);
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                {
                    // Only a SpriteRenderer or a UI Image can be coloured or faded here; DOTween
                    // Pro's component also handles targets such as UI Text.
                    var sprite = GetComponent<SpriteRenderer>();
                    if (sprite != null)
                    {
                        return animationType == DOTweenAnimationType.Color ? sprite.DOColor(endValueColor, duration) : sprite.DOFade(endValueFloat, duration);
                    }
                    var image = GetComponent<UnityEngine.UI.Image>();
                    if (image != null)
                    {
                        return animationType == DOTweenAnimationType.Color ? image.DOColor(endValueColor, duration) : image.DOFade(endValueFloat, duration);
                    }
                    return null;
                }
                default:
                    return null;
            }
        }
    }
}
