/*
 * Caches other players' bases fetched from the server, indexed both by id (a list plus an
 * id-to-index map) and by world area. Requests go through ClientRequestQueue, and each response is
 * fed through AddOrUpdateClientBase, which keeps _items, _lookup and _areas in step. Area fetches
 * are throttled per area with a local timestamp. Areas still awaiting a reply are recorded in
 * _requestedAreas, so their reported timestamp is the one already sent. Once more than 5000 bases
 * are held, bases not refreshed within five minutes are dropped after the next batch.
 */
using System;
using System.Collections.Generic;
using WelveRix.Network;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;

public class ClientBaseRepository
{
    /// <summary>
    /// Positions here are stored in _lookup, so any removal must rewrite the indices of every later
    /// entry.
    /// </summary>
    private readonly List<RepositoryItem<ClientBase>> _items;
    private readonly Dictionary<int, int> _lookup; // <clientbaseId, ListIndex>
    /// <summary>
    /// Holds the timestamp sent for each area whose request is still pending; it is cleared on
    /// success and on failure.
    /// </summary>
    private readonly Dictionary<Point, int> _requestedAreas; // timestamps <area, timestamp>
    /// <summary>
    /// LocalTimeStamp throttles how often an area is asked for; TimeStamp is the value received
    /// from the server.
    /// </summary>
    private readonly Dictionary<Point, ClientBaseArea> _areas;
    /// <summary>
    /// 300 seconds since a base was last received.
    /// </summary>
    private readonly int _itemRemovalDurationInSeconds = (int) TimeSpan.FromMinutes(5).TotalSeconds;

    /// <summary>
    /// Only triggers a cleanup pass; the count can stay above this if no base is old enough to
    /// drop.
    /// </summary>
    private const int MaxPreferedBases = 5000;
    /// <summary>
    /// Seconds that must pass before the same area is requested again.
    /// </summary>
    private const int AreaRefreshTime = 30;

    public ClientBaseRepository()
    {
        _items = new List<RepositoryItem<ClientBase>>(512);
        _lookup = new Dictionary<int, int>(512);
        _requestedAreas = new Dictionary<Point, int>(4);
        _areas = new Dictionary<Point, ClientBaseArea>(4);
    }

    /// <summary>
    /// Returns 0 for an unknown area, so such an area always looks due for a refresh.
    /// </summary>
    private int GetLocalTimeStampForArea(Point position)
    {
        if (!_areas.ContainsKey(position)) return 0;

        return _areas[position].LocalTimeStamp;
    }

    /// <summary>
    /// A pending request's timestamp takes precedence over the cached one; 0 when the area is
    /// neither pending nor cached.
    /// </summary>
    public int GetTimeStampForArea(Point position)
    {
        if (_requestedAreas.ContainsKey(position))
        {
            return _requestedAreas[position];
        }

        if (!_areas.ContainsKey(position)) return 0;

        return _areas[position].TimeStamp;
    }

    /// <summary>
    /// Returns the area's own list rather than a copy, so changes made through it alter the cache.
    /// </summary>
    public List<ClientBase> GetBasesInAreaFromCache(Point position)
    {
        if (!_areas.ContainsKey(position)) return new List<ClientBase>();

        return _areas[position].ClientBases;
    }

    public void AddOrUpdateClientBase(ClientBase clientBase)
    {
        // Bases of the current user are never cached; the lookups serve them from
        // UserObject.MyUser.Bases instead.
        if (UserObject.Instance.IsMe(clientBase.UserId)) return;
        try
        {
            if (_lookup.ContainsKey(clientBase.Id))
            {
                var item = _items[_lookup[clientBase.Id]];
                // The copy cached before lies in its own area, which the base may have moved out of.
                var previousArea = WorldArea.GetArea(item.Item.X(), item.Item.Y());
                item.Item = clientBase;
                item.LastRetrieved = Server.TimeStamp;

                var area = WorldArea.GetArea(clientBase.X(), clientBase.Y());
                if (!_areas.ContainsKey(area))
                {
                    var newArea = new ClientBaseArea
                                  {
                                      Location = area,
                                      ClientBases = new List<ClientBase>()
                                  };
                    _areas.Add(area, newArea);
                }

                // The old copy is found by id rather than by reference, since the stored object
                // has just been replaced.
                var areaItems = _areas[previousArea].ClientBases;
                for (int i = areaItems.Count - 1; i >= 0; i--)
                {
                    if (areaItems[i].Id == clientBase.Id)
                    {
                        areaItems.Remove(areaItems[i]);
                        break;
                    }
                }
                // The base is added to its current area even when the area has not changed, after
                // the old entry was removed above.
                _areas[area].ClientBases.Add(clientBase);
            }
            else
            {
                // New items go at the end, so their index is Count - 1.
                _items.Add(new RepositoryItem<ClientBase>() {Item = clientBase, LastRetrieved = Server.TimeStamp});
                _lookup.Add(clientBase.Id, _items.Count - 1);

                var area = WorldArea.GetArea(clientBase.X(), clientBase.Y());
                if (!_areas.ContainsKey(area))
                {
                    var newArea = new ClientBaseArea
                                  {
                                      Location = area,
                                      ClientBases = new List<ClientBase>()
                                  };
                    _areas.Add(area, newArea);
                }
                _areas[area].ClientBases.Add(clientBase);
            }
        }
        catch (Exception e)
        {
            // Any exception is logged and swallowed, leaving the three collections as far as the
            // update had got.
            Debugger.Error("Error: " + e.Message + " --- Stacktrace: "+e.StackTrace, Debugger.LogCategory.None);
        }
    }

    /// <summary>
    /// Cleanup of old items runs only after a batch, not after single adds through the public
    /// method.
    /// </summary>
    private void AddOrUpdateClientBases(List<ClientBase> clientBases)
    {
        for (int i = 0; i < clientBases.Count; i++)
        {
            var clientBase = clientBases[i];
            AddOrUpdateClientBase(clientBase);
        }

        if (_items.Count > MaxPreferedBases)
        {
            // remove too old objects from reposirory
            RemoveOldItems();
        }
    }

    private void RemoveOldItems()
    {
        var gameTime = Server.TimeStamp;

        // Walks backwards because RemoveFromCache shifts only the items after the removed one, so
        // unvisited lower indices stay valid.
        for (int i = _items.Count - 1; i >= 0; i--)
        {
            var item = _items[i];
            if ((gameTime - item.LastRetrieved) > _itemRemovalDurationInSeconds)
                RemoveFromCache(item.Item.Id);
        }
    }

    public void RemoveFromCache(int clientBaseId)
    {
        if (!_lookup.ContainsKey(clientBaseId)) return;

        var index = _lookup[clientBaseId];
        var item = _items[index];
        var clientBase = item.Item;

        // Uses the cached copy's position to find the area it was filed under.
        var area = WorldArea.GetArea(clientBase.X(), clientBase.Y());
        if (_areas.ContainsKey(area))
        {
            _areas[area].ClientBases.Remove(clientBase);
        }

        _lookup.Remove(clientBaseId);
        _items.Remove(item);

        // Reindexes the shifted tail, e.g. removing index 3 of 6 moves the items at 4 and 5 down
        // to 3 and 4.
        for (int i = index; i < _items.Count; i++)
        {
            _lookup[_items[i].Item.Id] = i;
        }
    }

    /// <summary>
    /// Bypasses the cache but not the current user's own bases. A fetched base is cached before it
    /// is handed on, and a failure passes null.
    /// </summary>
    public void ForceGetClientBase(int clientBaseId, Action<ClientBase> completed)
    {
        foreach (ClientPlayerBase cBase in UserObject.MyUser.Bases)
        {
            if (cBase.Id == clientBaseId)
            {
                completed(cBase);
                return;
            }
        }

        var request = new GetBaseRequest(clientBaseId);
        ClientRequestQueue.AddItem(request, success =>
                                            {
                                                var otherBase = ResponseParser.GetOtherPlayerBase(success.DataJToken);
                                                AddOrUpdateClientBase(otherBase);
                                                completed(otherBase);
                                            },
                                   failure =>
                                   {
                                       completed(null);
                                   });
    }

    /// <summary>
    /// A cached hit counts only if the base has world objects, so a base known without buildings is
    /// fetched again.
    /// </summary>
    public void GetClientBase(int clientBaseId, Action<ClientBase> completed)
    {
        foreach (ClientPlayerBase cBase in UserObject.MyUser.Bases)
        {
            if (cBase.Id == clientBaseId)
            {
                completed(cBase);
                return;
            }
        }

        if (ContainsClientBase(clientBaseId))
        {
            var clientBase = _items[_lookup[clientBaseId]].Item;

            completed(clientBase);
        }
        else
        {
            var request = new GetBaseRequest(clientBaseId);
            ClientRequestQueue.AddItem(request, success =>
                                                {
                                                    var otherBase = ResponseParser.GetOtherPlayerBase(success.DataJToken);
                                                    AddOrUpdateClientBase(otherBase);
                                                    completed(otherBase);
                                                },
                                       failure =>
                                       {
                                           completed(null);
                                       });
        }
    }

    public bool ContainsClientBase(int clientBaseId, bool withBuildings = true)
    {
        if (_lookup.ContainsKey(clientBaseId))
        {
            // With withBuildings false, being in the lookup is enough.
            return withBuildings ? _items[_lookup[clientBaseId]].Item.WorldObjects.Count > 0 : true;
        }
        return false;
    }

    /// <summary>
    /// Always asks the server. The results are cached, which may trigger a cleanup, and then passed
    /// on; a failure passes null.
    /// </summary>
    public void GetClientBasesInAreaWithBuildings(GetBasesRequestData requestData, Action<List<ClientBase>> completed)
    {
        var location = new Point(requestData.Xpos, requestData.Ypos);

        var request = new GetBasesInAreaRequest(Server.Instance.CurrentWorld, location, requestData.Radius,
            requestData.WithBuildings);
        ClientRequestQueue.AddItem(request,
            success =>
            {
                ResponseParser.GetBasesInAreaWithBuildings(success.DataJToken, clientBases =>
                {
                    AddOrUpdateClientBases(clientBases);

                    completed(clientBases);
                });
            }, failure =>
            {
                completed(null);
            });
    }

    /// <summary>
    /// Checks the 3×3 block of areas around currentLocation and sends one request for every area
    /// due for a refresh.
    /// </summary>
    public void GetClientBasesInAreas(Jalberel.Shared.Models.Util.Point currentLocation, Action<List<ClientBaseArea>> completed)
    {
        var areasToRequest = new List<AreaInfo>(4);
        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                // Every pass checks and updates its own neighbour area, so each of the nine is
                // requested at most once per 30 seconds.
                var areaLocation = new Point(currentLocation.X + x, currentLocation.Y + y);
                var localAreaTimeStamp = GetLocalTimeStampForArea(areaLocation);
                // At server time 1000, a local stamp of 980 gives 20 and is skipped, while a stamp
                // of 960 gives 40 and is requested.
                if (Server.TimeStamp - localAreaTimeStamp > AreaRefreshTime)
                {
                    // Only cached areas get a local stamp here; unknown ones stay at 0 and remain
                    // due on later calls while absent from _areas.
                    if (_areas.ContainsKey(areaLocation))
                    {
                        _areas[areaLocation].LocalTimeStamp = Server.TimeStamp;
                    }

                    var area = new AreaInfo
                    {
                        TimeStamp = GetTimeStampForArea(areaLocation),
                        Location = areaLocation
                    };
                    areasToRequest.Add(area);
                }
            }
        }

        if (areasToRequest.Count == 0)
        {
            // no change
            completed(new List<ClientBaseArea>());
            return;
        }

        for (int i = 0; i < areasToRequest.Count; i++)
        {
            var area = areasToRequest[i];
            // An area already pending keeps the timestamp recorded by its first request.
            if (!_requestedAreas.ContainsKey(area.Location))
            {
                _requestedAreas.Add(area.Location, area.TimeStamp);
            }
        }

        var request = new GetBasesInAreasRequest(Server.Instance.CurrentWorld, areasToRequest);
        ClientRequestQueue.AddItem(request, success =>
                                            {
                                                // Pending entries are cleared before parsing, so the
                                                // next call reads the cached server timestamps
                                                // again.
                                                RemoveAreasBeingRequested(areasToRequest);
                                                ResponseParser.GetBasesInAreas(success.DataJToken, areas =>
                                                                                                   {
                                                                                                       AddOrUpdateClientAreas(areas);
                                                                                                       completed(areas);
                                                                                                   });
                                            },
                                   failure =>
                                   {
                                       RemoveAreasBeingRequested(areasToRequest);
                                       completed(null);
                                   });
    }

    private void RemoveAreasBeingRequested(List<AreaInfo> areas)
    {
        for (int i = 0; i < areas.Count; i++)
        {
            var area = areas[i];
            if (_requestedAreas.ContainsKey(area.Location))
            {
                _requestedAreas.Remove(area.Location);
            }
        }
    }

    /// <summary>
    /// Updates the timestamp only for areas already cached. New areas come into being only through
    /// AddOrUpdateClientBase when they contain a base.
    /// </summary>
    private void AddOrUpdateClientAreas(List<ClientBaseArea> areas)
    {
        // add/update areas tiemstamp
        for (int i = 0; i < areas.Count; i++)
        {
            var area = areas[i];
            if (_areas.ContainsKey(area.Location))
            {
                _areas[area.Location].TimeStamp = area.TimeStamp;
            }
            AddOrUpdateClientBases(area.ClientBases);
        }
    }
}

public class RepositoryItem<T>
{
    public T Item;
    /// <summary>
    /// Compared against Server.TimeStamp in seconds by RemoveOldItems.
    /// </summary>
    public float LastRetrieved;
}
