/*
 * This MonoBehaviour singleton ties game state to the UI. It exposes the shared game state and app
 * version, switches between the base and strategy map views, shows the error overlay, and reloads
 * scenes for a restart or update. Outside published builds, Update maps F1 to F12 to admin
 * helpers. Some helpers queue server requests through ClientRequestQueue, whose success callbacks
 * then adjust local experience, resources and storage. Others publish made-up reports and messages
 * on MessageHub or build a troop movement locally, so the UI can be exercised without real server
 * events. Awake caches the selection quad and the strategy label container, and ChangeViewType and
 * ResetBaseSelection need both, so neither may run before Awake.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Utility.Messaging.MessageTypes;
using WelveRix.Network;
using PixelCrushers.DialogueSystem;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using Jalberel.Shared.Models.Dto;
using Jalberel.Shared.Models.Shared;
using Jalberel.Shared.Models.Shared.Attacks;
using Jalberel.Shared.Models.Util;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;


/// <summary>
/// Jalberel game - Used for JS interaction.
/// </summary>
public class JalberelGame : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake to run. A later instance only logs a warning and leaves this
    /// reference unchanged, so Instance can never reach that later copy.
    /// </summary>
    public static JalberelGame Instance;
    /// <summary>
    /// Static, so the value outlives scene loads such as Restart and UpdateGame, unlike the
    /// instance fields below.
    /// </summary>
    public static bool IsSoundOn = true;
    public static bool IsMusicOn = true;

    /// <summary>
    /// The selectionQuad child of the object tagged troops. ResetBaseSelection hides it by moving
    /// it far below the scene, and ChangeViewType turns it on only in the map view.
    /// </summary>
    private GameObject _selectionObject;
    /// <summary>
    /// Parent of the strategy labels. ChangeViewType activates it for the map view and deactivates
    /// it for the base and attack views.
    /// </summary>
    private GameObject _strategyTagContainer;

    /// <summary>
    /// HideInInspector keeps this public list out of the Inspector, but the list is still
    /// serialized.
    /// </summary>
    [HideInInspector]
    public List<SharedGameWorld> GameWorlds = new List<SharedGameWorld>();

    /// <summary>
    /// These are public strings, so Unity serializes them, and values saved in the scene or prefab
    /// replace these initializers at load time.
    /// </summary>
    public string __JockesMotoX_ = "<device-registration-id>";
    public string __Nexus9_ = "<device-registration-id>";
    public string __LenovoTablet_ = "<device-registration-id>";
    public string __SamsungTabletMini_ = "<device-registration-id>";
    public string __AdamsOnePlus_ = "<device-registration-id>";
    public string __AdamsNexus5_ = "<device-registration-id>";
    public string __JohnsOnePlus_ = "<device-registration-id>";
    public string __JohnsOnePlusNew_ = "<device-registration-id>";
    public string __JockesOneX_ = "<device-registration-id>";
    public string __AntonsGalaxyS2_ = "<device-registration-id>";
    public string __AntonsGalaxyNote3_ = "<device-registration-id>";
    public string __DavidsGalaxyS3_ = "<device-registration-id>";
    public string __DanielsOnePlus_ = "<device-registration-id>";

    /// <summary>
    /// Get or set the game state.
    /// </summary>
    public static GameState GameState
    {
        // Both accessors delegate to GameStateManager. Setting goes through SetGameState, whereas
        // Restart assigns GameStateManager.GameState directly.
        get { return GameStateManager.GameState; }
        set { GameStateManager.SetGameState(value); }
    }

    /// <summary>
    /// Get the web app version.
    /// </summary>
    public static Jalberel.Shared.Models.Util.Version AppVersion
    {
        // A new Version is parsed from Application.version on every read, so repeated reads give
        // separate objects.
        get { return new Jalberel.Shared.Models.Util.Version(Application.version); }
    }

    /// <summary>
    /// Called for Init.
    /// </summary>
    private void Awake()
    {
        // Both lookups chain member access. If no object is tagged troops, if it has no
        // selectionQuad child, or if Init.Instance is not yet assigned, Awake throws before
        // Instance is set.
        _selectionObject = GameObject.FindGameObjectWithTag("troops").transform.FindChild("selectionQuad").gameObject;
        _strategyTagContainer = Init.Instance.UiObjectsRoot.FindChild("Strategy/Labels").gameObject;

        // The first instance wins. The warning is the only effect of a duplicate, which stays
        // active.
        if (Instance == null) Instance = this;
        else Debugger.Warning("Instance already declared, that's not right. Fix it or suffer the consequences...", Debugger.LogCategory.None);
    }

    /// <summary>
    /// Queues the same request as AdminIncreaseResources, but first checks Debugger.Publish, so a
    /// call in a published build does nothing.
    /// </summary>
    public void AdminTopUpResources()
    {
        if (Debugger.Publish)
            return;

        ClientRequestQueue.AddItem(
            new AdminFillUpResourcesInBaseRequest(),
            AdminFillUpResourcesInBaseSuccess
        );
    }

    /// <summary>
    /// The whole key map is skipped in published builds. Each key is tested on its own with
    /// GetKeyUp, so releasing several keys in one frame runs several actions in the listed order.
    /// </summary>
    private void Update()
    {
        if (Debugger.Publish)
            return;

        // (F1): Top up resources
        if (Input.GetKeyUp(KeyCode.F1))
        {
            AdminIncreaseResources();
        }

        // (F2): Level up
        if (Input.GetKeyUp(KeyCode.F2))
        {
            AdminLevelUp();
        }

        // (F3): Collect effect
        if (Input.GetKeyUp(KeyCode.F3))
        {
            // In Unity, screen point (0, 0) is the bottom-left corner of the screen. The effect
            // therefore starts at the world point the UI camera maps from that corner.
            Vector3 centerScreen = new Vector3(0, 0, 0);
            // PlayEffect returns an enumerator that runs as a coroutine owned by this component,
            // so it stops if this object is disabled or destroyed.
            StartCoroutine(
                CollectionManager.CollectFoodEffect.PlayEffect(
                    Init.Instance.uiCamera.ScreenToWorldPoint(centerScreen),
                    Init.Instance.mainCamera.transform,
                     20,
                     1
                )
            );
        }

        // (F4): Send inbox message (new message)
        if (Input.GetKeyUp(KeyCode.F4))
        {
            AdminSendInboxMessage();
        }

        // (F5): Send defence report (own base)
        if (Input.GetKeyUp(KeyCode.F5))
        {
            AdminSendDefenceReport();
        }

        // (F6): Send defence report (other bases)
        if (Input.GetKeyUp(KeyCode.F6))
        {
            AdminSendDefenceReport2();
        }

        // (F7): Send attack report and inbox message
        if (Input.GetKeyUp(KeyCode.F7))
        {
            AdminSendAttackReport();
        }

        // (F8): Create attack movement
        if (Input.GetKeyUp(KeyCode.F8))
        {
            // This key queues no report. AdminSendAttackReport2 builds an incoming troop movement
            // on the client.
            AdminSendAttackReport2();
        }

        // (F9): Reconnect
        if (Input.GetKeyUp(KeyCode.F9))
        {
            NetworkHandler.Instance.ReConnect();
        }

        // (F10): Start mock purchase
        if (Input.GetKeyUp(KeyCode.F10))
        {
            IAPManager.Instance.MakeTestPurchase();
        }

        // (F11): Show failure alert
        if (Input.GetKeyUp(KeyCode.F11))
        {
            AlertsManager.Instance.Add(LanguageManager.getText(2828), HudAlertType.Failure, HudAlertDuration.Normal);
        }

        // (F12): Restart
        if (Input.GetKeyUp(KeyCode.F12))
        {
            Restart();
        }
    }

    /// <summary>
    /// Has no Debugger.Publish check of its own. In this class it runs only through Update, which
    /// already returns early in published builds.
    /// </summary>
    public void AdminIncreaseResources()
    {
        ClientRequestQueue.AddItem(
            new AdminFillUpResourcesInBaseRequest(),
            AdminFillUpResourcesInBaseSuccess
        );
    }

    /// <summary>
    /// The server's reply goes to AdminLevelUpSuccess, which reads the new experience value from
    /// it.
    /// </summary>
    public void AdminLevelUp()
    {
        ClientRequestQueue.AddItem(
            new AdminLevelUpRequest(),
            AdminLevelUpSuccess
        );
    }

    /// <summary>
    /// Publishes a single alliance invitation on MessageHub with random alliance and sender ids.
    /// Only ToUserId is real, so subscribers treat it as addressed to the current user. Nothing is
    /// sent to the server.
    /// </summary>
    public void AdminSendAllianceRequest()
    {
        // Publish alliance request
        MessageHub.Instance.Publish(
            new TinyInviteRequestMessage(this)
            {
                Messages = new List<ClientAllianceRequest>()
                {
                    new ClientAllianceRequest
                    {
                        // The int overload of Random.Range excludes its upper bound, so these ids
                        // fall between 1 and 999,999.
                        Id = UnityEngine.Random.Range(1, 1000000),
                        Type = AllianceRequestType.Invitation,
                        Message = "Join or die!",
                        AllianceId = UnityEngine.Random.Range(1, 1000000),
                        AllianceName = "AllianceName",
                        FromUserId = UnityEngine.Random.Range(1, 1000000),
                        FromUserName = "UserName",
                        ToUserId = UserObject.MyUser.Id
                    }
                }
            }
        );
    }

    /// <summary>
    /// Publishes one unread info message on MessageHub. It carries no AttackReportId, unlike the
    /// message built in AdminSendAttackReport.
    /// </summary>
    public void AdminSendInboxMessage()
    {
        SharedMessage[] messages =
        {
            new SharedMessage
            {
                Id = UnityEngine.Random.Range(1, 1000000),
                Content = "Test message",
                Type = MessageType.Info,
                IsRead = false
            }
        };

        // Publish inbox message
        MessageHub.Instance.Publish(
            new TinyInboxMessage(this)
            {
                Messages = new List<SharedMessage>(messages)
            }
        );
    }

    /// <summary>
    /// Publishes a report in which the user's first base is the target and a random user attacks
    /// it, with 100 units on each side and 100 buildings defending.
    /// </summary>
    public void AdminSendDefenceReport()
    {
        // Drawn once so that the dictionary key and AttackUser.Id are equal. Two separate
        // Random.Range calls would almost always differ.
        int randomUserId = UnityEngine.Random.Range(1, 1000000);
        SharedAttackReport[] reports =
        {
            new SharedAttackReport
            {
                // TargetBaseId and TargetBase.Id both read Bases[0], which throws if the user has
                // no bases.
                Id = UnityEngine.Random.Range(1, 1000000),
                TargetBaseId = UserObject.MyUser.Bases[0].Id,
                TargetBaseType = BaseType.PlayerBase,
                AttackType = AttackType.Normal,
                AttackId = UnityEngine.Random.Range(1, 100000),
                AttackDepartureTime = 123456789,
                AttackArrivalTime = 123456790,
                TargetBaseOwnerUserId = UserObject.MyUser.Id,
                AttackContext = new AttackContext
                {
                    Users = new Dictionary<int, AttackUser>()
                    {
                        { 
                            randomUserId, 
                            new AttackUser
                            {
                                Id = randomUserId,
                            }
                        }
                    },
                    Alliances = new List<AttackAlliance>
                    {
                        new AttackAlliance
                        {
                            // Random.Range is called separately for each id here, so the report
                            // id, attack id, alliance id and source base id are independent draws.
                            Id = UnityEngine.Random.Range(1, 1000000)
                        }
                    },
                    SourceBase = new AttackBase
                    {
                        Id = UnityEngine.Random.Range(1, 1000000)
                    },
                    TargetBase = new AttackBase
                    {
                        Id = UserObject.MyUser.Bases[0].Id
                    },
                    AttackingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Zombie1,
                            Count = 100
                        }
                    },
                    DefendingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Soldier,
                            Count = 100
                        }
                    },
                    DefendingBuildings = new List<AttackBuilding>
                    {
                        new AttackBuilding
                        {
                            Id = GameObjectId.ResearchCenter,
                            Count = 100
                        }
                    },
                    AttackType = AttackType.Normal,
                    IsTargetBaseConquered = false,
                    FightToLastManStanding = true
                }
            }
        };

        // Publish defence report
        MessageHub.Instance.Publish(
            new TinyAttDefReportMessage(this)
            {
                Reports = new List<SharedAttackReport>(reports)
            }
        );
    }

    /// <summary>
    /// Reverses the roles. The user's first base is the source, and the target base and its owner
    /// are random. Only the current user appears in Users, and Alliances is empty.
    /// </summary>
    public void AdminSendDefenceReport2()
    {
        SharedAttackReport[] reports =
        {
            new SharedAttackReport
            {
                Id = UnityEngine.Random.Range(1, 1000000),
                TargetBaseId = UnityEngine.Random.Range(1, 100000),
                TargetBaseType = BaseType.PlayerBase,
                AttackType = AttackType.Normal,
                AttackId = UnityEngine.Random.Range(1, 100000),
                AttackDepartureTime = 123456789,
                AttackArrivalTime = 123456790,
                TargetBaseOwnerUserId = UnityEngine.Random.Range(1, 100000),
                AttackContext = new AttackContext
                {
                    Users = new Dictionary<int, AttackUser>()
                    {
                        { 
                            UserObject.MyUser.Id, 
                            new AttackUser
                            {
                                Id = UserObject.MyUser.Id,
                            }
                        }
                    },
                    Alliances = new List<AttackAlliance>
                    {
                    },
                    SourceBase = new AttackBase
                    {
                        Id = UserObject.MyUser.Bases[0].Id
                    },
                    TargetBase = new AttackBase
                    {
                        Id = UnityEngine.Random.Range(1, 1000000)
                    },
                    AttackingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Zombie1,
                            Count = 100
                        }
                    },
                    DefendingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Soldier,
                            Count = 100
                        }
                    },
                    DefendingBuildings = new List<AttackBuilding>
                    {
                        new AttackBuilding
                        {
                            Id = GameObjectId.ResearchCenter,
                            Count = 100
                        }
                    },
                    AttackType = AttackType.Normal,
                    IsTargetBaseConquered = false,
                    FightToLastManStanding = true
                }
            }
        };

        // Publish defence report
        MessageHub.Instance.Publish(
            new TinyAttDefReportMessage(this)
            {
                Reports = new List<SharedAttackReport>(reports)
            }
        );
    }

    /// <summary>
    /// Builds the same report shape as AdminSendDefenceReport2, then publishes an inbox message
    /// that points to that report.
    /// </summary>
    public void AdminSendAttackReport()
    {
        // Build attack context
        SharedAttackReport[] reports =
        {
            new SharedAttackReport
            {
                Id = UnityEngine.Random.Range(1, 1000000),
                TargetBaseId = UnityEngine.Random.Range(1, 100000),
                TargetBaseType = BaseType.PlayerBase,
                AttackType = AttackType.Normal,
                AttackId = UnityEngine.Random.Range(1, 100000),
                AttackDepartureTime = 123456789,
                AttackArrivalTime = 123456790,
                TargetBaseOwnerUserId = UnityEngine.Random.Range(1, 100000),
                AttackContext = new AttackContext
                {
                    Users = new Dictionary<int, AttackUser>()
                    {
                        { 
                            UserObject.MyUser.Id, 
                            new AttackUser
                            {
                                Id = UserObject.MyUser.Id,
                            }
                        }
                    },
                    Alliances = new List<AttackAlliance>
                    {
                    },
                    SourceBase = new AttackBase
                    {
                        Id = UserObject.MyUser.Bases[0].Id
                    },
                    TargetBase = new AttackBase
                    {
                        Id = UnityEngine.Random.Range(1, 1000000)
                    },
                    AttackingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Zombie1,
                            Count = 100
                        }
                    },
                    DefendingUnits = new List<AttackUnit>
                    {
                        new AttackUnit()
                        {
                            Id = GameObjectId.Soldier,
                            Count = 100
                        }
                    },
                    DefendingBuildings = new List<AttackBuilding>
                    {
                        new AttackBuilding
                        {
                            Id = GameObjectId.ResearchCenter,
                            Count = 100
                        }
                    },
                    AttackType = AttackType.Normal,
                    IsTargetBaseConquered = false,
                    FightToLastManStanding = true
                }
            }
        };
        // The report is published before the inbox message that refers to it by id.
        TinyAttDefReportMessage attackReportMessage = new TinyAttDefReportMessage(this)
        {
            Reports = new List<SharedAttackReport>(reports)
        };

        // Publish attack report
        MessageHub.Instance.Publish(attackReportMessage);

        SharedMessage[] messages =
        {
            new SharedMessage
            {
                // AttackReportId below copies reports[0].Id, so both published messages share that
                // one random report id.
                Id = UnityEngine.Random.Range(1, 1000000),
                Content = "Test message",
                Type = MessageType.Info,
                IsRead = false,
                AttackReportId = reports[0].Id
            }
        };
        TinyInboxMessage inboxMessage = new TinyInboxMessage(this)
        {
            Messages = new List<SharedMessage>(messages)
        };

        // Publish inbox message
        MessageHub.Instance.Publish(inboxMessage);
    }

    /// <summary>
    /// Creates an attack aimed at the user's first base and hands it straight to Troops, with no
    /// server request. The source is a new PlayerBase on which only Bounds is set.
    /// </summary>
    public void AdminSendAttackReport2()
    {
        Jalberel.Shared.Models.Util.Bounds bounds = new Jalberel.Shared.Models.Util.Bounds();
        // Integer Random.Range(-100, 100) gives -100 to 99 for each coordinate of the source base
        // centre.
        bounds.Center.X = UnityEngine.Random.Range(-100, 100);
        bounds.Center.Y = UnityEngine.Random.Range(-100, 100);
        // Departure is 1000 before the server timestamp and arrival 100 after it. With a timestamp
        // of 50000, that is departure 49000 and arrival 50100, so the movement appears already
        // under way.
        ClientAttack attack = new ClientAttack
        {
            AttackType = AttackType.Normal,
            DepartureTime = Server.TimeStamp - 1000,
            ArrivalTime = Server.TimeStamp + 100,
            TargetBase = UserObject.MyUser.Bases[0],
            SourceBase = new PlayerBase()
            {
                Bounds = bounds
            },
            PlayersInAttack = new List<ClientUser>
            {
                new ClientUser()
                {
                    Id = UserObject.MyUser.Id
                }
            },
        };
        Troops.Instance.CreateAttackMovement(attack);
    }

    /// <summary>
    /// Handle response received when leveling up.
    /// </summary>
    void AdminLevelUpSuccess(Response response)
    {
        // The response data is read as a single int holding the new experience. The second log
        // reads MyUser.Xp after AdminUpdateExperience has run, so it shows the value that call
        // left.
        Debugger.Info("#Admin# Level up returned: " + response.Code);
        int newXp = response.DataJToken.ToObject<int>();
        UiUser.Instance.AdminUpdateExperience(newXp);

        Debugger.Info("#Admin# New xp is now: " + UserObject.MyUser.Xp);
    }

    /// <summary>
    /// Handle response received when adding resources in base.
    /// </summary>
    void AdminFillUpResourcesInBaseSuccess(Response response)
    {
        // The server returns a resource array. Gold and mutagen entries are swapped for local
        // top-up amounts before the resources are applied to the current base.
        SharedResource[] resourcesInWorld =
            response.DataJToken.ToObject<SharedResource[]>();

        // Always keep a given amount of gold and mutagen.
        for (int i = 0; i < resourcesInWorld.Length; i++)
        {
            // Gold is topped up to 3000 at most, never below zero. With 1200 gold the amount is
            // 1800; with 5000 it is 0. Mutagen follows the same rule with 300000: with 250000 the
            // amount is 50000.
            if (resourcesInWorld[i].Currency == Currency.Gold)
            {
                resourcesInWorld[i] = new SharedResource
                {
                    Currency = Currency.Gold,
                    Amount = Math.Max(3000 - UserObject.MyUser.Gold, 0)
                };
            }
            else if (resourcesInWorld[i].Currency == Currency.Mutagen)
            {
                resourcesInWorld[i] = new SharedResource
                {
                    Currency = Currency.Mutagen,
                    Amount = Math.Max(300000 - UserObject.MyUser.Mutagen, 0)
                };
            }
        }

        // The resources are applied locally first. A storage request is then queued so
        // AdminGetStorageSuccess can refresh storage from the server.
        World.Instance.CurrentBase.IncreaseResources(resourcesInWorld, 1, GoldChangeSource.None);
        Debugger.Info("#Admin# Fill up resources returned: " + response.Code);

        // Update storage request
        ClientRequestQueue.AddItem(
            new GetStorageRequest(UserObject.MyUser.Id),
            AdminGetStorageSuccess
        );
    }

    /// <summary>
    /// Handle response received when requesting storage.
    /// </summary>
    void AdminGetStorageSuccess(Response response)
    {
        //Update storage ui
        ResponseParser.GetStorage(response.DataJToken);
    }

    /// <summary>
    /// Handle response received when adding gold.
    /// </summary>
    void AdminGoldSuccess(Response response)
    {
        // Adds 10000 gold locally, tagged with the Admin source. The response content is not read.
        UserObject.MyUser.ModifyGold(10000, GoldChangeSource.Admin);
    }

    /// <summary>
    /// To be called from JS when we wants to share/request on facebook.
    /// </summary>
    public void interactFacebook()
    {
        FacebookInitiliazer.Instance.Interact();
    }

    /// <summary>
    /// Only the Map, Base and AttackScreen states change anything; every other state leaves the
    /// view as it is. Both branches call ResetBaseSelection, so a selection never carries over
    /// between views.
    /// </summary>
    public void ChangeViewType(GameState newGameState)
    {
        if (newGameState == GameState.Map)
        {
            Map.Instance.SetupCameraForStrategyView();
            Init.Instance.UiObjectsRoot.FindChild("TopGradient").gameObject.SetActive(false);
            GridPlacer.Instance.HideAllButtons();
            UiUser.Instance.HideBaseUi();
            BaseFinderArrow.Instance.SetHomeSprite(false);

            _strategyTagContainer.SetActive(true);
            ResetBaseSelection();
            _selectionObject.SetActive(true);

            // Runs last in the map branch, so any grid movement in progress is cancelled after the
            // base UI has been hidden.
            GridPlacer.Instance.CancelMovement();
        }
        else if (newGameState == GameState.Base || newGameState == GameState.AttackScreen)
        {
            Init.Instance.cullingMaskReset();
            Init.Instance.UiObjectsRoot.FindChild("TopGradient").gameObject.SetActive(true);
            _strategyTagContainer.SetActive(false);
            // The base UI returns only when the main camera reports being in the user's own base.
            // Attack screens and other bases keep it hidden.
            if (Init.Instance.mainCamera.GetComponent<Cam>().IsInOwnBase())
            {
                UiUser.Instance.ShowBaseUi();
            }
            ResetBaseSelection();
            BaseFinderArrow.Instance.SetHomeSprite(true);
            _selectionObject.SetActive(false);
        }
    }

    public void ResetBaseSelection()
    {
        // Clears the last selected base, parks the selection quad and closes the incoming-troops
        // popup.
        Map.LastSelectedBase = null;
        // Vector3.up * -1000 is (0, -1000, 0). This replaces the whole position, x and z included,
        // and moves the quad out of view without deactivating it.
        _selectionObject.transform.position = Vector3.up * -1000;
        Init.Instance.UiObjectsRoot.FindChild("IncomingInformation").GetComponent<TroopMovementNotification>().HidePopupWindow();
    }

    public void UpdateGame()
    {
        // The network handler is shut down before the update scene loads.
        NetworkHandler.Instance.OnApplicationQuit();
        SceneManager.LoadScene("update");
    }

    /// <summary>
    /// Call this function to display a critical error. An overlay will appear above the game view.
    /// </summary>
    /// <param name="message">Message informing localization id or the actual message.</param>
    /// <param name="isFatal">Determines if the WebSocket should be closed and game disabled.</param>
    /// <param name="displayMessageInProduction">Flag determining whether we want display actual error message in Production.</param>
    public void DisplayError(string message, bool isFatal = false, bool displayMessageInProduction = false)
    {
        // The full message is always logged, even when the overlay shows something else.
        Debugger.Critical("Critical: " + message, Debugger.LogCategory.None);
        Init.Instance.UiObjectsRoot.FindChild("Error").gameObject.SetActive(true);
        // In a published build without displayMessageInProduction, the overlay shows localized
        // text 2951 instead of the message. Otherwise it shows the message as given.
        string displayMessage = Debugger.Publish && !displayMessageInProduction
                ? LanguageManager.getText(2951)
                : message;
        Init.Instance.UiObjectsRoot.FindChild("Error/message").gameObject.GetComponent<TextMeshPro>().text = displayMessage;

        // Only fatal errors shut down the network. The overlay stays active in both cases, since
        // nothing here turns it off.
        if (isFatal)
        {
            NetworkHandler.Instance.OnApplicationQuit();
        }
    }

    /// <summary>
    /// Reload main scene
    /// </summary>
    public void Restart()
    {
        // The loading prefab is spawned under the UI root before the scene changes.
        GameObject loadingScreen = Resources.Load<GameObject>("Prefabs/Ui/Loading");
        GameObject spawned = NGUITools.AddChild(Init.Instance.UiObjectsRoot.gameObject, loadingScreen);
        // Setting the fill to zero makes the progress bar start empty.
        spawned.FindChild("Meter/Bar").GetComponent<UISprite>().fillAmount = 0; // Reset
        // These static flags and the Loading state are set before the network shuts down and the
        // restart scene loads.
        Init.IsGameRestarting = true;
        Init.IsGameStarted = false;
        GameStateManager.GameState = GameState.Loading;

        NetworkHandler.Instance.OnApplicationQuit();
        SceneManager.LoadScene("restart");
    }
}
