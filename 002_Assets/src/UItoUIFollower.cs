/*
 * Every frame, while the target's local y is above 220, this snaps to the target's world position
 * and then shifts 80 local units right. Otherwise it returns to the local position saved at Start.
 */
using UnityEngine;

public class UItoUIFollower : MonoBehaviour
{
    public Transform trg;

    Vector3 savedLoc;

    void Start()
    {
        savedLoc = transform.localPosition;
    }

    void Update()
    {
        //if more then one page of building
        if (trg.transform.localPosition.y > 220)
        {
            transform.position = trg.position;
            transform.localPosition += new Vector3(80, 0, 0);
        }
        else
        {
            if (transform.localPosition != savedLoc)
                transform.localPosition = savedLoc;
        }
    }
}
