// The host's part (stand-in for the animation events of the scene's screen transition clips): when the root's
// "ScreenTransitionIn" or "ScreenTransitionOut" clip starts and ends, ViewManager's callbacks of that clip run.
using System;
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
            foreach (string clip in new[] { "ScreenTransitionIn", "ScreenTransitionOut" })
            {
                _animation.AddClip(new AnimationClip { name = clip, length = ClipLength }, clip);
            }
        }

        private void LateUpdate()
        {
            var views = ViewManager.Instance;
            _inPlaying = Watch("ScreenTransitionIn", _inPlaying, views.TransitionInStartedCallback, views.TransitionInCompletedCallback);
            _outPlaying = Watch("ScreenTransitionOut", _outPlaying, views.TransitionOutStartedCallback, views.TransitionOutCompletedCallback);
        }

        /// <summary>Runs the clip's start or end event when its play state changed since the last frame; returns the state.</summary>
        private bool Watch(string clip, bool wasPlaying, Action started, Action completed)
        {
            bool playing = _animation.IsPlaying(clip);
            if (playing && !wasPlaying) started();
            else if (!playing && wasPlaying) completed();
            return playing;
        }
    }
}
