/*
 * Runs a dialogue beat. Play turns off the press collider and has the character speak the entry at
 * index 10 of the main general lines. Reset hides both the character and the text.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_4 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // ContinueOnSkip is not set here, so it keeps its default value.
                return new InteractivityParameters { AnimationTime = 1, BlockActionTime = 1, AutoContinueAfter = 0 };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[10], "Action_Talk", false, true, 1);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            ConversationManager.Instance.HideCharacter();
            // HideText receives true here, unlike the calls with no argument in the other steps.
            ConversationManager.Instance.HideText(true);
        }

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }
}
