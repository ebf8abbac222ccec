/*
 * Research step in which the character speaks the first research line with the Action_Talk
 * animation after the press-collider continue condition is set. Reset reports Complete, stops the
 * voice channel and hides the character and its text.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;

public class ResearchSequence1_2 : ITutorialSequence
{
    public ResearchSequence1_2()
    { }
    #region Implementation of ITutorialSequence

    public InteractivityParameters InteractivityParameters
    {
        get
        {
            return new InteractivityParameters
            {
                AnimationTime = 1f,
                BlockActionTime = 1f,
                AutoContinueAfter = 0f
            };
        }
    }

    public void Play()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialResearch", GetType().Name);

        SetContinueCondition();
        // Uses entry 0 of GeneralLines_Research, the same line ResearchSequence1_5 speaks.
        ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Research[0], "Action_Talk", false, true);
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
        ConversationManager.Instance.HideCharacter(false);
        ConversationManager.Instance.HideText();
    }

    #endregion

    #region SequenceActions

    public void SetContinueCondition()
    {
        // Same continue condition as the other spoken research steps.
        PressCollider.Instance.UsePressCollider(false);
    }
    #endregion
}
