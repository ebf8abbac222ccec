/*
 * A spoken tutorial step: Play logs the start, sets the press collider, then reveals the character
 * and speaks; Reset logs completion, silences the voice and hides the character.
 */
namespace Assets.Tutorial.Scripts
{
    using GameAnalyticsSDK;

    /// <summary>
    /// Spoken step after the unit is ordered: the character gives the closing line and the step
    /// waits for a press.
    /// </summary>
    public class TrainUnitSequence1_8 : ITutorialSequence
    {
        #region Properties

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // A new parameters object is built on every read, so a caller's changes to one do
                // not carry over to the next read.
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 1f,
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

            ConversationManager.Instance.RevealCharacter(false);
            // Index 2 of the train-unit lines, the last one.
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_TrainUnit[2], "Action_Talk", false, true);
        }

        public void Reset()
        {
            // Pairs with the Start event in Play under the same progression names, so analytics
            // sees this step open and close.
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            // Stops the voice channel so the spoken line does not run into the next step.
            AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
            ConversationManager.Instance.HideCharacter(false);
        }

        private void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }

        #endregion Methods
    }
}
