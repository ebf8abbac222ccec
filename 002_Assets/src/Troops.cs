/*
 * Tracks troop marches on the strategy map in static incoming and outgoing lists, alongside the
 * attack records they come from, and builds the scene objects that show each march. Marches arrive
 * through CreateAttackMovement, which can hold an enemy march back until radar would reach it.
 * ReloadTroopMovements can also rebuild them from the units in the player's bases, after first
 * wiping every list entry and scene object. Each drawn march gets a moving marker, a route line
 * and a target marker, and the marker's TroopsMove component drives it. Finished attacks leave
 * through RemoveAttack, which refreshes the affected bases before dropping the march and telling
 * the notification panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Troops : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; a later instance only logs a warning and never replaces
	/// it.
	/// </summary>
	public static Troops Instance;
	/// <summary>
	/// Builds a new list on every read, incoming first, so callers can't change the stored lists
	/// through it, and each call allocates.
	/// </summary>
	public static List<TroopMovement> AllMovements
	{
		get
		{
			return IncomingMovements.Concat(OutgoingMovements).ToList();
		}
	}
	/// <summary>
	/// Incoming and outgoing lists are created anew in Awake by every instance, even one that is
	/// not the stored Instance.
	/// </summary>
	public static List<TroopMovement> IncomingMovements;
	public static List<TroopMovement> OutgoingMovements;
	/// <summary>
	/// Server attack records that ReloadTroopMovements replays and GetMovementTypeString looks up
	/// by attack id; only RemoveAttackRoutine removes entries.
	/// </summary>
	public static List<ClientAttack> Attacks;
	[HideInInspector]
	public Transform MovementObjectContainer;
	private Transform _hudAttack;
	private TroopMovementNotification _troopMovementNotification;
	public GameObject TroopsMovementPrefab;
	/// <summary>
	/// Scene object that is cloned as the target marker for each drawn march; the red or green
	/// texture is swapped onto each clone.
	/// </summary>
	private GameObject _targetSample;
	private Texture _targetTextureRed;
	private Texture _targetTextureGreen;
	public Material matLine;
	private void Awake()
	{
		if (Instance == null)
			Instance = this;
		else
			Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");

		IncomingMovements = new List<TroopMovement>();
		OutgoingMovements = new List<TroopMovement>();
		Attacks = new List<ClientAttack>();
	}

	// Use this for initialization
	void Start()
	{
		// These scene and resource lookups must be done before CreateMovement runs, since it
		// parents to the container and clones the sample.
		MovementObjectContainer = GameObject.Find("/Troops/MovementContainer").transform;
		_hudAttack = Init.Instance.UiObjectsRoot.FindChild("HUDs/HUDAttack");
		_targetSample = GameObject.Find("/Troops/Quad");
		_troopMovementNotification = Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>();
		_targetTextureGreen = Resources.Load<Texture>("stratview_target_green");
		_targetTextureRed = Resources.Load<Texture>("stratview_target_red");
	}

	public TroopMovement GetTroopMovement(int attackId)
	{
		// Matches on AttackId, not on the movement's own Id, so marches rebuilt from base units,
		// whose AttackId is not set here, are not found this way.
		return AllMovements.FirstOrDefault(p => p.AttackId == attackId);
	}

	public bool AnyMovingUnits()
	{
		// Marches added by ReloadStaticMovements have no game object, so they don't count as
		// moving.
		return AllMovements.Any(p => p.TroopGameObject != null);
	}

	public long GetTroopMovementWithLowestTimeLeft()
	{
		// Keeps marches that arrived no more than one second ago. With the server time at 1000 and
		// arrivals at 998, 1005 and 1200, 998 is dropped (below 999) and 1005 is returned; with
		// nothing left it returns 0.
		var movementsLowestToHighest = AllMovements.Where(x => x.ArrivalTime >= Server.TimeStamp - 1).ToList();
		return movementsLowestToHighest.Any() ? movementsLowestToHighest.Min(x => x.ArrivalTime) : 0;
	}

	public bool AnyTroopMovements()
	{
		return AllMovements.Count > 0;
	}

	public void RemoveAttack(int id)
	{
		StartCoroutine(RemoveAttackRoutine(id));
	}

	private IEnumerator RemoveAttackRoutine(int id)
	{
		// The 0.8 second wait runs before the lookup, so a march removed or cleared in that time
		// is simply not found and nothing happens.
		yield return new WaitForSeconds(0.8f);
		TroopMovement movement = AllMovements.FirstOrDefault(p => p.AttackId == id);
		if (movement != null)
		{
			// Only positive attack ids map to entries in Attacks.
			if(movement.AttackId > 0)
				Attacks.RemoveAll(p => p.Id == movement.AttackId);

			// When an attack is complete we want to update the units in the source and target bases.
			int sourceBaseId = movement.SourceBase.Id;
			// Asks the server again for the source base's units, then reloads the current user's
			// storage, as a finished attack can change both.
			if (sourceBaseId > 0)
			{
				// we need to look for the client we are sending towards and see if he has updated units.

				ClientRequestQueue.AddItem(new GetBaseUnitsRequest(sourceBaseId), response =>
				{
					List<ClientWorldObject> clientWorldObjects = response.DataJToken.ToObject<List<ClientWorldObject>>();
					UserObject.Instance.RefreshUnitsInBase(sourceBaseId, clientWorldObjects);
				}, null, sourceBaseId);

				ClientRequestQueue.AddItem(new GetStorageRequest(UserObject.MyUser.Id), response =>
				{
					ResponseParser.GetStorage(response.DataJToken);
				});
			}

			int targetBaseId = movement.TargetBase.Id;
			// The target base is fetched again with ForceGetClientBase so its interaction state
			// reflects the outcome of the attack.
			if (targetBaseId > 0)
			{
				// we need to look for the client we are sending towards and see if he has updated units.

				WorldBaseManager.Instance.Repository.ForceGetClientBase(targetBaseId, clientBase =>
				{
					// Update the interaction in the game, if the host is now friendley, hostile etc.
					BaseInteractionPool.UpdateInteraction(clientBase);

				});
			}

			// Runs before the queued requests answer, so the march disappears at once while the
			// bases refresh later.
			RemoveMovement(movement);
		}
	}

	public static List<TroopMovement> GetOccupyingMovements()
	{
		// Outgoing marches whose arrival has passed and which left the base now being viewed.
		return OutgoingMovements.Where(x => x.ArrivalTime < Server.TimeStamp && x.SourceBase.Id == World.Instance.CurrentBase.Id).ToList();
	}

	public static void RemoveMovement(TroopMovement movement)
	{
		// Looked up each time because this method is static and cannot use the instance's cached
		// notification field.
		TroopMovementNotification troopMovementNotification = Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>();
		// Incoming attacks play the player-hit sound only outside the tutorial; outgoing attacks
		// play the hostile-hit sound in all cases.
		if (movement.IsIncoming)
		{
			if (movement.IsAttack && !Assets.Tutorial.Scripts.TutorialManager.Instance.InTutorial)
				AudioHandler.Instance.FxManager.PlayOneShot("incoming_attack_player_hit");
			IncomingMovements.Remove(movement);
		}
		else
		{
			if (movement.IsAttack)
				AudioHandler.Instance.FxManager.PlayOneShot("incoming_attack_hostile_hit");
			OutgoingMovements.Remove(movement);
		}

		troopMovementNotification.MovementFinished(movement);
	}

	public void CreateAttackMovement(ClientAttack attack, Action callback = null)
	{
		int timeBeforePlayerSeesIncoming = TimeBeforeAttackIsVisible(attack);
		
		// Create a move object that replicates Movements on the server.
		var myMovement = new TroopMovement
		{
			AttackId = attack.Id,
			DepartureTime = attack.DepartureTime,
			ArrivalTime = attack.ArrivalTime,
			SourceBase = attack.SourceBase,
			TargetBase = attack.TargetBase
		};
		myMovement.SetUnits(attack.AttackingItems, attack.SourceBaseId, attack.SourceBase.UserId);
		// SetId is called after SetUnits here and wherever else a movement is built, and the
		// resulting Id is what the reload methods compare against AllMovements.
		myMovement.SetId();
		
		// The delay from TimeBeforeAttackIsVisible is in whole seconds; the march joins a list
		// only after it.
		StartCoroutine(CreateMovement(myMovement, timeBeforePlayerSeesIncoming, callback));
	}

	/// <summary>
	/// Adds the march at once, with no delay, for the reload path.
	/// </summary>
	private void CreateMovement(TroopMovement troopMovement, Action callback = null)
	{
		StartCoroutine(CreateMovement(troopMovement, 0, callback));
	}

	public IEnumerator CreateMovement(TroopMovement troopMovement, int delayTime, Action callback)
	{
		yield return new WaitForSeconds(delayTime);

		// The list is chosen only after the delay, so a pending march is in neither list until it
		// is shown.
		if (troopMovement.IsIncoming)
		{
			// added to incoming array and removed when attack runs out of units
			IncomingMovements.Add(troopMovement);
		}
		else
		{
			OutgoingMovements.Add(troopMovement);
		}

		Vector3 worldFrom = Map.GridToWorldPos(troopMovement.SourcePoint);
		Vector3 worldTo = Map.GridToWorldPos(troopMovement.TargetPoint);

		// Both end points are raised to a height of 101 before being handed to TroopsMove; the
		// marker starts at 25 and the route line and target marker sit at 190.
		worldTo.y = worldFrom.y = 101f;

		var newTroops = Instantiate(TroopsMovementPrefab);
		newTroops.name = "troops" + troopMovement.Id;
		newTroops.layer = 14;
		newTroops.tag = "troops";
		newTroops.transform.parent = MovementObjectContainer;
		newTroops.transform.position = new Vector3(worldFrom.x, 25f, worldFrom.z);
		newTroops.transform.Rotate(new Vector3(90, 0, 0));
		newTroops.SetActive(true);

		// Setting this makes AnyMovingUnits count the march.
		troopMovement.TroopGameObject = newTroops;

		// image of unit type for the moving mesh
		var figureSprite = newTroops.transform.FindChild("FigureOfWar").GetComponent<UISprite>();
		figureSprite.atlas = AtlasDictionary.Instance.SpriteAtlas["figuresofwar"];
		figureSprite.spriteName = "StrategyIcon_" + GetMovementTypeString(troopMovement);
		figureSprite.depth = 10;
		figureSprite.transform.localScale = new Vector3(1, 1, 1);

		var imgTarget = (GameObject)Instantiate(_targetSample, Vector3.zero, _targetSample.transform.localRotation);
		imgTarget.layer = 14;
		imgTarget.tag = "troops";
		imgTarget.name = "troops" + troopMovement.Id + "target";
		imgTarget.transform.parent = MovementObjectContainer;

		imgTarget.transform.localPosition = Vector3.zero;
		imgTarget.transform.position = new Vector3(worldTo.x, 190, worldTo.z);

		imgTarget.GetComponent<TweenScale>().to = Vector3.one * 45;
		imgTarget.GetComponent<TweenScale>().PlayForward();

		// line renderer on top of the movement
		LineRenderer routeLine = newTroops.GetComponent<LineRenderer>();
		routeLine.material = matLine;
		routeLine.SetPosition(0, new Vector3(worldFrom.x, 190, worldFrom.z));
		routeLine.SetPosition(1, new Vector3(worldTo.x, 190, worldTo.z));
		routeLine.SetWidth(4, 4);

		// When the route line tween ends it calls DeleteMovement on this march's TroopsMove.
		routeLine.GetComponent<TweenLineRenderer>().OnFinished.target = newTroops.GetComponent<TroopsMove>();
		routeLine.GetComponent<TweenLineRenderer>().OnFinished.methodName = "DeleteMovement";
		routeLine.sortingOrder = -1;

		// Red is used only for incoming marches that carry an attack id; reinforcements and
		// outgoing marches use the plain colour and green target.
		if (troopMovement.IsIncoming && troopMovement.AttackId > 0)
		{
			// red
			routeLine.SetColors(Colors.TroopLineRendererRed, Colors.TroopLineRendererRed);
			routeLine.GetComponent<TweenLineRenderer>().StartColor = Colors.TroopLineRendererRed;
			routeLine.GetComponent<TweenLineRenderer>().EndColor = Colors.TroopLineRendererRed;

			imgTarget.GetComponent<Renderer>().material.mainTexture = _targetTextureRed;
		}
		else
		{
			routeLine.SetColors(Colors.TroopLineRenderer, Colors.TroopLineRenderer);
			routeLine.GetComponent<TweenLineRenderer>().StartColor = Colors.TroopLineRenderer;
			routeLine.GetComponent<TweenLineRenderer>().EndColor = Colors.TroopLineRenderer;

			imgTarget.GetComponent<Renderer>().material.mainTexture = _targetTextureGreen;
		}
		if (!Assets.Tutorial.Scripts.TutorialManager.Instance.InTutorial)
			_troopMovementNotification.ShowAttackWarning();

		TroopsMove troopsMove = newTroops.GetComponent<TroopsMove>();
		troopMovement.TroopMoveScript = troopsMove;
		// Started after every piece is set up, because StartMovement gets the march and callback
		// and the tween begins just after.
		troopsMove.StartMovement(worldFrom, worldTo, troopMovement, callback);
		routeLine.GetComponent<TweenLineRenderer>().PlayForward();

		_troopMovementNotification.UpdatePopupInformation();

		yield return null;
	}

	string GetMovementTypeString(TroopMovement troopMovement)
	{
		// For attacks the icon comes from the stored attack: zombie type first, then any general
		// among the attacking items, else infantry.
		if (troopMovement.AttackId > 0)
		{
			{
				var currentAttack = Attacks.SingleOrDefault(p => p.Id == troopMovement.AttackId);

				if (currentAttack.AttackType == AttackType.Zombies)
					return "zombie";

				if (currentAttack.AttackingItems.ContainsKey(GameObjectId.General))
					return "general";
			}
			return "infantry";
		}
		else
		{
			return "infantry";
		}
	}

	private void ClearTroopMovements()
	{
		// Stopping coroutines first cancels delayed CreateMovement and RemoveAttackRoutine calls,
		// so none of them can add or remove a march after the lists are cleared.
		this.StopAllCoroutines();

		IncomingMovements.Clear();
		OutgoingMovements.Clear();

		// Destroys every child of the container, which covers both the moving markers and the
		// target markers.
		foreach (Transform movement in MovementObjectContainer)
		{
			Destroy(movement.gameObject);
		}
	}

	/// <summary>
	/// Active marches are rebuilt before static ones for each base.
	/// </summary>
	private void ReloadTroopMovementsInBase(ClientBase playerBase)
	{
		ReloadActiveMovements(playerBase);
		ReloadStaticMovements(playerBase);
	}

	private void ReloadActiveMovements(ClientBase playerBase)
	{
		// find all movements to other base, ignore movements to this base.
		var previousIncomingMoves = playerBase.WorldObjects.Where(p => p.IsUnit()).
			Where(p => p.SourceBaseId > 0)
				.Where(p => p.AvailableFrom > Server.TimeStamp)// Will enable to display when troops are not available
			.GroupBy(p => p.SourceBaseId + "_" + p.AvailableFrom + "_" + p.UserId)
			.Where(p => p.Count() > 0).ToDictionary(key => key.Key, value => value.ToList());


		// Units count as one march when they share source base, availability time and owner; a key
		// such as "12_5000_7" groups every unit from base 12, owned by user 7, that becomes
		// available at 5000.
		for (int i = 0; i < previousIncomingMoves.Count; i++)
		{
			var unitGroup = previousIncomingMoves.ElementAt(i);

			ClientWorldObject firstUnitInGroup = unitGroup.Value.First();

			// Source and target bases are fetched one inside the other so that both are known
			// before the movement is built; times come from the group's first unit.
			WorldBaseManager.Instance.Repository.GetClientBase(firstUnitInGroup.SourceBaseId, sourceBase =>
			{
				// Update the interaction in the game, if the host is now friendley, hostile etc.
				BaseInteractionPool.UpdateInteraction(sourceBase);

				WorldBaseManager.Instance.Repository.GetClientBase(firstUnitInGroup.BaseId, targetBase =>
				{
					// Update the interaction in the game, if the host is now friendley, hostile etc.
					BaseInteractionPool.UpdateInteraction(targetBase);

					var troopMovement = new TroopMovement
					{
						ArrivalTime = firstUnitInGroup.AvailableFrom,
						DepartureTime = firstUnitInGroup.StartTime,
						TargetBase = targetBase,
						SourceBase = sourceBase
					};
					troopMovement.SetUnits(unitGroup.Value);
					troopMovement.SetId();

					// Skips a group whose Id is already present, so reloading twice doesn't draw
					// the same march twice.
					bool movementFound = AllMovements.Any(p => p.Id == troopMovement.Id);
					if (!movementFound)
					{
						CreateMovement(troopMovement);
					}
				});
				
			});
		}
	}

	// Loop through all units in this base, group them based on their souce and available time
	public void ReloadStaticMovements(ClientBase playerBase)
	{
		// Picks units that came from the user's first base and now sit in another base, grouped by
		// current base, source and owner; unlike active marches there is no time filter.
		var occupyingMovements = playerBase.WorldObjects.Where(p => p.IsUnit()).Where(p => p.SourceBaseId == UserObject.MyUser.Bases.First().Id).Where(p => p.BaseId != UserObject.MyUser.Bases.First().Id).GroupBy(p => p.BaseId + "_" + p.SourceBaseId + "_" + p.UserId).Where(p => p.Count() > 0).ToDictionary(key => key.Key, value => value.ToList());

		for (int i = 0; i < occupyingMovements.Count; i++)
		{

			var occupyingGroup = occupyingMovements.ElementAt(i);

			ClientWorldObject firstUnitInGroup = occupyingGroup.Value.First();

			WorldBaseManager.Instance.Repository.GetClientBase(firstUnitInGroup.BaseId, currentBase =>
			{
				// Update the interaction in the game, if the host is now friendley, hostile etc.
				BaseInteractionPool.UpdateInteraction(currentBase);

				// PointsToCoordinate is aimed at the centre of the base the units occupy.
				var troopMovement = new TroopMovement
				{
					ArrivalTime = firstUnitInGroup.AvailableFrom,
					DepartureTime = firstUnitInGroup.StartTime,
					TargetBase = currentBase,
					SourceBase = UserObject.MyUser.Bases.First(),
					PointsToCoordinate = Map.GridToWorldPos(currentBase.Bounds.Center)
				};
				troopMovement.SetUnits(occupyingGroup.Value);
				troopMovement.SetId();

				bool movementFound = AllMovements.Any(p => p.Id == troopMovement.Id);
				if (!movementFound)
				{
					// Added straight to the outgoing list with no scene objects, unlike active
					// marches, and then the notification panel is updated.
					OutgoingMovements.Add(troopMovement);

					_troopMovementNotification.ReadAttack();
					_troopMovementNotification.UpdatePopupInformation();
					_troopMovementNotification.ShowAttackWarning();
				}
			});
		}
	}

	public void ReloadTroopMovements()
	{
		// Clearing first lets every reload start from empty lists and an empty container.
		ClearTroopMovements();

		// loop through all attacks with base as source
		for (int i = 0; i < Attacks.Count; i++)
		{
			// Attack marches may be delayed by radar, so some appear only after this method
			// returns.
			CreateAttackMovement(Attacks[i]);
		}

		var playerBases = UserObject.MyUser.Bases;
		for (int i = 0; i < playerBases.Count; i++)
		{
			ReloadTroopMovementsInBase(playerBases[i]);
		}
	}

	/// <summary>
	/// Returns the seconds to wait before an attack is drawn: 0 for the player's own attacks and
	/// for attacks on bases that are not the player's.
	/// </summary>
	int TimeBeforeAttackIsVisible(ClientAttack attack)
	{
		// Is my attack.
		if (attack.SourceBase.UserId == UserObject.MyUser.Id)
		{
			return 0;
		}
		// Is sent to me.
		OwnBase ownBase = (OwnBase)UserObject.MyUser.Bases.SingleOrDefault(x => x.Id == attack.TargetBase.Id);
		if (ownBase != null)
		{
			int radarDistance = ownBase.GetRadarViewDistance();
			Point sourcePoint = Map.GridTo2DWorldPos(attack.SourcePoint);
			Point targetPoint = Map.GridTo2DWorldPos(attack.TargetPoint);

			Vector2 direction = (targetPoint.ToVector2() - sourcePoint.ToVector2());

			// routeSine is the sine of the route's angle from the x axis. A level route gives 0, so
			// radar range has no effect on it, and a vertical route gives 1, so the full radar
			// range counts.
			float routeAngle = Mathf.Atan(Mathf.Abs(direction.y / direction.x));
			// A purely vertical route gives an infinite ratio, whose arctangent is a right angle,
			// so routeSine is 1 there.
			float routeSine = Mathf.Abs(Mathf.Sin(routeAngle));

			// Worked example: dist 1000, deltaTime 100 and 80 seconds left give curR 0.8. With
			// radarDistance 200 and routeSine 0.5, curDist is 800 - 100 = 700, curPos is 0.7 and
			// curTime is 70. The march then stays hidden for 70 seconds.
			long dist = Point.Distance(sourcePoint, targetPoint);
			long deltaTime = attack.ArrivalTime - attack.DepartureTime;
			// curR is the fraction of travel time still left; curDist takes the radar reach off
			// the distance still to go.
			double curR = (double)(attack.ArrivalTime - Server.TimeStamp) / deltaTime;
			double curDist = curR * dist - radarDistance * routeSine;
			double curPos = curDist / dist;
			int curTime = (int)(curPos * deltaTime);

			// A negative time means the march is already in radar range and is shown at once. For
			// instance curR 0.1, dist 1000, radar 200 and routeSine 1 give curDist -100 and
			// curTime -10, so 0 is returned.
			return curTime > 0 ? curTime : 0;
		}

		return 0;
	}
}
