/*
 * Tutorial step that speaks the first civilian line in the idle pose and hides the character when
 * the manager moves on.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_6 : ITutorialSequence
    {
        public TutorialSequence1_6()
        {
        }
   
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // There is no auto-advance, so the step waits for an outside PlaySequence call;
                // input is blocked for its first second.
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

            ConversationManager.Instance.SpeakLine(CharacterLines.CivilianLines[0], "Idle", false, true);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
            ConversationManager.Instance.HideCharacter(false);
        }

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }
}
