/*
 * Minimal tutorial step: Play only sets the continue condition through PressCollider's
 * UsePressCollider(false), it sends no analytics, and Reset does nothing.
 */
using GameAnalyticsSDK;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_3 : ITutorialSequence
    {
        public TutorialSequence5_3()
        {

        }

        #region Implementation of ITutorialSequence

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f
                };
            }
        }

        public void Play()
        {
            SetContinueCondition();
        }

        public void Reset()
        {
        }

        #endregion

        #region SequenceActions

        public void SetContinueCondition()
        {
            // Same continue condition the spoken steps use; calling it is the only work this step
            // does.
            PressCollider.Instance.UsePressCollider(false);
        }
        #endregion
    }
}
