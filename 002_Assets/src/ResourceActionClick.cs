/*
 * Passes a click on this object to the ResourceProductionBuilding on its parent, which performs
 * the building's resource action.
 */
using UnityEngine;

public class ResourceActionClick : InputDetector
{
    Color _transparent = new Color(0, 0, 0, 0);
    public override void OnClick()
    {
        transform.parent.GetComponent<ResourceProductionBuilding>().DoResourceAction();
    }
}
