/*
 * Teaches resource collection at the start base's Metalworks. Play starts the camera wait, pans
 * the camera to the Metalworks, reveals the metal UI item and shows the collect icon that
 * TutorialSequence2_6 hid. WaitForCameraMoved proceeds once the camera stops or four seconds pass,
 * then adds a world arrow at the "collectIcon" child and a world-camera mirrored button over the
 * "collectIconGlow" child. Tapping the mirror runs the collect icon's ResourceActionClick.OnClick
 * and advances the tutorial; Reset clears arrows and mirrors.
 */
using DG.Tweening;

using MarkUX.Extentions;

using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;

using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Collect Resources
    /// </summary>
    public class TutorialSequence3_5 : ITutorialSequence {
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
        /// Looked up when the object is constructed, as in TutorialSequence3_2, so the main camera
        /// must already have a Cam component at that time.
        /// </summary>
        private readonly Cam _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            // The wait and its start time are set before goTo is called; within one frame
            // Time.time does not change, so this order does not shift the four-second limit.
            SetContinueCondition();

            var metalworks = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.Metalworks)[0];
            _camScript.goTo(metalworks.transform.position + new Vector3(0f, 0f, 0f));

            GameObject[] metal = { UiUser.Instance.UiMetal };
            UiUser.ShowItems(metal);

            metalworks.GetComponent<Metalworks>().SetHiddenCollectIcon(false);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition() {
            _startedWaiting = Time.time;

            // Wait for Camera to stop moving
            TutorialManager.Instance.PerformSequenceAction(WaitForCameraMoved, 0.1f, 0.1f);
        }

        private void ShowItemEffects() {
            // Pulses the resources bar to a uniform scale of 1.4 and back over 0.4 seconds,
            // together with a notification sound.
            UiUser.Instance.UiBaseResources.transform.DOScale(1.4f, .2f).SetLoops(2, LoopType.Yoyo);
            AudioHandler.Instance.PlayOneShot("Notification");
        }

        public void WaitForCameraMoved() {
            // Same gate as in TutorialSequence3_2: it returns only while fewer than 4 seconds have
            // passed and the camera is still moving.
            if (Time.time - _startedWaiting < 4f && Cam.CameraIsMoving) {
                return;
            }

            TutorialManager.Instance.CancelSequenceAction();

            // Target CollectIcon of Metalworks
            GraphicalBaseObject targetObject = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.Metalworks)[0];
            // If no child named "collectIcon" is found, FindChild returns null and reading
            // .gameObject on the next line throws.
            Transform collectIconTransform = targetObject.transform.FindChild("collectIcon");
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.CollectIcon), collectIconTransform.gameObject);

            // Create Mirrored Button for Continue Condition
            MirroredButtonSettings mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.Metalworks)[0].transform.FindChild("collectIconGlow").gameObject,
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    ButtonClickFunctions
                }
            };

            MirroredButtonsManager.CreateMirroredButton(mbSetting);
        }

        private void ButtonClickFunctions() {
            TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.Metalworks)[0].transform.FindChild("collectIcon").gameObject.GetComponent<ResourceActionClick>().OnClick();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
