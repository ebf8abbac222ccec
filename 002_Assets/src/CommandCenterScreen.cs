/*
 * Rebuilds the command center panel for the current base each time open is called. It lists one
 * item per unit type and shows counts for units in production and units out attacking or occupying
 * only when those counts are positive. It also shows used versus total troop capacity as text and
 * as a bar. Start must run before open, because it looks up every reference open uses.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;
using TMPro;
using UnityEngine;

public class CommandCenterScreen : MonoBehaviour
{
	private int _totalSlots;

	private bool _attackOn;

	private Transform _commandCenterUiObject;

	private Visibility _visibility;

	private GameObject _unitGridObject;

	private GameObject _underConstructionObject;

	private GameObject _onAttack;

	private GameObject _unitItemPrefab;

    private TextMeshPro _totalCapacityLabel;

    private Color _totalCapacityLabelDefaultColor;

    private UISprite _capacityBar;

	// Use this for initialization
	private void Start()
	{
		_commandCenterUiObject = Init.Instance.UiObjectsRoot.FindChild("CommandCenter");
		_visibility = _commandCenterUiObject.GetComponent<Visibility>();
		_unitGridObject = _commandCenterUiObject.FindChild("bottomSection/UnitGridObject").gameObject;
		_underConstructionObject = _commandCenterUiObject.FindChild("topSection/Grid/UnderConstruction").gameObject;
		_onAttack = _commandCenterUiObject.FindChild("topSection/Grid/OnAttack").gameObject;
		_totalCapacityLabel = _commandCenterUiObject.FindChild("topSection/TroopCapacity").GetComponent<TextMeshPro>();
	    _capacityBar = _commandCenterUiObject.FindChild("topSection/bar/fill").GetComponent<UISprite>();
		_totalCapacityLabelDefaultColor = _totalCapacityLabel.color;
		_unitItemPrefab = Resources.Load<GameObject>("Prefabs/UnitItemPrefabCommandCenter");
	}

	public void open()
	{
	    _capacityBar.fillAmount = 0;
		_underConstructionObject.SetActive(false);
		_onAttack.SetActive(false);

		_totalSlots = World.Instance.CurrentBase.GetTotalUnitSlots();

		if (!_visibility.gameObject.activeSelf)
		{
			_visibility.show();
		}

		int i = 0;
		// Destroy takes effect at the end of the frame, so old items still exist while the new
		// ones are added.
		foreach (Transform child in _unitGridObject.transform)
		{
			Destroy(child.gameObject);
		}

		int totalUsed = World.Instance.CurrentBase.GetTotalSlotsUsedInBase();
		int totalPending = World.Instance.CurrentBase.GetSlotsUsedByUnitsUnderProduction();

		var allUnits = World.Instance.CurrentBase.AllUnitsInBaseGroupedByType();
		foreach (KeyValuePair<GameObjectId, int> item in allUnits)
		{
			GameObject newItem = NGUITools.AddChild(_unitGridObject, _unitItemPrefab);
			newItem.transform.localScale = new Vector3(0.75f, 0.75f, 1f);

			newItem.name = item.Key.ToString();
			UnitItem ui = newItem.GetComponent<UnitItem>();
			ui.SetupCommandCenter(item);
			ui.Amount = item.Value;
			ui.show();

			// Sorting order 20 draws the count label above the item.
			newItem.FindChild("count").GetComponent<TextMeshPro>().sortingOrder = 20;
			// Spaces items 300 apart starting at -600, so the positions are -600, -300, 0, 300 and
			// so on, before the grid repositions them.
			ui.transform.localPosition = new Vector3(-600f + i * 300, 0, 0);
			i++;
		}
		
		if (totalPending > 0)
		{
			_underConstructionObject.SetActive(true);
			_underConstructionObject.GetComponent<TextMeshPro>().text = string.Format(LanguageManager.getText(215), totalPending);
		}
		else
		{
			_underConstructionObject.SetActive(false);
		}

		// Units out attacking and units occupying are counted together.
		int totalAttacking = World.Instance.CurrentBase.GetSlotsUsedByAttackingUnits() + World.Instance.CurrentBase.GetSlotsUsedByOccupyingUnits();
		if (totalAttacking > 0)
		{
			_onAttack.SetActive(true);
			_onAttack.GetComponent<TextMeshPro>().text = string.Format(LanguageManager.getText(294), totalAttacking);
		}
		else
		{
			_onAttack.SetActive(false);
		}
		
		// Fills localized text 133 with "used / total", for example "12 / 20".
		_totalCapacityLabel.text = string.Format(LanguageManager.getText(133), totalUsed + " / " + _totalSlots);
	    // For 12 used of 20, the bar fills to 0.6. A total of 0 gives a non-finite value.
	    _capacityBar.fillAmount = (float) totalUsed/_totalSlots;
        
        // Turns red only when the total is reached exactly; any other count keeps the default
        // color.
        if (totalUsed == _totalSlots)
		{
			_totalCapacityLabel.color = Color.red;
		}
		else
		{
			_totalCapacityLabel.color = _totalCapacityLabelDefaultColor;
		}

		_unitGridObject.GetComponent<UIGrid>().repositionNow = true;
	}
}
