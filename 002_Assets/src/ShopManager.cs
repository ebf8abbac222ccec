/*
 * Drives two shop UI pieces. The first is the finish-building-now prompt, which shows the speed-up
 * cost of the building nearest completion. The second is the counter tag on the shop button. Awake
 * caches the prompt objects under Init's UI root, so Init.Instance must already exist at that
 * point. Start picks up a tag clone if one is already there. UpdateShopNewTag defers the refresh
 * by one second; the refresh creates the tag if it is missing, then shows the shop's total tag
 * count or hides the tag when the count is zero.
 */
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Handlers;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Services;

using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ShopManager : MonoBehaviour
{
    public static ShopManager Instance;

    [HideInInspector]
    public GameObjectId LastClickedShopItemId;

    [HideInInspector]
    public List<ShopContentItem> ContentItems = new List<ShopContentItem>();

    public GameObject NewTag;

    private GameObject _finishBuildingNow;
    private TMPro.TextMeshPro _finishGoldLabel;

    /// <summary>
    /// The tag under the shop button. Start finds it if it already exists; otherwise it is created
    /// on the first refresh.
    /// </summary>
    private Transform _shopBtnNewTag;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
        }

        _finishBuildingNow = Init.Instance.UiObjectsRoot.FindChild("FinishBuildingNow").gameObject;
        _finishGoldLabel = _finishBuildingNow.FindChild("bg/finishNearestConstruction/goldLabel").GetComponent<TMPro.TextMeshPro>();
    }

    private void Start()
    {
        _shopBtnNewTag = Init.Instance.UiObjectsRoot.FindChild("ShopBtn/NewTag(Clone)");
    }

    public void PurchaseItem(string productId)
    {
        IAPManager.Instance.MakePurchase(productId);
    }

    public void FinishConstructionQueryOpen()
    {
        // The `as` cast yields null when there is no nearest building or it is not a
        // PlayerBuildingObject, and the prompt then stays closed.
        var nearestBuild = World.Instance.CurrentBase.GetBuildingNearestCompletion() as PlayerBuildingObject;

        if(nearestBuild == null)
        {
            return;
        }
        var nearestBuildTime = nearestBuild.TimeLeftBasedOnOneCivilian();
        // The balance handler prices the remaining time. A cost of zero shows a fixed localized
        // text instead of a number.
        var cost = ServiceLocator<IGameBalanceHandler>.Service.SpeedupCostCanBeFree(nearestBuildTime).Amount;

        if (cost == 0)
        {
            _finishGoldLabel.text = LanguageManager.getText(86);
        }
        else
        {
            _finishGoldLabel.text = cost.ToString();
        }

        _finishBuildingNow.SetActive(true);
    }

    public void FinishConstructionQueryClose()
    {
        _finishBuildingNow.SetActive(false);
    }

    public void LoadNewTags()
    {
        UpdateShopNewTag();
    }

    private void CreateShopButtonTagIfMissing()
    {
        var shopBtnObj = Init.Instance.UiObjectsRoot.FindChild("ShopBtn").gameObject;

        if (shopBtnObj == null)
        {
            return;
        }

        // The tag is built only once. Later calls find the cached transform non-null and do
        // nothing.
        if (_shopBtnNewTag == null)
        {
            // Instantiates the NewTag prefab under the button, anchors it at a relative offset of
            // (-0.2, 0.2) from the button and resets its scale, since the prefab's own anchor and
            // scale are not used here.
            _shopBtnNewTag = NGUITools.AddChild(shopBtnObj, NewTag).transform;
            _shopBtnNewTag.GetComponent<UIAnchor>().container = shopBtnObj;
            _shopBtnNewTag.GetComponent<UIAnchor>().relativeOffset = new Vector2(-0.2f, 0.2f);
            _shopBtnNewTag.localScale = Vector3.one;

            _shopBtnNewTag.FindChild("glow").GetComponent<UISprite>().depth = 5;
            _shopBtnNewTag.FindChild("text").GetComponent<TMPro.TextMeshPro>().sortingOrder = 6;
        }
    }

    public void UpdateShopNewTag()
    {
        // Invoke calls the method by its string name, so renaming DoUpdateOnShowNewTag breaks this
        // without any compile error. Each call made within the second schedules its own refresh.
        Invoke("DoUpdateOnShowNewTag", 1);
    }

    private void DoUpdateOnShowNewTag()
    {
        CreateShopButtonTagIfMissing();

        var tagObjTextComp = _shopBtnNewTag.FindChild("text").GetComponent<TMPro.TextMeshPro>();
        var tagCount = ViewManager.Instance.Shop.GetTotalTagCount();

        // Any count above zero is shown as text. Otherwise the text is cleared and the tag is
        // hidden.
        if (tagCount > 0)
        {
            tagObjTextComp.text = tagCount.ToString();
            _shopBtnNewTag.gameObject.SetActive(true);
        }
        else
        {
            tagObjTextComp.text = string.Empty;
            _shopBtnNewTag.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts buildings whose "shoptag" plus key pref equals 1; for example, keys A and B with
    /// prefs 1 and 0 give 1. Keys already counted are skipped.
    /// </summary>
    private int GetNewTagCount()
    {
        var openedBuildings = new List<GameObjectId>();

        for (int i = 0; i < GameObjects.Buildings.Count; i++)
        {
            var building = GameObjects.Buildings.ElementAt(i);

            if (openedBuildings.Contains(building.Key))
            {
                continue;
            }

            var pref = "shoptag" + building.Key;

            if (PlayerPrefsManager.HasKey(pref))
            {
                if (PlayerPrefsManager.GetInt(pref) == 1)
                {
                    openedBuildings.Add(building.Key);
                }
            }
        }

        return openedBuildings.Count;
    }
}
