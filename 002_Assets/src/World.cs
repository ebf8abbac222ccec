using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MarkUX;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using UnityEngine;
using Point = Jalberel.Shared.Models.Util.Point;

/// <summary>
/// Manages all the information about the world projection, and provides the methods needed to control where we see on
/// this world projection.
/// </summary>
public class World : MonoBehaviour
{
    /// <summary>The distance in client units between the center of two base grid positions.</summary>
    private const float ClientWorldDistanceBetweenBaseCenters = 89.41543f;

    /// <summary>The size of a tile containing 11x21 bases, measured in Unity world-space units.</summary>
    private readonly Vector2 _groundTileSize = new Vector2(894.1543f, 895.4592f);

    /// <summary>Amount of horizontal and vertical bases on a ground tile.</summary>
    private readonly Vector2 _basesPerTile = new Vector2(11, 21);

    /// <summary>A list of all the tiles revealed at the moment.</summary>
    private readonly List<Vector2> _reveals = new List<Vector2>();
    
    /// <summary>A list of all the world sections revealed so far.</summary>
    private readonly List<Vector2> _worldReveals = new List<Vector2>();

    /// <summary>Singleton of this class.</summary>
    public static World Instance;

    /// <summary>The base the user currently is on.</summary>
    private OwnBase _currentBase;

    /// <summary>The size of the world in grid coordinates.</summary>
    private int _worldSize;

    /// <summary>A transform of the world gameObject for easy access.</summary>
    private static Transform _worldObject;

    /// <summary>A transform of the Ground gameObject that contains all ground tiles.</summary>
    private Transform _groundParent;

    /// <summary>The template ground tile at the world's center.</summary>
    private Transform _groundTemplate;

    /// <summary>The camera controller script.</summary>
    private Cam _camScript;

    /// <summary>The current position on the x-axis in world.</summary>
    private int _x;

    /// <summary>The current position on the y-axis in world.</summary>
    private int _y;

    /// <summary>Use for showing errors caused by own player bases.</summary>
    static bool _shouldShowErrorInfo;
    
    /// <summary>Gets or sets the base the user currently is on.</summary>
    public OwnBase CurrentBase
    {
        get
        {
            return _currentBase;
        }
        set
        {
            // The label is updated before the field, and a null value throws on value.Name.
            UserObject.Instance.UserBaseUiValues.UpdateCurrentBaseNameLabel(value.Name);
            _currentBase = value;
            // Update arrow direction
            Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/HomeFinder").GetComponent<BaseFinderArrow>().SetupArrowForCurrentBase();
        }
    }
    
    /// <summary>
    /// The size of the world in grid coordinates.
    /// </summary>
    public int WorldSize
    {
        get
        {
            return _worldSize;
        }

        set
        {
            // The map is resized before the stored size changes, so the map cannot read the new
            // size through this property.
            Map.Instance.UpdateMapSize(value);
            _worldSize = value;
        }
    }

    #region Initialisation and Destruction

    // Awake is called when the script instance is being loaded
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Error("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }

        InitializeObjectReferences();
    }

    /// <summary>
    /// Initializes GameObject references and attributes.
    /// </summary>
    protected virtual void InitializeObjectReferences()
    {
        // Initialize GameObject references
        _worldObject = GameObject.FindGameObjectWithTag("world").transform;
        _groundParent = _worldObject.FindChild("Ground");
        // The tile at the center is the template cloned for every other tile, so it must stay in
        // the scene.
        _groundTemplate = _groundParent.FindChild("ground_0x0").transform;
        _camScript = Init.Instance.mainCamera.gameObject.GetComponent<Cam>();
    }

    #endregion

    /// <summary>
    /// Creates a number of world tile object surrounding the center of the world. All the other tiles should be generated through
    /// the RevealPartOfWorld method.
    /// </summary>
    public void CreateWorldTiles()
    {
        // List the basic tiles to start up with and spawn them. The central coordinates list is seeded with this
        // one so we won't accidentally create a duplicate somewhere else down the line, as this was already spawned.
        _reveals.Add(new Vector2(0, 0));

        // Then process the rest of the world objects
        var tilesToSpawn = new List<Vector2>();
        // The eight neighbours around the center give the fixed 3x3 pool of nine tiles that
        // RevealPartOfWorld later moves around.
        tilesToSpawn.Add(new Vector2(-1, 0));
        tilesToSpawn.Add(new Vector2(0, -1));
        tilesToSpawn.Add(new Vector2(1, 0));
        tilesToSpawn.Add(new Vector2(0, 1));
        tilesToSpawn.Add(new Vector2(-1, -1));
        tilesToSpawn.Add(new Vector2(1, -1));
        tilesToSpawn.Add(new Vector2(-1, 1));
        tilesToSpawn.Add(new Vector2(1, 1));
        
        // Spawn all these tiles
        foreach (Vector2 tileToSpawn in tilesToSpawn)
        {
            // Tell the system this tile was reaveled by adding it to the central coordinates list
            _reveals.Add(tileToSpawn);

            // Each clone is placed at its grid cell times the tile size, e.g. (1, -1) goes to x
            // 894.15, z -895.46.
            Transform newTile = Instantiate(_groundTemplate, Vector3.zero, _groundTemplate.rotation) as Transform;

            newTile.name = String.Format("ground_{0}x{1}", tileToSpawn.x, tileToSpawn.y);
            newTile.parent = _groundParent;
            // Names follow the "ground_XxY" pattern because tiles are later found by these names.
            newTile.position = new Vector3(tileToSpawn.x * _groundTileSize.x, 0, tileToSpawn.y * _groundTileSize.y);
        }
    }

    /// <summary>
    /// Calculates which tile is closest to the current world position.
    /// </summary>
    /// <param name="worldPos"> Position to compare to. </param>
    /// <returns> A vector2 representing the position of the closest ground tile. </returns>
    private Vector2 WorldPosToGroundTile(Vector3 worldPos)
    {
        // X rounds to the nearest tile center, since tiles are centered on multiples of the size;
        // Z uses a ceiling instead, e.g. z 10 gives tile 1, while z 0 gives 0.
        Vector2 newTile = new Vector2(
            Mathf.FloorToInt((worldPos.x + _groundTileSize.x * 0.5f) / _groundTileSize.x),
            Mathf.CeilToInt(worldPos.z / _groundTileSize.y));
        return newTile;
    }

    /// <summary>
    /// Moves the camera to a position and reveal its surroundings if needed.
    /// </summary>
    /// <param name="world"> Whether the position is a point on the world grid or not. </param>
    /// <param name="cx"> Parameter to pass to the position.</param>
    /// <param name="cy"> Parameter to pass to the position. </param>
    /// <param name="cz"> Parameter to pass to the position. </param>
    /// <param name="fast"> Skip the transition if true. </param>
    public void MoveCameraToPositionAndReveal(bool world = false, float cx = 0, float cy = 0, float cz = 0, bool fast = false)
    {
        // For world coordinates cy is the Z position and the camera keeps its height; cz is passed
        // on to the camera.
        Vector3 position = new Vector3(cx, Init.Instance.mainCamera.transform.position.y, cy);

        if (!world)
        {
            // Grid input is truncated to ints before conversion, so fractional grid positions are
            // lost.
            position = Map.GridToWorldPos(new Point((int)cx, (int)cy));
        }

        // Tiles are moved before the camera starts moving, so ground is in place at the
        // destination.
        RevealPartOfWorld(position);

        _camScript.goTo(position, fast, cz);
    }

    /// <summary>
    /// Reveals part of the world and hides parts that are too far away to be seen anymore.
    /// </summary>
    /// <param name="worldPos">Position in world, usually the espionage target or base position.</param>
    public void RevealPartOfWorld(Vector3 worldPos)
    {
        Vector2 gridPos = new Vector2(worldPos.x, worldPos.z);

        // Clamped to half the world size on each side; a world size of 0 pins both values to 0.
        _x = (int)Mathf.Clamp((int)gridPos.x, -_worldSize * 0.5f, _worldSize * 0.5f);
        _y = (int)Mathf.Clamp((int)gridPos.y, -_worldSize * 0.5f, _worldSize * 0.5f);

        //  Also make sure directly neighbouring tiles show up.
        Vector2 tileToReveal = WorldPosToGroundTile(worldPos);

        var tilesToHide = new List<Vector2>();
        var tilesToSpawn = new List<Vector2>();

        // The wanted set is always the 3x3 block around the target tile, the same count as the
        // pool.
        tilesToSpawn.Add(tileToReveal);
        tilesToSpawn.Add(new Vector2(tileToReveal.x - 1, tileToReveal.y));
        tilesToSpawn.Add(new Vector2(tileToReveal.x + 1, tileToReveal.y));
        tilesToSpawn.Add(new Vector2(tileToReveal.x, tileToReveal.y - 1));
        tilesToSpawn.Add(new Vector2(tileToReveal.x, tileToReveal.y + 1));
        tilesToSpawn.Add(new Vector2(tileToReveal.x - 1, tileToReveal.y - 1));
        tilesToSpawn.Add(new Vector2(tileToReveal.x + 1, tileToReveal.y - 1));
        tilesToSpawn.Add(new Vector2(tileToReveal.x - 1, tileToReveal.y + 1));
        tilesToSpawn.Add(new Vector2(tileToReveal.x + 1, tileToReveal.y + 1));

        // Any revealed tile outside the new block is free to be reused.
        foreach (Vector2 reveal in _reveals)
        {
            if (!tilesToSpawn.Contains(reveal))
            {
                tilesToHide.Add(reveal);
            }
        }

        // First check the "visible" tile
        foreach (Vector2 coords in tilesToSpawn)
        {
            // Skip tiles that are already in the _reveals list
            if (_reveals.Contains(coords))
            {
                continue;
            }
            
        /////////////////////////////////////////////
        // Reveal Code
            Vector2 revealedTile = tilesToHide.First();

            // Found by name, so tile names must stay in step with _reveals or this returns null.
            Transform ground = _groundParent.FindChild(String.Format("ground_{0}x{1}", revealedTile.x, revealedTile.y));

            ground.name = String.Format("ground_{0}x{1}", coords.x, coords.y);
            ground.position = new Vector3(
                coords.x * _groundTileSize.x,
                0,
                coords.y * _groundTileSize.y);

            // Re-enable base environment objects that were hidden at the tile's previous position
            Transform environment = ground.FindChild("CombinedMeshes/BasesEnvironment");
            foreach (Transform item in environment)
            {
                // Skip objects that are already active
                if (item.gameObject.activeSelf)
                {
                    continue;
                }

                // Environment objects hidden at the old spot must come back, since the moved tile
                // may no longer have own bases on it.
                item.gameObject.SetActive(true);
            }
            // Runs for every own base on each moved tile, so the cost grows with the number of
            // bases times the tiles moved.
            HideEnvironmentAtOwnBases();

        // End reveal code
        /////////////////////////////////////////////

            _reveals.Add(coords);

            // The list changes during the loop over tilesToSpawn, not over _reveals, so the
            // enumeration stays valid.
            _reveals.Remove(revealedTile);
            tilesToHide.RemoveAt(0);            
        }

        bool isNewWorld = true;

        // Groups positions into 100-unit sections, e.g. _x -50 gives section -1.
        Vector2 worldCoords = new Vector2(Mathf.Floor(_x / 100f), Mathf.Floor(_y / 100f));

        if (_worldReveals.Contains(worldCoords))
        {
            isNewWorld = false;
        }

        // Now check the rest of the tiles
        if(isNewWorld)
        {
            foreach (Vector2 coords in _worldReveals)
            {
                // A section counts as seen if it falls within a 3x3 block of sections starting at
                // an earlier one.
                if (worldCoords.x >= coords.x && worldCoords.x <= coords.x + 2 && worldCoords.y >= coords.y && worldCoords.y <= coords.y + 2)
                {
                    isNewWorld = false;
                }
            }

        }

        if(isNewWorld)
            _worldReveals.Add(worldCoords);
    }

    /// <summary>
    /// Hides base environments on all player owned bases
    /// </summary>
    public void HideEnvironmentAtOwnBases()
    {
        var user = ((ClientUser) UserObject.MyUser);
        // Only bases on tiles in the scene get hidden; missing tiles are skipped in
        // HideEnvironmentOnBaseSite.
        for (int i = 0; i < user.Bases.Count; ++i)
        {
            ClientPlayerBase userBase = user.Bases[i];
            Vector3 basePos = Map.GridToWorldPos(new Point(userBase.X(), userBase.Y()));
            HideEnvironmentAtBase(basePos, true);
        }
    }

    public void UpdateStrategyIconInfo()
    {
        var user = ((ClientUser)UserObject.MyUser);
        for (int i = 0; i < user.Bases.Count; ++i)
        {
            OwnBase ownBase = user.Bases[i].ToOwnBase();
            if (ownBase.BaseInteractionInstance != null)
            {
                ownBase.BaseInteractionInstance.UpdateInfo(ownBase);
            }
        }
        // Per-base icons update first, then the pool refreshes all icons together.
        BaseInteractionPool.UpdateAllIconsInfo();
    }

    /// <summary>
    /// Hides the environment around a certain base.
    /// </summary>
    /// <param name="worldPos"> Point in the world's coordinates. </param>
    public void HideEnvironmentAtBase(Vector3 worldPos, bool isOwnBase = false)
    {
        _shouldShowErrorInfo = isOwnBase;

        // Both sides use the X tile size, not the slightly taller Y size, for this grid lookup.
        var groundTileSizeWithDistance = new Vector2(
            _groundTileSize.x,
            _groundTileSize.x
            );

        Vector2 ground = WorldPosToGroundTile(worldPos);
        // X is measured from the tile edge on the side toward the center, so the slot number is
        // counted away from the origin.
        float x = worldPos.x - (ground.x * groundTileSizeWithDistance.x - Mathf.Sign(ground.x) * groundTileSizeWithDistance.x * 0.5f);
        float y = worldPos.z - ground.y * groundTileSizeWithDistance.y;
        Vector2 tileGridPos = new Vector2(
            Mathf.Abs(Mathf.CeilToInt(x / ClientWorldDistanceBetweenBaseCenters)),
            Mathf.Abs(Mathf.CeilToInt(y / (ClientWorldDistanceBetweenBaseCenters / 2))) + 1);

        // Invert the tile x for the side x of the system's center. This is due to the way the tile positions were
        // calculated: the tile was cut horizontally, not vertically (starting with a 11x0 base on 0x0, and ending
        // with a 11x21 tile.
        if (ground.x < 0)
        {
            tileGridPos.x = _basesPerTile.x - tileGridPos.x;
        }

        // Fix an incorrectly calculated X value based on: negative tiles, and positive tile 0x0 (which is on the left
        // side of tile -1x0).
        tileGridPos.x += Mathf.Sign(ground.x);
        
        // Add an extra x item onto the grid position if the resulting positive
        // coordinate is zero (Assuming that x is always 0 or more.)
        if (tileGridPos.x == 0)
        {
            tileGridPos.x++;
        }

        if (ground.y > 0)
        {
            tileGridPos.y += 1;
        }

        // Now that we know which position to hide, hide it
        HideEnvironmentOnBaseSite(ground, tileGridPos);
        // A base on a tile edge spans two tiles, so the neighbouring half is hidden as well.
        HideOtherHalfOfEnvironment(tileGridPos, ground);
    }

    /// <summary>
    /// Hides the environment around the other half of a base that's half underneath a ground tile.
    /// </summary>
    /// <param name="tileGridPos"> The tile coordinates. </param>
    /// <param name="tilePos"> The grid coordinates. </param>
    private void HideOtherHalfOfEnvironment(Vector2 tileGridPos, Vector2 tilePos)
    {
        // Only one edge is handled; a base in a corner slot has its other half hidden on a single
        // neighbouring tile only.
        if (tileGridPos.x == 1)
        {
            tilePos.x--;
            tileGridPos.x = _basesPerTile.x;
            HideEnvironmentOnBaseSite(tilePos, tileGridPos);
        }

        else if (tileGridPos.x == _basesPerTile.x)
        {
            tilePos.x++;
            tileGridPos.x = 1;
            HideEnvironmentOnBaseSite(tilePos, tileGridPos);
        }

        else if (tileGridPos.y == 1)
        {
            tilePos.y++;
            tileGridPos.y = _basesPerTile.y;
            HideEnvironmentOnBaseSite(tilePos, tileGridPos);
        }

        else if (tileGridPos.y == _basesPerTile.y)
        {
            tilePos.y--;
            tileGridPos.y = 1;
            HideEnvironmentOnBaseSite(tilePos, tileGridPos);
        }
    }

    /// <summary>
    /// Hides the environment on the base site specified by the parameters.
    /// </summary>
    /// <remarks>
    /// The parameters are used to access a specific GameObject directly by its name.
    /// </remarks>
    /// <param name="tilePos"> Position of the tiles in world, is used to load the correct world tile. </param>
    /// <param name="tileGridPos"> Position of the tile in the grid corresponding to the world tile, is used to look up
    /// its name within the parent world tile object.</param>
    private static void HideEnvironmentOnBaseSite(Vector2 tilePos, Vector2 tileGridPos)
    {
        // Load envGridSlot with correct information
        // envGridSlot is named entirely in reverse (y_x instead of x_y)

        var baseNameBuilder = new StringBuilder();

        baseNameBuilder.Append("Ground/ground_");
        baseNameBuilder.Append(tilePos.x);
        baseNameBuilder.Append("x");
        baseNameBuilder.Append(tilePos.y);
        // The slot name puts y before x, so the two values are added in reverse order.
        baseNameBuilder.Append("/CombinedMeshes/BasesEnvironment/_Combined Mesh [baseEnv_");
        baseNameBuilder.Append(tileGridPos.y);
        baseNameBuilder.Append("_");
        baseNameBuilder.Append(tileGridPos.x);
        baseNameBuilder.Append("]");
        
        // Get and flush GameObject!
        Transform tileGridSlot = _worldObject.transform.FindChild(baseNameBuilder.ToString());

        // A missing tile or slot is skipped, so bases on tiles not in the scene are ignored.
        if (tileGridSlot != null)
        {
            tileGridSlot.gameObject.SetActive(false);
        }
    }
}
