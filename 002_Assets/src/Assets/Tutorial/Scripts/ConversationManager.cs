/*
 * Drives a tutorial character panel: it spawns one character prefab in a container at a bottom
 * screen corner, slides it in and out with DOTween, and shows spoken lines in a speech bubble that
 * pops out from the character's mouth. Callers go through the singleton Instance, mostly
 * SpeakLine, ChangeCharacter and the Reveal/Hide methods. The shared flags CharacterIsActive,
 * IsInTransition and ChangingCharacter are set when a tween starts and cleared in its completion
 * callback, and the reveal methods check them to skip calls made mid-animation. Character swaps
 * run as a coroutine: hide, wait, destroy, respawn, then reveal again.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Tutorial.Scripts
{
    /// <summary>
    /// Holds only static string arrays of dialogue; the trailing number on each entry is its array
    /// index, so inserting or removing an entry shifts every later index.
    /// </summary>
    public struct CharacterLines
    {
        public static readonly string[] GeneralLines_Main =
        {
            "Finally, you're here! We're in a bad spot, mayor!",                                                                              // 0
            "Please help us, mayor! The zombies are everywhere!",                                                                             // 1
            "We can't stay here, we have to move out, now!",                                                                                  // 2
            "Looks peaceful enough.",                                                                                                         // 3
            "Well... She's got personality!",                                                                                                 // 4
            "What name do you wish to go by?",                                                                                                // 5

            "We should get this place fixed up",                                                                                              // 6
            "Nice! Now that we can store it, let's grab some metal.",                                                                         // 7
            "You should use this metal to build us a radio tower.",                                                                           // 8
            "Use gold to finish a building production instantly.",                                                                            // 9
            "We can use this building to locate new workers and get intel on hidden resources.",                                              // 10
            "Continued construction will enable research, defenses and forces to lay waste to our enemies."                                   // 11

        };

        public static readonly string[] GeneralLines_OneShots =
        {
            "Recruits, at last! But to control them we will first need a command center"                                                       // 0
        };

        public static readonly string[] GeneralLines_Research =
        {
            "The research building allows you to use science to enhance your base.",                                                           // 0
            "This scientific advance help us with an extra edge against our enemies."                                                          // 1
        };

        public static readonly string[] GeneralLines_TrainUnit =
        {
            "We can use our food supply to train offensive units in the barracks.",                                                            // 0
            "More resources means more forces, and more advanced forces.",                                                                     // 1
            "Not a bad start, soon the mere mentioning of you will strike fear in our enemies!"                                                // 2
        };

        public static readonly string[] GeneralLines_IncreaseWorkers =
        {
            "You can increase construction speed by assigning additional workers to the project.",                                            // 0
            "Great! With more manpower this will be done in a jiffy!"                                                                          // 1
        };

        public static readonly string[] ZombieLines =
        {
            "Argh!!!",                                                                                                                        // 0                   
        };

        public static readonly string[] CivilianLines =
        {
            "Please help us, Mayor! The zombies are everywhere!",                                                                            // 0                   
        };

        public static readonly string[] ExplorerLines =
        {
            "Into the wild!",                                                                                                                 // 0                   
        };
    }

    public class ConversationManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to run Awake; any later instance leaves this pointing at the
        /// first one.
        /// </summary>
        public static ConversationManager Instance;

        public Vector2 EdgePadding;

        [HideInInspector]
        public GameObject PressCollider;

        public GameObject[] Characters;
        /// <summary>
        /// Indexed by the active character index and used as the exclusive upper bound for the
        /// random idle trigger number in RandomizeIdleAnimation.
        /// </summary>
        public int[] IdleQuantityByCharacter;

        [HideInInspector]
        public Animator ActiveCharacterAnimator;

        /// <summary>
        /// Set to true by ChangeCharacter and cleared only in RevealCharacterComplete, so after a
        /// swap it stays true until the new character has fully slid in.
        /// </summary>
        [HideInInspector]
        public bool ChangingCharacter;
        public TutorialUtilityConstants.ActiveChar ActiveCharacter;

        public Transform MouthLocator;
        [HideInInspector]
        public bool CharacterIsActive;

        [HideInInspector]
        public bool TapToNextIsActive;

        /// <summary>
        /// Reads the bubble's active flag, so this stays true for the whole hide tween and turns
        /// false only when HideTextCompleted deactivates the bubble.
        /// </summary>
        public bool TextIsActive { get { return _speechBubble.gameObject.activeSelf; } }

        /// <summary>
        /// While true, RevealCharacter returns at once and SetCharacterTrigger skips its automatic
        /// reveal.
        /// </summary>
        public bool IsInTransition;

        private const float _hideCharacterTime = 0.3f;
        private const float _showCharacterTime = 0.3f;

        private RectTransform _speechBubble;
        private Text _talkLabel;
        private Transform _characterContainer;
        private GameObject _activeCharacter;
        private SpriteRenderer _characterBackground;
        private GameObject _tapToNext;
        private GameObject _conversationUi;

        private int _activeCharacterIndex;
        /// <summary>
        /// Tells which way the container is pushed 64 units off its corner when it is hidden; set
        /// per character in SetupActiveCharacter.
        /// </summary>
        private bool _isOnLeftSide = true;

        private readonly Color _characterBackgroundColor = new Color(45, 45, 45, 1);

        private void Awake()
        {
            if (Instance == null)
                Instance = this;

            // Needs an object tagged "particleCamera" whose hierarchy holds the character
            // container; every path lookup below throws if its object is missing.
            var uiEffect = GameObject.FindGameObjectWithTag("particleCamera").transform;

            _characterContainer = uiEffect.FindChild("TutorialCharacters/ConversationSet/Character");
            // Parks the container at the bottom-left corner until Start's SetupActiveCharacter
            // moves it to the hidden spot for character 0.
            _characterContainer.position =
                UiEffectsCamera.GetWorldUiCornerPosition(_characterContainer.gameObject, Corner.BottomLeft);

            _talkLabel = transform.FindChild("ConversationUI/Panel/Bubble/Text").GetComponent<Text>();
            _speechBubble = transform.FindChild("ConversationUI/Panel/Bubble").GetComponent<RectTransform>();
            _characterBackground = _characterContainer.FindChild("Background").GetComponent<SpriteRenderer>();

            _conversationUi = transform.FindChild("ConversationUI").gameObject;
            _tapToNext = transform.FindChild("ConversationUI/Panel/Bubble/TapToContinue").gameObject;

            PressCollider = GameObject.Find("Canvas/TutorialCanvas/PressCollider").transform.gameObject;
        }

        private void Start()
        {
            SetupActiveCharacter(0);
        }

        public void ChangeCharacter(int newCharacter, string setState = "Idle")
        {
            ChangingCharacter = true;
            IsInTransition = true;
            // IsInTransition is raised before the coroutine starts so that reveal calls made in
            // the meantime are ignored.
            StartCoroutine(ChangeCharacterCoroutine(newCharacter, setState));
        }

        public IEnumerator ChangeCharacterCoroutine(int newCharacter, string setState = "Idle")
        {
            // Records whether anything was on screen, so the new character is brought back only if
            // the old one or its text was visible.
            var revealOnComplete = false;

            if (CharacterIsActive || TextIsActive)
            {
                revealOnComplete = true;

                HideCharacter(false);
                HideText(false);

                // Waits the length of the slide-out tween so the old character is off screen
                // before it is destroyed.
                yield return new WaitForSeconds(_hideCharacterTime);
            }

            yield return new WaitForSeconds(0.1f);

            Destroy(_activeCharacter);
            SetupActiveCharacter(newCharacter);

            // Must be cleared before RevealCharacter, which returns early while IsInTransition is
            // true.
            IsInTransition = false;

            if (revealOnComplete)
            {
                RevealCharacter(false);
            }
            // If nothing was shown before the swap, this call reveals the new character because
            // IsInTransition is now false.
            SetCharacterTrigger(setState);
        }

        public void SpeakLine(string line, string animationState = "Idle", bool instant = false, bool showContinueVisual = true, float showContinueVisualAfter = 1f)
        {
            // Hiding then revealing restarts the continue-prompt animation from its beginning for
            // every new line.
            HideTapToNext();
            RevealTapToNext();
            AudioHandler.Instance.FxManager.PlayOneShot("Plopp2");

            _talkLabel.text = line;
            // The label's preferredHeight already reflects the new text, so the bubble is resized
            // for this line before it is shown.
            _speechBubble.sizeDelta = GetRecommendedSpeechBubbleSize(_talkLabel.preferredHeight, _talkLabel.text.Length);
            RevealText(instant, showContinueVisual, showContinueVisualAfter);

            // Only slides the character in when it is not already visible; a second line on a
            // visible character only refreshes the bubble.
            if (!CharacterIsActive)
            {
                RevealCharacter(instant);
            }

            ActiveCharacterAnimator.SetTrigger(animationState);
        }

        public void SetCharacterTrigger(string animationState)
        {
            if (!CharacterIsActive && !IsInTransition)
            {
                RevealCharacter(false);
            }

            ActiveCharacterAnimator.SetTrigger(animationState);
        }

        /// <summary>
        /// Like SetCharacterTrigger but sets an animator bool; it reveals the character without
        /// checking IsInTransition, though RevealCharacter itself still returns early in that case.
        /// </summary>
        public void SetCharacterBool(string animationState, bool setActive)
        {
            if (!CharacterIsActive)
            {
                RevealCharacter(false);
            }

            ActiveCharacterAnimator.SetBool(animationState, setActive);
        }


        public void QueueExitAction(float exitAfterTime)
        {
            // The method is invoked by name after exitAfterTime seconds, so renaming
            // QueueExitActionDelay breaks this call and the cancel below.
            Invoke("QueueExitActionDelay", exitAfterTime);
        }

        public void CancelQueueExitAction()
        {
            CancelInvoke("QueueExitActionDelay");
        }

        // Appear
        public void RevealCharacter(bool instant = false)
        {
            // Returns without doing anything if the character is already shown or any slide is
            // still running.
            if (IsInTransition || CharacterIsActive) return;

            if (instant)
            {
                // Stops any running container and background tweens so they cannot move the
                // character after this snap.
                _characterContainer.DOKill();
                _characterBackground.DOKill();

                _characterContainer.transform.position = GetCharacterContainerDefaultPositionFor(_activeCharacterIndex);
                _characterBackground.color = _characterBackgroundColor;
                _characterContainer.gameObject.SetActive(true);

                RevealCharacterComplete();

                // Set again after RevealCharacterComplete, which already set it; the early return
                // skips the animated path below.
                CharacterIsActive = true;
                IsInTransition = false;
                return;
            }

            IsInTransition = true;
            var recommendedPosition = GetCharacterContainerDefaultPositionFor(_activeCharacterIndex);

            // The civilian slides in with a linear ease; every other character eases out with a
            // cubic curve.
            if (ActiveCharacter != TutorialUtilityConstants.ActiveChar.Civilian)
            {
                _characterContainer.transform.DOMove(recommendedPosition, _showCharacterTime)
                    .SetEase(Ease.OutCubic).OnComplete(RevealCharacterComplete);
            }
            else
            {
                _characterContainer.transform.DOMove(recommendedPosition, _showCharacterTime)
                    .SetEase(Ease.Linear).OnComplete(RevealCharacterComplete);
            }

            // The background fade waits one show time, so it starts only after the 0.3 s slide has
            // ended.
            _characterBackground.DOFade(0.8f, _showCharacterTime).SetDelay(_showCharacterTime);
            // Activated after the tweens are started, so the container appears at its hidden spot
            // and then moves to its corner.
            _characterContainer.gameObject.SetActive(true);
        }

        private void RevealCharacterComplete()
        {
            IsInTransition = false;
            ChangingCharacter = false;
            CharacterIsActive = true;
        }

        // Disappear
        public void HideCharacter(bool instant = false)
        {
            // Returns without doing anything if the character is not marked active, including
            // while its reveal tween is still running.
            if (!CharacterIsActive) return;

            var recommendedPosition = GetCharacterContainerDefaultPositionFor(_activeCharacterIndex);

            // The hidden spot is the corner position pushed 64 units outward: to the left for
            // left-side characters and to the right for the zombie, which sits bottom-right.
            if (_isOnLeftSide)
                recommendedPosition.x -= 64;
            else
                recommendedPosition.x += 64;

            if (instant)
            {
                _characterContainer.DOKill();
                _characterBackground.DOKill();

                // Instant hide also clears the speech bubble at once, so no text stays on screen
                // without its speaker.
                HideText(true);

                // Keeps the background's RGB and sets alpha to zero, so an instant reveal can
                // restore the full color later.
                var color = _characterBackgroundColor;
                color.a = 0;
                _characterBackground.color = color;

                _characterContainer.transform.position = recommendedPosition;

                HideCharacterComplete();

                CharacterIsActive = false;
                IsInTransition = false;
                return;
            }

            HideText();

            IsInTransition = true;
            // The background fades in 0.075 s, well before the 0.3 s slide-out finishes.
            _characterBackground.DOFade(0f, 0.075f);
            _characterContainer.transform.DOMove(recommendedPosition, _hideCharacterTime)
                .SetEase(Ease.InOutCirc).OnComplete(HideCharacterComplete);
        }

        private void HideCharacterComplete()
        {
            IsInTransition = false;
            CharacterIsActive = false;
            // Deactivated only after the slide ends, so the character stays visible while it moves
            // out.
            _characterContainer.gameObject.SetActive(false);
        }


        // Speak
        public void RevealText(bool instant = false, bool showContinueVisual = true, float showContinueVisualAfter = 1f)
        {
            // HideText leaves the bubble scaled to zero and rotated by -40°, so scale and rotation
            // are reset first and each From() tween below ends at the normal pose.
            _speechBubble.localScale = Vector3.one;
            _speechBubble.transform.localRotation = Quaternion.identity;

            if (instant)
            {
                _speechBubble.DOKill();
                _talkLabel.DOKill();

                _speechBubble.gameObject.SetActive(true);
                _talkLabel.gameObject.SetActive(true);
                _conversationUi.SetActive(true);

                return;
            }

            // A bubble that is not shown pops in: it moves from the mouth locator to its place,
            // unrotates from -40° and scales up from zero while label and bubble fade in.
            if (!TextIsActive)
            {
                _speechBubble.DOMove(MouthLocator.transform.position, 0.3f).From().SetEase(Ease.OutQuint).OnComplete(RevealTextComplete);
                _talkLabel.DOFade(1f, 0.3f);
                _talkLabel.transform.parent.GetComponent<Image>().DOFade(1f, 0.3f);

                _speechBubble.DORotate(new Vector3(0, 0, -40), 0.5f).SetEase(Ease.OutElastic).From();
                _speechBubble.DOScale(Vector3.zero, 0.3f).From().SetEase(Ease.InOutBack);

                _speechBubble.gameObject.SetActive(true);
                _talkLabel.gameObject.SetActive(true);
                _conversationUi.SetActive(true);
            }
            else
            {
                // For a bubble that is already shown, pending hide or pop tweens are killed and
                // the bubble bounces: a 5° wobble and two yoyo loops that scale it to 1.2 and
                // back.
                _speechBubble.DOKill();
                _talkLabel.DOKill();
                _talkLabel.transform.parent.GetComponent<Image>().DOKill();
                _talkLabel.DOFade(1f, 0.3f);
                _talkLabel.transform.parent.GetComponent<Image>().DOFade(1f, 0.3f);

                _speechBubble.DORotate(new Vector3(0, 0, 5), 0.2f).SetEase(Ease.InQuad).From();
                _speechBubble.DOScale(Vector3.one * 1.2f, 0.1f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InQuad);

                _speechBubble.gameObject.SetActive(true);
                _talkLabel.gameObject.SetActive(true);
                _conversationUi.SetActive(true);
            }
        }

        /// <summary>
        /// The animated hide ends at 0.5 s. Rotation runs 0 to 0.5 s, the fades run 0.3 to 0.5 s
        /// and the scale runs 0.2 to 0.5 s. The rotation tween's completion deactivates the UI.
        /// </summary>
        public void HideText(bool instant = false)
        {
            if (instant)
            {
                // Only the bubble and label tweens are killed here; the bubble image's fade is
                // not.
                _speechBubble.DOKill();
                _talkLabel.DOKill();

                HideTextCompleted();
                return;
            }

            _speechBubble.DORotate(new Vector3(0, 0, -40), 0.5f).SetEase(Ease.InExpo).OnComplete(HideTextCompleted);
            _talkLabel.DOFade(0, 0.2f).SetDelay(0.3f);
            _talkLabel.transform.parent.GetComponent<Image>().DOFade(0, 0.2f).SetDelay(0.3f);
            _speechBubble.DOScale(Vector3.zero, 0.3f).SetEase(Ease.InOutBack).SetDelay(0.2f);
        }

        private void HideTextCompleted()
        {
            _speechBubble.gameObject.SetActive(false);
            _talkLabel.gameObject.SetActive(false);
            _conversationUi.SetActive(false);
        }


        /// <summary>
        /// Character 1 (the zombie) sits in the bottom-right corner; every other index, including
        /// the explorer's 3, uses bottom-left.
        /// </summary>
        private Vector3 GetCharacterContainerDefaultPositionFor(int characterInt)
        {
            switch (characterInt)
            {
                case 0:
                    return UiEffectsCamera.GetWorldUiCornerPosition(_characterContainer.gameObject, Corner.BottomLeft);

                case 1:
                    return UiEffectsCamera.GetWorldUiCornerPosition(_characterContainer.gameObject, Corner.BottomRight);

                case 2:
                    return UiEffectsCamera.GetWorldUiCornerPosition(_characterContainer.gameObject, Corner.BottomLeft);

                default:
                    return UiEffectsCamera.GetWorldUiCornerPosition(_characterContainer.gameObject, Corner.BottomLeft);
            }
        }

        private void RevealTextComplete()
        {
        }

        public void RevealTapToNext()
        {
            Debugger.Info("#UtilityBlockers# Reveal Tap To Next");
            // DORestart(false) plays the prompt's DOTweenAnimation from its beginning without
            // resetting its start values.
            _tapToNext.GetComponent<DG.Tweening.DOTweenAnimation>().DORestart(false);
            _tapToNext.SetActive(true);
        }

        public void HideTapToNext()
        {
            _tapToNext.SetActive(false);
        }

        public void ExplorerAction()
        {
            // Swaps in the character at index 3, which falls through to the default case in
            // SetupActiveCharacter.
            ChangeCharacter(3);
            Invoke("ExplorerActionDelayed", 0.5f);
        }

        private void ExplorerActionDelayed()
        {
        }

        public void RandomizeIdleAnimation()
        {
            // Unity's integer Random.Range excludes the upper bound, so a count of 4 picks 1, 2 or
            // 3.
            var num = Random.Range(1, IdleQuantityByCharacter[_activeCharacterIndex]);

            // Walks every cell of LowPriorityIdleAnims, but only the active character's row can
            // match. On that row, a pick equal to the column index j is rolled again once. Each
            // new roll is compared only against later columns.
            for (int i = 0; i < TutorialUtilityConstants.LowPriorityIdleAnims.GetLength(0); i++)
            {
                for (int j = 0; j < TutorialUtilityConstants.LowPriorityIdleAnims.GetLength(1); j++)
                {
                    if (num == j && i == _activeCharacterIndex)
                        num = Random.Range(1, IdleQuantityByCharacter[_activeCharacterIndex]);
                }
            }

            // Trigger names are built as "Idle_" plus the number, so the animator needs triggers
            // named Idle_1 up to Idle_(count-1).
            ActiveCharacterAnimator.SetTrigger("Idle_" + num);
        }

        private void QueueExitActionDelay()
        {
            ActiveCharacterAnimator.SetTrigger("ExitAction");
        }

        private void SetupActiveCharacter(int charIndex)
        {
            _activeCharacterIndex = charIndex;
            // Characters and TutorialUtilityConstants.CharacterPositions must both have an entry
            // at charIndex or this throws.
            var character = Characters[charIndex];
            var newCharacter = Instantiate(character);
            _activeCharacter = newCharacter;

            ActiveCharacterAnimator = _activeCharacter.GetComponent<Animator>();

            newCharacter.transform.SetParent(_characterContainer);
            // Copies the prefab's local scale so reparenting under the container does not change
            // the character's size.
            newCharacter.transform.localScale = Characters[charIndex].transform.localScale;

            // The default case, reached by index 3 from ExplorerAction, changes nothing here.
            // ActiveCharacter, the UI mirroring and _isOnLeftSide keep the previous character's
            // values.
            switch (charIndex)
            {
                case 0:
                    ActiveCharacter = TutorialUtilityConstants.ActiveChar.General;

                    _activeCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                    _conversationUi.transform.parent.localScale = Vector3.one;
                    _talkLabel.transform.localScale = Vector3.one;

                    _isOnLeftSide = true;

                    break;
                case 1:
                    ActiveCharacter = TutorialUtilityConstants.ActiveChar.Zombie;
                    _activeCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, 20, 0));

                    // The zombie mirrors the conversation UI's parent so the bubble points the
                    // other way. The label is flipped again so its text still reads left to right.
                    _conversationUi.transform.parent.localScale = new Vector3(-1, 1, 1);
                    _talkLabel.transform.localScale = new Vector3(-1, 1, 1);

                    _isOnLeftSide = false;

                    break;
                case 2:
                    ActiveCharacter = TutorialUtilityConstants.ActiveChar.Civilian;
                    _activeCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                    _conversationUi.transform.parent.localScale = new Vector3(1, 1, 1);
                    _talkLabel.transform.localScale = new Vector3(1, 1, 1);

                    _isOnLeftSide = true;

                    break;
                default:
                    break;
            }

            // The new character starts at its hidden spot, 64 units outside its corner, so the
            // next RevealCharacter slides it in.
            var recommendedPosition = GetCharacterContainerDefaultPositionFor(charIndex);
            if (_isOnLeftSide)
                recommendedPosition.x -= 64;
            else
                recommendedPosition.x += 64;

            _activeCharacter.transform.localPosition = TutorialUtilityConstants.CharacterPositions[charIndex];
            _characterContainer.transform.position = recommendedPosition;
        }

        private Vector2 GetRecommendedSpeechBubbleSize(float recommendedHeight, int charAmount)
        {
            // Strings under 10 characters get a 512-wide bubble; longer ones get 1024.
            var bubbleWidth = charAmount < 10 ? 512 : 1024;

            // Height tiers: below 100 uses BubbleHeights[0], below 200 uses [1], and 200 or more
            // uses [2]. For example, a 40-character line measuring 150 high gives (1024,
            // BubbleHeights[1].y).
            if (recommendedHeight < 100)
                return new Vector2(bubbleWidth, TutorialUtilityConstants.BubbleHeights[0].y);

            if (recommendedHeight < 200)
                return new Vector2(bubbleWidth, TutorialUtilityConstants.BubbleHeights[1].y);

            if (recommendedHeight > 200)
                return new Vector2(bubbleWidth, TutorialUtilityConstants.BubbleHeights[2].y);

            return new Vector2(bubbleWidth, TutorialUtilityConstants.BubbleHeights[2].y);
        }

        private void ResetBubbleDefaults()
        {
        }
    }
}
