/*
 * Serializable data holder: a list of sequence events plus a float.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

[System.Serializable]
public class AnimSequence {

	/// <summary>
	/// Hidden from the Inspector but still serialized with the object.
	/// </summary>
	[HideInInspector()]
	public float LongestEvent = 0f;

	public List<AnimSequenceEvent> SequenceEvents;
}
