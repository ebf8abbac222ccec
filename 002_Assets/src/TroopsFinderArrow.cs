/*
 * Drives an arrow that points from the camera towards a target on the horizontal plane, either the
 * current base or a troop movement, and labels it with the distance. Initialize must run before
 * the game starts, since Update uses the camera, tween and label it looks up. The arrow is
 * revealed when the target is farther than 1.5 times the camera's orthographic size and hidden
 * again when it comes within that range.
 */
using UnityEngine;

public class TroopsFinderArrow : MonoBehaviour
{
    /// <summary>
    /// Scaled by the camera's orthographic size in UpdateArrow, so a size of 100 hides the arrow
    /// within 150 units.
    /// </summary>
    private const float DistanceToHide = 1.5f;
    private Transform _arrow;
    private Transform _mainCamera;
    private TroopMovement _troopMovement;
    private Vector3 _basePosition;
    private TMPro.TextMeshPro _distanceLabel;
    private Vector3 _direction;
    private readonly Vector3 _offset = new Vector3(0f, 0f, 0f);
    private bool _isVisible;
    private TweenScale _tweenScale;
    private bool _followingTroops;

    public void Initialize()
    {
        _mainCamera = Init.Instance.mainCamera.transform;
        _tweenScale = GetComponent<TweenScale>();
        _arrow = transform.FindChild("BaseArrow");
        _distanceLabel = transform.FindChild("DistanceLabel").GetComponent<TMPro.TextMeshPro>();
    }

    private void Update()
    {
        if (Init.IsGameStarted)
        {
            UpdateArrow();
        }
    }

    /// <summary>
    /// Fixes the target to the world position of the current base's bounds center; with following
    /// off, UpdateArrow never reads the troop movement.
    /// </summary>
    public void SetupArrowForCurrentBase()
    {
        _followingTroops = false;
        _basePosition = Map.GridToWorldPos(World.Instance.CurrentBase.Bounds.Center);
    }

    public void SetupArrowForCurrentAttack(TroopMovement movement)
    {
        _followingTroops = true;
        _troopMovement = movement;
        // Shows the arrow, so the next update skips the reveal check and goes straight to
        // pointing.
        ToggleOn();
    }

    /// <summary>
    /// _basePosition keeps the troops' last position, so the arrow goes on pointing there.
    /// </summary>
    public void StopArrowUpdate()
    {
        _followingTroops = false;
    }

    /// <summary>
    /// Uses the live troop object when it exists and otherwise the movement's PointsToCoordinate; x
    /// and z are passed as world coordinates with a fast camera move.
    /// </summary>
    public void GotoAttackItem()
    {
        Vector3 armyPosition;

        if (_troopMovement.TroopGameObject == null)
        {
            armyPosition = _troopMovement.PointsToCoordinate;
        }
        else
        {
            armyPosition = _troopMovement.TroopGameObject.transform.position;
        }

        World.Instance.MoveCameraToPositionAndReveal(true, armyPosition.x, armyPosition.z, 100, true);
    }

    public void PlayArrowBopReverse()
    {
        _arrow.GetComponent<TweenScale>().PlayReverse();
    }

    private void UpdateArrow()
    {
        Vector3 armyPosition;

        // Runs every frame after the game starts; the troop movement is read only while following
        // one, as following a base needs none.
        if (!_followingTroops)
        {
            armyPosition = _basePosition;
        }
        else if (_troopMovement.TroopGameObject == null)
        {
            armyPosition = _troopMovement.PointsToCoordinate;
        }
        else
        {
            armyPosition = _troopMovement.TroopGameObject.transform.position;
        }

        // Copying the troop position into _basePosition each frame is what lets the arrow keep its
        // last target after StopArrowUpdate.
        if (_followingTroops)
        {
            _basePosition = armyPosition;
        }
        // Zeroing y makes the distance purely horizontal, so camera height does not affect hiding
        // or the label.
        _direction = _basePosition - _mainCamera.position;
        _direction.y = 0;
        var distance = _direction.magnitude;
        _direction = _direction - _offset;
        _direction.y = 0;

        // While hidden only the reveal test runs; the label and rotation are first refreshed on
        // the next frame after ToggleOn.
        if (!_isVisible)
        {
            if (distance > DistanceToHide * Init.Instance.mainCamera.orthographicSize)
            {
                ToggleOn();
            }
            return;
        }

        // Hiding still lets the label and rotation update this frame while the reverse tween
        // plays.
        if (distance <= DistanceToHide * Init.Instance.mainCamera.orthographicSize)
        {
            ToggleOff();
        }

       // The distance is floored before scaling, so 123.7 units shows as "1230 M".
       _distanceLabel.text = (Mathf.FloorToInt(distance) * 10) + " M";

        // Skips the rotation when the direction is zero, because LookRotation cannot use a zero
        // vector.
        if (distance > 0)
        {
            _arrow.transform.localRotation = Quaternion.LookRotation(_direction);
        }
    }

    private void ToggleOff()
    {
        _tweenScale.PlayReverse();
        _isVisible = false;
    }

    private void ToggleOn()
    {
        _tweenScale.PlayForward();
        _isVisible = true;
    }
}
