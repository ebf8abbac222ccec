/*
 * Serves as the base view with optional tweening and keyed registration. Changes to the click
 * type, SaveView or SaveKey rerun UpdateLayout. UpdateLayout flags TweenSet when a click tween is
 * chosen and registers the game object in ViewManager.ViewReferences under SaveKey, and OnDestroy
 * removes that key again. OpenWithAnimation plays the configured transition-in tween on the view
 * or its RectTransform, or runs the callback at once when no tween is set. Subclasses override
 * Setup, SetData and Type.
 */
using DG.Tweening;
using MarkUX;
using MarkUX.Views;
using System;
using UnityEngine;

public class CustomView : View
{
    [ChangeHandler("UpdateLayout")]
    public MarkTweenClick TweenClickType;
    public bool TweenSet;

    public MarkTweenSpecific MarkTweenTransitionIn;
    public Action MarkTweenTransitionInCallback;
    public MarkTweenRepetition TweenRepetitionType;
    public MarkTweenTargetType MarkTweenTargetType;

    public Tween MarkTween;
    public float TweenDuration;

    [ChangeHandler("UpdateLayout")]
    public bool SaveView;

    [ChangeHandler("UpdateLayout")]
    public string SaveKey;
    public bool SaveKeySet;

    public CustomView()
    {
        // Transition tweens default to one second unless changed.
        TweenDuration = 1f;
    }

    public virtual ViewType Type
    {
        get { return ViewType.None; }
    }

    public override void UpdateLayout()
    {
        base.UpdateLayout();

        if (TweenClickType != MarkTweenClick.none)
        {
            // TweenSet is only ever set to true here, never cleared when the click type returns to
            // none.
            TweenSet = true;
        }

        // A null key skips registration, and SaveKeySet stays false so OnDestroy removes nothing.
        if (SaveKey == null)
        {
            return;
        }
        SaveKeySet = true;

        // If the key is already registered, the existing entry is kept and this object is not
        // stored.
        if (!ViewManager.ViewReferences.ContainsKey(SaveKey))
        {
            ViewManager.ViewReferences.Add(SaveKey, gameObject);
        }
    }

    public virtual void Setup()
    {
    }

    public virtual void SetData(object data)
    {
    }

    protected void PlayTween(MarkTweenClick tweenClickType, bool tweenSet, View view)
    {
        MarkTweener.Instance.PlayClickTween(tweenClickType, tweenSet, GetComponent<RectTransform>(), view);
    }

    protected void OpenWithAnimation(Action callback = null)
    {
        if (MarkTweenTransitionIn == MarkTweenSpecific.none)
        {
            if (callback != null)
            {
                callback();
            }

            return;
        }

        TweenIn(callback);
    }

    private void TweenIn(Action callback)
    {
        var target = GetTargetType();

        // When the target is already tweening, nothing plays and the callback is not invoked.
        if (MarkTweener.Instance.IsTweening(target))
        {
            return;
        }

        MarkTweener.Instance.PlayTransitionTween(MarkTweenTransitionIn, TweenRepetitionType
            , target, TweenDuration, callback);
    }

    /// <summary>
    /// Returns object because the tweener accepts either this View or its RectTransform as the
    /// target.
    /// </summary>
    private object GetTargetType()
    {
        if (MarkTweenTargetType == MarkTweenTargetType.View)
        {
            return this;
        }

        return GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
        // A keyed view is removed from ViewReferences when it is destroyed.
        if (SaveKeySet)
        {
            ViewManager.ViewReferences.Remove(SaveKey);
        }
    }
}
