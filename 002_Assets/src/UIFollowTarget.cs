/*
 * Keeps a UI object drawn over a world-space target by projecting the target through the game
 * camera into viewport space, then through the UI camera back to world space, and then shifting
 * its local position by offsets that depend on zoom. Visibility is checked at random intervals of
 * 0.25 to 2 seconds. When the target's viewport point falls outside 0..1, the child and any holder
 * are deactivated. Position updates are throttled to one every 0.012 seconds. Awake must run
 * before Start and LateUpdate, because it resolves the holder, the child and the strategy flag
 * they rely on. Subclasses get the visibility state each update through OnUpdate.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using UnityEngine;

/// <summary>
/// Attach this script as a child of the object you want to have a UI element overlay.
/// The child object should not have a box collider, as its only purpose is to show and hide the UI element.
/// </summary>

[AddComponentMenu("NGUI/Examples/Follow Target")]
public class UIFollowTarget : MonoBehaviour
{
    /// <summary>
    /// World transform that is projected each update. If the child exists but this is null, Start
    /// disables the component.
    /// </summary>
    public Transform target;
    // Target to follow
    public bool dontScale;
    public Camera gameCamera;
    public Camera uiCamera;    // Main UI camera

    private Transform mTrans;
    private GameObject child;
    private bool mIsVisible;
    private bool isStrategy;
    public bool disableIfInvisible = true;    // Whether to disable children when off-screen
    // Screen offset in pixels
    public Vector3 offset = Vector3.zero;

    /// <summary>
    /// Only found on objects tagged "template". SetVisible activates and deactivates it together
    /// with the child.
    /// </summary>
    private GameObject holder;
    private bool isZombie;
    /// <summary>
    /// Game times at which the next position step (nextUpdate) and visibility check (nextVisible)
    /// may run.
    /// </summary>
    private float nextUpdate;
    private float nextVisible;
    /// <summary>
    /// Holds the viewport point first, then is reused for the local position once it has been
    /// converted.
    /// </summary>
    private Vector3 pos;
    private float fixer;
    List<Visibility> holderVisibilities = new List<Visibility>();

    void Awake()
    {
        if (gameObject.CompareTag("template"))
        {
            holder = transform.FindChild("holder").gameObject;
            for (int i = 0; i < holder.transform.childCount; i++)
            {
                // Children whose names contain "Level" are left out of holderVisibilities.
                if (!holder.transform.GetChild(i).name.Contains("Level"))
                {
                    holderVisibilities.Add(holder.transform.GetChild(i).GetComponent<Visibility>());
                }
                holder.transform.GetChild(i).GetComponent<TweenPosition>();
            }
        }

        // For strategy objects, SetVisible leaves the child active and LateUpdate uses the
        // strategy offset formula.
        if (gameObject.name.Contains("Strategy"))
        {
            isStrategy = true;
        }

        mTrans = transform;
        // Popup-tagged objects get no child and start visible. Start then skips camera setup, and
        // LateUpdate skips the visibility check.
        if (!gameObject.tag.Contains("popup")) child = transform.GetChild(0).gameObject;
        else mIsVisible = true;
    }

    // Use this for initialization
    void Start()
    {
        // Names containing "--1" use the smaller zombie centre distance in LateUpdate.
        if (gameObject.name.Contains("--1"))
        {
            isZombie = true;
        }

        if (child)
        {
            if (target != null && child)
            {
                if (gameCamera == null)
                {
                    gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
                }

                if (uiCamera == null)
                {
                    uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
                }

                // Starts hidden. Because nextVisible starts at 0, the first LateUpdate re-checks
                // visibility at once.
                SetVisible(false);
            }
            else
            {
                enabled = false;
            }
        }
    }

    void SetVisible(bool val)
    {
        mIsVisible = val;
        if(holder)
        {
            holder.SetActive(val);
        }

        if (!isStrategy)
        {
            child.SetActive(val);
        }
    }

    /// <summary>
    /// Automatically move the object to the target's position every frame.
    /// </summary>
    void LateUpdate()
    {
        // The target is projected only when a timer has expired. The offset is subtracted in world
        // space before projection.
        if (nextVisible < Time.time || nextUpdate < Time.time)
        {
            pos = gameCamera.WorldToViewportPoint(target.position - offset);
        }

        if (nextVisible < Time.time && child)
        {
            // Random intervals keep many instances from all checking visibility on the same frame.
            nextVisible = Time.time + Random.Range(0.25f, 2f);
            // Pushing nextUpdate ahead means the early return below fires, so on a
            // visibility-check frame the position is not moved.
            nextUpdate = Time.time + 0.012f;
            bool isVisible = true;
            // Example: a viewport point of (1.2, 0.5) lies right of the screen, so the object is
            // hidden.
            if (pos.x < 0 || pos.x > 1 || pos.y < 0 || pos.y > 1)
            {
                isVisible = false;
            }

            if (mIsVisible != isVisible)
            {
                SetVisible(isVisible);
            }
        }

        if (nextUpdate > Time.time)
        {
            return;
        }
        nextUpdate = Time.time + 0.012f;

        if (mIsVisible)
        {
            // The viewport x and y are mapped through the UI camera. The z (distance from the game
            // camera) is reused as depth.
            transform.position = uiCamera.ViewportToWorldPoint(pos);

            // Remove decimals to prevent sub pixeling
            pos = mTrans.localPosition;

            // Example: with orthographicSize 100 this is 160 - 50 = 110, or 100 - 50 = 50 for
            // zombies.
            var distanceFromCenter = 160 - (gameCamera.orthographicSize / 2);
            var playerBaseOffsetY = 0f;
            if (isZombie)
            {
                distanceFromCenter = 100f - (gameCamera.orthographicSize / 2);
            }

            if (!isStrategy)
            {
                // With orthographicSize 100, x becomes floor(x) + 95. With non-zombie settings, y
                // becomes floor(y) - 140 - 110 - fixer*130.
                pos.x = Mathf.FloorToInt(pos.x) + (100 - gameCamera.orthographicSize / 20);
                pos.y = Mathf.FloorToInt(pos.y) - (fixer * 130) - 140 - distanceFromCenter;
            }
            else
            {

                // The target must carry a BaseInteraction in strategy mode.
                if (target.GetComponent<BaseInteraction>().TheBase.BaseType == BaseType.PlayerBase)
                {
                    // With orthographicSize 100, player bases are lifted by a further (300 - 100)
                    // * 0.5 = 100.
                    playerBaseOffsetY = (300 - gameCamera.orthographicSize) * 0.5f;
                }

                pos.x = Mathf.FloorToInt(pos.x) - gameCamera.orthographicSize * 0.5f;
                // With orthographicSize 100 on a player base: x = floor(x) - 50 and y = floor(y) -
                // 35 - 20 - 100.
                pos.y = Mathf.FloorToInt(pos.y) - 35 - (gameCamera.orthographicSize * 0.2f) - playerBaseOffsetY;

            }


            // Depth is fixed at 20 no matter what z the projection gave.
            pos.z = 20f;
            // Update the position

            mTrans.localPosition = pos;
        }
        // Called on every throttled step, including when hidden, so subclasses can react to either
        // state.
        OnUpdate(mIsVisible);
    }

    protected virtual void OnUpdate(bool isVisible) { }
}
