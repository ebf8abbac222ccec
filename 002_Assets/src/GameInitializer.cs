/*
 * Drives client startup as a chain of queued server requests, where each success callback queues
 * the next step: login, game world list, world selection, version check, assets and language, own
 * user, then storage, alliance and attack data. Most steps add 0.05 to Init.Instance's loading
 * progress. The final addLoading(1) comes either from FinishInitialization or, when the main
 * tutorial starts, from TutorialInitializationComplete. Along the way the chain sets SessionHash,
 * CurrentWorld and CurrentAssetsId and fills UserObject.MyUser, and later callbacks read these, so
 * the steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Extension_methods;
using Assets.Script.Game.Managers;
using Assets.Script.Game.Research;
using Assets.Script.Utility.Messaging.MessageTypes;
using Assets.Tutorial.Scripts;
using WelveRix.Network;
using GameAnalyticsSDK.Wrapper;
using Newtonsoft.Json;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Extensions;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Util;
using Jalberel.Shared.Util;
using UnityEngine;
using DeviceType = Jalberel.Shared.Enums.DeviceType;

public class GameInitializer : Server
{
    public static GameInitializer Instance;

    /// <summary>
    /// Entry point of the chain. The build version is reported to analytics first. A bundle
    /// identifier that differs from GameSettings.ClientPackageName stops startup with only a logged
    /// error, and no login is sent.
    /// </summary>
    public void InitializeGame()
    {
        GA_Wrapper.SetBuild(JalberelGame.AppVersion.ToString());

        if (Application.bundleIdentifier != GameSettings.ClientPackageName)
        {
            Debugger.Error(
                $"Invalid bundle identifier ({Application.bundleIdentifier}), should match GameSettings.ClientPackageName ({GameSettings.ClientPackageName})");
            return;
        }

        LoginUser();
    }

    private void LoginUser()
    {
        var deviceId = Util.GetDeviceUnique();
        var loginId = deviceId;
        // Screens with a diagonal over 6.5 inches count as tablets: 7.9 gives Tablet, while 6.1 or
        // exactly 6.5 gives Phone.
        var deviceType = Util.DeviceDiagonalSizeInInches() > 6.5f ? DeviceType.Tablet : DeviceType.Phone;
        var screenResolution = Screen.width + "x" + Screen.height;

        // Development settings swap only the login id. deviceId still carries the real device
        // value, and the hash is computed from whichever login id is used.
        if (StartSettings.ShouldUseDevelopmentSettings)
        {
            loginId = StartSettings.LoginUnique;
        }

        ClientRequestQueue.AddItem(new LoginUserRequest(true, loginId, SharedUtil.HashUnique(loginId), deviceId, deviceType,
            SystemInfo.deviceModel, Application.platform.GetDescription(), SystemInfo.operatingSystem,
            JalberelGame.AppVersion.ToString(), screenResolution, Application.platform.ToPlatform(),
            Network.player.ipAddress
            ), LoginResponseSuccess);
    }

    private void LoginResponseSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);

        // The session hash from the login response is stored before any later request is queued.
        SessionHash = ResponseParser.Login(response);

        GetGameWorlds();
    }

    private void GetGameWorlds()
    {
        ClientRequestQueue.AddItem(new GetGameWorldsRequest(), GetGameWorldsResponseSuccess);
    }

    private void GetGameWorldsResponseSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);

        var gameworlds = ResponseParser.GameWorlds(response.DataJToken);

        JalberelGame.Instance.GameWorlds = gameworlds;
        // A world id saved on an earlier run is preferred; an empty result means none was stored.
        CurrentWorld = PlayerPrefsManager.GetString("gameworld", string.Empty);
        // First throws when the world list is empty. The catch logs this, and SetSelectedGameworld
        // still runs with whatever CurrentWorld holds.
        try
        {
            if (String.IsNullOrEmpty(CurrentWorld))
            {
                // Inside this branch Publish is true, so the filter picks the first world whose
                // IsDev is false; builds that are not published take the first world of any kind.
                if (Debugger.Publish)
                    CurrentWorld =
                        JalberelGame.Instance.GameWorlds.First(x => x.IsDev != Debugger.Publish)
                            .Id;
                else
                    CurrentWorld = JalberelGame.Instance.GameWorlds.First().Id;
            }

            // A saved id the server no longer offers falls back to the first world, e.g. a saved
            // "w7" with worlds "w1" and "w2" selects "w1".
            if (JalberelGame.Instance.GameWorlds.All(x => x.Id != CurrentWorld))
            {
                CurrentWorld = JalberelGame.Instance.GameWorlds.First().Id;
            }
        }
        catch
        {
            Debugger.Error("No gameworlds available");
        }

        SetSelectedGameworld();
    }

    private void SetSelectedGameworld()
    {
        ClientRequestQueue.AddItem(new SelectGameworldRequest(Server.Instance.CurrentWorld), SetGameWorldSuccess);
    }

    private void SetGameWorldSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);

        var gameworld = ResponseParser.SetGameWorld(response.DataJToken);

        // The world radius is stored before the camera areas are initialized and the settings
        // refresh their world info.
        World.Instance.WorldSize = gameworld.GameRound.WorldRadius;
        Init.Instance.mainCamera.GetComponent<Cam>().InitializeAreas();
        JalberelSettings.Instance.UpdateWorldInfo();

        // The world's default language is applied only when no language is saved, so a choice
        // already stored in PlayerPrefs survives.
        if (PlayerPrefs.GetString("Language Key", string.Empty) == string.Empty)
        {
            Debugger.Info("Setting language to " + gameworld.DefaultLanguage, Debugger.LogCategory.Assets);
            PlayerPrefs.SetString("Language Key", gameworld.DefaultLanguage);
            Init.UserLanguage = gameworld.DefaultLanguage;
        }

        GetAppVersion();
    }

    private void GetAssetsDataSuccess(Response response)
    {
        // The assets version queued by GetAssetsFromServer comes back here as the passed-on object
        // and is recorded as the current assets id.
        CurrentAssetsId = (int) response.QueueItem.PassedOnObject;
        SaveUpdatedAssets(response.DataJToken);

        GetOwnUser();
    }

    private void GetAppVersion()
    {
        ClientRequestQueue.AddItem(new GetVersionRequest(), GetAppVersionSuccess);
    }

    private void GetAppVersionSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);

        var versionInfo = ResponseParser.GetVersionInfo(response.DataJToken);

        // The server's language asset id for the player's current language, compared below with
        // the locally recorded id.
        var serverLanguageAssetId = versionInfo.LanguageVersions[Init.UserLanguage];

        Debugger.Info($"CurrentLanguageAssetsId = {CurrentLanguageAssetsId}, serverLanguageAssetId = {serverLanguageAssetId}", Debugger.LogCategory.Assets);

        // Only the major and minor parts must match: app 1.2.5 against server 1.2.9 continues,
        // while 1.3.0 against 1.2.x stops here.
        if (versionInfo.AppVersion.Major != JalberelGame.AppVersion.Major || versionInfo.AppVersion.Minor != JalberelGame.AppVersion.Minor)
        {
            Debugger.Info(versionInfo.AppVersion + " vs " + CurrentAppVersion);

            // An older app goes to JalberelGame's update path and a newer one gets an error. In
            // both cases the chain ends here without loading the user.
            if (JalberelGame.AppVersion < versionInfo.AppVersion)
            {
                JalberelGame.Instance.UpdateGame();
            }
            else
            {
                JalberelGame.Instance.DisplayError(
                    "This version is newer than the current supported version on the server");
            }
            return;
        }
        else
        {
            // The language download is queued without waiting for it, so the asset check below
            // proceeds at once. When the ids match, the server is still used if the local language
            // fails to load.
            if (serverLanguageAssetId != CurrentLanguageAssetsId) GetLanguageFromServer(serverLanguageAssetId);
            else
            {
                if (!LanguageManager.Instance.LoadLanguage())
                    GetLanguageFromServer(serverLanguageAssetId);
            }
        }

        Debugger.Info("WorldAssetsID=" + versionInfo.AssetsVersion + " current=" + CurrentAssetsId, Debugger.LogCategory.Assets);

        Init.Instance.addLoading(0.05f);

        // Assets are fetched from the server when the ids differ or the stored file fails to load;
        // only a successful file load goes straight to GetOwnUser.
        if (versionInfo.AssetsVersion != CurrentAssetsId)
        {
            Debugger.Info("Updating assets...", Debugger.LogCategory.Assets);

            GetAssetsFromServer(versionInfo.AssetsVersion);
        }
        else
        {
            if (!LoadAssetsFromFile())
                GetAssetsFromServer(versionInfo.AssetsVersion);
            else
                GetOwnUser();
        }
    }

    private void GetAssetsFromServer(int assetsVersion)
    {
        // The version travels with the queue item so that GetAssetsDataSuccess can read it back.
        ClientRequestQueue.AddItem(new GetAssetsRequest(), GetAssetsDataSuccess, null,
            assetsVersion);
    }
    
    private void GetLanguageFromServer(int languageAssetId)
    {
        ClientRequestQueue.AddItem(new GetLanguageRequest(Init.UserLanguage), GetLanguageDataSuccess, null, languageAssetId);
    }

    private void GetLanguageDataSuccess(Response response)
    {
        ResponseParser.GetLanguageStrings(response);
    }

    private void GetOwnUser()
    {
        ClientRequestQueue.AddItem(new GetUserRequest(UserObject.MyUser.Id), GetOwnUserSuccess);
    }

    /// <summary>
    /// Refreshes storage, alliance or attack data, and messages; it is called at the end of
    /// GetOwnUserSuccess. Because GetStorageSuccess calls FinishInitialization, each call also
    /// reruns the UI setup there.
    /// </summary>
    public void UpdateGame()
    {
        ClientRequestQueue.AddItem(new GetStorageRequest(UserObject.MyUser.Id), GetStorageSuccess);

        // Alliance members load alliance data and the alliance's attacks and show the alliance
        // badge; everyone else loads only their own attacks and the badge is hidden. Both routes
        // parse attacks in GetAttacksByUserSuccess.
        if(UserObject.MyUser.HasAlliance)
        {
            ClientRequestQueue.AddItem(new GetAllianceRequest(UserObject.MyUser.AllianceId), GetAllianceSuccess);
            UiUser.Instance.UiBadge.FindChild("alliance").gameObject.SetActive(true);
            ClientRequestQueue.AddItem(new GetAllianceAttacksRequest(UserObject.MyUser.AllianceId),
                GetAttacksByUserSuccess);
        }
        else
        {
            ClientRequestQueue.AddItem(new GetAttacksByUserRequest(UserObject.MyUser.Id), GetAttacksByUserSuccess);
            UiUser.Instance.UiBadge.FindChild("alliance").gameObject.SetActive(false);
        }
        UserObject.Instance.UpdateAllianceInfo();
        Messages.Instance.GetMessages();
        Messages.Instance.GetInvites();
        Messages.Instance.GetReports();
        
    }

    private void GetAllianceSuccess(Response response)
    {
        UserObject.MyUser.Alliance = response.DataJToken.ToObject<ClientAlliance>();
        // The deserialized alliance gets the user's AllianceId as its Id, which the join-request
        // query below reads.
        UserObject.MyUser.Alliance.Id = UserObject.MyUser.AllianceId;
        UserObject.Instance.UpdateAllianceInfo();
        // Only alliance leaders fetch pending join requests, which are then published as a
        // TinyInviteRequestMessage.
        if (UserObject.MyUser.IsLeaderOfAlliance)
        {
            ClientRequestQueue.AddItem(new GetAllianceRequestsRequest(UserObject.MyUser.Alliance.Id),
                GetAllianceInviteRequestsSuccess);
        }
        Init.Instance.addLoading(0.05f);
    }

    void GetAllianceInviteRequestsSuccess(Response response)
    {
        var requests = JsonConvert.DeserializeObject<List<ClientAllianceRequest>>(response.DataJToken.ToString());
        MessageHub.Instance.Publish(new TinyInviteRequestMessage(this) {Messages = requests});
    }

    void GetStorageSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);
        ResponseParser.GetStorage(response.DataJToken);
        Init.Instance.addLoading(0.05f);
        ShopManager.Instance.UpdateShopNewTag();
        // The UI setup in FinishInitialization waits for this storage response.
        FinishInitialization();
    }

    void GetAttacksByUserSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);
        ResponseParser.GetAttacksByUser(response.DataJToken);
        Init.Instance.addLoading(0.05f);
    }

    void FinishInitialization()
    {

        Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/HomeFinder").GetComponent<BaseFinderArrow>().Initialize();
        Init.Instance.UiObjectsRoot.FindChild("BaseListPanel/HomeFinder").GetComponent<BaseFinderArrow>().SetupArrowForCurrentBase();
        UserObject.Instance.loadBaseUI();

        Map.Instance.Setup();
        ViewManager.Instance.InitializeSlideInPanel();

        TutorialTriggerConditions.GetCompletedTutorials();
        // The tutorial is switched on when the main tutorial is incomplete and not blocked. A
        // tutorial already flagged on also starts here if the main one is incomplete.
        if (!TutorialTriggerConditions.CompletedMain && !TutorialManager.Instance.BlockTutorial)
            TutorialManager.Instance.InTutorial = true;
        if (TutorialManager.Instance.InTutorial && !TutorialTriggerConditions.CompletedMain)
        {
            // Start tutorial
            InitializeTutorial();
        }
        else
        {
            // Without the tutorial, loading is completed here; with it,
            // TutorialInitializationComplete completes it later.
            Init.Instance.addLoading(1);

        }
    }

    void InitializeTutorial()
    {
        Init.Instance.addLoading(0.05f);
        TutorialInstanceMain.Instance.Initialize();
    }

    void GetOwnUserSuccess(Response response)
    {
        Init.Instance.addLoading(0.05f);

        // MyUser must be set first, because every step below reads it through UserObject.
        UserObject.MyUser = response.DataJToken.ToObject<ClientMyUser>();

        // Handle pending requests
        PendingRequestsManager.HandlePendingRequests();

        // Bases
        UserObject.Instance.ParseBases();

        // On the first start, the current base becomes the user's first base; later runs keep the
        // base already selected.
        if (!Init.IsGameStarted)
            World.Instance.CurrentBase = (OwnBase)UserObject.MyUser.Bases.First();

        UserObject.Instance.SetupBases();

        // Play Ui
        UiUser.Instance.SetInitialUiValues();

            // New Tags
        ShopManager.Instance.LoadNewTags();

        // Exploration
        if (((ClientBase)World.Instance.CurrentBase).Buildings().Any(p => p.ObjectId == GameObjectId.ExploringCamp))
            ExplorationManager.Instance.RequestExplorationTasks();

        //Research
        ClientRequestQueue.AddItem(new GetResearchStatusRequest(UserObject.MyUser.Id), GetResearchStatusSuccess,
            GetResearchStatusFailed);

        //Achievements
        AchievementsManager.Instance.Initialize();

        UpdateGame();

        Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>().Initialize();
        Init.Instance.UiObjectsRoot.FindChild("BuildingInfo/InfoItem").GetComponent<BuildingInfo>().Initialize();
        Init.Instance.UiObjectsRoot.FindChild("UnitInfo/0").GetComponent<Info>().Initialize();
        Init.Instance.UiObjectsRoot.FindChild("AttackSummary").GetComponent<AttackSummary>().Initialize();

        // World tiles are created before the camera moves to the first base and reveals it.
        World.Instance.CreateWorldTiles();

        Init.Instance.addLoading(0.05f);
        var ownBase = UserObject.MyUser.Bases.First();
       World.Instance.MoveCameraToPositionAndReveal(false, ownBase.X(), ownBase.Y());

        // The area comes from this component's own transform position, and the bases in it are
        // handled later in OnBasesInAreasReceived.
        Point areaCoord = Map.GetAreaFromWorldPos(this.transform.position);
        WorldBaseManager.Instance.Repository.GetClientBasesInAreas(areaCoord, OnBasesInAreasReceived);

        World.Instance.HideEnvironmentAtOwnBases();

        UiUser.Instance.Load();
    }

    void OnBasesInAreasReceived(List<ClientBaseArea> bases)
    {
        Init.Instance.addLoading(0.05f);

        BaseInteractionPool.OnBasesInAreasReceived(bases);
        Init.Instance.mainCamera.GetComponent<Cam>().CheckCurrentBaseInteractionArea();
    }

    private void GetResearchStatusSuccess(Response response)
    {
        ResearchManager.Instance.InitializeStatus(response);
    }

    /// <summary>
    /// A failed research status request does nothing, so the rest of startup carries on without it.
    /// </summary>
    private void GetResearchStatusFailed(Response response)
    {
    }

    /// <summary>
    /// Completes the loading that FinishInitialization leaves open when the tutorial starts.
    /// </summary>
    public static void TutorialInitializationComplete()
    {
        Init.Instance.addLoading(1);
    }
}
