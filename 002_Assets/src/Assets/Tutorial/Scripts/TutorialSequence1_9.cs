/*
 * Tutorial step that speaks the third main line in the idle pose. There is no auto-advance, so it
 * waits for an outside PlaySequence call. Reset hides the text and then the character.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_9 : ITutorialSequence
    {


        public TutorialSequence1_9()
        {
        }
     
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // ContinueOnSkip is true, and input is blocked for the first second.
                return new InteractivityParameters
                {
                    AnimationTime = 1,
                    BlockActionTime = 1,
                    AutoContinueAfter = 0,
                    ContinueOnSkip = true
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            SetContinueCondition();

            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[2], "Idle", false, true);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
            ConversationManager.Instance.HideText(false);
            ConversationManager.Instance.HideCharacter(false);
        }

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }
}
