using UnityEngine;

/// <summary>
/// Script that PlayerBuildingObject adds to a building by its id; BuildingObj is set right after.
/// </summary>
public class PlayerBuilding : MonoBehaviour
{
    public PlayerBuildingObject BuildingObj;
}
