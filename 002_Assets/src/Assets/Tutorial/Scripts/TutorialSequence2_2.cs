/*
 * Moves the tutorial from the large base back to the start base. Play clears pending attacks,
 * takes the large base out of the user's base list and the interaction pool, adds the start base,
 * hides the start base's dome, turns off the large base's radar and pans the camera to the start
 * base. SetContinueCondition schedules ContinueOnArrived, which waits until the game leaves the
 * Map state and then moves on with PlaySequence(-1). Reset reports completion to analytics and
 * destroys the large base, whose references Play has already dropped.
 */
using System;
using System.Collections.Generic;

using MarkUX.Extentions;

using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

using UnityEngine;

using Action = System.Action;

namespace Assets.Tutorial.Scripts {
    /// <summary>
    /// Focus on Player Base while the Conversation is active.
    /// </summary>
    public class TutorialSequence2_2 : ITutorialSequence {
        /// <summary>
        /// Builds a new object on every read, so changes made to a returned instance are not kept.
        /// </summary>
        public InteractivityParameters InteractivityParameters {
            get {
                return new InteractivityParameters {
                    AnimationTime = 1f,
                    BlockActionTime = 1f,
                    AutoContinueAfter = 1f,
                    ContinueOnSkip = false,
                };
            }
        }

        public void Play() {
            // Analytics uses the runtime class name as the step id, here "TutorialSequence2_2";
            // Reset sends the matching Complete event.
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, "Tutorial", GetType().Name);

            Troops.Attacks.Clear();

            ConversationManager.Instance.HideText();

            UserObject.MyUser.Bases.Remove(TutorialInstanceMain.LargeBase);
            UserObject.MyUser.Bases.Add(TutorialInstanceMain.StartBase);

            BaseInteractionPool.OwnBaseInteractions.Remove(TutorialInstanceMain.LargeBase.BaseInteractionInstance);

            TutorialInstanceMain.StartBase.BaseInteractionInstance.HideDome();

            // Deactivate Radar Collider so that Players cannot touch other Map Objects while hovering the Attack Animation
            GraphicalBaseObject radarObj = TutorialInstanceMain.LargeBase.GetBuildingObjectsOfType(GameObjectId.Radar)[0];
            // Index [0] above requires the large base to own at least one Radar building; an empty
            // result throws before the attacks are removed and the camera moves.
            radarObj.GetComponent<Radar>().DeactivateRadar();

            TutorialInstanceMain.Instance.RemoveAttacks();

            World.Instance.MoveCameraToPositionAndReveal(false, TutorialInstanceMain.StartBase.X(), TutorialInstanceMain.StartBase.Y(), 150);
        }

        public void Reset() {
            AnalyticsManager.SendProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Tutorial", GetType().Name);

            TutorialInstanceMain.DestroyLargeBase();
        }

        public void SetContinueCondition() {
            // Wait for Camera to stop moving
            TutorialManager.Instance.PerformSequenceAction(ContinueOnArrived, 0.1f, 0.1f);
        }

        private void ContinueOnArrived() {
            // While the state is still Map the check returns without cancelling, so the wait stays
            // active; the first call that sees any other state cancels the wait and advances.
            if(JalberelGame.GameState == GameState.Map) {
                return;
            }

            // Cancel Waiting
            TutorialManager.Instance.CancelSequenceAction();

            TutorialManager.Instance.PlaySequence(-1);
        }
    }
}
