/*
 * Tutorial step with no button to press. Play reports the start, calls
 * PressCollider.UsePressCollider with false, reveals the conversation character and has it speak a
 * train-unit line. Reset reports completion, stops the voice channel so the line does not keep
 * playing, and hides the character.
 */
namespace Assets.Tutorial.Scripts
{
    using GameAnalyticsSDK;

    public class TrainUnitSequence1_5 : ITutorialSequence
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
            // Entry 1 of GeneralLines_TrainUnit is spoken with the Action_AngryTalk action.
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_TrainUnit[1], "Action_AngryTalk", false, true);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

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
