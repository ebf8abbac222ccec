/*
 * Switches the full-screen views of the interface and drives the screen transition around them.
 * Awake registers the single Instance, and Initialize caches the root Animation and tint image in
 * static fields and hides the child views. SwitchView picks the view for a ViewType, stores its
 * data and hands the view to the switcher. The transition callbacks show or hide the tint, give
 * the view its stored data and run its Setup when the transition in completes, and clear the
 * current view when the transition out completes. Each stage raises a static event.
 */
using System;
using System.Collections.Generic;
using Assets.MarkUX.ViewModels;
using DG.Tweening;
using MarkUX;
using MarkUX.UnityProject;
using MarkUX.Views;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class ViewManager : CustomView
{
    /// <summary>
    /// Set by the first Awake only; a later instance logs a warning and leaves it unchanged.
    /// </summary>
    public static ViewManager Instance;
    public bool IsSlideInViewEnabled;

    public CustomViewSwitcher Switcher;
    public SlideInView SlideInView;
    public ResearchView Research;
    public ChangePlayerNameView ChangePlayerName;
    public ChangeBaseNameView ChangeBaseName;
    public MessagesView Messages;
    public AttackReportView AttackReport;
    public ExplorationView Exploration;
    public AchievementsView Achievements;
    public ShopView Shop;
    public HighscoreView Highscore;
    public BaseInfoPopup BaseInfoPopup;
    public BaseInfo BaseInfo;
    public AttackConfirmationView AttackConfirmationView;

    public static Animation TransitionAnimator;
    /// <summary>
    /// Static and set in Initialize; ShowBackgroundTint and HideBackgroundTint use BgTint, so they
    /// need Initialize to have run.
    /// </summary>
    public static Image BgTint;

	/// <summary>
	/// Static, so it outlives any single manager; Awake replaces it with an empty dictionary each
	/// time.
	/// </summary>
	public static Dictionary<string, GameObject> ViewReferences = new Dictionary<string, GameObject>();

    /// <summary>
    /// View picked by the last SwitchView; null before the first switch and again after the
    /// transition out completes.
    /// </summary>
    private CustomView _currentView;

    #region Delegates

    // On transition in started.
    //************************

    public delegate void TransitionInStarted();
    public static event TransitionInStarted OnTransitionInStarted;

    // On transition in complete.
    //************************

    public delegate void TransitionInCompleted();
    public static event TransitionInCompleted OnTransitionInComplete;

    // On transition out started.
    //************************

    public delegate void TransitionOutStarted();
    public static event TransitionOutStarted OnTransitionOutStarted;

    // On transition Out complete.
    //************************

    public delegate void TransitionOutCompleted();
    public static event TransitionOutCompleted OnTransitionOutCompleted;

    #endregion

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }

		ViewReferences = new Dictionary<string, GameObject>();
    }

    public override void Initialize()
    {
        TransitionAnimator = transform.root.GetComponent<Animation>();
        BgTint = transform.root.FindChild("TintedBackground").GetComponent<Image>();

        Research.gameObject.SetActive(false);
        ChangePlayerName.gameObject.SetActive(false);
        ChangeBaseName.gameObject.SetActive(false);
        // Only Messages keeps its GameObject active here; all nine views are still passed to
        // Deactivate(true) below.
        Messages.gameObject.SetActive(true);
        AttackReport.gameObject.SetActive(false);
        Exploration.gameObject.SetActive(false);
        Achievements.gameObject.SetActive(false);
        Shop.gameObject.SetActive(false);
        Highscore.gameObject.SetActive(false);
        
        AttackReport.Deactivate(true);
        Achievements.Deactivate(true);
        ChangePlayerName.Deactivate(true);
        ChangeBaseName.Deactivate(true);
        Exploration.Deactivate(true);
        Research.Deactivate(true);
        Messages.Deactivate(true);
        Shop.Deactivate(true);
        Highscore.Deactivate(true);
    }

    public void InitializeSlideInPanel()
    {
    }

    public void OpenBaseInfo(ClientBase clientBase)
    {
        // A base occupied by the player closes the info panel instead of opening it.
        if (clientBase.IsOccupiedByMe())
        {
            BaseInfo.Close();
            return;
        }

        // The popup is closed before the panel opens, and closing it also resets the base
        // selection.
        ViewManager2.Instance.CloseBaseInfoPopup();
        BaseInfo.Open(clientBase);
    }

    public void CloseBaseInfo()
    {
        if (BaseInfo == null)
            return;

        BaseInfo.Close();
    }

    public void CloseView()
    {
        ParticleManager.Instance.ClearUiParticles();

        // Plays the out transition clip on the root Animation cached in Initialize.
        TransitionAnimator.clip = TransitionAnimator.GetClip("ScreenTransitionOut");
        TransitionAnimator.Play();
    }

    #region Global View Changing

    public static void ShowBackgroundTint()
    {
        // Fades the tint to black at 80 percent opacity over 0.4 seconds using DOTween.
        BgTint.DOColor(new Color(0, 0, 0, 0.8f), 0.4f);
    }

    public static void HideBackgroundTint()
    {
        BgTint.DOColor(Color.clear, 0.4f);
    }

    public void SwitchView(ViewType viewType, object data = null)
    {
        // The UI camera is locked only when switching to ViewType.None.
        UIManager.Instance.LockUiCamera = viewType == ViewType.None;

        ViewManager2.Instance.CloseBaseInfoPopup();
        CloseBaseInfo();

        // Kept until TransitionInCompletedCallback passes it to the view, after the transition in
        // finishes.
        _lastData = data;

        switch (viewType)
        {
            case ViewType.Research:
                _currentView = Research;
                break;
            case ViewType.ChangeBaseName:
                _currentView = ChangeBaseName;
                break;
            case ViewType.ChangePlayerName:
                _currentView = ChangePlayerName;
                break;
            case ViewType.Messages:
                _currentView = Messages;
                break;
            case ViewType.Exploration:
                _currentView = Exploration;
                break;
            case ViewType.Achievements:
                _currentView = Achievements;
                break;
            case ViewType.Shop:
                _currentView = Shop;
                break;
            case ViewType.Highscore:
                _currentView = Highscore;
                break;
            case ViewType.AttackConfirmation:
                _currentView = AttackConfirmationView;
                break;
            // Any type not listed above, including None, selects the manager itself as the current
            // view.
            default:
                _currentView = this;
                break;
        }

        Switcher.SwitchTo(_currentView, true);
    }

    private object _lastData;

    public bool IsActiveView(ViewType type)
    {
        // False while no view is current, such as after the transition out completes.
        return _currentView != null && _currentView.Type == type;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Is called as SoonAsOpen animation transition begins.
    /// </summary>
    public void TransitionInStartedCallback()
    {
        BgTint.gameObject.SetActive(true);
        ShowBackgroundTint();

        // Invoke delegate if not null.
        if (OnTransitionInStarted != null)
        {
            OnTransitionInStarted();
        }
    }

    /// <summary>
    /// Is called as SoonAsOpen animation transition ends.
    /// </summary>
    public void TransitionInCompletedCallback()
    {
        // Data is set before Setup so Setup can read it. _currentView is not checked for null
        // here, so SwitchView must have run first.
        _currentView.SetData(_lastData);
        _currentView.Setup();

        // Invoke delegate if not null.
        if (OnTransitionInComplete != null)
        {
            OnTransitionInComplete();
        }
    }

    /// <summary>
    /// Is called as SoonAsOpen animation transition begins.
    /// </summary>
    public void TransitionOutStartedCallback()
    {
        if (_currentView == null)
            return;

        HideBackgroundTint();

        // Invoke delegate if not null.
        if (OnTransitionOutStarted != null)
        {
            OnTransitionOutStarted();
        }
    }

    /// <summary>
    /// Is called as SoonAsOpen animation transition ends.
    /// </summary>
    public void TransitionOutCompletedCallback()
    {
        if (_currentView == null)
            return;

        // Sets the color directly so the tint ends clear even if the 0.4 second fade has not
        // finished.
        BgTint.color = Color.clear;
        BgTint.gameObject.SetActive(false);
        _currentView.gameObject.SetActive(false);
        _currentView.Deactivate(false);

        // Clearing the current view makes later out callbacks return early and makes IsActiveView
        // report false.
        _currentView = null;
        UIManager.Instance.LockUiCamera = true;

        // Invoke delegate if not null.
        if (OnTransitionOutCompleted != null)
        {
            OnTransitionOutCompleted();
        }
    }

    #endregion
}
