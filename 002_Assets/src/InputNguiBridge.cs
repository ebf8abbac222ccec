/// <summary>
/// Forwards click and press input to UIButton and UIButtonScale components on the same object,
/// skipping whichever is absent.
/// </summary>
public class InputNguiBridge : InputDetector
{
    public override void OnClick()
    {
        var uiButton = GetComponent<UIButton>();
        if (uiButton != null) uiButton.OnClick();
    }

    public override void OnPress(bool isPressed)
    {
        var uiButtonScale = GetComponent<UIButtonScale>();
        if (uiButtonScale != null) uiButtonScale.OnPress(isPressed);
    }
}
