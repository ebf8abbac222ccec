/*
 * Sizes an NGUI sprite once, at Start, to a fraction of a screen size taken from the UI camera.
 * Pixel size is multiplied by orthographic size and then by the 0..1 fraction. Example:
 * pixelHeight 1080, orthographicSize 1 and RelativeHeight 0.5 give a height of 540.
 */
using UnityEngine;

public class UIRelativeSize : MonoBehaviour
{
    public bool SizeHeight;

    [Range(0f, 1f)]
    public float RelativeHeight;

    public bool SizeWidth;

    [Range(0f, 1f)]
    public float RelativeWidth;

    private int _screenHeight;
    private int _screenWidth;
    private Camera _uiCamera;
    private UISprite _uiSprite;

    private void Awake()
    {
        if (GetComponent<UISprite>() != null)
        {
            _uiSprite = GetComponent<UISprite>();
        }
        else
        {
            Debugger.Info("Attach NGUI Sprite or NGUI Label to object", Debugger.LogCategory.None);
        }

        _uiCamera = Init.Instance.UiObjectsRoot.GetComponent<Camera>();
    }

    private void Start()
    {
        // Measured only once, so later changes to the screen or camera are not reflected.
        _screenHeight = Mathf.RoundToInt(_uiCamera.pixelHeight * _uiCamera.orthographicSize);
        _screenWidth = Mathf.RoundToInt(_uiCamera.pixelWidth * _uiCamera.orthographicSize);

        if (SizeHeight)
        {
            _uiSprite.height = Mathf.RoundToInt(_screenHeight * RelativeHeight);
        }

        if (SizeWidth)
        {
            _uiSprite.width = Mathf.RoundToInt(_screenWidth * RelativeWidth);
        }
    }
}
