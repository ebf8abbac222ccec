/*
 * Moves one pooled collectible particle. When enabled, it pops upward with a random sideways push
 * and spin, and extra upward force is added for PopTime seconds. It then turns kinematic and
 * smooth-damps toward the target. When it arrives, or the game switches to map view, it reports
 * Amount to its pool and deactivates for reuse.
 */
using Jalberel.Shared.Enums;
using UnityEngine;
using System.Collections;

public class GotoTarget : MonoBehaviour
{
    private const float FlyForce = 0.2F;
    private const float PopForce = 10f;
    private const float PopTime = 0.6f;
	
    [HideInInspector]
    public bool Idle = true;
    [HideInInspector]
    public Transform Target;
    [HideInInspector]
    public BoxCollider TargetCollider;
    [HideInInspector]
    public CollectionPool ParentPool;
    [HideInInspector]
    public Transform ParticleOrigin;
    [HideInInspector]
    public Vector3 ParticlePosition;
    [HideInInspector]
    public float Amount = 1f;

    private float _fForce;
    private Rigidbody _rigidbody;
    private Vector3 _targetPosition;
    private TrailRenderer _trailRenderer;
    private Vector3 _targetDirection;
    private Vector2 _targetPosAdjusted;
    private float _distance;
    private Vector3 _smoothLerpRef;

    public void OnEnable()
    {
        Idle = false;
        // The integer overload returns −5 to 4. The torque below takes the opposite sign of this
        // push, times 20.
        var randomX = UnityEngine.Random.Range(-5, 5);//UPDATED THIS TO BE SMALLER, 10 and 20 is the POP force

        var torque = (randomX * 20 * -1);

        _fForce = FlyForce;
        _rigidbody = GetComponent<Rigidbody>();
        // The upward component is an integer from 10 to 19, scaled along with the push by
        // PopForce.
        _rigidbody.AddForce(new Vector3(randomX, UnityEngine.Random.Range(10, 20), 0) * PopForce);

        switch (ParentPool.TypeIdentifier)
        {
            // Money and Food share a spin multiplier of 3–11; all other types use 3–5.
            case("Money"):
                _targetPosition = new Vector3(Target.position.x, Target.position.y, Target.position.z);
                _rigidbody.AddRelativeTorque(0, 0, torque * UnityEngine.Random.Range(3, 12));
                break;
            case("Food"):
                _targetPosition = new Vector3(Target.position.x, Target.position.y, Target.position.z);
                _rigidbody.AddRelativeTorque(0, 0, torque * UnityEngine.Random.Range(3, 12));
                break;
            default:
                _targetPosition = new Vector3(Target.position.x, Target.position.y, Target.position.z);
                _rigidbody.AddRelativeTorque(0, 0, torque * UnityEngine.Random.Range(3, 6));
                break;
        }

        transform.position = ParticlePosition;
        StartCoroutine(AddPopForce());
        StartCoroutine(AddForce(PopTime));
    }

    private void Update()
    {
        _targetDirection = (_targetPosition - transform.position);
        // Distance here is |dx|+|dy|, so depth along z is ignored.
        _distance = Mathf.Abs(_targetDirection.x) + Mathf.Abs(_targetDirection.y);

        // disable indicator if game state is changed to Map
        if (JalberelGame.GameState == GameState.Map)
            Reset();

        //Gets distance from target, if distance is less than forces then scale down so that it appears as though
        //indicator is moving from the commandcenter out to the target
        if (_distance < FlyForce)
        {
            // Scale is multiplied every frame, so shrinking compounds; at a distance of 0.1, scale
            // drops tenfold in one frame.
            transform.localScale = transform.localScale*_distance;

            if (_distance < 0.05f)
            {
                Reset();
            }

        }
    }

    private IEnumerator AddPopForce() {
        float startingPoint = 0;
        while (startingPoint < PopTime)
        {
            // Adds a small upward push each physics step until PopTime has elapsed.
            _rigidbody.AddForce(new Vector3(0, 2, 0));
            yield return new WaitForFixedUpdate();
            startingPoint += Time.fixedDeltaTime;
        }
        yield return null;
    }

    private static int GetPopIterations(float time)
    {
        var result = 0;
        float current = 0f;
        while (time > current)
        {
            current += 0.02f;
            result++;
        }
        return result;
    }

    private IEnumerator AddForce(float startDelay) {

        yield return new WaitForSeconds(startDelay);
        StopCoroutine("AddPopForce");
        // Turning kinematic stops physics, so only SmoothDamp moves the particle from here on.
        _rigidbody.isKinematic = true;
        // The smoothing time shrinks with distance; at a distance of 10, it becomes 0.02 s. Speed
        // is capped at 6.
        _fForce = _fForce / _distance;
        while (!Idle)
        {
            transform.position = Vector3.SmoothDamp(transform.position, _targetPosition, ref _smoothLerpRef, _fForce, 6f, Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }


    private void Reset()
    {
        // The Idle guard ensures the pool receives Amount only once per flight.
        if (Idle)
        {
            return;
        }

        StopCoroutine("AddForce");
        Idle = true;
        ParentPool.CollectionUpdate(Amount);
        // Scale, force, velocity and kinematic state are restored so the next pooled use starts
        // fresh; deactivating the object also ends its coroutines.
        transform.localScale = Vector3.one; // Reset Scale to avoid flickering
        _fForce = FlyForce;
        _rigidbody.velocity = UnityEngine.Vector3.zero;
        _rigidbody.isKinematic = false;
        gameObject.SetActive(false);
    }

    

}
