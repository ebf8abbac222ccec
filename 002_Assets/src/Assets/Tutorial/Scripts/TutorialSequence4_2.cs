/*
 * Waits while the Radio Tower upgrade timer runs down, with the character speaking a line. Play
 * turns off the press collider and hides three bottom-menu buttons. It reads the time left on the
 * upgrade HUD of the current base's first Radio Tower and schedules ForceContinue one second
 * before that time is up. ForceContinue clears mirrored buttons and jumps two indices past this
 * step. Reset logs completion and hides the dialogue text.
 */
using UnityEngine;
using System.Linq;
using Jalberel.Shared.Enums;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence4_2 : ITutorialSequence
    {
        /// <summary>
        /// The field initializer runs when the step object is constructed, so Init.Instance and its
        /// UI root must exist by then. Each path must resolve, or reading gameObject throws.
        /// </summary>
        private readonly GameObject[] _bottomMenu =
            {Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingSpeedUp").gameObject,
            Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingInfo").gameObject,
			Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians").gameObject};

        public InteractivityParameters InteractivityParameters
        {
            get
            {
                return new InteractivityParameters { AnimationTime = 1, BlockActionTime = 1.5f, AutoContinueAfter = 0, ContinueOnSkip = false};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
            UiUser.HideItems(_bottomMenu);

            var radioTower =
                (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(GameObjectId.RadioTower).First();
            // Find returns null when no HUD has the Upgrade bar type, and the next line then
            // dereferences it.
            var upgradeHud = radioTower.myHuds.Find(x => x.BarType == ProgressType.Upgrade);
            var timeLeft = upgradeHud.GetTimeLeft();
            // Example: with 12 s left, ForceContinue fires after 11 s. With less than 1 s left,
            // the delay passed is negative.
            TutorialManager.Instance.PerformSequenceAction(ForceContinue, timeLeft - 1.0f);

            ConversationManager.Instance.RevealCharacter();
            ConversationManager.Instance.SpeakLine(CharacterLines.GeneralLines_Main[9], "Action_Talk", false, true, 1f);
        }

        private void PlayCharacterAppearDelay()
        {
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            ConversationManager.Instance.HideText();
        }

        public void SetContinueCondition()
        {
            PressCollider.Instance.UsePressCollider(false);
        }

        public void ForceContinue()
        {
            MirroredButtonsManager.ClearMirroredButtons();
            // Adding 2 skips the step right after this one. For example, if this step is at index
            // 20, play resumes at index 22.
            TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(this) + 2);
        }
    }
}
