
public class ExplorationActionClick : InputDetector
{
    public override void OnClick()
    {
        // Clicking only switches the view; no state is checked first.
        ViewManager.Instance.SwitchView(ViewType.Exploration);
    }    
}
