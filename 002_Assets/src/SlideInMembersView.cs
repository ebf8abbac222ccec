/*
 * Members tab view. Setup and the join button do nothing, while the create button finds the scene
 * object named Alliance and starts its creation flow.
 */
using Assets.Script.Game.Alliance;
using MarkUX.Views;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using UnityEngine;

public class SlideInMembersView : CustomView
{
	public override void Setup()
	{
	}

	public void ButtonJoinAlliance()
	{
	}

	public void ButtonCreateAlliance()
	{
		GameObject alliance = GameObject.Find("Alliance");
		AllianceObject allianceObject = alliance.GetComponent<AllianceObject>();
		allianceObject.InitializeCreate();
	}
}
