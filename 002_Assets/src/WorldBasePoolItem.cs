/*
 * Holds one pooled world-map base: its ClientBase data, a GameObject for each ground kind, the
 * horde and the wall, and its building objects. Only ClientBase is set on construction.
 */
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Util;
using System.Collections.Generic;
using UnityEngine;

public class WorldBasePoolItem
{
    public ClientBase ClientBase;
    public GameObject PlayerGround;
    public GameObject ZombieGround;
    public GameObject ZombieHorde;
    public GameObject OilGround;
    public GameObject FoodGround;
    public GameObject GoldGround;
    public GameObject MetalGround;
    public GameObject Wall;

    public List<WorldBaseBuildingObject> BuildingObjects;

    public WorldBasePoolItem()
    {
        ClientBase = new ClientBase();
    }
}
