/*
 * Tutorial step that moves the camera to the large base, passing true as the last argument, unlike
 * step 1_4. The manager advances it after one second. Play never calls the empty
 * SetContinueCondition.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence2_0 : ITutorialSequence
    {
       
        public TutorialSequence2_0()
        {
           
        }
      
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // Blocks input for one second and auto-advances after one second.
                return new InteractivityParameters
                {
                    AnimationTime = 1,
                    BlockActionTime = 1,
                    AutoContinueAfter = 1,
                    ContinueOnSkip = false
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            World.Instance.MoveCameraToPositionAndReveal(
                false,
                TutorialInstanceMain.LargeBase.X(),
                TutorialInstanceMain.LargeBase.Y(),
                150f,
                true);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);
        }

        public void SetContinueCondition()
        {
        }
    }
}
