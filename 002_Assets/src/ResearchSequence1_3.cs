/*
 * Research step that brings the camera to the first ResearchCenter. Once the camera has settled,
 * it covers the building's graph child with a mirrored button and marks the building with a world
 * arrow. Pressing the button force-selects the research center and advances the tutorial. As in
 * the barracks step, SetContinueConditions stamps _startedWaiting and registers
 * WaitForCameraMoved, which reads that time to cap the wait. Reset clears the mirrored buttons and
 * arrows.
 */
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using UnityEngine;

public class ResearchSequence1_3 : ITutorialSequence
{
    /// <summary>
    /// Fetched when the sequence is constructed, so the main camera must exist at that point.
    /// </summary>
    readonly Cam _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();
    float _startedWaiting = 0f;

    public ResearchSequence1_3()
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
        // The wait and its start time are registered before the camera move below begins.
        SetContinueConditions();

        var destination = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.ResearchCenter)[0];
        _camScript.goTo(destination.transform.position + 0 * new Vector3());
    }

    public void Reset()
    {
        AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialResearch", GetType().Name);

        MirroredButtonsManager.ClearMirroredButtons();
        TutorialUtilityArrows.ClearArrows();
    }
    #endregion

    public void SetContinueConditions()
    {
        _startedWaiting = Time.time;
        TutorialManager.Instance.PerformSequenceAction(WaitForCameraMoved, 0.1f, 0.1f);
    }

    public void WaitForCameraMoved()
    {
        // Returns while the camera moves and fewer than 4 seconds have elapsed. Once either stops
        // holding, for example at 4.0 seconds with the camera still moving, the button and arrow
        // are built.
        if (Time.time - _startedWaiting < 4 && Cam.CameraIsMoving) return;

        TutorialManager.Instance.CancelSequenceAction();
        {
            var researchCenterObject = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.ResearchCenter)[0];
            var graphColliderGameobject = researchCenterObject.transform.FindChild("graph").gameObject;
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = graphColliderGameobject,
                AppendedActions = new System.Collections.Generic.List<UnityEngine.Events.UnityAction> { ClickActions }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);

            // The last entry is the button just created; shifting it by 0.75 of its size moves a
            // 120x60 button by (90, 45).
            var mirroredButtonRectTrans = MirroredButtonsManager.MirroredButtons[MirroredButtonsManager.MirroredButtons.Count - 1].GetComponent<RectTransform>();
            mirroredButtonRectTrans.anchoredPosition += new Vector2(mirroredButtonRectTrans.sizeDelta.x, mirroredButtonRectTrans.sizeDelta.y) * 0.75f;


            var buildingObject = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.ResearchCenter)[0];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.Building), buildingObject.gameObject);
        }

    }



    void ClickActions()
    {
        GridPlacer.Instance.ForceSelection((PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.ResearchCenter)[0]);
        TutorialManager.Instance.PlaySequenceInvoke();
    }
}
