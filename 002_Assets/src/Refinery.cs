/*
 * Sells a base's stored oil for metal and shows smoke while the refinery is above level 0. Load
 * must run before sell, because it resolves the owning base. sell prices all stored oil by the
 * refinery level, queues a server request, and applies the result locally right away by emptying
 * the oil tanks and adding metal.
 */
using System.Linq;
using WelveRix.Network;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Services;
using UnityEngine;
using System.Collections.Generic;

public class Refinery : MonoBehaviour
{
    public PlayerBuildingObject BuildingObj;
    private OwnBase _thisBase;
    private ParticleSystem _smokeParticles;

    public void Load()
    {
        LoadSmokeParticles();
        // Throws if the user owns no base with this BaseId.
        _thisBase = (OwnBase)UserObject.MyUser.Bases.First(x => x.Id == BuildingObj.Item.BaseId);
    }
    
    public void sell()
    {
        var thisBuilding = BuildingObj;

        if (thisBuilding.Item.IsDamaged)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(421), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        float itemsCount = _thisBase.GetResourceAmount(GameObjectId.OilTank);

        if (itemsCount < 1)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(109), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        // The price is the amount times the per-unit value at the current level. For example, 200
        // oil at a value of 3 gives 600.
        float money = itemsCount * ServiceLocator<IGameBalanceHandler>.Service.OilValueAtLevel(thisBuilding.Item.CurrentLevel());

        if (itemsCount <= 0)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(108), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        if (money <= 0)
        {
            AlertsManager.Instance.Add(LanguageManager.getText(109), HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }


        // The local update below runs immediately, without waiting for the server's reply.
        ClientRequestQueue.AddItem(new SellOilRequest(_thisBase.Id, thisBuilding.Item.Id, itemsCount), SellOilSuccess, null, thisBuilding);

        AudioHandler.Instance.FxManager.PlayOneShot("oil_collect", 1);

        // Tanks are listed by the OilTank id, the same id oil pumps store into.
        List<GraphicalBaseObject> allOilTanks =
            _thisBase.GetBuildingObjectsOfType(GameObjectId.OilTank);

        // Empty oiltanks
        foreach (OilTank ot in allOilTanks.Where(ot => ot.isBuilt()).Select(graphicalBaseObject => graphicalBaseObject.GetComponent<OilTank>()))
        {
            // Tanks are drained in list order. For example, selling 200 from tanks holding 150 and
            // 100 empties the first and leaves 50 in the second.
            if (ot.CurrentAmount >= itemsCount)
            {
                ot.CurrentAmount -= itemsCount;
                itemsCount = 0;
                continue;
            }

            itemsCount -= ot.CurrentAmount;
            ot.CurrentAmount = 0;
        }

        UserObject.Instance.UserBaseUiValues.UpdateOilValueUi();
        // Casting to int drops any fractional part of the sale value.
        _thisBase.IncreaseMetal((int)money);
    }

    private void SellOilSuccess(WelveRix.Network.Response response)
    {
    }

    public void LoadSmokeParticles()
    {
        // Level 0 gets no smoke; otherwise the position is chosen by index level - 1.
        if (BuildingObj.Item.CurrentLevel() > 0)
            _smokeParticles = ParticleManager.Instance.AttachEffectPrefab(BuildingObj.transform, ParticleManager.Instance.RefinerySmokePrefab, SmokeParticlePos[BuildingObj.Item.CurrentLevel() - 1]);
    }

    /// <summary>
    /// Ten entries covering levels 1 to 10.
    /// </summary>
    public static readonly Vector3[] SmokeParticlePos =
    {
        new Vector3(2.88f, 1f, 4.65f), 
        new Vector3(2.68f, 1f, 5.2f),
        new Vector3(2.68f, 1f, 5.8f), 
        new Vector3(2.48f, 1f, 6.3f), 
        new Vector3(2.48f, 1f, 6.3f),
        new Vector3(2.7f, 1f, 6.8f),
        new Vector3(2.7f, 1f, 7f),     
        new Vector3(2.7f, 1f, 7.5f),
        new Vector3(2.7f, 1f, 7.5f),
        new Vector3(2.48f, 1f, 7.8f), 
        
    };

    public void DestroySmokeParticles()
    {
        if (_smokeParticles.gameObject != null) Destroy(_smokeParticles.gameObject);
    }
}
