namespace Assets.Tutorial.Scripts
{
    using GameAnalyticsSDK;

    /// <summary>
    /// Closing step: input is given back and the train-unit tutorial is marked played, so it is
    /// not offered again.
    /// </summary>
    public class TrainUnitSequence1_9 : ITutorialSequence
    {
        #region Properties

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                };
            }
        }

        #endregion Properties

        #region Methods

        public void Play()
        {
            // Stops any timer left by earlier steps before the tutorial closes.
            TutorialManager.Instance.CancelSequenceAction();

            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);

            UIManager.UnblockInputs(false, false);
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            // Sets both CompletedTrainUnits and the saved flag.
            TutorialTriggerConditions.SetTutorialPlayed(ExtendedTutorial.TrainUnits);

            TutorialManager.Instance.InExtendedTutorial = false;
        }

        public void Reset()
        {
        }

        #endregion Methods
    }
}
