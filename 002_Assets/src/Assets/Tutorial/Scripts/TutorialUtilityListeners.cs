/*
 * AddDeselectRewind stores one sequence and raises the grid placer's TutorialDeselect flag.
 * DeselectionRewind then replays that sequence by its index and clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class TutorialUtilityListeners : MonoBehaviour
	{
		public static List<MonoBehaviour> ActiveListeners = new List<MonoBehaviour>();
		private static ITutorialSequence _deselectionRewindSequence;

		public static void AddDeselectRewind(ITutorialSequence sequence)
		{
			_deselectionRewindSequence = sequence;
			GridPlacer.Instance.TutorialDeselect = true;
		}

		public static void DeselectionRewind()
		{
			// If no sequence was ever stored, this returns and leaves the flag unchanged.
			if (_deselectionRewindSequence == null) { return; }
			TutorialManager.Instance.PlaySequence(TutorialManager.Instance.GetIndexOfSequence(_deselectionRewindSequence));
			GridPlacer.Instance.TutorialDeselect = false;
		}
	}
}
