/*
 * Drives a shop screen that moves between a category list, the in-game building list for one tab,
 * and a list of in-app purchase products. Setup loads the persisted "new" tags, then UpdateShop
 * either counts buildable items per category or rebuilds ShopContentItems for CurrentTab. Each
 * in-game entry is built from GameObjects.Buildings and the current base: its cost, its
 * built-versus-allowed count, and one of three locked states that also set its sort order. Buttons
 * in the lists are matched back to entries by a 1-based index in their Name, so ShopContentItems
 * must stay in the order the list was drawn. The tutorial limits which category can be opened and
 * blocks going back or closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.MarkUX.ViewModels.Models;
using Assets.Tutorial.Scripts;
using BestHTTP.Extensions;
using MarkUX;
using MarkUX.Views;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Shared;
using TMPro;
using UnityEngine;
using Structure = Jalberel.Shared.Enums.GameObjectId;

public class ShopView : CustomView
{
    /// <summary>
    /// ContentView, IapView and CategoryView pick the visible panel; each view switch in this class
    /// sets all three together, so one is true after the switch.
    /// </summary>
    public bool ContentView;
    public bool IapView;

    /// <summary>
    /// Counts of buildings per category that can be built right now, filled by UpdateCategoryTags
    /// and summed by GetTotalTagCount.
    /// </summary>
    public int ProductionNewAmount;
    public int ResourcesNewAmount;
    public int DefenceNewAmount;
    public int SpecialNewAmount;

    /// <summary>
    /// Per-category badge flags: set true by UpdateCategoryTags when a tab has a buildable item,
    /// and cleared by RemoveShopTags once that tab's list has been built.
    /// </summary>
    public bool ProductionIsNew;
    public bool ResourcesIsNew;
    public bool SpecialIsNew;
    public bool DefenceIsNew;

    public string DescriptionText;
    public string DescriptionTitle;
    public bool ShowDescription;

    public CustomFlowList Categories;
    public Panel Content_Panel;

    public string Money;
    public string Gold;

    public bool CategoryView = true;
    public bool CloseEnabled = true;
    public bool CanScroll = true;

    /// <summary>
    /// Rows of the currently shown list, sorted by SortIndex then CostValue; button handlers index
    /// into it with the button name minus one.
    /// </summary>
    public List<ShopItemPresentation> ShopContentItems = new List<ShopItemPresentation>();

    public ShopTab CurrentTab = ShopTab.None;
    private ShopTab _preselectedTab = ShopTab.None;

    /// <summary>
    /// Tab of the last built list, used by UpdateList to skip rebuilding the IAP list on re-entry.
    /// </summary>
    private ShopTab _previousTab = ShopTab.None;

    /// <summary>
    /// Ids of buildings whose "shoptag" + id key holds 1 in PlayerPrefs; loaded in InitializeTags
    /// and removed as each tab is viewed.
    /// </summary>
    private List<GameObjectId> _shopTags;

    public override ViewType Type
    {
        get { return ViewType.Shop; }
    }

    /// <summary>
    /// Opening with ShopTab.Packages fills the IAP list at once. Any other tab value is dropped, because
    /// _preselectedTab is reset to None before Setup runs.
    /// </summary>
    public override void SetData(object data)
    {
        if (data is ShopTab)
        {
            _preselectedTab = (ShopTab) data;


            if (_preselectedTab == ShopTab.Packages)
            {
                CurrentTab = _preselectedTab;
                SetValue(() => CurrentTab, _preselectedTab);

                SetValue(() => CategoryView, false);
                SetValue(() => IapView, true);
                SetValue(() => ContentView, false);

                var iapData = UpdateIAPList();
                iapData = iapData.OrderBy(p => p.SortIndex).ThenBy(p => p.CostValue).ToList();

                ShopContentItems.Clear();
                ShopContentItems.AddRange(iapData);
                SetChanged(() => ShopContentItems);

                _previousTab = ShopTab.Packages;
            }
        }

        _preselectedTab = ShopTab.None;
    }

    /// <summary>
    /// Tags must be loaded before the content list, because UpdateInGameList reads _shopTags to
    /// mark entries as new.
    /// </summary>
    public override void Setup()
    {
        InitializePreselectedTab();
        InitializeTags();
        InitializeContentList();

        // Scrolling is switched off for the whole tutorial.
        SetValue(() => CanScroll, !TutorialManager.Instance.InTutorial);
    }

    private void InitializePreselectedTab()
    {
        if (_preselectedTab == ShopTab.None)
            return;
    }


    private void InitializeTags()
    {
        SetValue(() => ProductionIsNew, false);
        SetValue(() => ResourcesIsNew, false);
        SetValue(() => DefenceIsNew, false);
        SetValue(() => SpecialIsNew, false);

        // The list is rebuilt from scratch on each Setup, so tags removed from PlayerPrefs in an
        // earlier visit do not come back.
        _shopTags = new List<GameObjectId>();

        ProductionNewAmount = 0;
        ResourcesNewAmount = 0;
        DefenceNewAmount = 0;
        SpecialNewAmount = 0;

        for (var i = 0; i < GameObjects.Buildings.Count; i++)
        {
            var shopitem = GameObjects.Buildings.ElementAt(i);
            if (_shopTags.Contains(shopitem.Key))
                continue;

            var tagString = "shoptag" + shopitem.Key;
            // Only the stored value 1 counts as tagged; a missing key reads as the default 0.
            var exists = PlayerPrefsManager.GetInt(tagString, 0) == 1;
            if (exists)
                _shopTags.Add(shopitem.Key);
        }
    }

    /// <summary>
    /// Returns the view to the category list whenever it is disabled, so the next opening does not
    /// show a stale tab.
    /// </summary>
    private void OnDisable()
    {
        SetValue(() => CurrentTab, ShopTab.None);
        SetValue(() => CategoryView, true);
        SetValue(() => ContentView, false);
        SetValue(() => IapView, false);
    }

    private void InitializeContentList()
    {
        UpdateShop();
    }


    /// <summary>
    /// With no tab chosen it shows categories and refreshes the per-category counts; otherwise it
    /// refreshes the currency strings and rebuilds the list for CurrentTab.
    /// </summary>
    private void UpdateShop()
    {
        if (CurrentTab == ShopTab.None)
        {
            SetValue(() => CategoryView, true);
            SetValue(() => ContentView, false);
            SetValue(() => IapView, false);

            UpdateCategoryTags();
        }
        else
        {
            UpdateResources();
            UpdateList();
        }
    }


    /// <summary>
    /// Recounts first, so the total reflects the current base and player level rather than an
    /// earlier count.
    /// </summary>
    public int GetTotalTagCount()
    {
        UpdateCategoryTags();
        return ProductionNewAmount + SpecialNewAmount + DefenceNewAmount + ResourcesNewAmount;
    }

    /// <summary>
    /// Counts per tab each building that is not disabled, not at its overall maximum and not at its
    /// maximum for the player's level. Buildings whose ShopTab matches no case are not counted.
    /// </summary>
    private void UpdateCategoryTags()
    {
        ProductionNewAmount = 0;
        SpecialNewAmount = 0;
        DefenceNewAmount = 0;
        ResourcesNewAmount = 0;

        var buildings = GameObjects.Buildings.Values.ToList();

        for (var i = 0; i < buildings.Count; i++)
        {
            var shopItem = buildings[i];

            if (CannotBuildBaseMax(shopItem.Id) || CannotBuildBaseMaxAtLevel(shopItem.Id) || shopItem.IsDisabled)
                continue;

            switch (shopItem.ShopTab)
            {
                case ShopTab.Production:
                    SetValue(() => ProductionIsNew, true);
                    ProductionNewAmount++;
                    SetChanged(() => ProductionNewAmount);
                    break;
                case ShopTab.Special:
                    SetValue(() => SpecialIsNew, true);
                    SpecialNewAmount++;
                    SetChanged(() => SpecialNewAmount);
                    break;
                case ShopTab.Defences:
                    SetValue(() => DefenceIsNew, true);
                    DefenceNewAmount++;
                    SetChanged(() => DefenceNewAmount);
                    break;
                case ShopTab.Resources:
                    SetValue(() => ResourcesIsNew, true);
                    ResourcesNewAmount++;
                    SetChanged(() => ResourcesNewAmount);
                    break;
            }
        }
    }


    /// <summary>
    /// Builds the in-game list again on every entry, because counts, level locks and affordability
    /// depend on the base's current state.
    /// </summary>
    private void UpdateList()
    {
        if (CurrentTab == ShopTab.None)
            return;


        if (CurrentTab == ShopTab.Packages)
        {
            // Products do not change between visits, so re-entering the IAP tab reuses the list
            // already built, unless it was built empty before the store was initialized.
            if (_previousTab == ShopTab.Packages && ShopContentItems.Count > 0)
                return;

            var iapData = UpdateIAPList();
            iapData = iapData.OrderBy(p => p.SortIndex).ThenBy(p => p.CostValue).ToList();

            ShopContentItems.Clear();
            ShopContentItems.AddRange(iapData);
            SetChanged(() => ShopContentItems);
        }
        else
        {
            var shopData = UpdateInGameList();
            shopData = shopData.OrderBy(p => p.SortIndex).ThenBy(p => p.CostValue).ToList();
           
            ShopContentItems.Clear();
            ShopContentItems.AddRange(shopData);

            SetChanged(() => ShopContentItems);
        }

        // Recorded only after a list was built, so the Packages check above compares against the
        // last tab actually shown.
        _previousTab = CurrentTab;
    }

    /// <summary>
    /// Produces one presentation per enabled building of CurrentTab and then clears the "new" tags
    /// of the listed buildings, so a badge shows on the first visit to a tab only.
    /// </summary>
    private List<ShopItemPresentation> UpdateInGameList()
    {
        var imageMapper = new ShopImageMapper();
        var shopList =
            GameObjects.Buildings.Values.Where(p => p.ShopTab == CurrentTab)
                .Where(shopItem => !shopItem.IsDisabled)
                .ToList();

        var presentations = new List<ShopItemPresentation>();

        for (var i = 0; i < shopList.Count; i++)
        {
            var shopListItem = shopList[i];
            // The shown cost is the first entry in the level-one cost list with a non-zero amount;
            // First throws if every amount there is zero, so each listed building needs one.
            var firstNonZeroCost = shopListItem.Costs[0].First(x => x.Amount != 0);

            // Amount reads as built over allowed for the player's level, e.g. "1 / 2".
            var presentation = new ShopInGamePresentation
            {
                Sprite = imageMapper.GetSprite(shopListItem.Id),
                Name = LanguageManager.getText(shopListItem.NameTextId),
                Description = LanguageManager.getText(shopListItem.DescrTextId),
                Type = shopListItem.Id,
                CostIcon = imageMapper.GetCurrencySprite(firstNonZeroCost.Currency),
                CostValue = (int) firstNonZeroCost.Amount,
                Cost = Util.FormatComma((int) firstNonZeroCost.Amount),
                Amount =
                    GetBuildCount(shopListItem.Id) + " / " +
                    GetMaxBuildingsOfTypeForLevel(shopListItem.Id, UserObject.MyUser.Level()),
                BuildTime = FormatTime.GetTwoMostSignificant(shopListItem.BuildTimeAtLevel(0, 1), "Now"),
                ShowCost = true,
                CostTextColor = Color.white,
                ShowDisabledCostButton = true,
                ShowAmount = true,
                ShowBuildTime = true
            };

            // Every allowed copy is built: sorted after all others at 2000 plus the first unlock
            // level, e.g. first unlock at 3 gives 2003.
            if (CannotBuildBaseMax(shopListItem.Id))
            {
                presentation.ShowCost = false;
                presentation.Locked = true;
                presentation.LockedBackground = true;
                presentation.LockedReason = LanguageManager.getText(425);
                presentation.LockedMessage = LanguageManager.getText(2902);
                presentation.CostTextColor = Color.gray;
                presentation.SortIndex = 2000 +
                                         GameObjects.Buildings[shopListItem.Id].UnlocksOneAtLevels[0];
                presentation.ShowBuildTime = false;
            }
            else if (CannotBuildBaseMaxAtLevel(shopListItem.Id))
            {
                var levels =
                    GameObjects.Buildings[shopListItem.Id]
                        .UnlocksOneAtLevels;
                int nextLevel = 0;
              
                // Finds the first unlock level above the player's level; with levels [1, 5, 10],
                // player level 6 and two built, nextLevel is 10 and SortIndex becomes 1010,
                // placing it ahead of fully built items for levels below 1000.
                for (var j = 0; j < levels.Length; j++)
                {
                    if (levels[j] > UserObject.MyUser.Level())
                    {
                        nextLevel = levels[j];
                        break;
                    }
                }

                presentation.ShowCost = false;
                presentation.Locked = true;
                presentation.LockedBackground = true;
                presentation.LockedReason = string.Format(LanguageManager.getText(2238), nextLevel);
                presentation.LockedMessage = string.Format(LanguageManager.getText(2901), nextLevel);
                presentation.CostTextColor = Color.gray;
                presentation.SortIndex = 1000 + nextLevel;

                // When the next unlock is the first entry, none are allowed yet, so the count is
                // hidden; e.g. levels [3, 8] at player level 1 give nextLevel 3.
                if (nextLevel == levels[0])
                {
                    presentation.ShowAmount = false;
                }
            }
            else if (!World.Instance.CurrentBase.CanAfford(shopListItem.Costs[0]))
            {
                presentation.ShowCost = true;
                presentation.Locked = true;
                presentation.LockedMessage = LanguageManager.getText(2903);
                presentation.CostTextColor = Colors.ErrorRed;
            }
            else
            {
                presentation.ShowCostButton = true;
                presentation.ShowDisabledCostButton = false;
            }

            var containsTag = _shopTags.Contains(shopListItem.Id);
            presentation.IsNew = containsTag;

            // Only the cost text changes here; CostValue keeps the numeric amount, so sorting is
            // unaffected.
            if (shopListItem.IsFreeAtLevelOne())
            {
                presentation.Cost = LanguageManager.getText(86);
            }

            presentations.Add(presentation);
        }


        RemoveShopTags(shopList);

        return presentations;
    }

    /// <summary>
    /// Returns an empty list while the purchase manager is not initialized, which UpdateList treats
    /// as worth rebuilding on the next visit.
    /// </summary>
    private List<ShopItemPresentation> UpdateIAPList()
    {
        var presentations = new List<ShopItemPresentation>();


        if (!IAPManager.IsInitialized)
            return presentations;

        var products = IAPManager.Instance.Products;

        var imageMapper = new ShopImageMapper();


        for (var i = 0; i < products.Length; i++)
        {
            var product = products[i];
            var presentation = new ShopIapPresentation
            {
                Sprite = imageMapper.GetIapSprite(product.definition.id),
                Name = product.metadata.localizedTitle,
                Description = product.metadata.localizedDescription,
                Type = product.definition.id,
                Cost =
                    product.metadata.isoCurrencyCode + " " + product.metadata.localizedPriceString,
                CostValue = (int) product.metadata.localizedPrice,
                CostTextColor = Color.white
            };

            presentations.Add(presentation);
        }

        return presentations;
    }


    /// <summary>
    /// Each tagged building's key is deleted and saved right away, so the tag does not return on
    /// the next Setup. The category flag is cleared for every listed building, whether or not it
    /// carried a tag.
    /// </summary>
    private void RemoveShopTags(List<SharedBuilding> buildings)
    {
        for (var i = 0; i < buildings.Count; i++)
        {
            var item = buildings[i];

            if (_shopTags.Contains(item.Id))
            {
                var tagString = "shoptag" + item.Id;
                PlayerPrefsManager.DeleteKey(tagString);
                PlayerPrefsManager.Save();
                _shopTags.Remove(item.Id);
            }

            switch (item.ShopTab)
            {
                case ShopTab.Production:
                    SetValue(() => ProductionIsNew, false);
                    break;
                case ShopTab.Special:
                    SetValue(() => SpecialIsNew, false);
                    break;
                case ShopTab.Defences:
                    SetValue(() => DefenceIsNew, false);
                    break;
                case ShopTab.Resources:
                    SetValue(() => ResourcesIsNew, false);
                    break;
            }
        }
    }


    /// <summary>
    /// The flow list item's Name holds an id from 1 to 6; 2 to 5 open a building tab and 6 opens
    /// the purchase list.
    /// </summary>
    public void OpenCategory(CustomFlowListSelectionActionData data)
    {
        var id = data.FlowListItem.Name.ToInt32();

        // During the tutorial only id 5, the Special tab, may be opened; any other choice is
        // undone by deselecting the item.
        if (TutorialManager.Instance.InTutorial && id != 5)
        {
            AlertsManager.Instance.Add("Enter the 'Special' category to continue!", HudAlertType.Info,
                HudAlertDuration.Normal);
            Categories.DeselectAll();
            return;
        }

        switch (id)
        {
            // Id 1 sets no tab; the shared steps below then call UpdateShop, which sees None and
            // switches back to the category view.
            case 1:
                CurrentTab = ShopTab.None;
                break;

                // Production
            case 2:
                CurrentTab = ShopTab.Production;
                break;

                // Resources
            case 3:
                CurrentTab = ShopTab.Resources;
                break;

                // Defence
            case 4:
                CurrentTab = ShopTab.Defences;
                break;
                
                // Special
            case 5:
                CurrentTab = ShopTab.Special;
                break;

                //IAP
            case 6:
                // Packages shows the IAP panel instead of the content panel, so it sets the flags
                // here and returns before the shared steps.
                CurrentTab = ShopTab.Packages;
                Categories.DeselectAll();
                SetValue(() => IapView, true);
                SetValue(() => CategoryView, false);
                SetValue(() => ContentView, false);
                SetChanged(() => CurrentTab);
                UpdateShop();
                return;

            // An unknown id clears the tab but leaves the panels and the selection unchanged.
            default:
                CurrentTab = ShopTab.None;
                return;
        }

        Categories.DeselectAll();
        SetValue(() => IapView, false);
        SetValue(() => CategoryView, false);
        SetValue(() => ContentView, true);
        // CurrentTab was assigned directly above, so bindings are told of the change here before
        // the list is rebuilt.
        SetChanged(() => CurrentTab);
        UpdateShop();
        return;
    }


    public void OnSelectionChanged(CustomButton button)
    {
        // A press that ends a drag longer than 15 units is treated as scrolling, not as a choice.
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15)
            return;

        if (button.Name == null)
            return;

        // Button names are 1-based positions in ShopContentItems, so "1" selects the first row.
        var shopItem = ShopContentItems[button.Name.ToInt32() - 1];

        if (shopItem.Locked)
        {
            AlertsManager.Instance.Add(shopItem.LockedMessage, HudAlertType.Info, HudAlertDuration.Normal);
            return;
        }

        // With a free civilian the building is placed right away; otherwise its id is stored and
        // the finish-construction query is opened after the shop closes.
        if (World.Instance.CurrentBase.HasFreeCivilian())
        {
            GridPlacer.Instance.PlaceNewBuilding(shopItem.Type);
            Close();
        }
        else
        {
            ShopManager.Instance.LastClickedShopItemId = shopItem.Type;
            Close();
            ShopManager.Instance.FinishConstructionQueryOpen();
        }
    }


    public void Purchase(CustomButton button)
    {
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 15)
            return;

        if (button.Name == null)
            return;

        // The button name is passed on as the product id.
        var product = button.Name;
        ShopManager.Instance.PurchaseItem(product);
    }

    public void ShowDescriptionText(CustomButton button)
    {
        // Same drag check as the other buttons, but with a threshold of 50.
        if (InputManager.Instance.IsDragging && InputManager.Instance.DragDistance > 50)
            return;

        if (button.Name == null)
            return;

        var shopItem = ShopContentItems[button.Name.ToInt32() - 1];

        SetValue(() => DescriptionTitle, shopItem.Name);
        SetValue(() => DescriptionText, shopItem.Description);
        SetValue(() => ShowDescription, true);
    }

    public void HideDescription()
    {
        SetValue(() => ShowDescription, false);
    }

    /// <summary>
    /// Counts unlock levels at or below the given level; e.g. [1, 5, 10] at level 6 gives 2.
    /// </summary>
    private int GetMaxBuildingsOfTypeForLevel(GameObjectId type, int level)
    {
        return GameObjects.Buildings[type].UnlocksOneAtLevels.Count(x => x <= level);
    }

    /// <summary>
    /// True when the built count has reached the level's allowance; e.g. [1, 5, 10] at level 6 with
    /// two built is true.
    /// </summary>
    private bool CannotBuildBaseMaxAtLevel(GameObjectId type)
    {
        var current = GetBuildCount(type);
        var userLevel = UserObject.MyUser.Level();
        var maxCurrentLevel = GetMaxBuildingsOfTypeForLevel(type, userLevel);


        if (current >= maxCurrentLevel)
            return true;

        return false;
    }

    /// <summary>
    /// True only when the built count equals the number of unlock levels; e.g. [1, 5, 10] with
    /// three built.
    /// </summary>
    private bool CannotBuildBaseMax(GameObjectId type)
    {
        var maxAmountLevels = GameObjects.Buildings[type].UnlocksOneAtLevels.Length;
        var currentAmount = World.Instance.CurrentBase.GetBuildingObjectsOfType(type).Count;

        if (maxAmountLevels == currentAmount)
            return true;

        return false;
    }

    private int GetBuildCount(GameObjectId type)
    {
        return World.Instance.CurrentBase.GetBuildingObjectsOfType(type).Count;
    }

    /// <summary>
    /// Gold comes from the user, while Money is the base's warehouse resource amount truncated to
    /// an int.
    /// </summary>
    private void UpdateResources()
    {
        SetValue(() => Gold, Util.FormatComma(UserObject.MyUser.Gold));
        SetValue(() => Money, Util.FormatComma((int) World.Instance.CurrentBase.GetResourceAmount(Structure.Warehouse)));
    }


    /// <summary>
    /// Recounts the category totals before showing the categories, so the counts reflect the latest
    /// base and level.
    /// </summary>
    public void BackToCategories()
    {
        if (!TutorialManager.Instance.InTutorial)
        {
            UpdateCategoryTags();
            SetValue(() => CategoryView, true);
            SetValue(() => ContentView, false);
            SetValue(() => IapView, false);
            SetValue(() => CurrentTab, ShopTab.None);
        }
        else
        {
            AlertsManager.Instance.Add("You can't go back right now!", HudAlertType.Info, HudAlertDuration.Normal);
        }
    }


    public void CloseClick()
    {
        if (!TutorialManager.Instance.InTutorial)
        {
            Close();
        }
        else
        {
            AlertsManager.Instance.Add("You can't exit the shop right now!", HudAlertType.Info, HudAlertDuration.Normal);
        }
    }

    /// <summary>
    /// Updates the shop manager's new tag and resets the tab before closing the view.
    /// </summary>
    private void Close()
    {
        ShopManager.Instance.UpdateShopNewTag();

        SetValue(() => CurrentTab, ShopTab.None);

        ViewManager.Instance.CloseView();
    }


    /// <summary>
    /// Opens the Special tab directly, with the same steps as OpenCategory id 5 but without the
    /// tutorial check.
    /// </summary>
    public void OpenSpecial()
    {
        CurrentTab = ShopTab.Special;
        Categories.DeselectAll();
        SetValue(() => IapView, false);
        SetValue(() => CategoryView, false);
        SetValue(() => ContentView, true);
        SetChanged(() => CurrentTab);
        UpdateShop();
    }
}
