/*
 * Creates the scene objects for a base's buildings and obstacles and keeps the templates they are
 * cloned from. Awake registers the single Instance. Start finds the building and obstacle
 * templates in the scene and loads the progress bar prefab, so the creation calls depend on Start
 * having run. AddNewBuilding clones the building template onto the grid, sets up its graphics and
 * collider, and adds a timer HUD when the building's AvailableFrom lies in the future. Obstacles
 * take a separate path. Static helpers show or hide the idle indicator on the current base's first
 * building of a type.
 */
using System.Linq;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using UnityEngine;

// A single instance of this class is present in scene
public class Building : MonoBehaviour
{
    /// <summary>
    /// Set by Awake to the first Building that wakes; later instances leave it unchanged.
    /// </summary>
    public static Building Instance;
    public GameObject BuildingPrefab;
    [HideInInspector]
    public Transform hudUnit;
    private Transform _baseViewUiObject;
    private GameObject _building;
    private GameObject _obsticle;
    private Transform _hudBuilding;
    private GameObject _hudProduction;

    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...");
    }

    private void Start()
    {
        _baseViewUiObject = Init.Instance.UiObjectsRoot.FindChild("BaseView/ButtonObject/buttons");
        // Found by absolute scene path, so these lookups fail if the container hierarchy is
        // renamed or moved.
        _building = GameObject.Find("/Container/BuildingContainer/Building");
        _obsticle = GameObject.Find("/Container/ObsticleContainer/Obsticle");
        _hudBuilding = Resources.Load<Transform>("Prefabs/ProgressBar");
    }

    /// <summary>
    /// Returns the new scene object for a world object; when isNewBuilding is true, the item's Id
    /// is set to 0.
    /// </summary>
    public GameObject AddNewBuilding(ClientWorldObject buildingItem, bool isNewBuilding)
    {
        // Obstacles use their own template and sprite setup, and no construction HUD is added for
        // them.
        if (buildingItem.IsObstacle())
            return CreateObstacle(buildingItem);

        Vector3 worldPosition = Map.GridToWorldPos(buildingItem.Bounds.Min);
        var go = Instantiate(_building, worldPosition, _building.transform.rotation) as GameObject;
        // Produces names such as "BaseId_ObjectId_Id".
        go.name = buildingItem.BaseId + "_" + buildingItem.ObjectId + "_" + buildingItem.Id;
        // With worldPositionStays false, the position given to Instantiate is kept as a local
        // offset under GridPlacer.
        go.transform.SetParent(GridPlacer.Instance.transform, false);

        PlayerBuildingObject buildingObject = go.GetComponent<PlayerBuildingObject>();
        buildingObject.Item = buildingItem;
        buildingObject.Item.Id = isNewBuilding ? 0 : buildingItem.Id;

        buildingObject.CreateBuilding();
        // The collider height is measured from GraphSprite, so this call comes after
        // CreateBuilding.
        SetupBuildingCollider(buildingItem, go);
        buildingObject.CompensateHeightPositionForPivot();

        // AvailableFrom lies in the future, so the building is still being built or upgraded; the
        // HUD runs from StartTime to AvailableFrom.
        if (buildingItem.AvailableFrom > Server.TimeStamp)
        {
            buildingObject.UpdateBuildingGraphics(true);
            UIBase.SetBuildingHuds(buildingObject, buildingItem.StartTime, buildingItem.AvailableFrom, ProgressType.Upgrade);
        }
        return go;
    }

    /// <summary>
    /// Sizes the intersection box to the footprint, with 1.28 units per grid cell on x and z. The
    /// height is a fifth of the sprite's untrimmed height, or 0.1 for obstacles.
    /// </summary>
    private void SetupBuildingCollider(ClientWorldObject buildingItem, GameObject go)
    {
        float height = go.GetComponent<GraphicalBaseObject>().GraphSprite.GetUntrimmedBounds().size.y * 0.2f;

        if (buildingItem.IsObstacle())
            height = 0.1f;

        var intersection = go.transform.FindChild("box/intersection");
        var boxCollider = intersection.GetComponent<BoxCollider>();
        boxCollider.size = new Vector3((buildingItem.Size().X * 1.28f), height,
            (buildingItem.Size().Y * 1.28f));

        // In both branches, the centre z works out to -(size.x + size.z) / 2. For example, a 2x3
        // footprint gives sizes 2.56 and 3.84, so diff = -(0.64 + 2.56) = -3.2. A 3x2 footprint
        // gives -(0.64 + 3.84) + 1.28, which is also -3.2.
        float diff = -(Mathf.Abs((boxCollider.size.z - boxCollider.size.x) * 0.5f) + boxCollider.size.x);
        if (boxCollider.size.x > boxCollider.size.z) diff += (boxCollider.size.x - boxCollider.size.z);
        boxCollider.center = new Vector3(0, -height * 0.6f, diff);
    }

    /// <summary>
    /// Clones the progress bar prefab under the building, names it "hudB_BaseId_Id", lays it flat
    /// with a 90 degree X rotation, scales it by 4, binds it to the building and shows it.
    /// </summary>
    public WorldHud AddHud(PlayerBuildingObject buildingObject)
    {
        var hudProgressbarTransform = Instantiate(_hudBuilding, Vector3.zero, Quaternion.identity) as Transform;

        hudProgressbarTransform.SetParent(buildingObject.transform);

        hudProgressbarTransform.name = "hudB_" + buildingObject.Item.BaseId + "_" + buildingObject.Item.Id;
        hudProgressbarTransform.rotation = Quaternion.Euler(90f, 0f, 0f);
        hudProgressbarTransform.localScale = Vector3.one * 4;

        WorldHud hud = hudProgressbarTransform.gameObject.GetComponent<WorldHud>();
        hud.SetupBuildingHudBar(buildingObject);

        hud.gameObject.SetActive(true);

        return hud;
    }

    /// <summary>
    /// Sets the obstacle's sprite from its numeric ObjectId. The grid mesh and selection sprite
    /// start hidden.
    /// </summary>
    private GameObject CreateObstacle(ClientWorldObject buildingItem)
    {
        Vector3 worldPosition = Map.GridToWorldPos(buildingItem.Bounds.Min);
        GameObject go = Instantiate(_obsticle, worldPosition, _obsticle.transform.rotation) as GameObject;
        go.name = buildingItem.BaseId + "_obstacle_" + (int)buildingItem.ObjectId;
        // Assigning parent keeps the world position computed above, unlike the SetParent call in
        // AddNewBuilding.
        go.transform.parent = GridPlacer.Instance.transform;

        PlayerBuildingObject bo = go.GetComponent<PlayerBuildingObject>();
        bo.Item = buildingItem;
        bo.Item.Id = buildingItem.Id;

        tk2dSprite gSprite = go.transform.FindChild("graph").GetComponent<tk2dSprite>();
        bo.GraphSprite = gSprite;
        gSprite.SetSprite(((int)(buildingItem.ObjectId)).ToString());
        gSprite.transform.localScale = GraphicalBaseObject.SpriteScale;

        bo.SetupGridMesh();

        bo.GridMesh.gameObject.SetActive(false);

        string selectionSpriteName = string.Empty;
        // The selection sprite is chosen from the footprint shape: square gives "obsels", wider in
        // X gives "obselu", otherwise "obselr".
        int widthMinusHeight = buildingItem.Size().X - buildingItem.Size().Y;
        if (widthMinusHeight == 0)
            selectionSpriteName = "obsels";
        else if (widthMinusHeight > 0)
            selectionSpriteName = "obselu";
        else
            selectionSpriteName = "obselr";

        tk2dSprite gridSprite = go.transform.Find("grid").GetComponent<tk2dSprite>();
        bo.GridSprite = gridSprite;
        gridSprite.gameObject.SetActive(false);
        gridSprite.SetSprite(selectionSpriteName);
        gridSprite.transform.localScale = GraphicalBaseObject.SpriteScale;

        SetupBuildingCollider(buildingItem, go);
        bo.CompensateHeightPositionForPivot();

        return go;
    }

    public static void ShowIdleIndicatorForBuilding(GameObjectId type)
    {
        // Unit production buildings show no idle indicator when there is more than one production building.
        if (Jalberel.Shared.Globals.GameObjects.Buildings.Values.Any(x => x.Id == type && x.IsUnitProductionBuilding()))
        {
            if (((Jalberel.Shared.Models.Dto.ClientBase)World.Instance.CurrentBase).Buildings().Count(x => x.GetCategory() == Jalberel.Shared.Enums.ObjectCategory.UnitProductionBuilding) > 1)
                return;
        }
        // Does nothing when the current base has no building of this type.
        var building = World.Instance.CurrentBase.GetBuildingObjectsOfType(type).FirstOrDefault();
        if (building != null)
            ((PlayerBuildingObject)building).ShowIdleIndicator();
    }

    public static void HideIdleIndicatorForBuilding(GameObjectId type)
    {
        // First() throws if the current base has no building of this type.
        var building = (PlayerBuildingObject)World.Instance.CurrentBase.GetBuildingObjectsOfType(type).First();
        building.HideIdleIndicator();
    }
}
