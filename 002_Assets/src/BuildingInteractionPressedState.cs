/// <summary>
/// Stages of a long press on a building, advanced one a frame; Pressed5 starts moving it.
/// </summary>
public enum BuildingInteractionPressedState
{
    StartPress,
    Pressed1,
    Pressed2,
    Pressed3,
    Pressed4,
    Pressed5
}
