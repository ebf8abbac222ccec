/*
 * Holds shared static tutorial data: preset offsets, character positions and bubble sizes. It also
 * holds enums that choose the talking character, its animation, how an arrow is placed and which
 * kind of click is listened for.
 */
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	public class TutorialUtilityConstants
	{
		/// <summary>
		/// The last entry is index 6 and has no index comment.
		/// </summary>
		public static readonly Vector2[] OffsetPreset = new[]
		{
			new Vector2(30, 30), // 0
			new Vector2(-100, 100), // 1
			new Vector2(-70, 70), // 2
			new Vector2(15, 100), // 3
			new Vector2(-45, 38), // 4
			new Vector2(-100, 40), // 5
			new Vector2(30, 130)
		};

		/// <summary>
		/// All three positions share the z value -50.
		/// </summary>
		public static readonly Vector3[] CharacterPositions = new[]
		{
			new Vector3(-8f, -16f, -50f),
			new Vector3(5f, -8f, -50f),
			new Vector3(-8f, -10f, -50f)
		};

		public static readonly Vector2[] BubbleHeights = new[]
		{
			new Vector2(1024, 200), new Vector2(1024, 300), new Vector2(1024, 400)
		};

		public enum ActiveChar
		{
			General,
			Zombie,
			Civilian,
			Explorer
		}

		public enum AnimationState
		{
			Action_AnnoyedTalk,
			Action_Talk,
			Action_AngryTalk,
			Action_Disappointed,
			Action_LookAround,
			Action_Victory,
			Action_Waving,
			Action_Warmup
		}

		public enum ArrowType
		{
			UiCanvas,
			Ui,
			World,
			Manual
		}

		public enum ClickType
		{
			Ngui,
			Ui,
			World
		}

		/// <summary>
		/// Four rows of two integers each; the field is not readonly.
		/// </summary>
		public static int[,] LowPriorityIdleAnims = { { 1, 2 }, { 1, 8 }, { 2, 1 }, { 2, 2 } };
	}
}
