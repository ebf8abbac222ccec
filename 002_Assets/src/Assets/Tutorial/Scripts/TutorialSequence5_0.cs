/*
 * Play, Reset and SetContinueCondition all have empty bodies. It sends no analytics events, adds
 * no arrows or buttons, and only supplies interactivity parameters with every time set to 0.5.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_0 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0.5f, BlockActionTime = 0.5f, AutoContinueAfter = 0.5f };
            }
        }

        public void Play()
        {
            
        }

        public void Reset()
        {
            
        }

        public void SetContinueCondition()
        {
            
        }
    }
}
