/*
 * Reorders the shop grid's child transforms to follow the shop content items sorted by
 * ShopOrderIndex; children that match no content item are left out of the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShopUIGrid : UIGrid
{
    protected override void Sort(List<Transform> list)
    {
        List<Transform> items = new List<Transform>();

        foreach (var contentItem in ShopManager.Instance.ContentItems.OrderBy(x=>x.ShopOrderIndex))
        {
            foreach (var shopItem in list)
            {
                // The id is the second underscore-separated part of the child's name, so "item_12"
                // gives 12; a name without that numeric part makes the split index or int.Parse
                // throw.
                var shopItemId = (Jalberel.Shared.Enums.GameObjectId)int.Parse(shopItem.name.Split('_')[1]);
                if (shopItemId == contentItem.Type)
                {
                    items.Add(shopItem);
                    break;
                }
            }
        }

        list.Clear();
        list.AddRange(items);
    }
}
