public class BuildingMoveActionClick : InputDetector
{
    public override void OnClick()
    {
        // The GameObject name selects the action, so the button objects must be named exactly
        // "Cancel" or "Apply".
        if (name == "Cancel")
        {
            GridPlacer.Instance.CancelMovement();
        }
        else if (name == "Apply")
        {
            GridPlacer.Instance.ApplySelected();
        }
    }
}
