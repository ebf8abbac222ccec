/*
 * Has the player pick repair mode on the base view. After a 0.75 second delay,
 * SetContinueCondition finds the repair button under the UI root by path, covers it with a
 * mirrored button sourced from the NGUI camera and adds a manually placed arrow at the RepairNgui
 * offset. Tapping the mirror runs OnClickFunctions, which clicks the real NGUI button and advances
 * the tutorial. Reset clears mirrors and arrows and refreshes the achievements notification
 * counter.
 */
using MarkUX.Extentions;

using UnityEngine;
using UnityEngine.Events;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Select Repair Mode
    /// </summary>
    public class TutorialSequence3_3 : ITutorialSequence {
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 0f,
                    ContinueOnSkip = false,
                };
            }
        }

        public void Play() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            TutorialManager.Instance.PerformSequenceAction(SetContinueCondition, 0.75f);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            MirroredButtonsManager.ClearMirroredButtons();
            TutorialUtilityArrows.ClearArrows();

            Assets.Script.Game.Managers.AchievementsManager.Instance.UpdateAchievementsIconNotificationCounter();
        }

        public void SetContinueCondition() {
            // Create Mirrored Button on the Repair Button
            var repairButton = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingRepair").gameObject;
            // FindChild above returns null if the path
            // "BaseView/ButtonObject/buttons/buildingRepair" does not exist, and reading
            // .gameObject then throws, so the base view hierarchy must be built by the time the
            // delay ends.
            var mbSetting = new MirroredButtonSettings {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = repairButton,
                AppendedActions = new System.Collections.Generic.List<UnityAction> {
                    OnClickFunctions
                }
            };
            MirroredButtonsManager.CreateMirroredButton(mbSetting);

            // Add Tutorial Arrow
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.RepairNgui));
        }

        public void OnClickFunctions() {
            // The button is looked up by path again on each tap instead of being kept from
            // SetContinueCondition.
            Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingRepair").gameObject.GetComponent<UIButton>().OnClick();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
