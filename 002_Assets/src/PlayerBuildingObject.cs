/*
 * Drives one placed player building in the base view. It wires up the building's child objects and
 * the shared civilian buttons, attaches a behaviour component chosen by the building's object id,
 * and switches between the placement grid and the normal visuals. Civilian changes go through
 * AddCivilianToBuilding and RemoveCivilianFromBuilding into UpdateNumCivilians. That method
 * updates the upgrade HUD, the item, the labels and the buttons, then sends the new count to the
 * server. CreateBuilding must run before the other methods, because it looks up the fields they
 * use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Newtonsoft.Json.Linq;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using UnityEngine;
using Random = UnityEngine.Random;

public class PlayerBuildingObject : GraphicalBaseObject
{
	/// <summary>
	/// World HUDs attached to this building; UpdateCivilianUi places the civilian label from the
	/// first one, so it needs at least one entry.
	/// </summary>
	[HideInInspector]
	public List<WorldHud> myHuds = new List<WorldHud>();
	tk2dTextMesh civiliansLabel;

	//=============Civilians Button===========
	UILabel civiliansButtonCount;
	/// <summary>
	/// Shared UI buttons under the base view, looked up by path in CreateBuilding; they are not
	/// children of this building.
	/// </summary>
	UIButton civiliansButtonMinus;
	UIButton civiliansButtonPlus;
	//========================================

	GameObject idleIndicator;

	public override void CreateBuilding()
	{
		idleIndicator = transform.FindChild("idleIndicator").gameObject;
		civiliansLabel = transform.FindChild("civilians/label").GetComponent<tk2dTextMesh>();
		civiliansButtonCount = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/civilians/count").GetComponent<UILabel>();
		civiliansButtonMinus = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianMinus").GetComponent<UIButton>();
		civiliansButtonPlus = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus").GetComponent<UIButton>();

		if (Item.ObjectId == GameObjectId.ExploringCamp)
		{
			// Only the exploring camp gets a collect button, which is instantiated here and
			// registered with ExplorationManager.
			Transform collectButtonPrefab = Resources.Load<Transform>("Prefabs/collectExploration");
			Transform prefabInstanced = Instantiate(collectButtonPrefab);
			Vector3 prefabTransformCoordinates = prefabInstanced.localPosition;

			// SetParent keeps the world position by default, so the prefab's own local position is
			// put back afterwards to place the button relative to the building.
			prefabInstanced.SetParent(transform);
			prefabInstanced.localPosition = prefabTransformCoordinates;
			ExplorationManager.Instance.ExploreCollectButton = prefabInstanced.gameObject;
		}

		SetupGridMesh();
		base.CreateBuilding();
        SetupGameObjectId();
	}

    public void SetupGameObjectId()
    {
        // Add a component based on its ID
        // Like adding Warehouse if the building is a warehouse,
        // Or adding a Farm if the building is a farm
        switch (Item.ObjectId)
        {
            case GameObjectId.OilPump:
                {
                    var oilPump = gameObject.AddComponent<OilPump>();
                    oilPump.BuildingObj = this;
                    oilPump.Load();
                    break;
                }
            case GameObjectId.OilTank:
                {
                    var comp = gameObject.AddComponent<OilTank>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.Metalworks:
                {
                    var comp = gameObject.AddComponent<Metalworks>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.Warehouse:
                {
                    var comp = gameObject.AddComponent<Warehouse>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.Farm:
                {
                    var comp = gameObject.AddComponent<Farm>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.FoodSilo:
                {
                    var comp = gameObject.AddComponent<FoodSilo>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.Refinery:
                {
                    var comp = gameObject.AddComponent<Refinery>();
                    comp.BuildingObj = this;
                    comp.Load();
                    break;
                }
            case GameObjectId.Radar:
                {
                    // Radar only gets its building reference; unlike the other components, Load is
                    // not called on it.
                    var radar = gameObject.AddComponent<Radar>();
                    radar.BuildingObj = this;
                    break;
                }
        }
        // No Collect buttons on Oil pump, farm and metalworks
        if (Item.ObjectId != GameObjectId.OilPump && Item.ObjectId != GameObjectId.Farm && Item.ObjectId != GameObjectId.Metalworks)
        {
            Destroy(transform.FindChild("collectIconGlow").gameObject);
            Destroy(transform.FindChild("collectIcon").gameObject);
        }
    }

	public WorldHud GetHudOfType(ProgressType type)
	{
		// Returns the first HUD with that bar type, or null when none matches.
		return myHuds.FirstOrDefault(p => p.BarType == type);
	}

	public void SetBuildingValidPlacement()
	{
		// Both the base and the emission colour are set; SetBuildingInvalidPlacement sets red for
		// both.
		GridMesh.material.SetColor("_Color", Colors.GridColorGreen);
		GridMesh.material.SetColor("_EmissionColor", Colors.GridColorGreenEmission);
	}

	public void SetBuildingInvalidPlacement()
	{
		GridMesh.material.SetColor("_Color", Color.red);
		GridMesh.material.SetColor("_EmissionColor", Color.red);
	}

	public void SetupMoving()
	{
		//In moving mode the grid mesh has to be visible
		GridMesh.gameObject.SetActive(true);
		GridSprite.gameObject.SetActive(false);
	}

	public void ResetBuildingPlacementIndication()
	{
		// Reverses SetupMoving: hidden HUDs are shown again, the grid mesh is hidden and the grid
		// sprite is shown.
		foreach (WorldHud hud in myHuds)
		{
			if (!hud.IsVisible)
			{
				hud.ShowBar();
			}
		}
		GridMesh.gameObject.SetActive(false);
		GridSprite.gameObject.SetActive(true);
	}

	public int TimeLeftBasedOnOneCivilian()
	{
		//Calculate time to construct if you only put 1 civilian to work on it
		int timeToConstruct = GameObjects.Buildings[Item.ObjectId].BuildTimeAtLevel(Item.CurrentLevel() + 1, 1);

		//Calculate time left of openUpgrade
		float timeLeft = (float)(Item.AvailableFrom - Server.TimeStamp) / (float)(Item.AvailableFrom - Item.StartTime);
		// Scales the one-worker build time of the next level by the share of the current upgrade
		// still to run. For example, a build time of 600 with StartTime 1000, AvailableFrom 1400
		// and server time 1100 gives 300/400 = 0.75, so 450.
		int result = (int)Mathf.Floor(timeToConstruct * timeLeft);
		return result;
	}

	public void ResetBuildingVisuals()
	{
		GetComponent<SelectedBuildingEffects>().StopEffect();
		SetBuildingColor();
	}

	public void AddCivilianToBuilding(ProgressType type)
	{
		// No free cilivians 
		if (World.Instance.CurrentBase.GetFreeCivilians() <= 0)
		{
			return;
		}

		// Goes through UpdateNumCivilians so the HUD, the labels and the server all get the new
		// count.
		UpdateNumCivilians(Item.AssignedWorkers + 1);
	}


	public void RemoveCivilianFromBuilding(ProgressType type)
	{
		// Keep at least one civilian
		if (Item.AssignedWorkers <= 1)
		{
			return;
		}

		// Removal stops at one worker, which matches the minus button being disabled at one in
		// UpdateCivilianUi.
		UpdateNumCivilians(Item.AssignedWorkers - 1);
	}


	private void UpdateNumCivilians(int newNumWorkers)
	{
		// Only update progressbar if upgrade
		WorldHud upgradeHud = GetHudOfType(ProgressType.Upgrade);
		if (upgradeHud != null)
		{
			// Called while Item still holds the old worker count; the new count is passed in
			// directly.
			upgradeHud.SetNewFinishTime(newNumWorkers);
		}
		Item.AssignedWorkers = newNumWorkers;
		UpdateCivilianUi();
		// The change is applied locally first, and the empty callback ignores the server reply.
		ClientRequestQueue.AddItem(
			new ChangeNumWorkersRequest(Item), 
			(Response response) => { }
		);
	}

	public void UpdateCivilianUi()
	{
		// The label's parent is the world-space civilian HUD; the first time it is shown it pops
		// in with a 0.2 scale tween.
		GameObject civilianHud = civiliansLabel.transform.parent.gameObject;
		if (!civilianHud.activeSelf)
		{
			civilianHud.SetActive(true);
			civilianHud.GetComponent<TweenSpecialScale>().PlayForward(0.2f);
		}
		// Placed at the first HUD's position, moved 2 units toward negative z.
		Vector3 civilianPos = myHuds[0].transform.position;
		civilianPos.z += -2f;
		civilianHud.transform.position = civilianPos;

		// Both buttons are re-enabled and then disabled by rule: minus at exactly one worker, plus
		// when the base has no free civilian.
		civiliansButtonMinus.isEnabled = true;
		civiliansButtonPlus.isEnabled = true;
		if (Item.AssignedWorkers == 1)
		{
			civiliansButtonMinus.isEnabled = false;
		}
		if (!World.Instance.CurrentBase.HasFreeCivilian())
		{
			civiliansButtonPlus.isEnabled = false;
		}
		// The shared button count and the world label show the same number, and the base-wide
		// civilian totals are refreshed after.
		civiliansButtonCount.text = Item.AssignedWorkers.ToString();
		civiliansLabel.text = Item.AssignedWorkers.ToString();
		UserObject.Instance.UserBaseUiValues.UpdateCiviliansUi();
		
	}

	public void ClearAssignedCivilians()
	{
		// Sets the count to zero locally only, with no request sent; the HUD shrinks away if it is
		// showing.
		Item.AssignedWorkers = 0;
		GameObject civilianHud = civiliansLabel.transform.parent.gameObject;
		if (civilianHud.activeSelf)
		{
			civilianHud.GetComponent<TweenSpecialScale>().PlayReverse(0f, true);
		}
	}

	public void ShowIdleIndicator()
	{
		// Buildings under production never show the indicator.
		if (Item.IsUnderProduction())
		{
			HideIdleIndicator();
			return;
		}

		// Building types not listed keep the zero local position.
		Vector3 idleIndicatorPos = new Vector3();
		if (Item.ObjectId == GameObjectId.ExploringCamp)
			idleIndicatorPos = new Vector3(3.9f, 1f, 5.36f);
		if (Item.ObjectId == GameObjectId.Barrack)
			idleIndicatorPos = new Vector3(4.85f, 1f, 5.56f);
		if (Item.ObjectId == GameObjectId.DogCage)
			idleIndicatorPos = new Vector3(3.9f, 1f, 3.1f);
		if (Item.ObjectId == GameObjectId.Factory)
			idleIndicatorPos = new Vector3(2.9f, 1f, 3.1f);
		if (Item.ObjectId == GameObjectId.Airfield)
			idleIndicatorPos = new Vector3(8.8f, 1f, 7.4f);

        idleIndicator.transform.localPosition = idleIndicatorPos;
		idleIndicator.SetActive(true);
	}

	public void HideIdleIndicator()
	{
		idleIndicator.SetActive(false);
	}
}
