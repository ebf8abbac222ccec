/*
 * Sizes this UITexture to screen height times the UI camera's orthographic size, with width 1.78
 * times that; 1080 at size 1 gives 1080 by 1923.
 */
using UnityEngine;

public class ScaleTextureToScreenHeight : MonoBehaviour
{
    void Start()
    {
        Camera cam = GameObject.FindGameObjectWithTag("uicamera").GetComponent<Camera>();
        UITexture uiTex = GetComponent<UITexture>();
        uiTex.height = Mathf.CeilToInt(Screen.height * cam.orthographicSize);
        uiTex.width = Mathf.CeilToInt(uiTex.height * 1.78f);        
    }
}
