/*
 * Tutorial step in which the character speaks the first main line with a talk animation. When the
 * manager moves on, it clears both the character and the text.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_2 : ITutorialSequence
    {
        public TutorialSequence1_2()
        {
        }
   
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // There is no auto-advance, so an outside PlaySequence call must move on.
                // ContinueOnSkip keeps its default value.
                return new InteractivityParameters
                {
                    AnimationTime = 1.5f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[0], "Action_Talk", false, true);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
            ConversationManager.Instance.HideCharacter(false);
            ConversationManager.Instance.HideText(true);
        }

        /// <summary>
        /// Only logs and turns off the press collider; it sets up no advance of its own.
        /// </summary>
        public void SetContinueCondition()
        {
            Debugger.Info("Setting active", Debugger.LogCategory.Tutorial);
            PressCollider.Instance.UsePressCollider(false);
        }
    }

}
