/*
 * Research step that points at the research button in the NGUI base view. Play reports Start, adds
 * a manually placed arrow at the ExploreNgui offset and schedules Delay1. Delay1 finds the button
 * by its hierarchy path and mirrors it, so a press runs the button's own OnClick and then advances
 * the tutorial. Reset reports Complete and clears mirrored buttons and arrows.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using UnityEngine;

public class ResearchSequence1_4 : ITutorialSequence
{
    public ResearchSequence1_4()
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
        // The manual arrow has no target object, so its position comes only from the preset
        // offset.
        TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ExploreNgui));
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);
        MirroredButtonsManager.ClearMirroredButtons();
        TutorialUtilityArrows.ClearArrows();
    }
    #endregion

    #region SequenceActions

    private void SetContinueCondition()
    {
        TutorialManager.Instance.PerformSequenceAction(Delay1, 0.5f, 0f);
    }

    private void Delay1()
    {
        // The path must match the UiObjectsRoot hierarchy exactly, or no button is found.
        GameObject button = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingResearch").gameObject;
        var settings = new MirroredButtonSettings
        {
            SourceCamera = ActionSourceCamera.NguiCamera,
            TargetRendererObject = button,
            AppendedActions = new System.Collections.Generic.List<UnityEngine.Events.UnityAction> { button.GetComponent<UIButton>().OnClick, () => { TutorialManager.Instance.PlaySequenceInvoke(); } }
        };
        MirroredButtonsManager.CreateMirroredButton(settings);
    }
    #endregion
}
