/*
 * Has the player tap the building speed-up button in the NGUI bottom menu. Play registers a
 * mirrored button over that button and moves the main camera to the start base's first Radio
 * Tower. It then shows the four bottom-menu items and adds a manual arrow at the FinishNowNgui
 * offset. Clicking runs the real button's UIButton.OnClick and continues. Reset calls
 * CancelSequenceAction before clearing arrows and mirrored buttons.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using MarkUX;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_3 : ITutorialSequence
    {
        /// <summary>
        /// Resolved once, when the step is constructed, so the main camera must already carry a Cam
        /// component.
        /// </summary>
        private readonly Cam _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();
        /// <summary>
        /// Unlike the list in TutorialSequence4_2, this one also includes the gold display. All
        /// four items are shown again in Play.
        /// </summary>
        private readonly GameObject[] _bottomMenu =
            {
                Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingSpeedUp").gameObject,
                Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingInfo").gameObject,
                UiUser.Instance.UiGold,
                Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians").gameObject
            };

        /// <summary>
        /// Holds the mirrored button returned by CreateMirroredButton in SetContinueCondition.
        /// </summary>
        private MirroredButton _savedMirroredButton;

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            var radioTower = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.RadioTower)[0];
            // Adding a zero Vector3 leaves the tower's exact position as the camera target.
            // Indexing [0] assumes the start base has at least one tower.
            _camScript.goTo(radioTower.transform.position + new Vector3(), false, 0.0f);

            // ShowItems gets false and 0 here, where the shop step passed true and 0.5.
            UiUser.ShowItems(_bottomMenu, false, 0);

            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.FinishNowNgui));
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialManager.Instance.CancelSequenceAction();
            TutorialUtilityArrows.ClearArrows();
			MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            var obj = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingSpeedUp").gameObject;
            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = obj,
                AppendedActions = new List<UnityAction> { ButtonClickFunctions }
            };
            _savedMirroredButton = MirroredButtonsManager.CreateMirroredButton(settings);
        }

        private void ButtonClickFunctions()
        {
            // The button is looked up again by path rather than taken from _bottomMenu, and its
            // UIButton handler runs before the tutorial continues.
            Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingSpeedUp").GetComponent<UIButton>().OnClick();
            TutorialManager.Instance.PlaySequenceInvoke();
        }
    }
}
