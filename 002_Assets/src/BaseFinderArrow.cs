/*
 * Shows a home icon near the current base and a direction-and-distance arrow away from it, and
 * moves the camera to or away from bases. Initialize must run first, since it finds the child
 * objects and the camera transform that every later call uses. SetupArrowForCurrentBase stores the
 * target's world position, and once the game has started Update measures the flat camera-to-base
 * distance each frame. When that distance crosses a threshold scaled by the camera's orthographic
 * size, the home and away objects are swapped.
 */
using Jalberel.Shared.Models.Dto;
using TMPro;
using UnityEngine;

public class BaseFinderArrow : MonoBehaviour
{
    /// <summary>
    /// Multiplier for the switch distance: the arrow shows only beyond 2 × orthographicSize, e.g.
    /// beyond 100 units at size 50.
    /// </summary>
    private const float DistanceToHide = 2f;
    /// <summary>
    /// Set by the first Initialize call only; later instances do not replace it.
    /// </summary>
    public static BaseFinderArrow Instance;
    /// <summary>
    /// All-zero, so subtracting it in UpdateArrow leaves the direction unchanged.
    /// </summary>
    private readonly Vector3 _offset = new Vector3(0, 0, 0);

    private Transform _arrow;
    private Transform _mainCamera;
    private GameObject _troopMovement;
    private Vector3 _basePosition;
    private TextMeshPro _distanceLabel;
    private Vector3 _direction;
    /// <summary>
    /// Starts in the home state, so the first update with the base far away calls SwitchToAway.
    /// </summary>
    private bool _isHome = true;
    private Transform _homeObject;
    private Transform _awayObject;

    public void Initialize()
    {
        _homeObject = transform.FindChild("HomeIcon");
        _awayObject = transform.FindChild("BaseFinderArrow");

        _mainCamera = Init.Instance.mainCamera.transform;

        _arrow = _awayObject.transform.FindChild("BaseArrow");
        _distanceLabel = _awayObject.transform.FindChild("DistanceLabel").GetComponent<TextMeshPro>();

        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Update()
    {
        if (Init.IsGameStarted) 
            UpdateArrow();
    }

    /// <summary>
    /// Until this runs, _basePosition is the zero vector and the arrow points at the world origin.
    /// </summary>
    public void SetupArrowForCurrentBase()
    {
        _basePosition = Map.GridToWorldPos(World.Instance.CurrentBase.Bounds.Center);
    }

    /// <summary>
    /// When away, the camera returns to the base at its current zoom; when home, it zooms to 4 on
    /// the map and to 200 elsewhere.
    /// </summary>
    public void ToggleHomeZoom()
    {
        var cBasePosition = Map.GridToWorldPos(World.Instance.CurrentBase.Bounds.Center);
        if (JalberelGame.GameState == GameState.Map)
        {
            if (!_isHome)
            {
                World.Instance.MoveCameraToPositionAndReveal(true, cBasePosition.x, cBasePosition.z,
                    Init.Instance.mainCamera.orthographicSize, true);
            }
            else
            {
                World.Instance.MoveCameraToPositionAndReveal(true, cBasePosition.x, cBasePosition.z, 4, false);
            }
        }
        else
        {
            if (!_isHome)
            {
                World.Instance.MoveCameraToPositionAndReveal(true, cBasePosition.x, cBasePosition.z,
                    Init.Instance.mainCamera.orthographicSize, true);
            }
            else
            {
                World.Instance.MoveCameraToPositionAndReveal(true, cBasePosition.x, cBasePosition.z, 200, false);
            }
        }

    }

    public void EnterBase()
    {
        var position = Map.GridToWorldPos(Map.LastSelectedBase.TheBase.Bounds.Center);

        World.Instance.MoveCameraToPositionAndReveal(true, position.x, position.z,
            4, true);
    }

    private void UpdateArrow()
    {
        // The height difference is dropped so only the distance across the ground plane counts.
        _direction = _basePosition - _mainCamera.position;
        _direction.y = 0;
        var distance = _direction.magnitude;
        _direction = _direction - _offset;
        _direction.y = 0;


        if (_isHome)
        {
            if (distance > DistanceToHide * Init.Instance.mainCamera.orthographicSize)
            {
                _isHome = false;
                SwitchToAway();
            }
        }
        else
        {
            if (distance <= DistanceToHide * Init.Instance.mainCamera.orthographicSize)
            {
                _isHome = true;
                SwitchToHome();
            }

            // Shows the floored distance times ten, e.g. 37.8 becomes "370 M".
            _distanceLabel.text = Mathf.FloorToInt(distance) * 10 + " M";

            // Skips the rotation for a zero direction, which LookRotation cannot turn into a
            // facing.
            if (distance > 0)
            {
                _arrow.transform.localRotation = Quaternion.LookRotation(_direction);
            }
        }
    }

    private void SwitchToAway()
    {
        _homeObject.gameObject.SetActive(false);
        _awayObject.gameObject.SetActive(true);
    }

    private void SwitchToHome()
    {
        _homeObject.gameObject.SetActive(true);
        _awayObject.gameObject.SetActive(false);
    }

    public void SetHomeSprite(bool toBaseView)
    {
        _homeObject.transform.FindChild("HomeIconSprite").GetComponent<UISprite>().spriteName =
            toBaseView ? "NavZoomOut" : "NavZoomIn";
    }
}
