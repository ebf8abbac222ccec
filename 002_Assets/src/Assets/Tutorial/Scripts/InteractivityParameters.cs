/*
 * Serializable bundle of a skip flag and three timing values; IsAnimating reports true only when
 * AnimationTime exceeds zero.
 */
using System;

namespace Assets.Tutorial.Scripts
{
    [Serializable]
    public struct InteractivityParameters
    {
        public bool ContinueOnSkip;
        public float AnimationTime;
        public float BlockActionTime;
        public float AutoContinueAfter;

        public bool IsAnimating
        {
            get { return AnimationTime > 0f; }
        }
    }
}
