/*
 * On click, toggles music, sound or notifications in the settings script according to whichever
 * flags are set. Further clicks are ignored for 0.3 seconds.
 */
using UnityEngine;

public class MakeshiftButton : MonoBehaviour
{
	public Visibility[]		visibilityScripts;
	public JalberelSettings settingScript;
	
	bool		animating = false;
	public bool music;
	public bool sound;
	public bool notifications;
	
	void OnClick()
	{
		if (!animating)
		{
			animating = true;
            // Invoke looks the method up by name, so renaming AnimatingStopped would leave the
            // button locked for good.
            Invoke("AnimatingStopped", 0.3f);
			if (music)
				settingScript.toggleMusic();
			if (sound)
				settingScript.toggleSound();
			if (notifications)
				settingScript.toggleNotifications();
		}
	}
	
	void AnimatingStopped()
	{
		animating = false;
	}
}
