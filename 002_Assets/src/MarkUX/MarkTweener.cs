/*
 * Drives UI animations through DOTween and through a coroutine fade. The first instance to wake
 * registers itself as the static Instance, and callers pick an effect by enum value. All click
 * tweens share the DOTween id "ClickTween", so a new click is ignored while one is still running.
 * While it runs, the view's RectTransform updates are paused until the tween completes. Transition
 * tweens store their effect and callback in a single active-tween slot; starting another
 * transition or finishing a fade runs that callback, clears the slot and stops every coroutine on
 * this component.
 */
namespace MarkUX
{
    using System;
    using System.Linq.Expressions;
    using System.Collections;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;
    
    /// <summary>
    /// Holds the effect a transition tween was started with and the callback that runs when that
    /// tween is cancelled or its fade finishes.
    /// </summary>
    public class SimpleTweenWrapper
    {
        public MarkTweenSpecific TweenType;
        public Action Callback;
    }
    
    public class MarkTweener : CustomContentView
    {
        /// <summary>
        /// Assigned in Awake and kept by the first instance, because later instances find it
        /// already set.
        /// </summary>
        public static MarkTweener Instance;
        
        /// <summary>
        /// Null when no transition is tracked; CancelTween runs its callback and resets it to null.
        /// </summary>
        private SimpleTweenWrapper _activeTween;
        
//==============================================================================
// PRIVATE METHODS
//==============================================================================

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

//==============================================================================
// PUBLIC METHODS
//==============================================================================

        public void PlayClickTween(MarkTweenClick tweenType, bool isSet, RectTransform rTransform, View view)
        {
            // isSet false turns the click effect off, and the check on the shared id means at most
            // one click tween runs at a time across every view.
            if (!isSet || DOTween.IsTweening("ClickTween"))
            {
                return;
            }

            // Keeps the view from rewriting its RectTransform while the tween animates it; each
            // case's OnComplete turns this back on.
            view.UpdateRectTransform = false;

            switch (tweenType)
            {
                case MarkTweenClick.PunchIn:
                    // The negative punch pulls the scale inward, for example from 1 toward 0.8,
                    // over 0.2 s before it springs back.
                    rTransform.DOPunchScale(Vector3.one * -0.2f, 0.2f, 0, 0.8f).SetId("ClickTween")
                        .OnComplete(() =>
                        {
                            view.UpdateRectTransform = true;
                        }
                    );

                    AudioHandler.Instance.FxManager.PlayOneShot("ui_click");
                    break;
                case MarkTweenClick.PunchInIntense:
                    // Works like PunchIn, but a full unit punch over 0.15 s drives the scale
                    // toward zero.
                    rTransform.DOPunchScale(Vector3.one * -1f, 0.15f, 0, 0.8f).SetId("ClickTween")
                        .OnComplete(() =>
                        {
                            view.UpdateRectTransform = true;
                        }
                    );

                    AudioHandler.Instance.FxManager.PlayOneShot("ui_click");
                    break;
                case MarkTweenClick.PunchOut:
                    // The positive punch pushes the scale outward, from 1 toward 1.2.
                    rTransform.DOPunchScale(Vector3.one * 0.2f, 0.2f, 0, 0.8f).SetId("ClickTween")
                        .OnComplete(() =>
                        {
                            view.UpdateRectTransform = true;
                        }
                    );

                    AudioHandler.Instance.FxManager.PlayOneShot("ui_click");
                    break;
                case MarkTweenClick.Jump:
                    // Rises 64 units in 0.2 s, and the second Yoyo loop brings it back, so the
                    // whole move takes 0.4 s. OnComplete fires only after both loops.
                    rTransform.DOAnchorPosY(rTransform.anchoredPosition.y + 64f, 0.2f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.OutCubic).SetId("ClickTween")
                        .OnComplete(() =>
                        {
                            view.UpdateRectTransform = true;
                        }
                    );

                    AudioHandler.Instance.FxManager.PlayOneShot("ui_add_troop_click");
                    break;
            }
        }
        
        /// <summary>
        /// sender is cast to ExplorationView only in the pin transition-in case.
        /// </summary>
        public void PlaySpecificTween(MarkTweenSpecific tweenType, RectTransform rTransform, UnityEngine.Object sender, TweenCallback onComplete = null, TweenCallback onComplete2 = null)
        {
            switch (tweenType)
            {
                case MarkTweenSpecific.ExplorationPinsTransitionIn:
                    ExplorePinTransitionIn(rTransform, (ExplorationView)sender);
                    break;
                case MarkTweenSpecific.ExplorationPinsTransitionOut:
                    rTransform.DOPunchScale(Vector3.one * -0.2f, 0.2f, 0, 0.8f);
                    break;
                case MarkTweenSpecific.SlideInViewTransitionIn:
                    // Moves to an absolute anchored x of 407 rather than by an offset; the out
                    // case returns to -357.5.
                    rTransform.DOAnchorPosX(407f, 0.4f).SetEase(Ease.OutCirc);
                    break;
                case MarkTweenSpecific.SlideInViewTransitionOut:
                    rTransform.DOAnchorPosX(-357.5f, 0.4f).SetEase(Ease.OutCirc);
                    break;
                case MarkTweenSpecific.ExplorationSliderIn:
                    rTransform.DOScale(Vector3.one, 1f).SetEase(Ease.OutElastic);
                    break;
                case MarkTweenSpecific.ExplorationSliderOut:
                   rTransform.DOScale(Vector3.zero, 1f).SetEase(Ease.OutQuart);
                    break;
                case MarkTweenSpecific.GenericRotation:
                    // Turns to z = 180 over 10 s, and Restart jumps back to the start rotation on
                    // each loop; -1 repeats without end.
                    rTransform.DOLocalRotate(new Vector3(0f, 0f, 180f), 10f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                    break;
            }
        }

        /// <summary>
        /// Generic, so one entry point can take a RectTransform for rotations or a CustomView for
        /// fades; each helper casts the target for its effect.
        /// </summary>
        public void PlayTransitionTween<T>(MarkTweenSpecific tweenType, MarkTweenRepetition repetition, T target, float duration, Action callback)
        {
            if (target == null)
            {
                Debugger.Warning("Tween target was NULL");
                return;
            }

            // Only one transition is tracked, so an existing one is cancelled first: its callback
            // runs and any running fade coroutine stops.
            if (_activeTween != null)
            {
                CancelTween();
            }

            _activeTween = new SimpleTweenWrapper
            {
                TweenType = tweenType,
                Callback = callback
            };

            // The helpers read the effect from _activeTween, so it must be assigned before this
            // switch.
            switch (repetition)
            {
                case MarkTweenRepetition.Looping:
                    PlayTweenLooping(target, duration);
                    break;
                case MarkTweenRepetition.PlayOnce:
                    PlayTweenOnce(target, duration);
                    break;
            }
        }
        
        private void PlayTweenLooping<T>(T target, float duration)
        {
            switch (_activeTween.TweenType)
            {
                case MarkTweenSpecific.GenericRotation:
                    var rectTransform = target as RectTransform;

                    // FastBeyond360 makes a 360 degree target a full turn instead of no rotation;
                    // with Restart and -1 loops this spins one turn per duration without end.
                    rectTransform.DOLocalRotate(new Vector3(0f, 0f, 360f), duration, RotateMode.FastBeyond360)
                        .SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear);
                    break;
            }
        }
        
        private void PlayTweenOnce<T>(T target, float duration)
        {
            switch (_activeTween.TweenType)
            {
                case MarkTweenSpecific.FadeIn:
                    FadeIn(target as CustomView, duration);
                    break;
                case MarkTweenSpecific.GenericRotation:
                    var rectTransform = target as RectTransform;

                    rectTransform.DOLocalRotate(new Vector3(0f, 0f, 360f), duration, RotateMode.FastBeyond360);
                    break;
            }
        }
        
        public void FadeIn(CustomView customView, float duration)
        {
            StartCoroutine(Fade(customView, 0f, 1f, duration));
        }

        /// <summary>
        /// t climbs from 0 to 1 by frame time over duration. With duration 0.5 at 60 fps, t rises
        /// about 0.033 per frame and the loop ends after about 30 frames. Mathf.Lerp clamps t, so
        /// if t overshoots 1 the last value is exactly endValue.
        /// </summary>
        private IEnumerator Fade(CustomView customView, float startValue, float endValue, float duration)
        {
            var t = 0f;
            
            while (t < 1f)
            {
                t += Time.deltaTime / duration;

                var lerpedValue = Mathf.Lerp(startValue, endValue, t);

                customView.SetValue(() => Alpha, lerpedValue);
                
                yield return new WaitForEndOfFrame();
            }

            // Ending through CancelTween makes the stored callback fire and clears the slot.
            CancelTween();
        }

        /// <summary>
        /// Images fade from clear to white in 0.08 s and the pin drops in from 512 units higher
        /// with a bounce over 0.4 s. The second Text turns to face the viewer, starting at 0.3 s.
        /// </summary>
        private static void ExplorePinTransitionIn(RectTransform rTransform, ExplorationView sender)
        {
            var images = rTransform.GetComponentsInChildren<Image>();
            var texts = rTransform.GetComponentsInChildren<Text>();

            // Make sure its starting facing left before rotating, otherwise the text mirrors during the rotation
            texts[1].GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 90f, 0f);

            foreach (var img in images)
            {
                img.color = Color.clear;
                img.DOColor(Color.white, 0.08f);
            }

            // From() treats the computed height as the starting point, so the pin moves from 512
            // above down to its current position.
            rTransform.DOAnchorPosY(rTransform.anchoredPosition.y + 512f, 0.4f)
                .From()
                .SetEase(Ease.OutBounce);
            
            texts[1].GetComponent<RectTransform>().DORotate(Vector3.zero, 0.15f)
                .SetDelay(0.3f)
                .SetEase(Ease.InOutExpo);

            // Random.Range with int arguments excludes the upper bound, so the suffix is 1, 2 or
            // 3.
            AudioHandler.Instance.FxManager.PlayOneShot("exp_countup_" + UnityEngine.Random.Range(1, 4));
        }

        public bool IsTweening(object target)
        {
            return DG.Tweening.DOTween.IsTweening(target);
        }

        /// <summary>
        /// The callback runs before the slot clears, and StopAllCoroutines then ends any fade along
        /// with every other coroutine on this component.
        /// </summary>
        private void CancelTween()
        {
            _activeTween.Callback?.Invoke();
            _activeTween = null;
            StopAllCoroutines();
        }
    }
}
