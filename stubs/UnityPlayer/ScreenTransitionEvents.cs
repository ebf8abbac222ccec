// The host's part (stand-in for the animation events of the scene's screen transition clips): when the root's
// "ScreenTransitionIn" or "ScreenTransitionOut" clip starts and ends, ViewManager's callbacks of that clip run.
using UnityEngine;

namespace UnityPlayer
{
    public class ScreenTransitionEvents : MonoBehaviour
    {
        private const float ClipLength = 0.4f;

        private Animation _animation;
        private bool _inPlaying;
        private bool _outPlaying;

        private void Awake()
        {
            _animation = GetComponent<Animation>();
            _animation.AddClip(new AnimationClip { name = "ScreenTransitionIn", length = ClipLength }, "ScreenTransitionIn");
            _animation.AddClip(new AnimationClip { name = "ScreenTransitionOut", length = ClipLength }, "ScreenTransitionOut");
        }

        private void LateUpdate()
        {
            bool inPlaying = _animation.IsPlaying("ScreenTransitionIn");
            if (inPlaying != _inPlaying)
            {
                _inPlaying = inPlaying;
                if (inPlaying) ViewManager.Instance.TransitionInStartedCallback();
                else ViewManager.Instance.TransitionInCompletedCallback();
            }

            bool outPlaying = _animation.IsPlaying("ScreenTransitionOut");
            if (outPlaying != _outPlaying)
            {
                _outPlaying = outPlaying;
                if (outPlaying) ViewManager.Instance.TransitionOutStartedCallback();
                else ViewManager.Instance.TransitionOutCompletedCallback();
            }
        }
    }
}
