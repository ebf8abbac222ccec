/*
 * Closing research step like ResearchSequence1_9, but it also clears CurrentSequenceList. Play
 * reports Start and Complete, unblocks input, drops the sequence list, records the research
 * tutorial as played and leaves the extended tutorial. Reset does nothing.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using MarkUX;

public class ResearchSequence2_0 : ITutorialSequence
{
    public ResearchSequence2_0()
    { }

    #region Implementation of ITutorialSequence

    public InteractivityParameters InteractivityParameters
    {
        get
        {
            return new InteractivityParameters
            {
                AnimationTime = 1.5f,
                BlockActionTime = 1f,
                AutoContinueAfter = 0f
            };
        }
    }

    public void Play()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialResearch", GetType().Name);

        UIManager.UnblockInputs();
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);
        // The sequence list is cleared before the played flag is set, in the same order as the
        // main tutorial's final step.
        TutorialManager.Instance.CurrentSequenceList = null;

        TutorialTriggerConditions.SetTutorialPlayed(ExtendedTutorial.Research);

        TutorialManager.Instance.InExtendedTutorial = false;
    }

    public void Reset()
    {
    }

    #endregion
}
