/*
 * Empty step: Play and Reset do nothing, and InteractivityParameters is never assigned here, so it
 * keeps its default.
 */
namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence1_3 : ITutorialSequence
    {
        public TutorialSequence1_3()
        {
        }
 
        public InteractivityParameters InteractivityParameters { get; private set; }
        public void Play()
        {
        }

        public void Reset()
        {
        }
    }
}
