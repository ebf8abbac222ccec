/*
 * Stores client requests that still need to reach the server as a JSON list in per-user player
 * prefs and replays them later through the client request queue. Only AddGoldRequest is accepted
 * and replayed. On success the matching Google Play store item's resources are granted and the
 * request removed; on failure it is removed without a grant. Padlock serializes access to the
 * stored list.
 */
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Newtonsoft.Json;
using Jalberel.Shared.ApiRequests;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using UnityEngine;

public class PendingRequestsManager
{
    private const string Key = "PendingRequests";
    private static readonly object Padlock = new object();

    public static void DeleteRequest(ClientRequest request)
    {
        var pendingRequests = GetPendingRequests();

        lock (Padlock)
        {
            if (pendingRequests.Count > 0)
            {
                // Removes every entry sharing the request's UniqueGuid. An emptied list deletes
                // the key instead of saving an empty array, and an already empty store writes
                // nothing.
                pendingRequests.RemoveAll(p => p.UniqueGuid == request.UniqueGuid);

                if (pendingRequests.Count > 0)
                {
                    var requestList = JsonConvert.SerializeObject(pendingRequests);
                    PlayerPrefsManager.SetString(Key, requestList);
                }
                else
                {
                    PlayerPrefsManager.DeleteKey(Key);
                }

                PlayerPrefsManager.Save();
            }
        }
    }

    public static void SetRequest(ClientRequest request)
    {
        var pendingRequests = GetPendingRequests();

        // The runtime type name is saved with the request because the list is read back as plain
        // ClientRequest, and HandlePendingRequests dispatches on this string.
        request.RequestType = request.GetType().Name;

        if (request.RequestType != typeof(AddGoldRequest).Name)
        {
            Debugger.Error($"Trying to add pending request of type {request.RequestType} which is not supported");
            return;
        }

        pendingRequests.Add(request);

        //Save the changes
        lock (Padlock)
        {
            var requestList = JsonConvert.SerializeObject(pendingRequests);
            PlayerPrefsManager.SetString(Key, requestList);
            PlayerPrefsManager.Save();
        }
    }

    public static List<ClientRequest> GetPendingRequests()
    {
        lock (Padlock)
        {
            var requestList = PlayerPrefsManager.GetString(Key);

            if (string.IsNullOrEmpty(requestList))
                return new List<ClientRequest>();

            var deserialized = JsonConvert.DeserializeObject<List<ClientRequest>>(requestList);
            return deserialized;
        }
    }

    public static void HandlePendingRequests()
    {
        var requests = GetPendingRequests();

        foreach (var request in requests)
        {
            if (request.RequestType == typeof(AddGoldRequest).Name)
            {
                // The request is deleted in both callbacks, so it is removed whether the send
                // succeeds or fails.
                ClientRequestQueue.AddItem(request, response =>
                {
                    DeleteRequest(request);
                    // The store item id comes from the request data, and nothing is granted if no
                    // Google Play item matches; SingleOrDefault throws if more than one item
                    // shares the id.
                    var storeItem = Store.GooglePlayItems.SingleOrDefault(p => p.Id == request.Data[DataKeys.StoreItemId].ToString());

                    if (storeItem != null)
                    {
                        var resources = storeItem.SharedResources;
                        World.Instance.CurrentBase.IncreaseResources(resources.ToArray(), 1f, GoldChangeSource.Purchase);
                    }

                }, response =>
                {
                    DeleteRequest(request);
                }, null);
            } else
            {
                Debugger.Warning("Trying to process pending request of type " + request.RequestType + " which is not supported");
            }
        }
    }
}
