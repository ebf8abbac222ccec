/*
 * Tutorial step that reports its start and then schedules Delay1 with a time of 0. Delay1 presses
 * the real close button of the unit screen and calls PlaySequence with -1. The step creates no
 * arrows or mirrored buttons, so Reset only reports completion.
 */
namespace Assets.Tutorial.Scripts
{
    using GameAnalyticsSDK;

    public class TrainUnitSequence1_7 : ITutorialSequence
    {
        #region Properties

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 2f,
                    AutoContinueAfter = 0f,
                };
            }
        }

        #endregion Properties

        #region Methods

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);

            SetContinueCondition();
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);
        }

        private void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(Delay1, 0f);
        }

        private void Delay1()
        {
            var back = Init.Instance.UiObjectsRoot.FindChild("Unit/close").gameObject;

            back.GetComponent<UIButton>().OnClick();

            // Unlike the back actions of earlier steps, -1 is passed directly instead of an index
            // from GetIndexOfSequence.
            TutorialManager.Instance.PlaySequence(-1);
        }

        #endregion Methods
    }
}
