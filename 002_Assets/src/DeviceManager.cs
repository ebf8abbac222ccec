/*
 * Decides whether a mobile device counts as a tablet from its screen diagonal in inches.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour
{
	private void Awake() {
	}

    bool IsTablet() {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            // At 1080×1920 pixels and 440 dpi, the sides are about 2.45 and 4.36 inches, giving a
            // diagonal of about 5.0, so the device is not a tablet.
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            double screenDiagonal = Mathf.Sqrt(Mathf.Pow(width, 2) + Mathf.Pow(height, 2));

            if (screenDiagonal >= 6)
            {
                return true;
            }
            return false;
        }

        return false;
    }
}
