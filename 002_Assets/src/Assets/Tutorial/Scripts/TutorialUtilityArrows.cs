using System.Collections.Generic;
using UnityEngine;

namespace Assets.Tutorial.Scripts
{
	/// <summary>
	/// Creates and removes the tutorial's pointing arrows. Every arrow alive is in ArrowList until
	/// its Remove is called.
	/// </summary>
	public class TutorialUtilityArrows
	{
		private const string ArrowPrefabPath = "Prefabs/Tutorial/TutorialArrow";

		public static List<TutorialArrow> ArrowList = new List<TutorialArrow>();

		/// <summary>
		/// Presets read by Manual arrows are fractions for TutorialArrow.SetPositionFromBottomRight;
		/// the others are offsets from the arrow's target.
		/// </summary>
		public enum OffsetPresets
		{
			Building,
			CollectIcon,
			ExploreButton,
			BeginResearchButton,
			ShopButton,
			ShopButtonBig,
			StrategyMenu,
			ExploreNgui,
			SoldierNgui,
			UnitBuildNgui,
			CivilianPlusNgui,
			ResearchSkillButton,
			ShopIcon,
			FinishNowNgui,
			RepairNgui
		}

		/// <summary>
		/// World arrows follow their target through the main camera, UI arrows stay at their target,
		/// and Manual arrows are placed on screen by the offset alone.
		/// </summary>
		public static TutorialArrow AddArrow(TutorialUtilityConstants.ArrowType arrowType, Vector3 offset, GameObject target = null, bool follow = false, float delay = 0.0f)
		{
			var arrowObject = CreateArrowObject();
			TutorialArrow arrow;

			switch (arrowType)
			{
				case TutorialUtilityConstants.ArrowType.World:
					arrow = arrowObject.AddComponent<TutorialArrowWorld>();
					break;
				case TutorialUtilityConstants.ArrowType.Ui:
				case TutorialUtilityConstants.ArrowType.UiCanvas:
					arrow = arrowObject.AddComponent<TutorialArrowUi>();
					break;
				default:
					arrow = arrowObject.AddComponent<TutorialArrow>();
					break;
			}

			arrow.Initialize(offset, target, follow, delay);

			if (arrowType == TutorialUtilityConstants.ArrowType.Manual)
			{
				arrow.SetPositionFromBottomRight(offset.x, offset.y);
			}

			ArrowList.Add(arrow);

			return arrow;
		}

		public static Vector3 GetOffset(OffsetPresets preset)
		{
			switch (preset)
			{
				case OffsetPresets.Building:
					return new Vector3(-2f, 3f, 0f);
				case OffsetPresets.CollectIcon:
					return new Vector3(0f, 1.5f, 0f);
				case OffsetPresets.ExploreButton:
					return TutorialUtilityConstants.OffsetPreset[3];
				case OffsetPresets.BeginResearchButton:
					return TutorialUtilityConstants.OffsetPreset[4];
				case OffsetPresets.ShopButton:
					return TutorialUtilityConstants.OffsetPreset[0];
				case OffsetPresets.ShopButtonBig:
					return TutorialUtilityConstants.OffsetPreset[2];
				case OffsetPresets.StrategyMenu:
					return TutorialUtilityConstants.OffsetPreset[1];
				case OffsetPresets.ExploreNgui:
					return new Vector3(0.25f, 0.45f, 0f);
				case OffsetPresets.SoldierNgui:
					return new Vector3(1.5f, 0.6f, 0f);
				case OffsetPresets.UnitBuildNgui:
					return new Vector3(1f, 0.5f, 0f);
				case OffsetPresets.CivilianPlusNgui:
					return new Vector3(0.6f, 0.45f, 0f);
				case OffsetPresets.ResearchSkillButton:
					return new Vector3(1.2f, 1f, 0f);
				case OffsetPresets.ShopIcon:
					return new Vector3(0.2f, 0.3f, 0f);
				case OffsetPresets.FinishNowNgui:
					return new Vector3(0.8f, 0.45f, 0f);
				case OffsetPresets.RepairNgui:
					return new Vector3(0.4f, 0.45f, 0f);
				default:
					return Vector3.zero;
			}
		}

		/// <summary>
		/// Each arrow takes itself off the list as it starts to fade out.
		/// </summary>
		public static void ClearArrows()
		{
			foreach (var arrow in ArrowList.ToArray())
			{
				if (arrow != null)
				{
					arrow.Remove();
				}
			}

			ArrowList.Clear();
		}

		/// <summary>
		/// The arrow's first child carries the sprite that TutorialArrow animates; one is added if
		/// the prefab has none.
		/// </summary>
		private static GameObject CreateArrowObject()
		{
			var prefab = Resources.Load<GameObject>(ArrowPrefabPath);
			var arrowObject = prefab != null ? Object.Instantiate(prefab) : new GameObject();
			arrowObject.name = "TutorialArrow";

			if (arrowObject.transform.childCount == 0)
			{
				var sprite = new GameObject("Sprite");
				sprite.AddComponent<SpriteRenderer>();
				sprite.transform.SetParent(arrowObject.transform, false);
			}

			return arrowObject;
		}
	}
}
