/*
 * A Unity popup view model that shows details about a world-map base or resource tile and offers
 * actions on it. OpenFromStrategy and OpenFromBase first show a loading region. They then fetch a
 * ClientBase asynchronously, and HandleContent picks one layout region from the base type and
 * occupier and fills the matching presentation object through SetValue. _clientBase, _viewMode,
 * _targetWorldPosition and _currentInfoPopup are shared by all members, so the public actions only
 * work after an open has completed and before Close clears _clientBase. Update rescales the popup
 * with the camera and, for the player's own resource tile, refreshes the carrying and time-to-full
 * labels about once a second.
 */
using System;
using System.Linq;
using WelveRix.Network;
using MarkUX;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;
using MarkUX.Views;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;

namespace Assets.MarkUX.ViewModels
{
    /// <summary>
    /// The regions are alternative layouts; _currentInfoPopup points at the one currently enabled,
    /// and it is swapped through CloseAndResetCurrentInfoPopup and OpenCurrentInfoPopup.
    /// </summary>
    public class BaseInfoPopup : CustomView
    {
	    /// <summary>
	    /// Set by whichever Open method ran. It decides which zoom button SetZoomButton enables and
	    /// the zoom factor used by Zoom. None is only the default before any open.
	    /// </summary>
	    public enum ViewMode
	    {
		    None,
		    Base,
		    Strategy
	    }
		/// <summary>
		/// LoadingRegion is shown while the server fetch is pending; HandleContent then replaces it
		/// with one of the other regions.
		/// </summary>
		public Region LoadingRegion;
        public Region PlayerBaseRegion;
        public Region AllianceBaseRegion;
        public Region EnemyBaseRegion;
        public Region NeutralResourceTileRegion;
        public Region OwnResourceTileRegion;
        public Region AllianceResourceTileRegion;
        public Region EnemyResourceTileRegion;
        public Region AbandonedBaseRegion;
		
		// Common
        public bool ZoomInEnabled;
        /// <summary>
        /// The zoom flags are written only by SetZoomButton, and exactly one of them is true after
        /// an open.
        /// </summary>
        public bool ZoomOutEnabled;
        /// <summary>
        /// AmountCarrying and TimeUntilFull are only filled for the player's own resource tile, by
        /// UpdateOwnResourceTile.
        /// </summary>
        public string AmountCarrying;
        public string TimeUntilFull;
        /// <summary>
        /// Every Populate method sets this from its own troop list, so it always reflects the
        /// layout that was filled last.
        /// </summary>
        public bool NoTroopsEnabled;

        /// <summary>
        /// These presentation objects are created once and reused; each open overwrites their
        /// fields, so stale values can remain in fields a layout does not set.
        /// </summary>
        public OwnBasePresentation PlayerBase = new OwnBasePresentation();
        public OtherBasePresentation AllianceBase = new OtherBasePresentation();
        public OtherBasePresentation EnemyBase = new OtherBasePresentation();
        public ResourceTilePresentation NeutralResourceTile = new ResourceTilePresentation();
        public ResourceTilePresentation OwnResourceTile = new ResourceTilePresentation();
        public ResourceTilePresentation AllianceResourceTile = new ResourceTilePresentation();
        public ResourceTilePresentation EnemyResourceTile = new ResourceTilePresentation();

        /// <summary>
        /// Every Populate method converts this position to the coordinate label, so it must be set
        /// before HandleContent runs.
        /// </summary>
        private Vector3 _targetWorldPosition;
        /// <summary>
        /// Null while closed; Update and all public actions read it.
        /// </summary>
        private ClientBase _clientBase;
		private Region _currentInfoPopup;
		private ViewMode _viewMode;
	    /// <summary>
	    /// Gates CollectResources and the per-second refresh in Update; it is false while a collect
	    /// request is in flight.
	    /// </summary>
	    private bool _canCollect = true;
	    /// <summary>
	    /// Seconds accumulated since the last own-tile refresh in Update.
	    /// </summary>
	    private float _timer;
	    /// <summary>
	    /// Target scale is orthographic size times this value, e.g. an orthographic size of 500
	    /// gives a uniform scale of 0.825.
	    /// </summary>
	    private readonly float _scaleVariable = 0.00165f;
	    /// <summary>
	    /// Lerp factor per second; at 60 fps Time.deltaTime times 8 is about 0.13, so each frame
	    /// moves the scale roughly 13 percent toward the target.
	    /// </summary>
	    private readonly float _scaleSpeed = 8f;

	    /// <summary>
	    /// Set in HandleContent; Update only refreshes resource labels when it is You.
	    /// </summary>
	    private BaseOccupier _baseOccupier;
	    
	    /// <summary>
	    /// Runs every frame but does nothing while the view is disabled.
	    /// </summary>
	    private void Update()
	    {
		    if (!Enabled)
		    {
				return;
		    }

		    // Eases the scale toward a value proportional to the camera's orthographic size, so
		    // the popup grows and shrinks with the zoom level instead of jumping.
		    float camSize = Init.Instance.mainCamera.GetComponent<Camera>().orthographicSize;
		    Vector3 maxScale = Vector3.one * camSize * _scaleVariable;
		    Vector3 scale = Vector3.Lerp(Scale, maxScale, Time.deltaTime * _scaleSpeed);
		    SetValue(() => Scale, scale);

		    // Only resource tiles qualify, since City and PlayerBase are excluded, and only the
		    // player's own, and never while a collect request is pending.
		    if (_canCollect && _clientBase != null && _clientBase.BaseType != BaseType.City && _clientBase.BaseType != BaseType.PlayerBase && _baseOccupier == BaseOccupier.You)
		    {
			    // The timer is checked before it is incremented and is not reset on open, so the
			    // first refresh after opening can come sooner than one second.
			    if (_timer > 1)
			    {
				    _timer = 0;
					// The as-cast yields null for anything but a ClientResourceTile; the
					// conditions above exclude the two player base types.
					UpdateOwnResourceTile(_clientBase as ClientResourceTile);
			    }

			    _timer += Time.deltaTime;
		    }
	    }

		/// <summary>
		/// Hides whatever region was open, positions and enables the popup, and shows LoadingRegion
		/// until HandleContent replaces it.
		/// </summary>
		private void ShowLoading(Vector3 worldPosition)
	    {
            CloseAndResetCurrentInfoPopup();

            _targetWorldPosition = worldPosition;
			_viewMode = ViewMode.Strategy;
            GetComponent<RectTransform>().position = worldPosition;
			
			SetValue(() => Enabled, true);

			_currentInfoPopup = LoadingRegion;
			OpenCurrentInfoPopup();
        }

        /// <summary>
        /// Uses ForceGetClientBase rather than GetClientBase, and positions the popup at the given
        /// world position. A null result means the base is gone: the player is alerted and its
        /// interaction is removed from the pool.
        /// </summary>
        public void OpenFromStrategy(Vector3 worldPosition, int baseId)
        {
	        ShowLoading(worldPosition);
	        // The pending indicator is cancelled first thing in the callback, on both the null and
	        // the success paths.
	        PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);

	        WorldBaseManager.Instance.Repository.ForceGetClientBase(baseId, clientBase =>
	        {
		        PendingAction.Instance.CancelCommunication();

		        if (clientBase == null)
		        {
			        Debugger.Warning("Received ClientBase was NULL", Debugger.LogCategory.None);
					AlertsManager.Instance.Add("Sorry, Mayor. The base is no longer there!", HudAlertType.Info, HudAlertDuration.Normal);
					BaseInteractionPool.RemoveInteractionBase(baseId);
					return;
		        }

				// The interaction pool receives the fresh data before the popup shows it.
				BaseInteractionPool.UpdateInteraction(clientBase);

		        _clientBase = clientBase;
		        _targetWorldPosition = worldPosition;
		        _viewMode = ViewMode.Strategy;

		        GetComponent<RectTransform>().position = worldPosition;
				
		        this.SetValue(() => Enabled, true);
				HandleContent(clientBase);
	        });
        }

        /// <summary>
        /// Re-arms the collect gate before fetching, so a collect left pending by an earlier popup
        /// cannot keep CollectResources blocked.
        /// </summary>
        public void OpenFromBase(Vector3 worldPosition, int baseId)
        {
	        ShowLoading(worldPosition);
			_canCollect = true;
			PendingAction.Instance.CommunicatingWithServer(PendingAction.ActionType.General, 1f);

			WorldBaseManager.Instance.Repository.GetClientBase(baseId, clientBase =>
	        {
		        PendingAction.Instance.CancelCommunication();

		        if (clientBase == null)
		        {
			        Debugger.Warning("Received ClientBase was NULL", Debugger.LogCategory.None);
			        return;
		        }

		        BaseInteractionPool.UpdateInteraction(clientBase);
				
				_targetWorldPosition = worldPosition;
		        _viewMode = ViewMode.Base;

		        _clientBase = clientBase;
		        // The popup is anchored to the base's bounds center rather than to worldPosition;
		        // grid-to-world gives x and z, which become the local x and y, with z fixed at
		        // -150. worldPosition is still kept for the coordinate label.
		        Vector3 pos = Map.GridToWorldPos(_clientBase.Bounds.Center);
		       
		        GetComponent<RectTransform>().localPosition = new Vector3(pos.x, pos.z, -150);
				SetValue(() => Enabled, true);
				HandleContent(clientBase);
	        });
        }
	    
		/// <summary>
		/// No-op when already disabled. Clearing _clientBase also stops the resource refresh in
		/// Update.
		/// </summary>
		public void Close()
		{
			if (!Enabled)
			{
				return;
			}

			_clientBase = null;
			
			CloseAndResetCurrentInfoPopup();

			SetValue(() => Enabled, false);
			gameObject.SetActive(false);
		}

        /// <summary>
        /// Logs a warning instead of failing when nothing is open, which is the normal case on the
        /// first ShowLoading.
        /// </summary>
        private void CloseAndResetCurrentInfoPopup()
        {
            if (_currentInfoPopup == null)
            {               
                Debugger.Warning("_currentInfoPopup is NULL", Debugger.LogCategory.None);
                return;
            }

            _currentInfoPopup.SetValue(() => Enabled, false);
            _currentInfoPopup = null;
        }
		
        /// <summary>
        /// First hides the loading region, then sets the zoom buttons from _viewMode and records
        /// the occupier. PlayerBase and City are cast to ClientPlayerBase; every other base type is
        /// cast to ClientResourceTile, which throws InvalidCastException if the object is neither.
        /// Finally it enables whichever region the handler chose.
        /// </summary>
        private void HandleContent(ClientBase clientBase)
		{
            CloseAndResetCurrentInfoPopup();
            SetZoomButton();

			_baseOccupier = clientBase.GetOccupier();

			if (clientBase.BaseType == BaseType.PlayerBase)
			{
				var clientPlayerBase = (ClientPlayerBase)clientBase;
				HandlePlayerBase(clientPlayerBase);
			}
			else if (clientBase.BaseType == BaseType.City)
			{
				var clientPlayerBase = (ClientPlayerBase)clientBase;
				HandleAbandonedBase(clientPlayerBase);
			}
			else
			{
				var clientResourceTile = (ClientResourceTile)clientBase;
				HandleResourceTile(clientResourceTile);
			}

			OpenCurrentInfoPopup();
		}

        /// <summary>
        /// With ViewMode.None both flags keep their previous values.
        /// </summary>
        private void SetZoomButton()
        {
	        if (_viewMode == ViewMode.Base)
	        {
		        SetValue(() => ZoomInEnabled, false);
		        SetValue(() => ZoomOutEnabled, true);
	        }
	        else if (_viewMode == ViewMode.Strategy)
	        {
		        SetValue(() => ZoomInEnabled, true);
		        SetValue(() => ZoomOutEnabled, false);
	        }
        }


        private void OpenCurrentInfoPopup()
        {
            if (_currentInfoPopup == null)
            {                
                Debugger.Warning("Value of _currentInfoPopup not set", Debugger.LogCategory.None);
                return;
            }
            
            _currentInfoPopup.SetValue(() => Enabled, true);
        }

        /// <summary>
        /// The default case throws, so a player base whose occupier is Zombie or None aborts
        /// HandleContent before any region opens.
        /// </summary>
        private void HandlePlayerBase(ClientPlayerBase clientBase)
        {
			switch (_baseOccupier)
            {
                case BaseOccupier.You:
                    SetupOwnBaseInfoPopup(clientBase);
                    break;
                case BaseOccupier.Alliance:
					SetupAllianceBaseInfoPopup(clientBase);
                    break;
                case BaseOccupier.Enemy:
					SetupEnemyBaseInfoPopup(clientBase);
                    break;
                default:
					throw new NotImplementedException("ClientBase was occupied by neither you, your alliance or your enemy");
            }
        }

        /// <summary>
        /// The abandoned layout reuses the PlayerBase fields. Troops are not reloaded here, so
        /// NoTroopsEnabled reflects whatever PlayerBase.Troops currently holds.
        /// </summary>
        private void HandleAbandonedBase(ClientPlayerBase clientBase)
        {
			_currentInfoPopup = AbandonedBaseRegion;
			PopulateOwnBaseInfoPopup(clientBase);
        }

        private void SetupOwnBaseInfoPopup(ClientPlayerBase clientBase)
        {
            _currentInfoPopup = PlayerBaseRegion;
            
            // SetChanged raises a change notice for Troops after LoadTroops, so bound troop lists
            // refresh; the later NoTroopsEnabled count depends on this load.
            PlayerBase.LoadTroops(clientBase);
            SetChanged(() => PlayerBase.Troops);

            PopulateOwnBaseInfoPopup(clientBase);
        }

		private void PopulateOwnBaseInfoPopup(ClientPlayerBase clientBase)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			SetValue(() => PlayerBase.BaseName, clientBase.Name());
			// Label format: a coordinate with X 12 and Y 34 becomes "12X 34Y".
			SetValue(() => PlayerBase.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");

			SetValue(() => NoTroopsEnabled, PlayerBase.Troops.Count == 0);
        }

        private void SetupAllianceBaseInfoPopup(ClientPlayerBase clientBase)
        {
            _currentInfoPopup = AllianceBaseRegion;

            AllianceBase.LoadTroops(clientBase);
			SetChanged(() => AllianceBase.Troops);

            PopulateAllianceBaseInfoPopup(clientBase);
        }

		private void PopulateAllianceBaseInfoPopup(ClientPlayerBase clientBase)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			SetValue(() => AllianceBase.BaseName, clientBase.Name());
			SetValue(() => AllianceBase.PlayerName, clientBase.UserName);
			SetValue(() => AllianceBase.AllianceName, clientBase.AllianceName);
			// The int cast truncates toward zero, e.g. a Power of 1234.9 is shown as "1234".
			SetValue(() => AllianceBase.Power, string.Empty + (int) clientBase.Power);
			SetValue(() => AllianceBase.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");

			SetValue(() => NoTroopsEnabled, AllianceBase.Troops.Count == 0);
        }

        private void SetupEnemyBaseInfoPopup(ClientPlayerBase clientBase)
        {
            _currentInfoPopup = EnemyBaseRegion;

            EnemyBase.LoadTroops(clientBase);
			SetChanged(() => EnemyBase.Troops);

            PopulateEnemyBaseInfoPopup(clientBase);
        }

		private void PopulateEnemyBaseInfoPopup(ClientPlayerBase clientBase)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			SetValue(() => EnemyBase.BaseName, clientBase.Name());
			SetValue(() => EnemyBase.PlayerName, clientBase.UserName);
			SetValue(() => EnemyBase.AllianceName, clientBase.AllianceName);
			SetValue(() => EnemyBase.Power, string.Empty + (int) clientBase.Power);
			SetValue(() => EnemyBase.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");

			SetValue(() => NoTroopsEnabled, EnemyBase.Troops.Count == 0);
        }


        /// <summary>
        /// Zombie and None both use the neutral layout. Any other occupier value leaves
        /// _currentInfoPopup null, and OpenCurrentInfoPopup then only logs a warning.
        /// </summary>
        private void HandleResourceTile(ClientResourceTile clientResourceTile)
        {
			switch (_baseOccupier)
            {
                case BaseOccupier.You:
                    SetupOwnResourceTile(clientResourceTile);
                    break;
                case BaseOccupier.Alliance:
                    SetupAllianceResourceTile(clientResourceTile);
                    break;
                case BaseOccupier.Enemy:
                    SetupEnemyResourceTile(clientResourceTile);
                    break;
                case BaseOccupier.Zombie:
                    SetupNeutralResourceTile(clientResourceTile);
                    break;
                case BaseOccupier.None:
					SetupNeutralResourceTile(clientResourceTile);
                    break;
            }
        }

		private void SetupNeutralResourceTile(ClientResourceTile clientResourceTile)
        {
	        if (clientResourceTile == null)
	        {
				Debugger.Error("Resource tile was NULL", Debugger.LogCategory.ResourceTile);
				return;
	        }

			_currentInfoPopup = NeutralResourceTileRegion;
			NeutralResourceTile.LoadTroops(clientResourceTile, true);
			SetChanged(() => NeutralResourceTile.Troops);

			PopulateNeutralResourceTile(clientResourceTile);
        }

		private void PopulateNeutralResourceTile(ClientResourceTile clientResourceTile)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			string resourceName; 
			string resourceAmount;
			Sprite resourceSprite;

			SetResources(clientResourceTile, out resourceName, out resourceAmount, out resourceSprite);

			SetValue(() => NeutralResourceTile.BaseName, clientResourceTile.Name());
			SetValue(() => NeutralResourceTile.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");
			SetValue(() => NeutralResourceTile.Resource, resourceName);
			SetValue(() => NeutralResourceTile.Amount, resourceAmount);
			SetValue(() => NeutralResourceTile.ResourceImage, resourceSprite);
			// Occupying is offered only while the first storage entry still holds more than zero,
			// whatever its currency.
			SetValue(() => NeutralResourceTile.CanOccupy, clientResourceTile.Storage[0].Amount > 0f);

			SetValue(() => NoTroopsEnabled, NeutralResourceTile.Troops.Count == 0);
		}

		private void SetupOwnResourceTile(ClientResourceTile clientResourceTile)
		{
			if (clientResourceTile == null)
			{
				Debugger.Error("Resource tile was NULL", Debugger.LogCategory.ResourceTile);
				return;
			}

			_currentInfoPopup = OwnResourceTileRegion;
			OwnResourceTile.LoadTroops(clientResourceTile, true);
			SetChanged(() => OwnResourceTile.Troops);

			PopulateOwnResourceTile(clientResourceTile);
        }

        private void PopulateOwnResourceTile(ClientResourceTile clientResourceTile)
        {
	        var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);
	        // Rate per hour from the game balance for this tile size and type, shown as for
	        // example "300/H".
	        var resourcePerHour = ServiceLocator<IGameBalanceHandler>.Service.ResourceTileCollectSpeedPerHour(clientResourceTile.WorldBaseSize, clientResourceTile.BaseType);
	        string resourceName;
	        string resourceAmount;
	        Sprite resourceSprite;

	        SetResources(clientResourceTile, out resourceName, out resourceAmount, out resourceSprite);

	        SetValue(() => OwnResourceTile.BaseName, clientResourceTile.Name());
	        SetValue(() => OwnResourceTile.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");
	        SetValue(() => OwnResourceTile.Remaining, clientResourceTile.Storage[0].Amount);
	        SetValue(() => OwnResourceTile.Resource, resourceName);
	        SetValue(() => OwnResourceTile.ResourceImage, resourceSprite);
	        SetValue(() => OwnResourceTile.GatheringSpeedPerHour, resourcePerHour + "/H");

	        SetValue(() => NoTroopsEnabled, OwnResourceTile.Troops.Count == 0);

	        // Fills the carrying and time labels immediately instead of waiting for the next
	        // one-second tick in Update.
	        UpdateOwnResourceTile(clientResourceTile);
        }

		private void UpdateOwnResourceTile(ClientResourceTile clientResourceTile)
		{
			// The ceiling is the smaller of the tile's stock and the troops' carrying capacity.
			// For example, a stock of 500, a capacity of 300 and 120.7 collected give "120/300",
			// since the collected amount is truncated by the int cast.
			float totalStorable = Mathf.Min(clientResourceTile.Storage[0].Amount, GetTotalCarryingCapacity(clientResourceTile));

			SetValue(() => AmountCarrying, (int) GetCollectAmount(clientResourceTile)[0].Amount + "/" + totalStorable);
			SetValue(() => TimeUntilFull, TimeUntilMaxCapacity(clientResourceTile));
		}

		private void SetupAllianceResourceTile(ClientResourceTile clientResourceTile)
        {
			if (clientResourceTile == null)
			{
				Debugger.Error("Resource tile was NULL", Debugger.LogCategory.ResourceTile);
				return;
			}

			_currentInfoPopup = AllianceResourceTileRegion;
			AllianceResourceTile.LoadTroops(clientResourceTile, false);
			SetChanged(() => AllianceResourceTile.Troops);

			PopulateAllianceResourceTile(clientResourceTile);
        }


		private void PopulateAllianceResourceTile(ClientResourceTile clientResourceTile)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			string resourceName;
			string resourceAmount;
			Sprite resourceSprite;

			SetResources(clientResourceTile, out resourceName, out resourceAmount, out resourceSprite);

			SetValue(() => AllianceResourceTile.BaseName, clientResourceTile.Name());
			SetValue(() => AllianceResourceTile.PlayerName, "OCCUPIED BY ALLIANCE");
			// The alliance name comes from the current user, not from the tile data, because this
			// layout is only used for tiles the player's alliance occupies.
			SetValue(() => AllianceResourceTile.AllianceName, UserObject.MyUser.Alliance.Name);
			SetValue(() => AllianceResourceTile.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");
			SetValue(() => AllianceResourceTile.Resource, resourceName);
			SetValue(() => AllianceResourceTile.Amount, resourceAmount);
			SetValue(() => AllianceResourceTile.ResourceImage, resourceSprite);
			SetValue(() => AllianceResourceTile.CanOccupy, false);

			SetValue(() => NoTroopsEnabled, AllianceResourceTile.Troops.Count == 0);
		}

		private void SetupEnemyResourceTile(ClientResourceTile clientResourceTile)
        {
			if (clientResourceTile == null)
			{
				Debugger.Error("Resource tile was NULL", Debugger.LogCategory.ResourceTile);
				return;
			}

			_currentInfoPopup = EnemyResourceTileRegion;
			EnemyResourceTile.LoadTroops(clientResourceTile, false);
			SetChanged(() => EnemyResourceTile.Troops);

			PopulateEnemyResourceTile(clientResourceTile);
		}

		private void PopulateEnemyResourceTile(ClientResourceTile clientResourceTile)
		{
			var coordinate = Map.ConvertWorldPosititionToCoordinate(_targetWorldPosition);

			string resourceName; 
			string resourceAmount; 
			Sprite resourceSprite;

			SetResources(clientResourceTile, out resourceName, out resourceAmount, out resourceSprite);

			SetValue(() => EnemyResourceTile.BaseName, clientResourceTile.Name());
			SetValue(() => EnemyResourceTile.PlayerName, "OCCUPIED BY ENEMIES");
			SetValue(() => EnemyResourceTile.AllianceName, string.Empty);
			SetValue(() => EnemyResourceTile.Coordinates, string.Empty + coordinate.X + "X " + coordinate.Y + "Y");
			SetValue(() => EnemyResourceTile.Resource, resourceName);
			SetValue(() => EnemyResourceTile.Amount, resourceAmount);
			SetValue(() => EnemyResourceTile.ResourceImage, resourceSprite);

			SetValue(() => NoTroopsEnabled, EnemyResourceTile.Troops.Count == 0);
		}


		/// <summary>
		/// Maps a tile type to its display name, the amount of the matching currency in storage and
		/// a sprite key. Any other BaseType throws ArgumentException, so this must only be called
		/// for the five tile types listed.
		/// </summary>
		private void SetResources(ClientResourceTile clientResourceTile, out string resourceName, out string resourceAmount, out Sprite resourceSprite)
		{
			switch (clientResourceTile.BaseType)
			{
				case BaseType.Meteorite:
					resourceName = "MUTAGEN";
					resourceAmount = clientResourceTile.Storage.FirstOrDefault(p => p.Currency == Currency.Mutagen).Amount.ToString();
					resourceSprite = SpriteManager.Instance.Sprites["Mutagen_Small"];
					break;
				case BaseType.FoodTile:
					resourceName = "FOOD";
					resourceAmount = clientResourceTile.Storage.FirstOrDefault(p => p.Currency == Currency.Food).Amount.ToString();
					resourceSprite = SpriteManager.Instance.Sprites["Food_Small"];
					break;
				case BaseType.MetalTile:
					resourceName = "METAL";
					resourceAmount = clientResourceTile.Storage.FirstOrDefault(p => p.Currency == Currency.Metal).Amount.ToString();
					resourceSprite = SpriteManager.Instance.Sprites["Money_Small"];
					break;
				case BaseType.GoldTile:
					resourceName = "GOLD";
					resourceAmount = clientResourceTile.Storage.FirstOrDefault(p => p.Currency == Currency.Gold).Amount.ToString();
					resourceSprite = SpriteManager.Instance.Sprites["Gold"];
					break;
				case BaseType.OilTile:
					resourceName = "OIL";
					resourceAmount = clientResourceTile.Storage.FirstOrDefault(p => p.Currency == Currency.Oil).Amount.ToString();
					resourceSprite = SpriteManager.Instance.Sprites["Oil"];
					break;
				default:
					throw new ArgumentException("Resource tile type not supported");
			}
		}


		/// <summary>
		/// Sums CarryCapacity times Count over unit objects on the tile that were sent from the
		/// player's current base. For example, 10 units of capacity 20 and 5 of capacity 50 give
		/// 450. Units from other bases are ignored.
		/// </summary>
		private int GetTotalCarryingCapacity(ClientResourceTile clientResourceTile)
		{
			int totalCarryingCapacity = 0;

			var worldObjects = clientResourceTile.WorldObjects;
			int id = World.Instance.CurrentBase.Id;

			var units = GameObjects.Units;

			for (int i = 0; i < worldObjects.Count; i++)
			{
				var worldObject = worldObjects[i];
				if (worldObject.IsUnit() && worldObject.SourceBaseId == id)
				{
					// GameObjects.Units is indexed by the unit's ObjectId.
					totalCarryingCapacity += units[worldObject.ObjectId].CarryCapacity * worldObject.Count;
				}
			}

			return totalCarryingCapacity;
		}

		/// <summary>
		/// Returns null for a null tile, but several callers index the result with [0] straight
		/// away.
		/// </summary>
		private SharedResource[] GetCollectAmount(ClientResourceTile clientResourceTile)
		{
			if (clientResourceTile == null)
			{
				return null;
			}

			var gameBalance = ServiceLocator<IGameBalanceHandler>.Service;

			// The elapsed time is treated as seconds, to match the per-hour rate divided by 3600
			// below.
			long timeElapsed = Server.TimeStamp - GetLastCollectedTimeStamp(clientResourceTile);
			float amountPerSecond = gameBalance.ResourceTileCollectSpeedPerHour(clientResourceTile.WorldBaseSize, clientResourceTile.BaseType) / 60f / 60f;

			// The storage is passed through CapResources twice, first with the time-based amount
			// and then with the carrying capacity. For example, 3600 per hour is 1 per second; 120
			// seconds elapsed gives 120, and a capacity of 100 is applied next.
			var res = SharedResource.CapResources(clientResourceTile.Storage.ToArray(), timeElapsed * amountPerSecond);
			res = SharedResource.CapResources(res, GetTotalCarryingCapacity(clientResourceTile));

			return res;
		}

		/// <summary>
		/// Uses the last collection recorded for the current base; with none recorded, the clock
		/// starts from the earliest arrival of that base's units.
		/// </summary>
		private long GetLastCollectedTimeStamp(ClientResourceTile clientResourceTile)
		{
			if (clientResourceTile.LastCollectedPerBase.ContainsKey(World.Instance.CurrentBase.Id))
			{
				return clientResourceTile.LastCollectedPerBase[World.Instance.CurrentBase.Id];
			}
			else
			{
				return GetFirstUnitArrivedTimeStamp(clientResourceTile);
			}
		}

		/// <summary>
		/// Returns the smallest AvailableFrom among units from the current base, or long.MaxValue
		/// when that base has no units on the tile.
		/// </summary>
		private long GetFirstUnitArrivedTimeStamp(ClientResourceTile clientResourceTile)
		{
			long earliestTimeStamp = long.MaxValue;

			var worldObjects = clientResourceTile.WorldObjects;
			int id = World.Instance.CurrentBase.Id;

			for (int i = 0; i < worldObjects.Count; i++)
			{
				var worldObject = worldObjects[i];
				if (worldObject.IsUnit() && worldObject.SourceBaseId == id)
				{
					long sentAtServer = worldObject.AvailableFrom;
					if(sentAtServer < earliestTimeStamp)
					{
						earliestTimeStamp = sentAtServer;
					}
				}
			}

			return earliestTimeStamp;
		}

		/// <summary>
		/// Divides the capacity still unfilled by the per-second rate. For example, a ceiling of
		/// 300 with 120 collected at 0.5 per second gives 360 seconds, which FormatTime turns into
		/// its two most significant units.
		/// </summary>
		private string TimeUntilMaxCapacity(ClientResourceTile clientResourceTile)
		{
			IGameBalanceHandler gameBalanceHandler = ServiceLocator<IGameBalanceHandler>.Service;

			float totalStorable = Mathf.Min(GetTotalCarryingCapacity(clientResourceTile), clientResourceTile.Storage[0].Amount);
			float remainingCapacity = totalStorable - GetCollectAmount(clientResourceTile)[0].Amount;
			float amountPerSecond = gameBalanceHandler.ResourceTileCollectSpeedPerHour(clientResourceTile.WorldBaseSize, clientResourceTile.BaseType) / 60f / 60f;

			int timeUntilMax = (int) (remainingCapacity / amountPerSecond);
			return FormatTime.GetTwoMostSignificant(timeUntilMax, "Now");
		}

		// === Public Actions ===

		public void Zoom()
		{
			// Strategy view zooms with factor 4 and base view with 200. The target is the base's
			// bounds center converted from grid to world x and z.
			int zoomFactor = _viewMode == ViewMode.Strategy ? 4 : 200;
			World.Instance.MoveCameraToPositionAndReveal(true, Map.GridToWorldPos(_clientBase.Bounds.Center).x,
				Map.GridToWorldPos(_clientBase.Bounds.Center).z, zoomFactor, false);
			
			Close();
		}

		public void OpenPlayerProfile()
		{
			PlayerProfile.Instance.OpenPlayerProfile(_clientBase.UserId);

			Close();
		}

		public void OpenAllianceProfile()
		{
			// The cast assumes a player base; on a resource tile it throws InvalidCastException.
			var clientPlayerBase = ((ClientPlayerBase) _clientBase);
			Assets.Script.Game.Alliance.AllianceObject.Instance.RequestAllianceProfile(clientPlayerBase.AllianceId);
			Close();
		}

		public void ReinforceAllianceBase()
		{
			Close();
		}

		/// <summary>
		/// If the target is shielded, the player is alerted and the popup stays open. If the
		/// player's own base is shielded, the shield warning is shown instead of attacking.
		/// Otherwise the attack starts.
		/// </summary>
		public void AttackEnemyBase()
		{
			var clientPlayerBase = (ClientPlayerBase) _clientBase;

			if (clientPlayerBase.IsShielded())
			{
				AlertsManager.Instance.Add(LanguageManager.getText(2934), HudAlertType.Info, HudAlertDuration.Normal);
				return;
			}

			if (World.Instance.CurrentBase.IsShielded())
			{
				WarningPopup.Instance.DisableShieldWarning(clientPlayerBase);
				Close();
				return;
			}

			Attack.Instance.AttackFromBaseInteraction(clientPlayerBase.Id);
			Close();
		}

		public void RenameOwnBase()
		{
			ViewManager.Instance.SwitchView(ViewType.ChangeBaseName, null);
			Close();
		}

		public void ConquerAbandonedBase()
		{
			
		}

		/// <summary>
		/// The collect amount and the interaction are captured before Close nulls _clientBase. The
		/// callback then adds those precomputed resources and returns the troops, while the popup
		/// closes immediately without waiting for the response.
		/// </summary>
		public void ReturnTroopsFromResourceTile()
		{		
			SharedResource[] resourcesToCollect = GetCollectAmount(_clientBase as ClientResourceTile);

			BaseInteraction interaction = BaseInteractionPool.GetBaseInteractionByBaseId(_clientBase.Id);

			// The base selection is reset before the request is queued.
			JalberelGame.Instance.ResetBaseSelection();

			ClientRequestQueue.AddItem(new CollectResourceTileRequest(_clientBase.Id, UserObject.MyUser.Id), (Response response) =>
			{
				World.Instance.CurrentBase.IncreaseResources(resourcesToCollect, 1f, GoldChangeSource.None);
				interaction.ReturnTroops();
			}, null, null);

			Close();
		}

		public void OccupyResourceTile()
		{
			// Meteorite tiles need the Mutagen unlock level and oil tiles the oil unlock level.
			// Otherwise occupying goes through the same attack flow used for bases.
			if ((_clientBase.BaseType == BaseType.Meteorite) && (ClientUserExtension.Level(UserObject.MyUser) < ServiceLocator<IGameBalanceHandler>.Service.GetPlayerLevelWhenMutagenUnlocks()))
			{
				AlertsManager.Instance.Add("You need to unlock Mutagen for this action", HudAlertType.Failure, HudAlertDuration.Normal);
				return;
			}
			if ((_clientBase.BaseType == BaseType.OilTile) && (ClientUserExtension.Level(UserObject.MyUser) < ServiceLocator<IGameBalanceHandler>.Service.GetPlayerLevelWhenOilUnlocks()))
			{
				AlertsManager.Instance.Add("You need to unlock Oil for this action", HudAlertType.Failure, HudAlertDuration.Normal);
				return;
			}

			Attack.Instance.AttackFromBaseInteraction(_clientBase.Id);
		}

		public void ReinforceResourceTile()
		{
			Close();
		}

		/// <summary>
		/// Blocked while a collect is in flight, and the labels show placeholders until the
		/// refreshed tile is populated.
		/// </summary>
		public void CollectResources()
		{
			if (!_canCollect)
				return;

            // A local copy is used so the callbacks do not depend on _clientBase, which Close can
            // null in the meantime.
            var tmpClientBase = (ClientResourceTile)_clientBase;
			_canCollect = false;
			
			SetValue(() => OwnResourceTile.Remaining, "CALCULATING...");
			SetValue(() => AmountCarrying, "CALCULATING...");				
			SetValue(() => OwnResourceTile.GatheringSpeedPerHour, "CALCULATING...");				
			SetValue(() => TimeUntilFull, "CALCULATING...");
				
			SharedResource[] collectedAmount = GetCollectAmount(tmpClientBase);

			// If the troops would carry off everything the tile still holds, the troops are
			// returned instead of making a plain collect, and the gate is re-armed at once.
			if (collectedAmount[0].Amount >= tmpClientBase.Storage[0].Amount)
			{
				ReturnTroopsFromResourceTile();
				_canCollect = true;
				return;
			}
			
			// On success the tile is force-refetched, and the pool, _clientBase, the gate and the
			// labels are updated in that fetch's callback. The precomputed resources are added to
			// the current base right after the fetch is requested, without waiting for it.
			ClientRequestQueue.AddItem(new CollectResourceTileRequest(tmpClientBase.Id, UserObject.MyUser.Id), (Response success) =>
            {
                WorldBaseManager.Instance.Repository.ForceGetClientBase(tmpClientBase.Id, (clientBase) =>
                {
                    BaseInteractionPool.UpdateInteraction(clientBase);

                    _clientBase = clientBase;
                    _canCollect = true;
                    PopulateOwnResourceTile(clientBase as ClientResourceTile);                    
                });
				World.Instance.CurrentBase.IncreaseResources(collectedAmount, 1f, GoldChangeSource.None);
			}, null, null);
		}
    }
}
