/*
 * Plays a cloud sprite animation over the screen during camera zoom transitions. BeginZoomIn runs
 * the frames backward and zooms the camera to 30; BeginZoomOut runs them forward and zooms to the
 * saved zoom or 90. While IsPlaying, Update advances one frame at most every FrameTime seconds and
 * calls the mid-transition action at frame 13. When the frame leaves 1..NumFrames, the sprite
 * hides and ActionWhenCompleted runs once.
 */
using System;
using Jalberel.Shared.Services;
using UnityEngine;

public class CloudAnimator : MonoBehaviour
{
    public static CloudAnimator Instance;

    /// <summary>
    /// The Begin methods set the mid action; ActionWhenCompleted is set by callers. Both are reset
    /// to null only when a completion action was present.
    /// </summary>
    public static Action ActionAtMidTransition;
    public static Action ActionWhenCompleted;

    /// <summary>
    /// Sprite names run from "Cloud_1" to "Cloud_27".
    /// </summary>
    private const int NumFrames = 27;
    private const float FrameTime = 0.011f;

    private Cam _cam;
    private int _currentFrame;
    private int _frameDirection;
    /// <summary>
    /// Until this time, both Begin methods ignore new requests.
    /// </summary>
    private float _lockUntil;
    private float _playNextFrameAt;
    private UISprite _texture;

    public bool IsPlaying;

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

    // Use this for initialization
    private void Start()
    {
        _texture = gameObject.GetComponent<UISprite>();
        _cam = Init.Instance.mainCamera.GetComponent<Cam>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (!Init.IsGameStarted)
        {
            return;
        }

        if (IsPlaying)
        {
            CloudMovement();
            // Frame 13 is near the middle of 27. The action runs on every Update where the frame
            // is still 13, which can be more than once before the next frame step.
            if (_currentFrame == 13 && ActionAtMidTransition != null)
            {
                ActionAtMidTransition();
            }
        }
    }

    public void BeginZoomIn(Action actionAtMidTransition)
    {
        if (!Init.IsGameStarted)
        {
            return;
        }

        if (IsPlaying)
        {
            return;
        }

        if (Time.time < _lockUntil)
        {
            return;
        }

        Debugger.Info("Beginning zoom in", Debugger.LogCategory.None);
        ActionAtMidTransition = actionAtMidTransition;
        _frameDirection = -1;
        IsPlaying = true;

        _texture.enabled = true;

        // Starting at 28 means the first step decrements to 27, so frames play from 27 down to 1
        // and the animation ends on reaching 0.
        _currentFrame = NumFrames + 1;

        _cam.cloudZoom(30f, 0.09f);

        _lockUntil = Time.time + 0.8f;
    }

    public void BeginZoomOut(Action actionAtMidTransition)
    {
        if (!Init.IsGameStarted)
        {
            return;
        }

        if (IsPlaying)
        {
            return;
        }

        if (Time.time < _lockUntil)
        {
            return;
        }

        Debugger.Info("Beginning zoom out", Debugger.LogCategory.None);
        ActionAtMidTransition = actionAtMidTransition;
        _frameDirection = 1;
        IsPlaying = true;

        _texture.enabled = true;
        // Starting at 0 means the first step shows "Cloud_1", and the animation ends on reaching
        // 28.
        _currentFrame = 0;
        float targetZoomValue = 90;
        // A saved zoom within 0.001 of zero counts as unset, so the camera falls back to 90.
        if (Math.Abs(_cam.SavedZoom) > 0.001f)
        {
            targetZoomValue = _cam.SavedZoom;
        }

        _cam.cloudZoom(targetZoomValue, 0);

        _lockUntil = Time.time + 0.5f;
    }

    public void CloudMovement()
    {
        // Throttles steps to at most one per FrameTime, even when Update runs more often.
        if (_playNextFrameAt > Time.time)
        {
            return;
        }

        _playNextFrameAt = Time.time + FrameTime;
        _currentFrame += _frameDirection;

        if (_currentFrame < 1 || _currentFrame > NumFrames)
        {
            IsPlaying = false;
            _texture.enabled = false;
            if (ActionWhenCompleted != null)
            {
                ActionWhenCompleted();
                ActionWhenCompleted = null;
                ActionAtMidTransition = null;
            }

            return;
        }

        _texture.spriteName = "Cloud_" + _currentFrame;
    }
}
