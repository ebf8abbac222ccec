/*
 * Marks the abandoned start base as conquered. Play arms the press collider, shows the
 * base-conquered screen, switches the start base's type to PlayerBase, hides the Metalworks
 * collect icon and closes the base info popup. The icon stays hidden until TutorialSequence3_5
 * turns it back on. Reset closes the conquered screen.
 */
using Jalberel.Shared.Enums;

using UnityEngine;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Conquer Successfull
    /// </summary>
    public class TutorialSequence2_6 : ITutorialSequence {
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

            SetContinueCondition();

            // The press collider is armed first, but the base changes below all happen within this
            // same call, before any press can be handled.
            UiUser.Instance.ShowBaseConqueredScreen();

            // Conqueror Start Base
            TutorialInstanceMain.StartBase.BaseType = BaseType.PlayerBase;

            // Skip CollectResourceAction Action
            TutorialInstanceMain.StartBase.GetBuildingObjectsOfType(GameObjectId.Metalworks)[0].GetComponent<Metalworks>().SetHiddenCollectIcon(true);

            // Close StrategyMENU
            ViewManager2.Instance.CloseBaseInfoPopup();
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            UiUser.Instance.CloseBaseConqueredScreen();
        }

        public void SetContinueCondition() {
            PressCollider.Instance.UsePressCollider();
        }
    }
}
