/*
 * Keeps a fixed pool of base icons, instantiated once in Awake, and maps world areas to blocks of
 * slots. Each tracked area owns a block of MaxBasesInArea consecutive slots, and a base id lookup
 * records which slot shows which base. When area data arrives or the visible areas change, the
 * area's block is refilled from WorldBaseManager's cache, and unused slots are parked and cleared.
 * Every other frame, Update shows icons inside a rectangle around the camera and hides the rest,
 * and static accessors let other code find or refresh an icon by base id.
 */
using System.Collections.Generic;
using System.Linq;
using Jalberel.Shared;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using UnityEngine;

public class BaseInteractionPool : MonoBehaviour
{

    public static int PoolSize;
    public static int MaxBasesInArea;
    public static int NumAreasToShow;
    public static bool[] UsedSpots;
    public static BaseInteraction[] BaseInteractions;
    /// <summary>
    /// Own base icons registered by BaseInteraction.SetupOwnPlayerBase.
    /// </summary>
    public static List<BaseInteraction> OwnBaseInteractions;

    private Transform _mainCamTransform;
    private bool _baseVisibilityCheckToggle;
    /// <summary>
    /// Base id to slot index, kept in step with the slots by SetupInteraction and
    /// ClearLookupForSlot.
    /// </summary>
    private static Dictionary<int, int> _baseInteractionsLookup;
    /// <summary>
    /// Tracked area location to area index 0 to NumAreasToShow - 1; the index picks the slot block.
    /// </summary>
    private static Dictionary<Point, int> _areas;

    public void Awake()
    {
        MaxBasesInArea = 110;
        NumAreasToShow = 4;
        // 110 bases per area times 4 areas gives 440 slots.
        PoolSize = MaxBasesInArea * NumAreasToShow;
        BaseInteractions = new BaseInteraction[PoolSize];
        OwnBaseInteractions = new List<BaseInteraction>();
        _baseInteractionsLookup = new Dictionary<int, int>(PoolSize);
        _areas = new Dictionary<Point, int>();
        UsedSpots = new bool[PoolSize];
        _mainCamTransform = Init.Instance.mainCamera.transform;

        // The pool and areas are built here, so the static methods below depend on this Awake
        // having run.
        SetupBaseInteractions();
        SetupAreas();
    }

    private void Update()
    {
        _baseVisibilityCheckToggle = !_baseVisibilityCheckToggle;
        //Only do this every other frame :)
        var camPos = _mainCamTransform.position;
        if (_baseVisibilityCheckToggle)
        {
            // Half extents come from the camera's pixel size and are compared directly with world
            // positions; e.g. pixelWidth 1920 and pixelHeight 1080 give 960 across and about 454
            // up either side of the camera.
            var camVisibleWorldWidth = Init.Instance.mainCamera.pixelWidth * 0.5f;
            var camVisibleWorldHeight = Init.Instance.mainCamera.pixelHeight * 0.42f;

            for (int i = 0; i < BaseInteractions.Length; i++)
            {
                var currentBase = BaseInteractions[i];
                var trPosition = currentBase.TheTransform.position;
                if (trPosition.x > camPos.x - camVisibleWorldWidth &&
                    trPosition.x < camPos.x + camVisibleWorldWidth &&
                    trPosition.y > camPos.y - camVisibleWorldHeight &&
                    trPosition.y < camPos.y + camVisibleWorldHeight)
                {
                    // Icons entering view are not shown while the tutorial runs.
                    if (!currentBase.RootObject.activeSelf  && !Assets.Tutorial.Scripts.TutorialManager.Instance.InTutorial)
                    {
                        currentBase.ShowInteraction();
                    }
                }
                else if (currentBase.RootObject.activeSelf)
                {
                    currentBase.HideInteraction();
                }
            }
        }
    }

    private static void SetupBaseInteractions()
    {
        // Each slot is a fresh BaseIcon prefab under World/StrategyIcons, named by its slot index.
        var baseInteractionGameObject = Resources.Load<GameObject>("Prefabs/BaseIcon");
        var parent = GameObject.Find("World/StrategyIcons").transform;
        for (int i = 0; i < PoolSize; i++)
        {
            var baseInteractionTransform = Instantiate(baseInteractionGameObject);
            baseInteractionTransform.transform.SetParent(parent);
            baseInteractionTransform.name = "BaseInteraction_" + i;

            var baseInteraction = baseInteractionTransform.transform.FindChild("Icon").GetComponent<BaseInteraction>();
            // An empty ClientBase keeps TheBase non-null until a real base is assigned.
            baseInteraction.TheBase = new ClientBase();
            BaseInteractions[i] = baseInteraction;
            BaseInteractions[i].HideInteraction();

            baseInteraction.DisableOccupationFigure();
        }
    }

    private static void SetupAreas()
    {
        //Put any initial areas in the dictionary
        for (int index = 0; index < NumAreasToShow; index++)
        {
            // Seeds one key per area index, stepping along the diagonal from Map.WorldRadius, so
            // indexes 0 to 3 are all taken before any real area arrives and UpdateVisibleAreas can
            // reassign them.
            _areas.Add(new Point(Map.WorldRadius + index, Map.WorldRadius + index), index);
        }
    }

    public static void OnBasesInAreasReceived(List<ClientBaseArea> areas)
    {
        // Only the Locations matter; a duplicate Location in the list makes Dictionary.Add throw
        // ArgumentException.
        var receivedAreas = new Dictionary<Point, bool>();
        foreach (var area in areas)
        {
            receivedAreas.Add(area.Location, false);
        }

        if (receivedAreas.Count > 0)
        {
            CachedInformationUpdated(receivedAreas);
        }
    }

    public static void CachedInformationUpdated(Dictionary<Point, bool> newAreas)
    {

        // Only areas already tracked are refilled; received areas not in _areas are ignored until
        // UpdateVisibleAreas maps them.
        foreach (var area in _areas)
        {
            if (newAreas.ContainsKey(area.Key))
            {
                UpdateAreaInformationFromCache(area.Key);
            }
        }
    }

    public static void UpdateVisibleAreas(Dictionary<Point, bool> newAreas)
    {
        foreach (var area in newAreas)
        {
            // Example: tracked A:0, B:1, C:2, D:3 and new A, B, C, E. E is untracked and D is the
            // first tracked area not in the new set, so E takes index 3 and slots 330 to 439 are
            // refilled for E.
            if (!_areas.ContainsKey(area.Key))
            {
                var keyToRemove = new Point();
                foreach (var currentArea in _areas)
                {
                    if (!newAreas.ContainsKey(currentArea.Key))
                    {
                        keyToRemove = currentArea.Key;
                        break;
                    }
                }

                // If every tracked area is still wanted, keyToRemove stays new Point() and the
                // swap happens only if that key itself is tracked.
                if (_areas.ContainsKey(keyToRemove))
                {
                    var keyValue = _areas[keyToRemove];

                    //Try and move areas key instead of removing it, so that areas are not removed, and then added so no bases stored from the same area disappear
                    _areas.Remove(keyToRemove);
                    _areas.Add(area.Key, keyValue);

                    UpdateAreaInformationFromCache(area.Key);
                }
            }
        }
    }

    private static void UpdateAreaInformationFromCache(Point newArea)
    {
        List<ClientBase> basesInArea = WorldBaseManager.Instance.Repository.GetBasesInAreaFromCache(newArea);

        // The slot block starts at area index times MaxBasesInArea, e.g. index 2 covers slots 220
        // to 329; at most 110 bases of an area are shown and further cached ones are skipped.
        var basesStartInArrayFrom = _areas[newArea] * MaxBasesInArea;
        var baseCounter = 0;
        for (int i = basesStartInArrayFrom; i < basesStartInArrayFrom + MaxBasesInArea; i++)
        {
            if (baseCounter < basesInArea.Count)
                SetupInteraction(basesInArea[baseCounter], i);
            else
            {
                // Slots past the area's base count are hidden, dropped from the lookup, parked at
                // float.MinValue x and z far outside the camera box so Update keeps them hidden,
                // and left with a null TheBase.
                BaseInteractions[i].HideInteraction();
                ClearLookupForSlot(i);
                BaseInteractions[i].transform.parent.position = new Vector3(float.MinValue, 100, float.MinValue);
                BaseInteractions[i].TheBase = null;
            }
            baseCounter++;
        }
    }

    public static void UpdateInteraction(ClientBase theBase)
    {
        // Only bases currently shown in a slot are refreshed; other ids are ignored.
        if (_baseInteractionsLookup.ContainsKey(theBase.Id))
        {
            SetupInteraction(theBase, _baseInteractionsLookup[theBase.Id]);
        }
    }

    public static void RemoveInteractionBase(int baseId)
    {
        if (!_baseInteractionsLookup.ContainsKey(baseId)) return;

        // Parks the slot and clears TheBase but leaves the lookup entry, so
        // GetBaseInteractionByBaseId still returns this slot with a null TheBase; it also moves
        // the shared selection quad next to the parked root.
        var interaction = BaseInteractions[_baseInteractionsLookup[baseId]];
        interaction.transform.parent.position = new Vector3(float.MinValue, 100, float.MinValue);
        interaction.PlaceSelectionCircle();
        interaction.TheBase = null;
    }

    private static void ClearLookupForSlot(int index)
    {
        var previousBase = BaseInteractions[index].TheBase;
        // Removes the entry only when it still points at this slot, so a base that has since moved
        // to another slot keeps its mapping.
        if (previousBase != null && _baseInteractionsLookup.ContainsKey(previousBase.Id) && _baseInteractionsLookup[previousBase.Id] == index)
            _baseInteractionsLookup.Remove(previousBase.Id);
    }

    private static void SetupInteraction(ClientBase theBase, int index)
    {
        // The slot's previous base loses its entry first, then this base's id maps to this slot,
        // replacing any older slot, which keeps its icon until refilled.
        ClearLookupForSlot(index);
        if (!_baseInteractionsLookup.ContainsKey(theBase.Id))
        {
            _baseInteractionsLookup.Add(theBase.Id, index);
        }
        else
        {
            _baseInteractionsLookup[theBase.Id] = index;
        }

        var currentBaseInteraction = BaseInteractions[index];
        // Skips the redraw when TheBase == theBase; UpdateAllIconsInfo calls UpdateInfo directly
        // instead.
        if (currentBaseInteraction.TheBase == theBase)
            return;
        currentBaseInteraction.TheBase = theBase;
        
        Vector3 newPosition = Map.GridToWorldPos(theBase.Bounds.Center);

        // Icons sit 100 units above the world point of the base's grid centre.
        currentBaseInteraction.transform.parent.position = newPosition + new Vector3(0,100,0);
        currentBaseInteraction.DisableOccupationFigure();
        // Base types without a case keep the prefab sprite and previous icon state, then still get
        // UpdateInfo.
        switch (theBase.BaseType)
        {
            case BaseType.PlayerBase:
                currentBaseInteraction.SetupOtherPlayerBase();
                break;
            case BaseType.Meteorite:
                currentBaseInteraction.SetupResourceTile(BaseIconType.ZombieIcon, "icon_crater");
                break;
            case BaseType.OilTile:
                currentBaseInteraction.SetupResourceTile(BaseIconType.OilIcon, "icon_oil");
                break;
            case BaseType.FoodTile:
                currentBaseInteraction.SetupResourceTile(BaseIconType.FoodIcon, "icon_food");
                break;
            case BaseType.GoldTile:
                currentBaseInteraction.SetupResourceTile(BaseIconType.GoldIcon, "icon_gold");
                break;
            case BaseType.MetalTile:
                currentBaseInteraction.SetupResourceTile(BaseIconType.MoneyIcon, "icon_money");
                break;
            case BaseType.City:
                currentBaseInteraction.SetupEmptySpot();
                break;
        }
        currentBaseInteraction.UpdateInfo(theBase);
    }

    public static void UpdateAllIconsInfo()
    {
        for (int i = 0; i < BaseInteractions.Length; i++)
        {
            var currentInteraction = BaseInteractions[i];
            // Only player bases are refreshed, so their labels and own, alliance or enemy level
            // sprites recompute from current user data.
            if (currentInteraction.TheBase != null && currentInteraction.TheBase.BaseType == BaseType.PlayerBase)
                currentInteraction.UpdateInfo(currentInteraction.TheBase);
        }
    }

    public static ClientBase GetClientBaseByBaseId(int baseId)
    {
        if (_baseInteractionsLookup.ContainsKey(baseId))
        {
            return BaseInteractions[_baseInteractionsLookup[baseId]].TheBase;
        }
        return null;
    }

    public static BaseInteraction GetBaseInteractionByBaseId(int baseId)
    {
        if (_baseInteractionsLookup.ContainsKey(baseId))
        {
            return BaseInteractions[_baseInteractionsLookup[baseId]];
        }
        return null;
    }

    public static Vector2 GetAreaFromPosition(Vector3 position)
    {
        var gridPos = Map.WorldToGridPos(position);

        // Area coordinates are the grid position divided by GameSettings.WorldAreaSize without
        // flooring, so a point halfway through an area gives a fractional value such as 2.5.
        var calcVector = new Vector2((float)gridPos.X / GameSettings.WorldAreaSize, (float)gridPos.Y / GameSettings.WorldAreaSize);
        return calcVector;
    }

}
