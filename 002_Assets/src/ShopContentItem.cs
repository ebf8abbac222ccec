/*
 * Controls one shop tile: Initialize caches its child widgets, reset restores the default
 * purchasable look, and disable grays the tile and turns off its button. CallToggleDetails spins
 * the tile on its Y axis and, while it is edge-on at 90 degrees, swaps the lock-reason view for
 * the detail text or back. Initialize must run before reset, disable or a flip, since those all
 * use the cached fields.
 */
using System;
using System.Collections;
using Jalberel.Shared.Enums;
using TMPro;
using UnityEngine;

public class ShopContentItem : MonoBehaviour
{
    [HideInInspector]
    public UISprite MoneyBg;
    [HideInInspector]
    public UISprite MoneyIcon;
    [HideInInspector]
    public UISprite LockIcon;
    [HideInInspector]
    public UISprite GoldIcon;
    [HideInInspector]
    public UISprite Img;
    [HideInInspector]
    public TextMeshPro BuiltVal;
    [HideInInspector]
    public TextMeshPro ClockVal;
    [HideInInspector]
    public TextMeshPro Detail;
    [HideInInspector]
    public TextMeshPro MoneyVal;
    [HideInInspector]
    public TextMeshPro Uname;
    [HideInInspector]
    public TextMeshPro LockReason;
    [HideInInspector]
    public Visibility Locked;
    [HideInInspector]
    public string LockMessage = string.Empty;
    private GameObject _disabledOverlay;
    [HideInInspector]
    public GameObjectId Type;
    [HideInInspector]
    public bool NotAvailable;
    [HideInInspector]
    public int ShopOrderIndex;
    private GameObject _buildinginfo;
    private bool _showingDetails;
    private Visibility _money;

    /// <summary>
    /// The child paths are fixed, so a missing child makes its lookup throw here.
    /// </summary>
    public void Initialize()
    {
        MoneyBg = base.transform.FindChild("money/money").GetComponent<UISprite>();
        MoneyIcon = base.transform.FindChild("money/moneyIcon").GetComponent<UISprite>();
        GoldIcon = base.transform.FindChild("money/goldIcon").GetComponent<UISprite>();
        Img = base.transform.FindChild("img").GetComponent<UISprite>();
        BuiltVal = base.transform.FindChild("builtVal").GetComponent<TextMeshPro>();
        ClockVal = base.transform.FindChild("clockVal").GetComponent<TextMeshPro>();
        Detail = base.transform.FindChild("detail").GetComponent<TextMeshPro>();
        MoneyVal = base.transform.FindChild("money/moneyVal").GetComponent<TextMeshPro>();
        Uname = base.transform.FindChild("name").GetComponent<TextMeshPro>();
        LockReason = base.transform.FindChild("lockReason").GetComponent<TextMeshPro>();
        _disabledOverlay = base.transform.FindChild("shopContentItemOverlay").gameObject;
        _buildinginfo = base.transform.FindChild("shopBuildingInfo_0").gameObject;
        Locked = base.transform.FindChild("lock").GetComponent<Visibility>();
        _money = base.transform.FindChild("money").GetComponent<Visibility>();
    }

    /// <summary>
    /// Returns a reused tile to the default look: money shown, lock hidden at once, green price,
    /// info icon, enabled button, no overlay and the detail side off. Rotation is not touched, so a
    /// flip that is still running keeps going.
    /// </summary>
    public void reset()
    {
        Locked.hideInstantly();
        _money.show();
        LockReason.gameObject.SetActive(true);
        Detail.gameObject.SetActive(false);
        MoneyIcon.enabled = true;
        GoldIcon.enabled = false;
        MoneyBg.spriteName = "buttonGreenWideThinLit";
        MoneyBg.color = Color.white;
        MoneyVal.color = Colors.MoneyGreen;
        BuiltVal.color = Color.white;
        LockReason.text = string.Empty;
        MoneyVal.alignment = TextAlignmentOptions.Center;
        _buildinginfo.GetComponent<UIButton>().normalSprite = "infoMini";
        _buildinginfo.GetComponent<UISprite>().spriteName = "infoMini";
        _showingDetails = false;
        GetComponent<UIButton>().enabled = true;
        GetComponent<UIButton>().normalSprite = "shopItemBg";
        GetComponent<UISprite>().spriteName = "shopItemBg";
        _disabledOverlay.SetActive(false);
    }

    /// <summary>
    /// Grays the tile and disables its button, leaving text, icons and lock state as they are.
    /// </summary>
    public void disable()
    {
        GetComponent<UIButton>().enabled = false;
        GetComponent<UIButton>().normalSprite = "shopItemBggray";
        GetComponent<UISprite>().spriteName = "shopItemBggray";
        MoneyBg.spriteName = "button";
        MoneyBg.color = Color.gray;
        _disabledOverlay.SetActive(true);
    }

    public void CallToggleDetails()
    {
        StartCoroutine(ToggleDetails());
    }

    /// <summary>
    /// The flag flips first so that SwapDetails, called at 90 degrees, shows the new side. The tile
    /// turns 15 degrees per fixed update: six steps up to 90, the swap while edge-on, then six
    /// steps back to 0. Rotation starts from zero each time, and the X and Z angles are also set to
    /// zero.
    /// </summary>
    public IEnumerator ToggleDetails()
    {
        _showingDetails = !_showingDetails;
        Vector3 newRotation = Vector3.zero;
        while (newRotation.y < 90)
        {
            newRotation.y += 15;
            transform.eulerAngles = newRotation;
            yield return new WaitForFixedUpdate();
        }
        SwapDetails();
        while (newRotation.y > 0)
        {
            newRotation.y -= 15;
            transform.eulerAngles = newRotation;
            yield return new WaitForFixedUpdate();
        }
    }

    private void SwapDetails()
    {
        // This is read before anything changes. When a lock reason is set, the overlay stays on
        // after leaving details, so a locked tile still looks blocked.
        bool hasLockMessage = LockReason.text != string.Empty;
        if (!_showingDetails)
        {
            LockReason.gameObject.SetActive(true);
            transform.FindChild("detail").gameObject.SetActive(false);
            _buildinginfo.GetComponent<UIButton>().normalSprite = "infoMini";
            _buildinginfo.GetComponent<UISprite>().spriteName = "infoMini";

            if (!hasLockMessage)
                _disabledOverlay.SetActive(false);
        }
        else
        {
            LockReason.gameObject.SetActive(false);
            transform.FindChild("lockReason").gameObject.SetActive(false);
            transform.FindChild("detail").gameObject.SetActive(true);
            // The overlay dims the tile while its details are shown.
            _disabledOverlay.SetActive(true);
            _buildinginfo.GetComponent<UIButton>().normalSprite = "backMini";
            _buildinginfo.GetComponent<UISprite>().spriteName = "backMini";
        }
    }
}
