namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// One step of a tutorial. TutorialManager reads the step's timings, calls Play when the step
    /// starts and Reset before the next step plays.
    /// </summary>
    public interface ITutorialSequence
    {
        InteractivityParameters InteractivityParameters { get; }

        void Play();

        void Reset();
    }
}
