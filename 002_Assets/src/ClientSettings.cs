/*
 * Holds client-wide constants: keys and file names for locally stored settings and assets, retry
 * timeouts, currency sprite names and several gameplay limits.
 */
using System.Collections.Generic;
using Jalberel.Shared.Enums;

static class ClientSettings
{
	public const string NotificationsKeyId = "Notifications Key";
	public const string SoundKeyId = "Sound Key";
	public const string MusicKeyId = "Music Key";
	public const string LanguageKeyId = "Language Key";
	public const string ServerKeyId = "gameworld";
	public const string AssetsVersionKeyId = "assetsId";
	public const string LanguageAssetVersionKeyId = "languageAssetsId";
    public const string ShopTagKeyId = "shoptag";
	public const string AssetsFileName = "Assets.bson";
	public const string LanguageFileName = "Language.bson";
    public const string SchedulerFileName = "Scheduler.bson";

    /// <summary>
    /// Each entry is the timeout for one attempt, in order: the first request waits 30, and each
    /// retry waits 10.
    /// </summary>
    public static readonly List<int> RequestTimeoutPerRetry = new List<int> { 30, 10, 10 };// the last number will repeat indefinitely
    public static readonly List<int> WebsocketTimeoutPerRetry = new List<int> { 2, 10, 10 };// the last number will repeat indefinitely

    /// <summary>
    /// Names are built from enum names; for example, Food becomes "baseFood" and Gold becomes
    /// "Gold_Small". Mutagen reuses the Gold sprite name.
    /// </summary>
    public static readonly Dictionary<Currency, string> CurrencySpriteNameMap =
        new Dictionary<Currency, string>
        {
            { Currency.Food, "base" + Currency.Food },
            { Currency.Metal, "base" + Currency.Metal },
            { Currency.Oil, "base" + Currency.Oil },
            { Currency.Gold, Currency.Gold + "_Small" },
            { Currency.Mutagen, "Gold_Small"}
        };

	public const float ProductionBuildingUpdateTimer = 5f;

	public const int ChatMessageLimit = 30;

	public const int SkipSpeedUpTimeLeftSeconds = 4;
}
