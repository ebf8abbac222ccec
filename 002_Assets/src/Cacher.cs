/*
 * Saves language and asset data received as JSON to BSON files in streaming assets, and loads the
 * asset file back at startup. The asset data then goes into static catalogs (GameObjects,
 * Research, Achievements, Store), and in-app purchases are initialized. Saving and loading assets
 * both deserialize through SharedRewardJsonConverter, and both end in SetupAssets. SetupAssets
 * must fill the building, unit and obstacle catalogs before SetupAllGameObjects merges them. Each
 * public entry point catches every exception and only logs it, so callers learn of failure solely
 * through LoadAssetsFromFile's return value.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Game.IO;
using Assets.Script.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Shared;
using UnityEngine;

public class Cacher : MonoBehaviour
{
    /// <summary>
    /// Writes the language id-to-text map to Language.bson; a failure is only logged, and the
    /// caller gets no signal.
    /// </summary>
    public void SaveUpdatedLanguages(Dictionary<int, string> data)
    {
        try
        {
            Debugger.Info("Language data save started...", Debugger.LogCategory.Assets);

            var fileManager = new StreamingAssetsFileManager();
            fileManager.Save("Language.bson", data);

            Debugger.Info("Language data save is done.", Debugger.LogCategory.Assets);
        }
        catch (System.Exception ex)
        {
            Debugger.Error("Failed to save language data: " + ex.Message, Debugger.LogCategory.Assets);
        }
    }

    protected internal void SaveUpdatedAssets(JToken data)
    {
        try
        {
            Debugger.Info("Assets data save started...", Debugger.LogCategory.Assets);

            var settings = new JsonSerializerSettings();
            // The same converter is passed when the file is read back in LoadAssetsFromFile, so
            // both paths read reward data the same way.
            settings.Converters.Add(new SharedRewardJsonConverter());

            var assets = JsonConvert.DeserializeObject<SharedAssets>(data.ToString(), settings);

            var fileManager = new StreamingAssetsFileManager();
            fileManager.Save("Assets.bson", assets);

            // The file is written before the catalogs are set up, so if setup throws afterwards,
            // the new file is still on disk.
            SetupAssets(assets);

            Debugger.Info("Assets data save is done.", Debugger.LogCategory.Assets);
        }
        catch (System.Exception ex)
        {
            Debugger.Error("Failed to save assets: " + ex.Message, Debugger.LogCategory.Assets);
        }
    }

    /// <summary>
    /// Returns false when Assets.bson is absent or when reading or setup throws; returns true only
    /// after SetupAssets has finished.
    /// </summary>
    protected bool LoadAssetsFromFile()
    {
        try
        {
            Debugger.Info("Loading assets from streaming assets...", Debugger.LogCategory.Assets);

            var fileManager = new StreamingAssetsFileManager();

            if (!fileManager.FileExists("Assets.bson"))
                return false;

            var assets = fileManager.Load<SharedAssets>("Assets.bson", new SharedRewardJsonConverter());

            SetupAssets(assets);
        }
        catch (System.Exception ex)
        {
            Debugger.Error("Failed to load assets: " + ex.Message, Debugger.LogCategory.Assets);
            return false;
        }

        return true;
    }

    private void SetupAssets(SharedAssets assets)
    {
        GameObjects.Buildings = assets.Buildings;
        GameObjects.Units = assets.Units;
        GameObjects.Obstacles = assets.Obstacles;

        Research.Skills = assets.ResearchSkills;
        Achievements.AchievementsList = assets.Achievements;

        // Indexing the dictionary throws if a platform key is missing; the exception reaches the
        // try/catch of whichever method called SetupAssets.
        Store.GooglePlayItems = assets.StoreItems[PlatformStore.GooglePlay];
        Store.AppStoreItems = assets.StoreItems[PlatformStore.AppStore];

        // Must come after the assignments above, because it reads the Buildings, Units and
        // Obstacles catalogs that were just replaced.
        SetupAllGameObjects();

        IAPManager.Instance.Initialize();
    }

    private void SetupAllGameObjects()
    {
        // Rebuilt from scratch on every setup; Add throws if the same id appears in more than one
        // of the three catalogs.
        GameObjects.AllGameObjects = new Dictionary<GameObjectId, SharedGameObject>();
        GameObjects.Buildings.ToList().ForEach(x => GameObjects.AllGameObjects.Add(x.Key, x.Value));
        GameObjects.Units.ToList().ForEach(x => GameObjects.AllGameObjects.Add(x.Key, x.Value));
        GameObjects.Obstacles.ToList().ForEach(x => GameObjects.AllGameObjects.Add(x.Key, x.Value));
    }
}
