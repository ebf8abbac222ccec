/*
 * Tutorial step on the unit screen that makes the Soldier entry the way forward and the close
 * button the way back. Play reports the start, schedules Delay1 through TutorialManager with a
 * time of 0, and shows an arrow at the SoldierNgui offset. Delay1 creates two mirrored buttons.
 * The Soldier button selects the soldier unit and advances, while the close button shuts the
 * screen and returns to the building-train step. Reset reports completion and clears arrows and
 * mirrored buttons.
 */
namespace Assets.Tutorial.Scripts
{
    using System.Collections.Generic;
    using GameAnalyticsSDK;
    using Jalberel.Shared.Enums;
    using Jalberel.Shared.Models.Dto;
    using UnityEngine.Events;

    public class TrainUnitSequence1_4 : ITutorialSequence
    {
        #region Properties

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters
                {
                    ContinueOnSkip = false,
                    AnimationTime = 2f,
                    BlockActionTime = 2f,
                    AutoContinueAfter = 0f,
                };
            }
        }

        #endregion Properties

        #region Methods

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Start, "TutorialTrainUnit", GetType().Name);

            SetContinueCondition();

            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.SoldierNgui));
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GAProgressionStatus.Complete, "TutorialTrainUnit", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        private void SetContinueCondition()
        {
            TutorialManager.Instance.PerformSequenceAction(Delay1, 0f);
        }

        private void Delay1()
        {
            var soldierUnit = Init.Instance.UiObjectsRoot.FindChild("Unit/bottomSection/Soldier").gameObject;
            var back = Init.Instance.UiObjectsRoot.FindChild("Unit/close").gameObject;

            var soldierUnitSettings = new MirroredButtonSettings()
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = soldierUnit,
                AppendedActions = new List<UnityAction> { SelectSoldier, () => { TutorialManager.Instance.PlaySequenceInvoke(); } },
            };

            MirroredButtonsManager.CreateMirroredButton(soldierUnitSettings);

            var backSettings = new MirroredButtonSettings()
            {
                SourceCamera = ActionSourceCamera.NguiCamera,
                TargetRendererObject = back,
                AppendedActions = new List<UnityAction> { back.GetComponent<UIButton>().OnClick, () => { TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(new TrainUnitSequence1_3())); } },
            };

            MirroredButtonsManager.CreateMirroredButton(backSettings);
        }

        private void SelectSoldier()
        {
            // Only Data.ObjectId is filled in, and the rest of the UnitItem keeps its defaults;
            // that id is all SelectSpecificUnit gets to pick the soldier.
            var config = new UnitItem();
            config.Data = new ClientWorldObject();
            config.Data.ObjectId = GameObjectId.Soldier;

            Units.Instance.SelectSpecificUnit(config);
        }

        #endregion Methods
    }
}
