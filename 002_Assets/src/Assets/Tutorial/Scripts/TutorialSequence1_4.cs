/*
 * Tutorial step that sets up the tutorial attack troops, switches to character 1 and moves the
 * camera to the large base. It then advances on its own after seven seconds. Reset stops voice
 * audio and hides the character.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_4 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // Input is blocked for one second. AutoContinueAfter 7 has the manager play the
                // next step unless something advances sooner.
                return new InteractivityParameters
                {
                    AnimationTime = 3,
                    BlockActionTime = 1,
                    AutoContinueAfter = 7,
                    ContinueOnSkip = true
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);
            SetContinueCondition();
            TutorialInstanceMain.Instance.AttackCreator.InitializeTutorialTroops();
            ConversationManager.Instance.ChangeCharacter(1, "Sequence_1");
            World.Instance.MoveCameraToPositionAndReveal(false, TutorialInstanceMain.LargeBase.X(), TutorialInstanceMain.LargeBase.Y(), 150f, false);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
            AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
            ConversationManager.Instance.HideCharacter(false);
        }

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }
    }

}
