/*
 * Keeps a fixed pool of scene objects for up to four world bases and swaps which base each slot
 * shows. Awake registers the singleton and builds the pool once. SetupGround claims a slot through
 * AddClientBaseIfNew, evicting the slot farthest from the camera when all are taken, then shows
 * ground or a resource tile by base type. ShowAllBases and SetupBaseObjects map a base's buildings
 * and obstacles onto the slot's building objects, and the unit methods adjust counts on the
 * current base or strip objects from another base's list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;

public class WorldBaseManager : MonoBehaviour
{
    /// <summary>
    /// Number of building objects per slot; SetupBaseObjects shows at most this many pieces of any
    /// base.
    /// </summary>
    public const int NumberOfBuildingsInBase = 90;
    /// <summary>
    /// Slot count; the scene needs children Base0 to Base3, looked up by name when the pool is
    /// built.
    /// </summary>
    public const int NumberOfBasesToTrack = 4;

    /// <summary>
    /// The first Awake wins; a later instance only logs a warning and still builds its own
    /// repository and pool.
    /// </summary>
    public static WorldBaseManager Instance;
    public ClientBaseRepository Repository;

    /// <summary>
    /// A slot counts as filled when its ClientBase has a non-zero Id.
    /// </summary>
    private readonly List<WorldBasePoolItem> _poolItems = new List<WorldBasePoolItem>(NumberOfBasesToTrack);

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...");
        }

        Repository = new ClientBaseRepository();
        InitializePool();
    }

    private void InitializePool()
    {
        // Clearing first keeps a repeat call from growing the list past four slots.
        _poolItems.Clear();

        for (int currentBase = 0; currentBase < NumberOfBasesToTrack; currentBase++)
        {
            var poolItem = new WorldBasePoolItem();

            poolItem.BuildingObjects = new List<WorldBaseBuildingObject>(NumberOfBuildingsInBase);
            for (int c = 0; c < NumberOfBuildingsInBase; c++)
            {
                var go = Instantiate(Resources.Load<GameObject>("Prefabs/WorldBaseBuilding"));
                var buildingObject = go.GetComponent<WorldBaseBuildingObject>();
                // Buildings go under this manager's Base{n}/Buildings child, while the ground and
                // wall below are looked up by absolute scene path.
                buildingObject.transform.SetParent(transform.FindChild("Base" + currentBase + "/Buildings"));
                buildingObject.HideBuilding();

                poolItem.BuildingObjects.Add(buildingObject);
            }

            poolItem.PlayerGround = Instantiate(Resources.Load<GameObject>("Prefabs/WorldBaseGround"));
            poolItem.PlayerGround.transform.parent = GameObject.Find("/NewWorldOrder/Base" + currentBase).transform;
            poolItem.PlayerGround.SetActive(false);

            poolItem.Wall = Instantiate(Resources.Load<GameObject>("Prefabs/WorldObjects/BaseWall1"));
            poolItem.Wall.transform.parent = GameObject.Find("/NewWorldOrder/Base" + currentBase).transform;
            poolItem.Wall.SetActive(false);

            // Each slot gets its own inactive copy of every resource tile, parented at the
            // /NewWorldOrder root through CreatePoolItem.
            poolItem.ZombieHorde = CreatePoolItem("Prefabs/WorldObjects/ResourceTileMutagen_4");
            poolItem.OilGround = CreatePoolItem("Prefabs/WorldObjects/ResourceTileOil_5");
            poolItem.FoodGround = CreatePoolItem("Prefabs/WorldObjects/ResourceTileFood_5");
            poolItem.GoldGround = CreatePoolItem("Prefabs/WorldObjects/ResourceTileGold_5");
            poolItem.MetalGround = CreatePoolItem("Prefabs/WorldObjects/ResourceTileMetal_5");

            _poolItems.Add(poolItem);
        }
    }

    private GameObject CreatePoolItem(string path)
    {
        GameObject go;
        go = Instantiate(Resources.Load<GameObject>(path));
        go.transform.parent = GameObject.Find("/NewWorldOrder").transform;
        go.SetActive(false);

        return go;
    }

    /// <summary>
    /// Slots whose base is not City, PlayerBase or None only get their ground refreshed.
    /// Player-type slots take buildings from the matching entry in clientBases, matched by Id.
    /// </summary>
    public void ShowAllBases(List<ClientBase> clientBases)
    {
        for (int i = 0; i < _poolItems.Count; i++)
        {
            WorldBasePoolItem poolItem = _poolItems[i];
            ClientBase clientBase = poolItem.ClientBase;

            // Other base types only get their ground redrawn and never touch building objects.
            if (clientBase.BaseType != BaseType.City &&
                clientBase.BaseType != BaseType.PlayerBase &&
                clientBase.BaseType != BaseType.None)
            {
                SetupGround(poolItem.ClientBase);
                continue;
            }

            // There is no break, so a duplicated Id in clientBases sets up the slot once per copy
            // and the last copy stays.
            for (int j = 0; j < clientBases.Count; j++)
            {
                var baseToShow = clientBases[j];

                if (clientBase.Id == baseToShow.Id)
                {
                    // The new object has the same Id, so SetupBaseObjects still finds this slot.
                    poolItem.ClientBase = baseToShow;
                    SetupBaseObjects(baseToShow);
                }
            }
        }
    }

    public void SetupGround(ClientBase clientBase)
    {
        // The user's own bases are skipped here and get no pooled ground.
        if (UserObject.MyUser.Bases.Any(x => x.Id == clientBase.Id))
            return;

        AddClientBaseIfNew(clientBase);

        WorldBasePoolItem poolItem = GetPoolItemByClientBaseId(clientBase.Id);
        Vector3 pos = Map.GridToWorldPos(clientBase.Bounds.Center);

        World.Instance.HideEnvironmentAtBase(pos, false);

        // Every pooled object is switched off first, so a slot reused for a different base type
        // ends up showing only the one chosen below.
        poolItem.ZombieHorde.SetActive(false);
        poolItem.PlayerGround.SetActive(false);
        poolItem.Wall.SetActive(false);

        poolItem.OilGround.SetActive(false);
        poolItem.FoodGround.SetActive(false);
        poolItem.GoldGround.SetActive(false);
        poolItem.MetalGround.SetActive(false);

        // Resource and meteorite visuals sit at height 100; the default case, covering City,
        // PlayerBase, None and any unlisted type, places the ground at 2 and the wall at 5.
        switch (clientBase.BaseType)
        {
            case BaseType.Meteorite:
                poolItem.ZombieHorde.transform.position = new Vector3(pos.x, 100f, pos.z);
                poolItem.ZombieHorde.SetActive(true);
                break;
            case BaseType.OilTile:
                poolItem.OilGround.transform.position = new Vector3(pos.x, 100f, pos.z);
                poolItem.OilGround.SetActive(true);
                break;
            case BaseType.FoodTile:
                poolItem.FoodGround.transform.position = new Vector3(pos.x, 100f, pos.z);
                poolItem.FoodGround.SetActive(true);
                break;
            case BaseType.GoldTile:
                poolItem.GoldGround.transform.position = new Vector3(pos.x, 100f, pos.z);
                poolItem.GoldGround.SetActive(true);
                break;
            case BaseType.MetalTile:
                poolItem.MetalGround.transform.position = new Vector3(pos.x, 100f, pos.z);
                poolItem.MetalGround.SetActive(true);
                break;
            default:
                poolItem.PlayerGround.transform.position = new Vector3(pos.x, 2f, pos.z);
                poolItem.PlayerGround.SetActive(true);
                poolItem.Wall.transform.position = new Vector3(pos.x, 5f, pos.z);
                poolItem.Wall.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Linear scan over the slots; returns null when no slot holds the Id.
    /// </summary>
    private WorldBasePoolItem GetPoolItemByClientBaseId(int clientBaseId)
    {
        for (int i = 0; i < _poolItems.Count; i++)
        {
            WorldBasePoolItem poolItem = _poolItems[i];
            if (poolItem.ClientBase.Id == clientBaseId)
                return poolItem;
        }

        return null;
    }

    /// <summary>
    /// Picks where a new base goes: the next empty slot, or the farthest one once all are filled.
    /// </summary>
    private WorldBasePoolItem GetAvailablePoolItemSlot()
    {
        int filledPoolItemCount = 0;
        for (int i = 0; i < _poolItems.Count; i++)
        {
            WorldBasePoolItem poolItem = _poolItems[i];
            // Assumes filled slots sit at the front, so the count doubles as the first empty
            // index: slots 0 and 1 filled gives 2.
            if (poolItem.ClientBase.Id != 0)
                filledPoolItemCount++;
        }

        if (filledPoolItemCount == NumberOfBasesToTrack)
        {
            // Every slot is in use, so the base farthest from the camera is evicted.
            int mostDistantPoolItemIndex = GetMostDistantPoolItemIndex();
            return _poolItems[mostDistantPoolItemIndex];
        }

        return _poolItems[filledPoolItemCount]; // Pois o index conta a partir do 0, não do 1.
    }

    /// <summary>
    /// Distance is measured on the XZ plane, ignoring height.
    /// </summary>
    private int GetMostDistantPoolItemIndex()
    {
        Vector3 cameraPos = Init.Instance.mainCamera.transform.position;
        var cameraPos2D = new Vector2(cameraPos.x, cameraPos.z);

        float greatestDistance = 0f;
        int mostDistantPoolItemIndex = 0;

        for (int i = 0; i < _poolItems.Count; i++)
        {
            WorldBasePoolItem poolItem = _poolItems[i];
            Vector3 worldPosition = Map.GridToWorldPos(poolItem.ClientBase.Bounds.Center);
            var poolItemPos = new Vector2(worldPosition.x, worldPosition.z);

            float distance = Vector2.Distance(cameraPos2D, poolItemPos);
            // The strict comparison keeps the earlier index on ties, and index 0 if every distance
            // is zero.
            if (distance > greatestDistance)
            {
                greatestDistance = distance;
                mostDistantPoolItemIndex = i;
            }
        }

        return mostDistantPoolItemIndex;
    }

    /// <summary>
    /// Repeated calls for a base already in a slot do nothing.
    /// </summary>
    public void AddClientBaseIfNew(ClientBase clientBase)
    {
        if (IsClientBaseAlreadyInPool(clientBase.Id))
            return;

        WorldBasePoolItem poolItem = GetAvailablePoolItemSlot();
        // Hides all building objects of the chosen slot so an evicted base's buildings don't
        // linger before SetupBaseObjects fills it again.
        for (int i = 0; i < poolItem.BuildingObjects.Count; i++)
            poolItem.BuildingObjects[i].HideBuilding();
        poolItem.ClientBase = clientBase;
    }

    private bool IsClientBaseAlreadyInPool(int baseId)
    {
        for (int i = 0; i < _poolItems.Count; i++)
        {
            WorldBasePoolItem poolItem = _poolItems[i];
            if (poolItem.ClientBase.Id == baseId)
                return true;
        }

        return false;
    }

    public void SetupBaseObjects(ClientBase clientBase)
    {
        WorldBasePoolItem poolItem = GetPoolItemByClientBaseId(clientBase.Id);

        // Treats the first buildings-plus-obstacles entries of WorldObjects as the pieces to draw:
        // with 30 buildings and 10 obstacles, objects 0 to 39 show WorldObjects[0..39] and 40 to
        // 89 are hidden.
        int totalPieces = clientBase.Buildings().Count + clientBase.Obstacles().Count;

        for (int i = 0; i < NumberOfBuildingsInBase; i++)
        {
            if (i < totalPieces)
            {
                ClientWorldObject entity = clientBase.WorldObjects[i];

                // A unit in that range leaves its building object as it was, neither shown nor
                // hidden here.
                if (entity.IsUnit())
                    continue;

                poolItem.BuildingObjects[i].ShowBuilding(entity);
            }
            else
            {
                poolItem.BuildingObjects[i].HideBuilding();
            }
        }
    }

    public void AddUnitsToOwnBase(IList<ClientWorldObject> units)
    {
        // Merges stacks of one type before adding, so stacks of 4 and 6 of one type become a
        // single AddUnits call with 10.
        var unitsByType = units.GroupBy(p => p.ObjectId).ToDictionary
        (key => key.Key,
         value => value.Sum(p => p.Count));

        for (int i = 0; i < unitsByType.Count; i++)
        {
            var unit = unitsByType.ElementAt(i);
            World.Instance.CurrentBase.AddUnits(unit.Key, unit.Value);
        }
    }

    /// <summary>
    /// Removes each entry's Count from the current base, keyed by object type.
    /// </summary>
    public void RemoveUnitsFromOwnBase(Dictionary<GameObjectId, ClientAttackingItem> units)
    {
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units.ElementAt(i);
            World.Instance.CurrentBase.RemoveUnits(unit.Key, unit.Value.Count);
        }
    }

    /// <summary>
    /// Removes each listed object from the given base's WorldObjects; pooled building objects are
    /// not redrawn here.
    /// </summary>
    public void RemoveUnitsFromOtherBase(ClientBase clientBase, IList<ClientWorldObject> units)
    {
        for (int i = 0; i < units.Count; i++)
        {
            var unit = units[i];
            clientBase.WorldObjects.Remove(unit);
        }
    }
}
