/*
 * Has the player tap the Radio Tower in the world to select it. Play registers a mirrored button
 * over the tower's graph child using the world camera, then points a world arrow at the tower with
 * the Building offset. SetContinueCondition shifts that newest mirrored button by half its size on
 * both axes. On click, ClickDragger makes GridPlacer select the tower and continues. Reset clears
 * arrows and mirrored buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Jalberel.Shared.Enums;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_5 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = false };
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();

            var radioTower = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.RadioTower)[0];
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.World, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.Building), radioTower.gameObject);
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            // Indexing [0] assumes the start base has a Radio Tower. The graph child must exist,
            // or reading gameObject throws.
            GameObject obj = TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.RadioTower)[0].transform.FindChild("graph").gameObject;

            var settings = new MirroredButtonSettings
            {
                SourceCamera = ActionSourceCamera.WorldCamera,
                TargetRendererObject = obj,
                AppendedActions = new List<UnityAction> { ClickDragger }
            };
            MirroredButtonsManager.CreateMirroredButton(settings);

            // Reading the last entry relies on CreateMirroredButton having appended the button
            // that was just made.
            RectTransform mirroredButtonRect =
            MirroredButtonsManager.MirroredButtons[MirroredButtonsManager.MirroredButtons.Count - 1]
                .GetComponent<RectTransform>();

            // Example: a sizeDelta of 100 by 60 moves the button 50 right and 30 up.
            mirroredButtonRect.anchoredPosition += new Vector2(mirroredButtonRect.sizeDelta.x, mirroredButtonRect.sizeDelta.y) * 0.5f;
        }

        private void ClickDragger()
        {
            // The tap lands on the mirrored button rather than the tower, so the selection is made
            // in code. The cast assumes a PlayerBuildingObject.
            GridPlacer.Instance.ForceSelection(
                (PlayerBuildingObject)TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(Jalberel.Shared.Enums.GameObjectId.RadioTower)[0]);
            TutorialManager.Instance.PlaySequenceInvoke();
        }

    }
}
