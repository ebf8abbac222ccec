/*
 * Research step that guides the player to start a research. SetContinueCondition points a UI arrow
 * at the Begin Research button, mirrors that button and registers SwitchArrow, which moves the
 * arrow to the skill list while the button is disabled and back once it is enabled. A press on the
 * mirror only goes through while the button is enabled. Play also schedules ForceContinue with
 * 118, which presses the real button and advances in any case. Reset cancels the sequence action
 * and clears buttons and arrows.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using MarkUX.Views;
using UnityEngine;

public class ResearchSequence1_7 : ITutorialSequence
{
    /// <summary>
    /// True while the arrow points at Begin Research; SwitchArrow flips it so each arrow swap
    /// happens once per change of the button's state.
    /// </summary>
    bool _correctSkillSelected = true;

    public ResearchSequence1_7()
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

        SetContinueCondition();
        TutorialManager.Instance.PerformSequenceAction(ForceContinue, 118f, 0f);
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        TutorialManager.Instance.CancelSequenceAction();
        MirroredButtonsManager.ClearMirroredButtons();
        TutorialUtilityArrows.ClearArrows();
    }

    #endregion
    public void SetContinueCondition()
    {
        var beginResearchButton = ViewManager.ViewReferences["Begin Research"];
        TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.BeginResearchButton), beginResearchButton);

        var settings = new MirroredButtonSettings
        {
            SourceCamera = ActionSourceCamera.UiCanvas,
            TargetRendererObject = beginResearchButton,
            AppendedActions = new System.Collections.Generic.List<UnityEngine.Events.UnityAction> { ClickMarkUxButton }
        };
        MirroredButtonsManager.CreateMirroredButton(settings);

        TutorialManager.Instance.PerformSequenceAction(SwitchArrow, 0.1f, 0.1f);
    }
    void ClickMarkUxButton()
    {
        // A disabled button makes the press return before anything is cancelled or advanced.
        if (ViewManager.Instance.Research.BeginResearchButton.Disabled) return;

        TutorialManager.Instance.CancelSequenceAction();
        ViewManager.ViewReferences["Begin Research"].GetComponent<CustomButton>().Click.Trigger();
        TutorialManager.Instance.PlaySequenceInvoke();
    }
    void SwitchArrow()
    {
        // For example, if the button becomes disabled while the flag is true, the arrow moves to
        // the skill button and the flag turns false. When the button is enabled again, the second
        // branch restores the Begin Research arrow. The other two combinations change nothing.
        if (ViewManager.Instance.Research.BeginResearchButton.Disabled && _correctSkillSelected)
        {
            TutorialUtilityArrows.ClearArrows();
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ResearchSkillButton));
            _correctSkillSelected = false;
        }
        else if (!ViewManager.Instance.Research.BeginResearchButton.Disabled && !_correctSkillSelected)
        {
            TutorialUtilityArrows.ClearArrows();
            var beginResearchButton = ViewManager.ViewReferences["Begin Research"];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Ui, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.BeginResearchButton), beginResearchButton);
            _correctSkillSelected = true;
        }
    }

    void ForceContinue()
    {
        // Unlike ClickMarkUxButton, this does not check whether the button is disabled.
        ViewManager.ViewReferences["Begin Research"].GetComponent<CustomButton>().Click.Trigger();
        TutorialManager.Instance.PlaySequenceInvoke();
    }
}
