/*
 * Drives a list of tutorial steps. PlaySequence picks the next step by position or by index,
 * applies its timing parameters, resets the old step and plays the new one. Timing uses two
 * mechanisms. Named Invoke timers handle input blocking and auto-advance, and every step change
 * cancels them. Coroutines handle delayed or polling actions supplied by steps; they keep running
 * across steps until CancelSequenceAction stops all of them. The static BlockInput flag is the
 * shared input gate, and HideTutorial and RevealTutorial toggle the roots found in Start while
 * remembering what they hid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using GameAnalyticsSDK;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using UnityEngine;
using UnityEngine.Events;
using Bounds = Jalberel.Shared.Models.Util.Bounds;
using Object = UnityEngine.Object;

namespace Assets.Tutorial.Scripts
{
    // Manage Main Sequence flow. Blocking Input etc etc
    public class TutorialManager : MonoBehaviour
    {
        /// <summary>
        /// HideTutorial waits this many seconds before deactivating the roots; steps also use it as
        /// their BlockActionTime.
        /// </summary>
        public const float BlockActionsTime = 1f;

        /// <summary>
        /// Set in Awake by the first instance only; later instances leave it unchanged.
        /// </summary>
        public static TutorialManager Instance;

        public ITutorialSequence CurrentSequence;
        /// <summary>
        /// Steps are matched by runtime type, so with a class listed twice every lookup finds the
        /// first entry. Setting the list to null turns PlaySequence into a logged no-op.
        /// </summary>
        public List<ITutorialSequence> CurrentSequenceList = new List<ITutorialSequence>();

        public bool BlockTutorial = true;
        public TutorialState TutorialState;

        public Transform TutorialCanvasRoot;
        public Transform TutorialEffectsRoot;

        [HideInInspector] public bool InTutorial;
        [HideInInspector] public bool InExtendedTutorial;
        /// <summary>
        /// True from a step's start for its BlockActionTime seconds.
        /// </summary>
        public static bool BlockInput;

        /// <summary>
        /// Records what HideTutorial hid, so RevealTutorial brings back only those parts.
        /// </summary>
        private bool HasHiddenCharacter;

        private bool HasHiddenText;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void Start()
        {
            TutorialCanvasRoot = UiCanvas.Instance.GetCanvas().transform.FindChild("TutorialCanvas");

            TutorialEffectsRoot = UiEffectsCamera.Instance.GetEffectsCamera().transform.FindChild("TutorialCharacters");
        }

        public void PlaySequenceInvoke()
        {
            PlaySequence();
        }

        /// <summary>
        /// An index of -1 means the step after the current one; any other value is an absolute list
        /// index. Example with four steps and the current step at 2: -1 plays 3. At 3, -1 returns
        /// and the last step stays current. An index of 7 also returns.
        /// </summary>
        public void PlaySequence(int index = -1)
        {
            Debugger.Info("Index: " + index, Debugger.LogCategory.Tutorial);

            if (CurrentSequenceList == null)
            {
                Debugger.Error("CurrentSequenceList == null", Debugger.LogCategory.Tutorial);
                return;
            }

            if (CurrentSequence == null)
            {
                // With no current step the index is ignored and the first entry plays, so the list
                // must hold at least one step here.
                CurrentSequence = CurrentSequenceList[0];

                InitializeSequenceInteractionParameters(null, CurrentSequence);
                CurrentSequence.Play();

                Debugger.Info("Play Sequence: " + CurrentSequence.GetType().Name, Debugger.LogCategory.Tutorial);
            }
            else
            {
                var currentIndex = GetIndexOfSequence(CurrentSequence);
                ITutorialSequence nextSequence = null;

                // Next
                if (index == -1)
                {
                    // The current step's type is not in this list, for example after the list was
                    // replaced, so play starts again at its first entry.
                    if (currentIndex == -1)
                    {
                        nextSequence = CurrentSequenceList[0];
                    }
                    else
                    {
                        if (currentIndex + 1 >= CurrentSequenceList.Count)
                        {
                            return;
                        }

                        nextSequence = CurrentSequenceList[currentIndex + 1];
                    }
                }
                else
                {
                    if (index < 0 || index >= CurrentSequenceList.Count)
                    {
                        return;
                    }

                    nextSequence = CurrentSequenceList[index];
                }

                // The new step's timers start before the old step's Reset. Reset runs before the
                // new Play, so cleanup such as hiding text happens before the new content appears.
                InitializeSequenceInteractionParameters(CurrentSequence, nextSequence);

                CurrentSequence.Reset();

                CurrentSequence = nextSequence;
                CurrentSequence.Play();

                Debugger.Info("#Tutorial# Play Sequence: " + CurrentSequence + " At: " + Time.time + " Block Time: " + BlockActionsTime, Debugger.LogCategory.None);
            }
        }

        private void PlaySequenceDelay()
        {
        }

        /// <summary>
        /// Text is marked hidden only when the character was active, so text shown without the
        /// character is not restored later.
        /// </summary>
        public void HideTutorial()
        {
            if (ConversationManager.Instance.CharacterIsActive)
            {
                ConversationManager.Instance.HideCharacter();
                HasHiddenCharacter = true;

                if (ConversationManager.Instance.TextIsActive)
                {
                    HasHiddenText = true;
                }
            }

            // The roots are deactivated after one second; a RevealTutorial call within that second
            // cancels this.
            Invoke("HideCharacterDelay", BlockActionsTime);
        }

        private void HideCharacterDelay()
        {
            TutorialCanvasRoot.gameObject.SetActive(false);
            TutorialEffectsRoot.gameObject.SetActive(false);
        }

        public void RevealTutorial()
        {
            CancelInvoke("HideCharacterDelay");
            TutorialCanvasRoot.gameObject.SetActive(true);
            TutorialEffectsRoot.gameObject.SetActive(true);

            if (HasHiddenCharacter)
            {
                ConversationManager.Instance.RevealCharacter();
            }

            if (HasHiddenText)
            {
                ConversationManager.Instance.RevealText();
            }

            HasHiddenCharacter = false;
            HasHiddenText = false;

            // While an extended tutorial runs, revealing the tutorial blocks all UI input again.
            if (InExtendedTutorial)
            {
                UIManager.BlockAllInput();
            }
        }

        /// <summary>
        /// Runs as a coroutine on this component, so it survives step changes until
        /// CancelSequenceAction.
        /// </summary>
        public void PerformSequenceAction(Action action, float delay, float repeatInterval = 0)
        {
            StartCoroutine(ExecuteSequenceActionAfterDelay(action, delay, repeatInterval));
        }

        public void PerformSequenceAction(IEnumerator action)
        {
            StartCoroutine(action);
        }

        /// <summary>
        /// Runs the action once after the delay. With repeatInterval above 0 it then repeats until
        /// the coroutine is stopped: (0.1, 0.1) polls every 0.1 s starting at 0.1 s.
        /// </summary>
        private static IEnumerator ExecuteSequenceActionAfterDelay(Action action, float delay,
            float repeatInterval)
        {
            yield return new WaitForSeconds(delay);

            action();

            if (repeatInterval <= 0)
            {
                yield break;
            }

            while (true)
            {
                yield return new WaitForSeconds(repeatInterval);

                action();
            }
        }

        /// <summary>
        /// Stops every coroutine on this component at once: step timers, polls and passed-in
        /// enumerators, not only the caller's.
        /// </summary>
        public void CancelSequenceAction()
        {
            StopAllCoroutines();
        }

        /// <summary>
        /// Cancelling first keeps an earlier step's auto-continue from advancing the new step.
        /// </summary>
        private void InitializeSequenceInteractionParameters(ITutorialSequence current, ITutorialSequence next)
        {
            CancelInteractionParameterInvokes();

            if (current != null)
            {
                // Clears the gate set by the old step; the lines below set it again if the new
                // step also blocks.
                if (current.InteractivityParameters.BlockActionTime > 0)
                {
                    BlockInput = false;
                }
            }

            var interactivityParameters = next.InteractivityParameters;

            if (interactivityParameters.AnimationTime > 0)
            {
                Invoke("AnimationTimeExpired", interactivityParameters.AnimationTime);
            }

            if (interactivityParameters.BlockActionTime > 0)
            {
                BlockInput = true;
                // Input stays blocked until the timer fires; if it is cancelled before that,
                // BlockInput is cleared when the step changes.
                Invoke("BlockActionTimeExpired", interactivityParameters.BlockActionTime);
            }

            // AutoContinueExpired plays the next step after this many seconds, unless a step
            // change cancels it first.
            if (interactivityParameters.AutoContinueAfter > 0)
            {
                Invoke("AutoContinueExpired", interactivityParameters.AutoContinueAfter);
            }
        }

        private void CancelInteractionParameterInvokes()
        {
            CancelInvoke("BlockActionTimeExpired");
            CancelInvoke("AnimationTimeExpired");
            CancelInvoke("AutoContinueExpired");
        }

        private void AnimationTimeExpired()
        {
        }

        private void BlockActionTimeExpired()
        {
            BlockInput = false;
        }

        private void AutoContinueExpired()
        {
            PlaySequence();
        }

        /// <summary>
        /// Cancels any other pending Invoke of itself before calling glToUI.
        /// </summary>
        private void GlReleaseDelay()
        {
            CancelInvoke("GlReleaseDelay");
            Init.Instance.glToUI();
        }

        /// <summary>
        /// Float coordinates are truncated to grid ints, so 12.7 becomes 12. It polls every 0.1 s
        /// until the camera, with y set to 0, equals the world point. timeOut grows by 0.1 per
        /// poll, so after about 300 polls (30 s) it logs and ends without playing.
        /// </summary>
        public IEnumerator PlaySequenceOnLocation(float posX, float posY)
        {
            Vector3 worldPos = Map.GridToWorldPos(new Point((int)posX, (int)posY));
            float timeOut = 0;
            while (new Vector3(Init.Instance.mainCamera.transform.position.x, 0, Init.Instance.mainCamera.transform.position.z)!= worldPos)
            {
                timeOut += 0.1f;
                if (timeOut>30)
                {
                    Debugger.Error("Attempts to trigger tutorial sequence on location has timed out.");
                    yield break;
                }
                yield return new WaitForSeconds(0.1f);
            }
            PlaySequence();
        }


        /// <summary>
        /// Does nothing while the game state is Map. Otherwise it cancels further pending Invokes
        /// of itself and advances once.
        /// </summary>
        private void PlaySequenceOnBaseView()
        {
            if (JalberelGame.GameState == GameState.Map)
            {
                return;
            }

            CancelInvoke("PlaySequenceOnBaseView");
            PlaySequence();
        }

        /// <summary>
        /// Compares each entry's type name with the argument's ToString, which is also the full
        /// type name for step classes that do not override ToString. Returns null when nothing
        /// matches.
        /// </summary>
        public ITutorialSequence GetSequenceFromTypeString(ITutorialSequence sequenceType)
        {
            var sequence = (from t in CurrentSequenceList where t.GetType().ToString() == sequenceType.ToString() select t).FirstOrDefault();

            return sequence;
        }

        /// <summary>
        /// Matches by runtime type rather than by reference and returns the first entry of that
        /// type. A null argument or an unlisted type gives -1.
        /// </summary>
        public int GetIndexOfSequence(ITutorialSequence sequence)
        {
            if (sequence == null)
            {
                return -1;
            }

            var sequenceType = sequence.GetType();

            for (var i = 0; i < CurrentSequenceList.Count; i++)
            {
                if (CurrentSequenceList[i].GetType() != sequenceType)
                {
                    continue;
                }

                return i;
            }

            return -1;
        }
    }
}
