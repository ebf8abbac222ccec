/*
 * Placeholder tutorial step: Play, Reset and SetContinueCondition do nothing, and
 * InteractivityParameters is a plain auto-property that is never assigned here.
 */
namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence5_6 : ITutorialSequence
    {
        public TutorialSequence5_6()
        { }

        #region Implementation of ITutorialSequence

        public InteractivityParameters InteractivityParameters
        {
            get;
            set;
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
        #endregion
    }
}
