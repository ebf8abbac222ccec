/*
 * Moves and zooms the orthographic main camera. Update runs two-finger pinch zoom and, with one
 * touch or none, lets the last drag offset decay as momentum; LateUpdate follows a drag from
 * StartScroll to StopScrolling, which passes its final delta to that momentum. All movement goes
 * through ScrollCamera, clamped to Map.WorldRadius, and all zoom through DoCameraZoom, which eases
 * back from the reset limits.
 */
using System.Collections;
using UnityEngine;

public class Scrolling : MonoBehaviour {
    public static Scrolling Instance;
    public static bool IsZooming = false;
    public bool LockScroll = false;
    public bool LockZoom = false;
    public float zoomSens = 0.05f;
    public float zoomMax = 260;
    public float zoomMin = 10;
    public float resetMax = 240;
    public float resetMin = 14;
    public float resetSpeed = 4;
    public float slowdownOfCamera = 7;
    public float minOffset = 0.005f;
    public bool IsScrolling { get; set; }
    public bool CanScroll { get; set; }

    private Camera _mainCam;
    private bool _resettingZoom;
    private float _cameraReset = 0;

    private int _prevTouchCount;
    private float _lastDist;
    private Vector3 _lastPos;
    private Vector3 _offset = Vector3.zero;
    private bool _currentEffect;
    private bool _touchingUi;

    private void Awake() {
        if (Instance == null)
            Instance = this;
        else
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
        CanScroll = true;
    }

    private void Start() {
        _mainCam = Init.Instance.mainCamera;

        IsScrolling = false;
        IsZooming = false;
    }

    private void Update() {
        if (!Init.IsGameStarted || Attack.Instance.IsInPlanningView)
            return;

        if (Input.touchCount > 2)
            return;
        if (Input.touchCount > 1) {
            // Latches once a multi-touch begins over UI and clears only when the count drops to
            // one or zero, so a pinch that starts on UI never zooms.
            if (!_touchingUi) {
                _touchingUi = UICamera.lastHit.transform != null;
                if (!_touchingUi) {
                    IsZooming = true;
                    if (!LockZoom) {
                        HandleTouchZoom();
                    }
                }
            }
        } else {
            _touchingUi = Input.touchCount == 1 && UICamera.lastHit.transform != null;
            IsZooming = false;
            if (!IsScrolling) {
                // Each frame the offset keeps about 1 - 7·dt of itself, roughly 88% at 60 fps;
                // scrolling stops under a zoom-scaled threshold, 0.25 at size 100.
                _offset = Vector3.Lerp(_offset, Vector3.zero, slowdownOfCamera * Time.deltaTime);
                if (_offset.magnitude > minOffset * (_mainCam.orthographicSize / 2) && !LockScroll) {
                    ScrollCamera(_offset);
                }
            }
        }

        // Saved after the zoom handling so HandleTouchZoom can detect the frame when the touch
        // count changed.
        _prevTouchCount = Input.touchCount;
        if (Application.isEditor)
            if (!LockZoom) HandleMouseZoom();
    }

    private void LateUpdate() {
        if (!Init.IsGameStarted)
            return;

        if (!CanScroll)
            return;

        if (IsScrolling) {
            var dragOffset = _mainCam.ScreenToWorldPoint(UICamera.lastTouchPosition) - _lastPos;
            if (!LockScroll) {
                ScrollCamera(dragOffset);
            }
            // Read again after the camera has moved, so the next delta holds only new finger
            // movement.
            _lastPos = _mainCam.ScreenToWorldPoint(UICamera.lastTouchPosition);
        }
    }

    public void ScrollCamera(Vector3 offset) {
        var cur = _mainCam.transform.position;
        cur.y = Cam.CameraHeight;
        // Subtracting makes the view follow the finger; z may range only half as far as x.
        cur.x = Mathf.Clamp(cur.x - offset.x, -Map.WorldRadius, Map.WorldRadius);
        cur.z = Mathf.Clamp(cur.z - offset.z, -Map.WorldRadius * .5f, Map.WorldRadius * .5f);
        _mainCam.transform.position = cur;
        World.Instance.MoveCameraToPositionAndReveal(true, _mainCam.transform.position.x, _mainCam.transform.position.z);
    }

    private void HandleTouchZoom() {
        if (Input.touchCount > 1 && (UICamera.lastHit.transform == null)) {
            // Resetting the start distance when a pinch begins stops the previous gesture's
            // distance from causing a jump.
            if (Input.touchCount != _prevTouchCount) {
                _lastDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }

            var newDist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

            var diff = _lastDist - newDist;

            DoCameraZoom(diff);
            _lastDist = newDist;
        }
    }

    private void HandleMouseZoom() {
        if (Input.GetAxis("MouseScrollWheel") != 0 && (UICamera.lastHit.transform == null)) {
            IsZooming = true;
            var zoomFactor = Input.GetAxis("MouseScrollWheel") * -10;
            DoCameraZoom(zoomFactor);
        } else {
            IsZooming = false;
        }
    }

    private void DoCameraZoom(float zoomFactor) {
        StopAutoZoom();
        if (!CloudAnimator.Instance.IsPlaying) {
            // Proportional to size and frame time: size 100, factor 10 and dt 0.02 give 100 +
            // 10·0.05·100·0.02 = 101.
            var camSize = _mainCam.orthographicSize + zoomFactor * zoomSens * _mainCam.orthographicSize * Time.deltaTime;
            camSize = Mathf.Clamp(camSize, zoomMin, zoomMax);
            _mainCam.orthographicSize = camSize;
        }
        // Beyond the reset limits the size eases back; StopAutoZoom cancels that easing when zoom
        // input continues.
        if (_mainCam.orthographicSize < resetMin) {
            StartCoroutine(ResetZoom(resetMin));
        }
        if (_mainCam.orthographicSize > resetMax) {
            StartCoroutine(ResetZoom(resetMax));
        }
    }

    private void StopAutoZoom() {
        StopAllCoroutines();
        _resettingZoom = false;
    }

    private IEnumerator ResetZoom(float to) {
        _resettingZoom = true;
        float elapsedTime = 0;
        float lerpTime = .5f;
        while (elapsedTime < lerpTime) {
            // Lerps from the already-moved size with a rising fraction, so it closes in faster
            // than linearly over about half a second.
            _mainCam.orthographicSize = Mathf.Lerp(_mainCam.orthographicSize, to, elapsedTime / lerpTime);

            elapsedTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void StartScroll() {
        IsScrolling = true;
        _lastPos = _mainCam.ScreenToWorldPoint(UICamera.lastTouchPosition);
    }

    public void StopScrolling() {
        if (IsScrolling) {
            IsScrolling = false;
            _offset = _mainCam.ScreenToWorldPoint(UICamera.lastTouchPosition) - _lastPos;
        }
    }
}
