/*
 * Guides the player to tap the shop icon in the NGUI user interface. Play logs a start event and
 * builds a mirrored button over the shop icon through SetContinueCondition. It then hides the
 * dialogue text, shows the icon with a 0.5 argument, and adds a manual arrow at the ShopIcon
 * offset. Tapping the mirrored button runs ButtonClickFunctions, which calls PlaySequenceInvoke
 * and then passes the click on to the icon's own UIButton. Reset logs completion and removes the
 * arrow, the character and the mirrored buttons.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using Jalberel.Shared.Enums;

namespace Assets.Tutorial.Scripts
{
    public class TutorialSequence3_7 : ITutorialSequence
    {
        public InteractivityParameters InteractivityParameters
        {
            get
            {
                // A new parameters object is built on every read, so no caller shares a copy.
                // ContinueOnSkip is true here, unlike the later shop steps.
                return new InteractivityParameters {AnimationTime = 0, BlockActionTime = 1, AutoContinueAfter = 0, ContinueOnSkip = true};
            }
        }

        public void Play()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            SetContinueCondition();
            ConversationManager.Instance.HideText();

            GameObject[] showItems = {UiUser.Instance.UiShop};
            UiUser.ShowItems(showItems, true, 0.5f);

            // arrow won't be automatically removed when active, so this has to be done manually
            TutorialUtilityArrows.AddArrow(TutorialUtilityConstants.ArrowType.Manual, TutorialUtilityArrows.GetOffset(TutorialUtilityArrows.OffsetPresets.ShopIcon));
        }

        public void Reset()
        {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialUtilityArrows.ClearArrows();
            ConversationManager.Instance.HideCharacter();
            MirroredButtonsManager.ClearMirroredButtons();
        }

        public void SetContinueCondition()
        {
            var obj = UiUser.Instance.UiShop;
            var settings = new MirroredButtonSettings();
            settings.SourceCamera = ActionSourceCamera.NguiCamera;
            settings.TargetRendererObject = obj;
            // The list holds a single callback, ButtonClickFunctions, which runs when the mirrored
            // button is clicked.
            settings.AppendedActions = new List<UnityAction> { ButtonClickFunctions };
            MirroredButtonsManager.CreateMirroredButton(settings);
        }

        private void ShowItemEffects()
        {
            // Scales the icon up to 1.4 over 0.2 s and back again (two Yoyo loops), then plays the
            // Notification sound.
            UiUser.Instance.UiShop.transform.DOScale(1.4f, 0.2f).SetLoops(2, LoopType.Yoyo);
            AudioHandler.Instance.PlayOneShot("Notification");
        }

        public void ButtonClickFunctions()
        {
            TutorialManager.Instance.PlaySequenceInvoke();
            // OnClick is called directly on the icon's UIButton, so the shop's own handler runs as
            // if the icon itself had been tapped.
            UiUser.Instance.UiShop.GetComponent<UIButton>().OnClick();
        }
    }
}
