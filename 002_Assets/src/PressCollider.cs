using Assets.Tutorial.Scripts;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The press collider is generally used to prevent further script actions by waiting for player input
/// E.g. the conversation system enables the press collider and waits until the player presses, to continue with the cutscene
/// </summary>
public class PressCollider : MonoBehaviour, IPointerClickHandler
{
    #region Members

    /// <summary>
    /// Static, so the flags are shared by all instances, while only the first Awake sets Instance.
    /// </summary>
    private static bool _triggerOnClick;
    private static bool _oneShot;

    public static PressCollider Instance;

    #endregion


    #region Methods

    void Awake()
    {
        // Starts hidden; UsePressCollider shows it when a tap is awaited.
        gameObject.SetActive(false);

        if (Instance == null) Instance = this;
    }

    /// <summary>
    /// In one-shot mode a tap restores the conversation and input instead of advancing the
    /// tutorial.
    /// </summary>
    public void UsePressCollider(bool oneShot = false)
    {
        _oneShot = oneShot;

        gameObject.SetActive(true);
        // Armed after activation; each arm allows exactly one accepted tap.
        _triggerOnClick = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Do not click further, when the player is still in a running cutscene
        if (TutorialManager.BlockInput || !_triggerOnClick)
            return;

        // Disarms before any other work so a double tap cannot advance twice.
        _triggerOnClick = false;
        gameObject.SetActive(false);

        AudioHandler.Instance.PlayOneShot("ui_click", 1);


        if (_oneShot)
        {
            ConversationManager.Instance.HideText(false);
            ConversationManager.Instance.HideCharacter(false);
            UIManager.UnblockInputs(false, false);
            return;
        }

        TutorialManager.Instance.PlaySequenceInvoke();
    }

    #endregion
}
