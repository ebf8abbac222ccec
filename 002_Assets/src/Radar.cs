/*
 * Shows the radar effect of the base that owns this building. Start calls load, which finds the
 * base and its RadarObject in the world hierarchy and activates the effect only when the building
 * is above level 0.
 */
using System.Linq;
using UnityEngine;
using Jalberel.Shared.Models.Dto;

public class Radar : PlayerBuilding
{
    private OwnBase _buildingBase;
    private GameObject _radar;

    private void Start()
    {
        load();
    }
    public void load()
    {
        // First() throws if no base of the user matches the building's BaseId.
        _buildingBase = ((OwnBase)UserObject.MyUser.Bases.First(x => x.Id == BuildingObj.Item.BaseId));

        // The path follows the pattern "Base/Gravel/{BaseType}_{BaseId}_{X}x{Y}/RadarObject".
        _radar = GameObject.FindGameObjectWithTag("world").transform.FindChild("Base/Gravel/" + _buildingBase.BaseType + "_" +
                                                  BuildingObj.Item.BaseId + "_" + _buildingBase.X() + "x" +
                                                  _buildingBase.Y() + "/RadarObject").gameObject;


        if (BuildingObj.Item.CurrentLevel() > 0) ActivateRadar();
    }

    public void ActivateRadar()
    {
        // The particle start size is set to the base's radar view distance, so the visual matches
        // the range.
        _radar.transform.Find("child1/child2").gameObject.GetComponent<ParticleSystem>().startSize = _buildingBase.GetRadarViewDistance();
        _radar.SetActive(true);
    }

    public void DeactivateRadar()
    {
        _radar.SetActive(false);
    }
}
