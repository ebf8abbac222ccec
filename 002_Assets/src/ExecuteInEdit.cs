/*
 * Runs in edit mode as an editor helper. ExecuteFunction sends a message named after the chosen
 * Function value, so each enum name must match a method on this object. ChangeAnchorSettings sets
 * the title anchor offset on short-named children.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ExecuteInEdit : MonoBehaviour
{
	public enum Function
	{
		ChangeAnchorSettings,
		LoadAudioAtPaths,
		LoadSpritesAtPaths
	}

	public List<string> AudioClipIds = new List<string>();
	public List<AudioClip> AudioClips = new List<AudioClip>();

	public List<string> SpriteIds = new List<string>();
	public List<Sprite> Sprites = new List<Sprite>();

	public Function RunFunction;
	private Function _lastRunFunction;

	public string[] LoadAtPaths;

	public void ExecuteFunction()
	{
		// SendMessage looks for a method with this exact name on every component of the object.
		gameObject.SendMessage(RunFunction.ToString());
	}

	public void ClearAudio()
	{
		AudioClips.Clear();
		AudioClipIds.Clear();
		Sprites.Clear();
		SpriteIds.Clear();
	}

	public void ChangeAnchorSettings()
	{
		foreach (Transform item in transform)
		{
			// Only children whose names are at most two characters long are changed.
			if (item.name.Length > 2)
			{
				continue;
			}

			item.FindChild("title").GetComponent<UIAnchor>().relativeOffset = new Vector2(0.015f, -0.09f);
		}
	}

	public void LoadAudioAtPaths()
	{
	}
}
