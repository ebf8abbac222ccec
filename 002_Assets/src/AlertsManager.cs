/*
 * Shows one HUD alert at a time from a first-in, first-out queue of message entries. Add drops
 * calls made before the game starts and drops duplicates, then appends to _alertQueue and calls
 * CheckQueue, which calls Activate only while no alert is showing. Activate animates the alert in
 * and schedules FadeOutAlert after the entry's duration. The fade-out tween's completion calls
 * CloseAlert, which hides the object, clears _isActive and checks the queue again, so queued
 * alerts play back to back. Start must run before Add, because Start builds the queue and looks up
 * the display objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class AlertsManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; any later instance only logs an error and leaves it
    /// unchanged.
    /// </summary>
    public static AlertsManager Instance;

    private const float IconOffset = 1.23f;

    private const float BackgroundSize = 0.26f;

    private const float TweenDuration = 0.15f;

    private const float TweenDelay = 0.125f;

    private readonly Color _transparentColor = new Color(1, 1, 1, 0);

    public Color InfoColor;

    public Color SuccessColor;

    public Color FailureColor;

    public Sprite InfoIcon;

    public Sprite FailureIcon;

    private List<AlertEntry> _alertQueue;

    /// <summary>
    /// Entry currently on screen, kept to detect a repeat; it is cleared when fade-out begins, so a
    /// repeat that arrives during the fade-out is queued instead.
    /// </summary>
    private AlertEntry _lastAlert;

    private GameObject _alertObject;

    private TextMeshPro _textObject;

    private SpriteRenderer _iconSprite;

    private SpriteRenderer _backGround;

    private AlertEntry _currentAlertEntry;

    /// <summary>
    /// True from Activate until CloseAlert; while it is set, new entries wait in the queue.
    /// </summary>
    private bool _isActive;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }
    }

    private void Start()
    {
        _alertObject = GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI");
        _textObject = _alertObject.GetComponent<TextMeshPro>();
        _iconSprite = _alertObject.FindChild("Icon").GetComponent<SpriteRenderer>();
        _backGround = _alertObject.FindChild("Background").GetComponent<SpriteRenderer>();
        _alertQueue = new List<AlertEntry>();
        _alertObject.SetActive(false);
    }

    public void Add(string message, HudAlertType alertType, HudAlertDuration duration = HudAlertDuration.Normal)
    {
        if (!Init.IsGameStarted) return;

        var entry = new AlertEntry
        {
            Text = message,
            Type = alertType,
            Duration = (int)duration
        };

        // An entry equal to the visible one restarts the hide timer instead of showing twice, and
        // an entry equal to one already waiting is dropped.
        if (entry.Equals(_lastAlert))
        {
            CancelInvoke("FadeOutAlert");
            Invoke("FadeOutAlert", _currentAlertEntry.Duration);
            return;
        }

        for (var i = 0; i < _alertQueue.Count; i++)
        {
            var alert = _alertQueue[i];
            if (entry.Equals(alert)) return;
        }

        _alertQueue.Add(entry);
        CheckQueue();
    }

    private void CheckQueue()
    {
        if (_alertQueue.Count > 0 && !_isActive)
        {
            Activate();
        }
    }

    private void Activate()
    {
        _isActive = true;
        // Takes the oldest waiting entry.
        _currentAlertEntry = _alertQueue.First();
        _alertQueue.RemoveAt(0);
        _lastAlert = _currentAlertEntry;
        // Starts flat and 1.2 wide, so the uniform tween to 1 opens it vertically while narrowing
        // it; the text fades in only after TweenDelay.
        _alertObject.transform.localScale = new Vector3(1.2f, 0, 0);
        _alertObject.transform.DOScale(1.0f, TweenDuration).SetEase(Ease.OutQuart);
        _textObject.color = GetColor(_currentAlertEntry.Type);
        _textObject.alpha = 0;
        _textObject.DOFade(1f, TweenDuration).SetEase(Ease.OutQuart).SetDelay(TweenDelay);
        _textObject.text = _currentAlertEntry.Text;
        _iconSprite.sprite = GetSprite(_currentAlertEntry.Type);
        _iconSprite.color = _transparentColor;
        _iconSprite.DOColor(Color.white, TweenDuration).SetEase(Ease.OutQuart);
        // The icon and background follow the text width: a preferredWidth of 10 gives totalSize 5,
        // an icon x of -6.15 and a background x scale of 1.3.
        var totalSize = _textObject.preferredWidth*0.5f;
        _iconSprite.transform.localPosition = new Vector3(-totalSize * IconOffset, 0, 0);
        _backGround.transform.localScale = new Vector3(totalSize*BackgroundSize, 2.8f, 1);
        _alertObject.SetActive(true);

        // Duration is the int value of HudAlertDuration, used here as seconds.
        Invoke("FadeOutAlert", _currentAlertEntry.Duration);
    }
    private Color GetColor(HudAlertType type)
    {
        // Info is the fallback for any other type.
        var color = InfoColor;
        
        switch (type)
        {
            case HudAlertType.Success:
                color = SuccessColor;
                break;
            case HudAlertType.Failure:
                color = FailureColor;
                break;
        }

        return color;
    }

    private Sprite GetSprite(HudAlertType type)
    {
        var sprite = InfoIcon;
        switch (type)
        {
            case HudAlertType.Success:
                sprite = InfoIcon;
                break;
            case HudAlertType.Failure:
                sprite = FailureIcon;
                break;
        }

        return sprite;
    }

    private void FadeOutAlert()
    {
        _lastAlert = null;
        // Text and icon fade first; the collapse starts TweenDelay later, and its completion
        // triggers CloseAlert.
        _textObject.DOFade(0f, TweenDuration).SetEase(Ease.OutQuart);
        _iconSprite.DOColor(_transparentColor, TweenDuration).SetEase(Ease.OutQuart);
        _alertObject.transform.DOScaleX(1.2f, TweenDuration).SetEase(Ease.OutQuart).SetDelay(TweenDelay);
        _alertObject.transform.DOScaleY(0, TweenDuration).SetEase(Ease.OutQuart).SetDelay(TweenDelay).OnComplete(CloseAlert);
    }

    private void CloseAlert()
    {
        _alertObject.SetActive(false);
        _isActive = false;
        // Shows the next waiting entry, if there is one.
        CheckQueue();
    }
}
