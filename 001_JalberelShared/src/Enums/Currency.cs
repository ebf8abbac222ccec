/*
 * The five currencies, each tagged with a lowercase Description text that gives it a string name
 * apart from its identifier.
 */
using System;
using System.ComponentModel;

namespace Jalberel.Shared.Enums
{
    /// <summary>
    ///     Enum for currencies.
    /// </summary>
    public enum Currency
    {
        [Description("oil")] Oil = 0,
        [Description("metal")] Metal = 1,
        [Description("mutagen")] Mutagen = 2,
        [Description("gold")] Gold = 3,
        [Description("food")] Food = 4
    }
}
