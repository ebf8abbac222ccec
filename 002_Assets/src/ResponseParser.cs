/*
 * Turns server responses into client models and stores many of them directly into shared game
 * state such as UserObject, Server, Troops, Chat and the bases' storage buildings. Simple calls
 * map a JToken to one type. The base and area lists are parsed in a background step through
 * Util.RunAndReturnOnMain and handed to a callback on the main thread. Both list parsers send each
 * base through ParseClientBase, which first reads the type and owner and then deserializes the
 * concrete class. Both drop the player's own bases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveRix.Network;
using Newtonsoft.Json.Linq;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using UnityEngine;

public static class ResponseParser
{
    public static string Login(Response response)
    {
        var session = response.DataJToken.ToObject<ClientSession>();
        // Only the user id is known at login; the new user object replaces UserObject.MyUser
        // before the event service is given the id.
        ClientMyUser myUser = new ClientMyUser
        {
            Id = session.UserId
        };
        UserObject.MyUser = myUser;
        NetworkHandler.Instance.SetEventUserId();
        // The session hash is returned to the caller, not stored here.
        return session.Hash;
    }

    public static List<SharedGameWorld> GameWorlds(JToken data)
    {
        return data.ToObject<List<SharedGameWorld>>();
    }

    public static SharedGameWorld SetGameWorld(JToken data)
    {
        return data.ToObject<SharedGameWorld>();
    }

    public static int AdminBuilding(JToken data)
    {
        return data.ToObject<int>();
    }

    public static ClientVersionInfo GetVersionInfo(JToken data)
    {
        return data.ToObject<ClientVersionInfo>();
    }

    public static void GetLanguageStrings(Response response)
    {
        // The language asset id comes from the object the queue item passed along, when one was
        // set.
        if (response.QueueItem.PassedOnObject != null)
        {
            Server.Instance.CurrentLanguageAssetsId = (int)response.QueueItem.PassedOnObject;
        }
        Dictionary<int, string> languageValues = response.DataJToken.ToObject<Dictionary<int, string>>();
        // The strings are saved before loading; if LoadLanguage fails, an error text looked up by
        // id is displayed.
        Server.Instance.SaveUpdatedLanguages(languageValues);
        if (!LanguageManager.Instance.LoadLanguage(languageValues))
        {
            JalberelGame.Instance.DisplayError(LanguageManager.getText(2829), true, true);
        }
    }

    public static void GetBasesInAreaWithBuildings(JToken data, Action<List<ClientBase>> completed)
    {
        Func<object> background = delegate
        {
            List<ClientBase> result = new List<ClientBase>();
            for (int i = 0; i < data.Count(); i++)
            {
                JToken clientBaseInArea = data[i];
                ClientBase clientBase = ParseClientBase(clientBaseInArea);
                // Own bases come back as OwnBase from ParseClientBase and are skipped, so the list
                // holds only other players' bases and resource tiles.
                if (clientBase is OwnBase)
                {
                    continue;
                }
                result.Add(clientBase);
            }
            return result;
        };
        Action<object> main = delegate(object baseList)
        {
            completed((List<ClientBase>)baseList);
        };
        Util.RunAndReturnOnMain(background, main);
    }

    public static void GetBasesInAreas(JToken data, Action<List<ClientBaseArea>> completed)
    {
        Func<object> background = delegate
        {
            List<ClientBaseArea> result = new List<ClientBaseArea>();
            for (int i = 0; i < data.Count(); i++)
            {
                // A failure in any area ends the background step with null, so completed receives
                // null instead of a partial list.
                try
                {
                    JToken clientAreaInArea = data[i];
                    ClientBaseArea clientArea = new ClientBaseArea();

                    var info = clientAreaInArea.ToObject<ClientBaseAreaInfo>();
                    clientArea.Location = info.Location;
                    clientArea.TimeStamp = info.TimeStamp;

                    var clientBases = new List<ClientBase>();
                    for (int j = 0; j < info.ClientBases.Count(); j++)
                    {
                        JToken clientBaseInArea = info.ClientBases[j];
                        ClientBase clientBase = ParseClientBase(clientBaseInArea);
                        if (clientBase is OwnBase)
                        {
                            continue;
                        }
                        clientBases.Add(clientBase);
                    }
                    clientArea.ClientBases = clientBases;

                    result.Add(clientArea);
                }
                catch
                {
                    Debugger.Error("GetBasesInAreas: Failed to parse json. Renamed properties in ClientBaseArea?");
                    return null;
                }
            }
            return result;
        };
        Action<object> main = delegate(object areaList)
        {
            completed((List<ClientBaseArea>)areaList);
        };
        Util.RunAndReturnOnMain(background, main);
    }


    private static ClientBase ParseClientBase(JToken token)
    {
        ClientBase clientBase;
        ClientBaseInfo baseInfo = token.ToObject<ClientBaseInfo>();
        int userId = baseInfo.UserId;
        BaseType baseType = baseInfo.BaseType;
        // Player bases and cities become OwnBase when the owner is the current user and
        // ClientPlayerBase otherwise; the five resource tile types share ClientResourceTile. Any
        // other type throws ArgumentException, which GetBasesInAreas turns into a null result.
        switch (baseType)
        {
            case BaseType.PlayerBase:
            case BaseType.City:
                clientBase = UserObject.Instance.IsMe(userId) ?
                    token.ToObject<OwnBase>() :
                    token.ToObject<ClientPlayerBase>();
                break;
            case BaseType.FoodTile:
            case BaseType.Meteorite:
            case BaseType.MetalTile:
            case BaseType.OilTile:
            case BaseType.GoldTile:
                clientBase = token.ToObject<ClientResourceTile>();
                break;
            default:
                throw new ArgumentException("Base type is not supported");
        }
        return clientBase;
    }

    public static ClientBase ParseClientBase(Response response)
    {
        ClientBase clientBase = null;
        ClientBaseInfo baseInfo = response.DataJToken.ToObject<ClientBaseInfo>();
        BaseType baseType = baseInfo.BaseType;
        // This overload handles only City, always as ClientPlayerBase even when owned, and
        // MetalTile; every other type returns null.
        switch (baseType)
        {
            case BaseType.City:
                clientBase = response.DataJToken.ToObject<ClientPlayerBase>();
                break;
            case BaseType.MetalTile:
                clientBase = response.DataJToken.ToObject<ClientResourceTile>();
                break;
        }
        return clientBase;
    }

    public static OwnBase GetOwnBase(JToken data)
    {
        var cPlayerBase = data.ToObject<ClientPlayerBase>();
        // Deserialized as ClientPlayerBase first and then converted with ToOwnBase.
        OwnBase work = cPlayerBase.ToOwnBase();
        return work;
    }

    public static ClientBase GetOtherPlayerBase(JToken data)
    {
        ClientBase result = ParseClientBase(data);
        return result;
    }

    public static int ConstructBuilding(JToken data)
    {
        // The token itself is the integer id, not an object holding it.
        int clientTileId = data.Value<int>();
        return clientTileId;
    }

    public static int ProduceUnits(JToken data)
    {
        int productionRequestId = data.Value<int>();
        return productionRequestId;
    }

    public static List<ClientWorldObject> GetUnitsInBuilding(JToken data)
    {
        var result = data.ToObject<List<ClientWorldObject>>();
        return result;
    }

    public static void GetAttacksByUser(JToken data)
    {
        List<ClientAttack> clientAttacks = data.ToObject<List<ClientAttack>>();

        // Walks backwards so that removing entries skips none; only attacks where the current user
        // owns the source or the target base are kept.
        for (int i = clientAttacks.Count - 1; i >= 0; i--)
        {
            ClientAttack attack = clientAttacks[i];
            if (!UserObject.Instance.IsMe(attack.SourceBase.UserId) && !UserObject.Instance.IsMe(attack.TargetBase.UserId))
            {
                clientAttacks.Remove(attack);
            }
        }

        // The filtered list replaces Troops.Attacks before troop movements are reloaded.
        Troops.Attacks = clientAttacks;
        Troops.Instance.ReloadTroopMovements();
    }

    public static void GetStorage(JToken data)
    {
        // Keys are scene object ids and values are the stored amounts.
        var result = data.ToObject<Dictionary<int, float>>();
        OwnBase currentBase = World.Instance.CurrentBase;
        foreach (ClientPlayerBase clientPlayerBase in UserObject.MyUser.Bases)
        {
            // Each base in MyUser.Bases is cast to OwnBase, so the list must hold only own bases.
            OwnBase ownBase = (OwnBase)clientPlayerBase;
            // CurrentBase is switched to each base in turn, as the storage buildings read it, and
            // set back after the loop.
            World.Instance.CurrentBase = ownBase;
            foreach (GraphicalBaseObject building in ownBase.BaseSceneObjects)
            {
                int sceneObjectId = (int)building.Item.Id;
                if (result.ContainsKey(sceneObjectId))
                {
                    float amount = result[sceneObjectId];
                    // Only buildings whose id appears in the result are updated; the rest keep
                    // their amount.
                    building.GetComponent<StorageBuilding>().CurrentAmount = amount;
                }
            }
        }
        World.Instance.CurrentBase = currentBase;
        // The UI refresh runs once, after CurrentBase is restored, so it reflects the base that
        // was current before.
        UserObject.Instance.UserBaseUiValues.UpdateMetalValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateMetalStorageUi();
        UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateOilStorageUi();
        UserObject.Instance.UserBaseUiValues.UpdateFoodValueUi();
        UserObject.Instance.UserBaseUiValues.UpdateFoodStorageUi();

    }

    public static void GetChatMessages(JToken data)
    {
        var result = data.ToObject<List<SharedChatMessage>>();
        // Replaces the whole message list in slot 0; GetAllianceChatMessages uses slot 1.
        Chat.ChatMessages[0] = result;
    }

    public static void GetAllianceChatMessages(JToken data)
    {
        var result = data.ToObject<List<SharedChatMessage>>();
        Chat.ChatMessages[1] = result;
    }

    public static void CreateAlliance(Response response)
    {
        // The same integer sets both the alliance object's id and the user's AllianceId, so
        // MyUser.Alliance must already exist.
        UserObject.MyUser.Alliance.Id = response.DataJToken.Value<int>();
        UserObject.MyUser.AllianceId = response.DataJToken.Value<int>();
    }

    public static void GetAllianceAttacks(JToken data)
    {
        // Uses the same filtering as GetAttacksByUser, so alliance attacks where the current user
        // owns neither base are dropped and Troops.Attacks is replaced.
        GetAttacksByUser(data);
    }

}

/// <summary>
/// Shape of one area in GetBasesInAreas; ClientBases stays raw JSON so each base can later be
/// parsed by its own type.
/// </summary>
public class ClientBaseAreaInfo
{
    public Point Location;
    public int TimeStamp;
    public JToken ClientBases;
}

/// <summary>
/// Minimal shape that ParseClientBase reads first to pick the concrete class from the base type and
/// owner.
/// </summary>
public class ClientBaseInfo
{
    public BaseType BaseType;
    public int UserId;
}
