/*
 * Builds troop rows for the world's current base by grouping its units by object id and summing
 * their counts. Each positive total becomes a row with the sprite keyed by that id and the amount
 * as text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.MarkUX.ViewModels
{
	public class OwnBasePresentation : BasePresentation
	{
		public string Power;

		public OwnBasePresentation()
		{
			Troops = new List<TroopPresentation>();
		}

		public void LoadTroops(Jalberel.Shared.Models.Dto.ClientBase clientBase)
		{
			// Clearing first keeps repeated loads from stacking duplicate rows.
			Troops.Clear();
			// Stacks that share an id merge, so counts of 3 and 4 become one row of 7.
			var units = ClientBaseExtension.UnitsCurrentlyInBase(World.Instance.CurrentBase).GroupBy(p => p.ObjectId).ToDictionary(key => key.Key, value => value.Sum(p => p.Count));
			for (int i = 0; i < units.Count; i++)
			{
				KeyValuePair<Jalberel.Shared.Enums.GameObjectId, int> unit = units.ElementAt(i);

				if (unit.Value <= 0)
				{
					continue;
				}

				TroopPresentation listViewItem = new TroopPresentation
				{
					Image = SpriteManager.Instance.Sprites[((int) unit.Key).ToString()],
					Amount = unit.Value.ToString()
				};
				Troops.Add(listViewItem);
			}
		}
	}
}
