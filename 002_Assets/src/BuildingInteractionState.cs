/// <summary>
/// GridPlacer's interaction state with a building. Idle is the state a fresh GridPlacerStateInfo
/// starts in.
/// </summary>
public enum BuildingInteractionState
{
    Idle,
    Pressing,
    Placing,
    Moving,
    SelectionActive
}
