/*
 * Mutable state for placing buildings: current and previous interaction states, press-time
 * thresholds, a pending selection and drag positions, with no behavior of its own.
 */
using Jalberel.Shared.Models.Util;
using UnityEngine;

public class GridPlacerStateInfo
{
    public BuildingInteractionState CurrentState;
    public BuildingInteractionState PreviousState;
    public BuildingInteractionPressedState PressedState;
    public readonly float[] PressTimes = new []{.2f, .35f, .5f, .65f};
    public PlayerBuildingObject PendingSelection;
    public float PressTimer;
    public Vector3 BuildingStartPos;
    public bool BuildingCanBePlaced;
    public Point NewGridPos;
    public Vector3 DragBuildingOffset;
}
