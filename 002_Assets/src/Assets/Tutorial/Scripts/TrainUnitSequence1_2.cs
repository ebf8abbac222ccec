/*
 * Second barracks step: it marks the first Barrack with a world arrow, waits for the camera to
 * settle, then places a mirrored button over the building's graph child. Pressing that button
 * force-selects the barracks and advances the tutorial. SetContinueCondition stamps
 * _startedWaiting and WaitForCameraMoved reads it to bound the wait. Reset removes the arrows and
 * mirrored buttons this step created.
 */
using System.Collections.Generic;
using Assets.Tutorial.Scripts;
using GameAnalyticsSDK;
using Jalberel.Shared.Enums;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
    public class TrainUnitSequence1_2 : ITutorialSequence
    {
        /// <summary>
        /// Time.time at which the camera wait began; WaitForCameraMoved reads it to cap the wait at
        /// 4 seconds.
        /// </summary>
        float _startedWaiting = 0f;
        public TrainUnitSequence1_2()
        { }

        #region Implementation of ITutorialSequence

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f
                };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);
            SetContinueCondition();

            var barracksObject = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.Barrack)[0];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.Building), barracksObject.gameObject);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }
        #endregion

        void SetContinueCondition()
        {
            // The start time is stamped before the wait action is registered, so the first check
            // measures from this moment.
            _startedWaiting = Time.time;
            TutorialManager.Instance.PerformSequenceAction(WaitForCameraMoved, 0.1f, 0.1f);
        }

        public void WaitForCameraMoved()
        {
            // Keeps waiting only while the camera is moving and less than 4 seconds have passed.
            // For example, with a start at 10.0, a check at 12.0 with the camera moving returns,
            // but one at 14.1 proceeds even if the camera still moves.
            if (Time.time - _startedWaiting < 4 && Cam.CameraIsMoving) return;

            TutorialManager.Instance.CancelSequenceAction();
            {
                var barracksObject = World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.Barrack)[0];
                var graphColliderGameobject = barracksObject.transform.FindChild("graph").gameObject;
                var settings = new MirroredButtonSettings
                {
                    SourceCamera = ActionSourceCamera.WorldCamera,
                    TargetRendererObject = graphColliderGameobject,
                    AppendedActions = new System.Collections.Generic.List<UnityEngine.Events.UnityAction> {ClickActions}
                };
                MirroredButtonsManager.CreateMirroredButton(settings);

                // The new button is taken as the last entry of MirroredButtons right after
                // CreateMirroredButton. It is then shifted by three quarters of its size, so a
                // 100x80 button moves by (75, 60).
                var mirroredButtonRectTrans = MirroredButtonsManager.MirroredButtons[MirroredButtonsManager.MirroredButtons.Count - 1].GetComponent<RectTransform>();
                mirroredButtonRectTrans.anchoredPosition += new Vector2(mirroredButtonRectTrans.sizeDelta.x, mirroredButtonRectTrans.sizeDelta.y) * 0.75f;
            }
        }


        void ClickActions()
        {
            // The cast assumes the first Barrack is a PlayerBuildingObject; it is selected before
            // the tutorial advances.
            GridPlacer.Instance.ForceSelection((PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.Barrack)[0]);
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
