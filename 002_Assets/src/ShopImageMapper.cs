/*
 * Loads shop sprites from Resources by name. Currency sprites come from a fixed path table. IAP
 * sprites use the given string as the path, and content sprites use the enum value's name.
 */
using Jalberel.Shared.Enums;
using Jalberel.Shared.Services;
using UnityEngine;

public class ShopImageMapper
{
    private readonly string[] _currencyPaths = { "Money", "Food", "Oil" };

    public Sprite GetCurrencySprite(Currency currency)
    {
        switch (currency)
        {
            case Currency.Metal:
                return Resources.Load<Sprite>(_currencyPaths[0]);
            case Currency.Food:
                return Resources.Load<Sprite>(_currencyPaths[1]);
            case Currency.Oil:
                return Resources.Load<Sprite>(_currencyPaths[2]);
        }

        // Currencies without a case fall back to the same first path that Metal uses.
        return Resources.Load<Sprite>(_currencyPaths[0]);
    }

    public Sprite GetIapSprite(string type)
    {
        return Resources.Load<Sprite>(type);
    }

    public Sprite GetSprite(GameObjectId contentId)
    {
        return Resources.Load<Sprite>(contentId.ToString());
    }
}
