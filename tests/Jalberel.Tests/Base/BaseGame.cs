using System;
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Stubs.Server;
using Newtonsoft.Json.Linq;
using TMPro;
using UnityEngine;

namespace Jalberel.Tests.Base
{
    /// <summary>
    /// The started game as the base jobs use it: a start with the stand-in's game data changed for one
    /// case, and the own base on both sides.
    /// </summary>
    internal static class BaseGame
    {
        /// <summary>Starts the game on the bundled game data, changed by <paramref name="change"/> first.</summary>
        public static bool Start(Action<JObject> change = null)
        {
            var data = JObject.Parse(ServerState.DefaultGameDataJson());
            change?.Invoke(data);
            return StartedGame.Start(data.ToString());
        }

        /// <summary>The starting user's world object of that type (for a change before the start).</summary>
        public static JObject StartingObject(JObject data, GameObjectId type)
        {
            return ((JArray)data["StartingUser"]["WorldObjects"]).OfType<JObject>().First(o => (int)o["ObjectId"] == (int)type);
        }

        public static void AddStartingObject(JObject data, GameObjectId type, int x, int y, bool damaged = false)
        {
            ((JArray)data["StartingUser"]["WorldObjects"]).Add(new JObject { ["ObjectId"] = (int)type, ["Level"] = 1, ["X"] = x, ["Y"] = y, ["IsDamaged"] = damaged });
        }

        public static OwnBase Own => World.Instance.CurrentBase;

        public static BaseRecord ServerBase => GameServer.Current.State.Bases[Own.Id];

        public static UserRecord ServerUser => GameServer.Current.State.Users[UserObject.MyUser.Id];

        public static PlayerBuildingObject Building(GameObjectId type)
        {
            return Own.BaseSceneObjects.OfType<PlayerBuildingObject>().First(b => b.Item.ObjectId == type);
        }

        public static WorldObjectRecord OnServer(long id)
        {
            return ServerBase.WorldObjects.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>What the server holds of a currency in the base's storage buildings (not the producers).</summary>
        public static float ServerStored(GameObjectId storage)
        {
            return ServerBase.WorldObjects.Where(o => o.ObjectId == (int)storage).Sum(o => o.Storage);
        }

        public static bool RequestAnswered(string start)
        {
            return GameServer.Current.Log.Any(l => l.StartsWith(start, StringComparison.Ordinal) && l.EndsWith("200", StringComparison.Ordinal));
        }

        public static string AlertText()
        {
            return GameObject.Find("UIParticleCamera/HUDAlerts/HUDMessageUI").GetComponent<TextMeshPro>().text;
        }

        /// <summary>Clicks a button of the NGUI UI that the game's Button script handles by its object's name.</summary>
        public static void Click(string name, GameObject existing = null)
        {
            var go = existing ?? new GameObject(name);
            (go.GetComponent<global::Button>() ?? go.AddComponent<global::Button>()).OnClicked();
        }

        /// <summary>The NGUI button of the selected building's menu of that name.</summary>
        public static UIButton MenuButton(string name)
        {
            return Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons/" + name).GetComponent<UIButton>();
        }

        /// <summary>A tap on an NGUI object, as UICamera records it before the click handler runs.</summary>
        public static void Tap(GameObject target)
        {
            const int layer = 31;
            target.layer = layer;
            var collider = target.GetComponent<BoxCollider>() ?? target.AddComponent<BoxCollider>();
            var centre = collider.bounds.center;
            Physics.Raycast(new Ray(centre - Vector3.forward * 10f, Vector3.forward), out UICamera.lastHit, 100f, 1 << layer);
        }
    }
}
