/*
 * Centers the camera on the start base's command center and then has the player tap it. Play calls
 * the camera script's goTo and starts a repeating check. FinishedMovingCamera waits until the
 * camera stops or four seconds pass, then cancels the check and calls CreateContinueConditions.
 * That method puts a world-camera mirrored button over the command center's "graph" child, shifts
 * it and adds a building arrow. Tapping the mirror force-selects the command center in GridPlacer
 * and advances the tutorial.
 */
using MarkUX.Extentions;

using Jalberel.Shared.Enums;

using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Start Base Overview
    /// </summary>
    public class TutorialSequence3_2 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = true,
                };
            }
        }

        private float _startedWaiting;
        /// <summary>
        /// Resolved at construction, so Init.Instance.mainCamera must carry a Cam component when
        /// the sequence is created; otherwise _camScript is null and goTo in Play throws.
        /// </summary>
        private readonly Cam _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            // Index [0] needs the start base to have a CommandCenter; the zero offset vector
            // leaves the building's position unchanged.
            var dragger = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter)[0];
            _camScript.goTo(dragger.transform.position + new Vector3(0f, 0f, 0f));

            SetContinueCondition();
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition() {
            _startedWaiting = Time.time;

            // Wait for Camera to stop moving
            TutorialManager.Instance.PerformSequenceAction(FinishedMovingCamera, 0.1f, 0.1f);
        }

        private void FinishedMovingCamera() {
            // Returns only while both hold: under 4 seconds since _startedWaiting and the camera
            // still moving. With _startedWaiting = 10, a check at 12 with the camera moving
            // returns; a check at 14.1 proceeds even if it is still moving, and one at 11 proceeds
            // if it has stopped.
            if (Time.time - _startedWaiting < 4f && Cam.CameraIsMoving) {
                return;
            }

            TutorialManager.Instance.CancelSequenceAction();

            CreateContinueConditions();
        }

        private void CreateContinueConditions() {
            var dragger = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter)[0].transform.FindChild("graph").gameObject;

            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = dragger,
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    ClickDragger
                }
            };
            MirroredButtonsManager.CreateMirroredButton(mbSetting);

            // setting position / size of draggers mirrored button
            var mbTransform = MirroredButtonsManager.MirroredButtons[MirroredButtonsManager.MirroredButtons.Count - 1].GetComponent<RectTransform>();
            // The transform is taken from the last entry of MirroredButtons, so this depends on
            // the button created above being at the end of that list. Adding half the size shifts
            // it by half its width and height; a 200 by 100 button moves by (100, 50).
            mbTransform.anchoredPosition += new Vector2(mbTransform.sizeDelta.x, mbTransform.sizeDelta.y) * .5f;

            // Add Arrow to the Dragger
            GraphicalBaseObject targetObject = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter)[0];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.Building), targetObject.gameObject);
        }

        private void ClickDragger() {
            // The cast throws InvalidCastException if the command center object is not a
            // PlayerBuildingObject.
            GridPlacer.Instance.ForceSelection((PlayerBuildingObject) TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.CommandCenter)[0]);
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
