using System;
using Jalberel.Shared.Enums;

public partial class Init
{
    /// <summary>
    /// Forgets which buildings the shop marks as new, for every building.
    /// </summary>
    private void RemoveShopTagMemory()
    {
        foreach (GameObjectId id in Enum.GetValues(typeof(GameObjectId)))
        {
            PlayerPrefsManager.DeleteKey(ClientSettings.ShopTagKeyId + id);
        }
    }
}
