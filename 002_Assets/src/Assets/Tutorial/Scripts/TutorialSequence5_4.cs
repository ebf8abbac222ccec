/*
 * Spoken tutorial step: Play sets the press-collider continue condition and has the character
 * speak GeneralLines_Main entry 11 with the Action_Talk animation. Reset stops the voice channel
 * and hides both the character and the text, so no speech or dialogue is left when the step ends.
 */
using GameAnalyticsSDK;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_4 : ITutorialSequence
    {
        public TutorialSequence5_4()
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
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[11], "Action_Talk", false, true);
        }

        public void Reset()
        {
            // The voice is stopped before the character and text are hidden, so the audio ends
            // together with the dialogue.
            AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
            ConversationManager.Instance.HideCharacter(false);
            ConversationManager.Instance.HideText();
        }

        #endregion

        #region SequenceActions

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
        #endregion
    }
}
