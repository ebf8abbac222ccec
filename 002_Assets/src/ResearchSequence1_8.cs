using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;

public class ResearchSequence1_8 : ITutorialSequence
{
    public ResearchSequence1_8()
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
        ConversationManager.Instance.RevealCharacter(false);
        // Entry 1 of GeneralLines_Research, following entry 0, which earlier research steps speak.
        ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Research[1], "Action_AngryTalk", false, true);
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        AudioHandler.Instance.StopAudioChannel(AudioChannel.Voice);
        ConversationManager.Instance.HideCharacter(false);
    }
    #endregion

    #region SequenceActions

    private void SetContinueCondition()
    {
        // Same press-collider condition as the other spoken research steps.
        PressCollider.Instance.UsePressCollider(false);
    }
    #endregion
}
