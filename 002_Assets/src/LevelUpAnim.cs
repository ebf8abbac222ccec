/*
 * Runs a level-up celebration overlay that one object plays and then resets. StartAnim shows the
 * object, fires the Animator's "Start" trigger and blocks input. The AnimPhase methods then reveal
 * the backgrounds, the saluting figure, the level badge, the close button and the texts, and
 * AnimateNewItems pops in the NewObjects entries. ResetAnim fades the whole overlay, and
 * ResetAnimDelay destroys the new items, rewinds every tween and hides the object. Hiding the
 * object runs OnDisable, which clears IsPlaying and shows again any tutorial that phase 2 hid.
 */
using System.Collections.Generic;
using Assets.Tutorial.Scripts;
using TMPro;
using UnityEngine;

public class LevelUpAnim : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake is stored here; later ones are not registered.
    /// </summary>
    public static LevelUpAnim Instance;
    public static bool IsPlaying;

    public List<GameObject> NewObjects;
    /// <summary>
    /// Set in AnimPhase2 when it hides the extended tutorial, and read and cleared in OnDisable.
    /// </summary>
    public bool HasHiddenTutorial;

    private UIGrid _newObjects;
    private Animator _levelUpSequence;
    private Animation _levelUpBadge;
    private bool _newObjectsOnLevel = false;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        _levelUpSequence = GetComponent<Animator>();
        _levelUpBadge = transform.FindChild("Badge").GetComponent<Animation>();
        _newObjects = transform.FindChild("NewObjects").GetComponent<UIGrid>();

        // The overlay starts hidden until StartAnim shows it again.
        gameObject.SetActive(false);
    }

    void OnDisable()
    {
        //re-enable tutorial
        if (HasHiddenTutorial)
        {
            TutorialManager.Instance.RevealTutorial();
            HasHiddenTutorial = false;
        }
        IsPlaying = false;
    }

    public void StartAnim(bool newObjects)
    {
        _newObjectsOnLevel = newObjects;
        IsPlaying = true;
        gameObject.SetActive(true);
        _levelUpSequence.SetTrigger("Start");
        UIManager.BlockAllInput(true);
    }

    public void AnimPhase1()
    {
        //show shiny background
        transform.FindChild("Stars/ShineBackground").gameObject.SetActive(true);
        transform.FindChild("Stars/ShineBackgroundAdd").gameObject.SetActive(true);
        transform.FindChild("Stars/ShineBackgroundAdd").GetComponent<TweenAlpha>().PlayForward();
        //show general saluting
        transform.FindChild("GeneralSalute").gameObject.SetActive(true);
        transform.FindChild("GeneralSalute").GetComponent<TweenAlpha>().PlayForward();
        transform.FindChild("GeneralSalute").GetComponent<TweenColor>().PlayForward();
        //show dark background
        transform.FindChild("Background").gameObject.SetActive(true);
        transform.FindChild("Background").GetComponent<TweenAlpha>().PlayForward();

        // Moves the grid left by 128 units for each new item before it lays them out, so 3 items
        // start it at x = -384.
        _newObjects.transform.localPosition = new Vector3(-128 * NewObjects.Count, -110, 0);
        _newObjects.Reposition();
    }

    public void AnimPhase2()
    {
        // Input comes back here, once the badge phase begins, after StartAnim blocked it.
        UIManager.UnblockInputs(false,false);
        //show big badge with the next level in it
        transform.FindChild("Badge/Badge/LevelLabel").GetComponent<TextMeshPro>().text = UserObject.MyUser.Level().ToString();
        //show white background under big badge
        transform.FindChild("Stars/WhiteBackground").GetComponent<TweenAlpha>().PlayForward();
        transform.FindChild("Stars/WhiteBackground").gameObject.SetActive(true);
        //show close button
        transform.FindChild("CloseButton").gameObject.SetActive(true);
        transform.FindChild("CloseButton").GetComponent<TweenAlpha>().PlayForward();
        //big badge
        _levelUpBadge.transform.FindChild("Badge").gameObject.SetActive(true);
        _levelUpBadge.Play();
        // The flag remembers the hide so that OnDisable can reveal the tutorial once the overlay
        // closes.
        if (TutorialManager.Instance.InExtendedTutorial)
        {
            HasHiddenTutorial = true;
            TutorialManager.Instance.HideTutorial();
        }
    }

    public void AnimPhase3()
    {
        //expand text and show res text
        _levelUpSequence.Play("Text_Lvl", 1);
        if (!_newObjectsOnLevel)
            return;

        // The shop text only appears when StartAnim was told the new level brings new objects.
        transform.FindChild("Text/Shop").gameObject.SetActive(true);
    }

    /// <summary>
    /// Each call shows just the first inactive item, with its scale tween and a sound. Repeated
    /// calls reveal the items one by one, and once all are active a call does nothing.
    /// </summary>
    public void AnimateNewItems()
    {
        foreach (var newObject in NewObjects)
        {
            if (!newObject.activeSelf)
            {
                newObject.SetActive(true);
                newObject.GetComponent<TweenScale>().PlayForward();
                AudioHandler.Instance.FxManager.PlayOneShot("new_item_available",1);
                break;
            }
        }
    }

    public void ResetAnim()
    {
        // Plays the root alpha tween forward to fade the overlay out.
        GetComponent<TweenAlpha>().PlayForward();
    }

    public void ResetAnimDelay()
    {
        foreach (var obj in NewObjects)
        {
            // Destroy is deferred by Unity, and the list is cleared right after, so StartAnim's
            // next run starts with no leftover items.
            Destroy(obj);
        }
        NewObjects.Clear();
        //reset shop text to starting position
        transform.FindChild("Text/Shop").GetComponent<TweenSpecial>().PlayReverse(0);

        transform.FindChild("CloseButton").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.FindChild("Stars/WhiteBackground").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.FindChild("Stars/ShineBackgroundAdd").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.FindChild("Background").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.FindChild("GeneralSalute").GetComponent<TweenAlpha>().ResetToBeginning();
        transform.FindChild("GeneralSalute").GetComponent<TweenColor>().ResetToBeginning();

        transform.FindChild("Background").gameObject.SetActive(false);
        transform.FindChild("GeneralSalute").gameObject.SetActive(false);
        transform.FindChild("Stars/ShineBackground").gameObject.SetActive(false);
        transform.FindChild("Stars/ShineBackgroundAdd").gameObject.SetActive(false);
        transform.FindChild("Stars/WhiteBackground").gameObject.SetActive(false);
        transform.FindChild("Badge/Badge").gameObject.SetActive(false);
        transform.FindChild("Text/NewLevel").gameObject.SetActive(false);
        transform.FindChild("Text/Gratz").gameObject.SetActive(false);
        transform.FindChild("Text/Shop").gameObject.SetActive(false);
        transform.FindChild("CloseButton").gameObject.SetActive(false);
        // The root fade is rewound before hiding, so the next run starts fully visible.
        GetComponent<TweenAlpha>().ResetToBeginning();
        gameObject.SetActive(false);
    }
}
