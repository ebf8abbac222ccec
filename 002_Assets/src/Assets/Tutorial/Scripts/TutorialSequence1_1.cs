/*
 * Opening tutorial step that reveals the character waving and logs analytics. It needs no input:
 * its parameters block input for two seconds and have the manager advance after two seconds.
 */
namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_1 : ITutorialSequence
    {

        public TutorialSequence1_1()
        {
        }
  
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 2f,
                    AutoContinueAfter = 2f
                };
            }
        }

        public void Play()
        {
            SetContinueCondition();

            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            ConversationManager.Instance.RevealCharacter();
            ConversationManager.Instance.SetCharacterTrigger("Action_Waving");
        }

        /// <summary>
        /// Sends only the Complete event; the character stays on screen for the next step.
        /// </summary>
        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        private void SetContinueCondition()
        {
        }
    }
}
