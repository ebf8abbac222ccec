// The main scene's start objects, as the start path looks them up (by name, path, tag and component).
// One line an object: "path[!][#tag]: Component, Component" ("!": inactive in the scene, as saved hidden). "~" stands for the UI camera (Init.uiCamera,
// the client's UiObjectsRoot). Objects with no art keep blank placeholders.
using System.Linq;

namespace UnityPlayer
{
    internal static class SceneSpec
    {
        internal const string UiRoot = "UI/Camera";

        // Roots in activation order: Init first (every other Awake reads Init.Instance), then the scene's
        // plain objects (found by Find/tag in Awakes), then the scripts.
        internal static readonly string[] Lines =
        {
            // Init (cameras, UI root, loading bar)
            "Init: Init",
            "Main Camera#MainCamera: Camera, Cam, Vignette, InputManager",
            "Main Camera: BoxCollider, Rigidbody", // Cam's trigger: the bases under the view's centre (OnTriggerEnter/Stay/Exit)
            "UI: UiUser, UIBase",
            "UI/Camera: Camera, UICamera",
            "UI/Filler: Filler",
            "~/BackgroundBig: Visibility",
            "~/Loading: TweenAlpha",
            "~/Loading/Meter/Bar: UISprite",

            // Plain scene objects looked up by name or tag
            "EventSystem: EventSystem",
            "World#world: Map, World",
            "World/Ground/ground_0x0",
            "World/Base/Gravel",
            "World/Base/Building",
            "World/StrategyIcons",
            "Container#container",
            "Container/BaseGround",
            "Container/BaseGround/RadarObject!", "Container/BaseGround/RadarObject/child1/child2: ParticleSystem", // a base's radar effect (Radar)
            "Container/BuildingContainer/Confirm/Cancel: BuildingMoveActionClick",
            "Container/BuildingContainer/Confirm/Apply: BuildingMoveActionClick",
            // The confirm buttons and the collect icon as InputManager's taps hit them (tag "touch")
            "Container/BuildingContainer/Confirm/Cancel#touch: BoxCollider", "Container/BuildingContainer/Confirm/Apply#touch: BoxCollider",
            "Container/BuildingContainer/Carry: tk2dSprite",
            "Container/BuildingContainer/Building: PlayerBuildingObject, SelectedBuildingEffects",
            "Container/BuildingContainer/Building/idleIndicator",
            "Container/BuildingContainer/Building/collectIcon: tk2dSprite, TweenScale, ResourceActionClick",
            "Container/BuildingContainer/Building/collectIconGlow: tk2dSprite",
            "Container/BuildingContainer/Building/collectIcon#touch: BoxCollider",
            "Container/BuildingContainer/Building/civilians!: TweenSpecialScale",
            "Container/BuildingContainer/Building/civilians/label: tk2dTextMesh",
            "Container/BuildingContainer/Building/graph: MeshRenderer, tk2dSprite",
            "Container/BuildingContainer/Building/grid: tk2dSprite",
            "Container/BuildingContainer/Building/upgrade: tk2dSprite",
            "Container/BuildingContainer/Building/damage: ParticleSystem",
            "Container/BuildingContainer/Building/grid_mesh: MeshRenderer, MeshFilter",
            "Container/BuildingContainer/Building/box/intersection#building: BoxCollider, Dragger",
            "Container/ObsticleContainer/Obsticle: PlayerBuildingObject, SelectedBuildingEffects",
            "Container/ObsticleContainer/Obsticle/graph: MeshRenderer, tk2dSprite",
            "Container/ObsticleContainer/Obsticle/grid: tk2dSprite",
            "Container/ObsticleContainer/Obsticle/grid_mesh: MeshRenderer, MeshFilter",
            "Container/ObsticleContainer/Obsticle/box/intersection#obstacle: BoxCollider, Obsticle",
            "Troops#troops: Troops, TutorialAttackCreator",
            "Troops/selectionQuad",
            "Troops/MovementContainer",
            "Troops/Quad: MeshRenderer, TweenScale", // the movement target marker Troops clones
            "UIParticleCamera#particleCamera: Camera, UiEffectsCamera",
            "UIParticleCamera/HUDAlerts/HUDMessageUI: TextMeshPro",
            "UIParticleCamera/HUDAlerts/HUDMessageUI/Icon: SpriteRenderer",
            "UIParticleCamera/HUDAlerts/HUDMessageUI/Background: SpriteRenderer",
            "UIParticleCamera/ConquerScreen: ConquerScreenAnim",
            "UIParticleCamera/TutorialCharacters/ConversationSet/Character/Background: SpriteRenderer",
            "UIParticleCamera/TutorialCharacters/ConversationSet/MouthLocator",
            "Canvas: Canvas, UiCanvas",
            // The tutorial's conversation (ConversationManager finds the press collider before its Awake hides it)
            "Canvas/TutorialCanvas: ConversationManager",
            "Canvas/TutorialCanvas/ConversationUI/Panel/Bubble: RectTransform, UnityEngine.UI.Image",
            "Canvas/TutorialCanvas/ConversationUI/Panel/Bubble/Text: UnityEngine.UI.Text",
            "Canvas/TutorialCanvas/ConversationUI/Panel/Bubble/TapToContinue: DOTweenAnimation",
            "Canvas/TutorialCanvas/PressCollider: PressCollider",
            "Canvas/TutorialCanvas/TutorialFingerZoom", "Canvas/TutorialCanvas/TutorialFingerZoom/ArrowsIn!", "Canvas/TutorialCanvas/TutorialFingerZoom/ArrowsOut!",
            "NewWorldOrder: WorldBaseManager",
            "NewWorldOrder/Base0/Buildings",
            "NewWorldOrder/Base1/Buildings",
            "NewWorldOrder/Base2/Buildings",
            "NewWorldOrder/Base3/Buildings",

            // Server / GameInitializer, NetworkHandler + AzureQueueHandler
            "Server: GameInitializer",
            "Network: AzureQueueHandler, NetworkHandler",
            // Managers of the start path
            "MessageHub: MessageHub",
            "Audio: AudioSource, ExecuteInEdit, AudioHandler",
            "Audio/Music: MusicManager", "Audio/Ambience: AmbienceManager", "Audio/Fx: FxManager", "Audio/Voice: VoiceManager",
            "JalberelGame: JalberelGame",
            "JalberelSettings: JalberelSettings",
            "UIManager: UIManager",
            "UserObject: UserObject",
            "Units#units: Units",
            "ShopManager: ShopManager",
            "AchievementsManager: AchievementsManager",
            "ResearchManager: ResearchManager",
            "ExplorationManager: ExplorationManager",
            "LanguageManager: LanguageManager",
            "TutorialManager: TutorialManager, TutorialInstanceMain, TutorialBaseCreator",
            "Scrolling: Scrolling",
            "Messages: Messages",
            "AlertsManager: AlertsManager",
            "Building: Building, GridPlacer",
            "Attack: Attack",
            "~/Clouds: UISprite, CloudAnimator", // the zoom transition between the base and the map (Cam, Attack, Scrolling)
            "Chat: Chat",
            "AllianceObject: AllianceObject",
            "PlayerProfile: PlayerProfile",
            "IAPManager: IAPManager",
            "BaseInteractionPool: BaseInteractionPool",
            "SpriteCollections: SpriteCollectionDictionary",
            "AtlasDictionary: AtlasDictionary",
            "ScheduleManager: ScheduleManager",
            "WarningPopup: WarningPopup",
            "CollectionManager: CollectionManager",
            "UIParticleCamera/Particles",
            "ParticleManager: ParticleManager",
            // The reward pop-up ExplorationManager/AchievementsManager.Start find (its first child holds the pooled
            // Prefabs/RewardContainer rows) and the reward sprites SpriteManager lists (MainScene fills them)
            "RewardsCollector: RewardsCollector",
            "RewardsCollector/Rewards",
            "RewardsCollector/BackgroundTint: SpriteRenderer",
            "RewardsCollector/CollectedText: TextMeshPro",
            "SpriteManager: ExecuteInEdit, SpriteManager",

            // UIManager.BlockInput (the MarkUX input blocker, saved hidden; the NGUI root panel)
            "Canvas/BlockUiObject!",
            "UI: UIPanel",
            // World.RevealPartOfWorld (the environment of the ground tile template)
            "World/Ground/ground_0x0/CombinedMeshes/BasesEnvironment",
            // CollectionManager (the HUD icons the collect effects fly to)
            "~/BaseResources/cashMeterBg/cashIcon: Animator", "~/BaseResources/cashMeterBg/cashIcon/QuantityLabel: TextMeshPro",
            "~/BaseResources/oilMeterBg/oilIcon: Animator", "~/BaseResources/oilMeterBg/oilIcon/QuantityLabel: TextMeshPro",
            "~/BaseResources/foodMeterBg/foodIcon: Animator", "~/BaseResources/foodMeterBg/foodIcon/QuantityLabel: TextMeshPro",
            "~/Level/bg: Animator", "~/Level/bg/QuantityLabel: TextMeshPro", "~/Level/bg/barFill: TweenColor2",
            // WarningPopup (its popups are saved hidden)
            "~/CancelBuildingWarning!", "~/CancelBuildingWarning/bg/no: UIButtonScale", "~/CancelBuildingWarning/bg/yes: UIButtonScale",
            "~/CancelBuildingWarning/bg/no: UIButton", "~/CancelBuildingWarning/bg/yes: UIButton", // their onClick: ButtonClicks
            "~/CancelBuildingWarning/label: UILabel",
            "~/CancelUnitWarning!", "~/CancelUnitWarning/bg/no: UIButtonScale", "~/CancelUnitWarning/bg/yes: UIButtonScale",
            "~/CancelUnitWarning/bg/no: UIButton", "~/CancelUnitWarning/bg/yes: UIButton", // their onClick: ButtonClicks
            "~/CancelUnitWarning/label: UILabel",
            "~/DisableShieldWarning!", "~/DisableShieldWarning/bg/no: UIButtonScale", "~/DisableShieldWarning/bg/yes: UIButtonScale",
            "~/DisableShieldWarning/label: UILabel",

            // JalberelGame (the error overlay is saved hidden)
            "~/TopGradient",
            "~/Error!", "~/Error/message: TextMeshPro",
            "~/Strategy/Labels/Coords/CoordsX: TextMeshPro",
            "~/Strategy/Labels/Coords/CoordsY: TextMeshPro",
            // JalberelSettings
            "~/Settings/music/musicOn: Visibility", "~/Settings/music/musicOn/label: Visibility",
            "~/Settings/music/musicOff: Visibility", "~/Settings/music/musicOff/label: Visibility",
            "~/Settings/sound/soundOn: Visibility", "~/Settings/sound/soundOn/label: Visibility",
            "~/Settings/sound/soundOff: Visibility", "~/Settings/sound/soundOff/label: Visibility",
            "~/Settings/notifications/notificationsOn: Visibility", "~/Settings/notifications/notificationsOn/label: Visibility",
            "~/Settings/notifications/notificationsOff: Visibility", "~/Settings/notifications/notificationsOff/label: Visibility",
            "~/Settings/server/serverName: TextMeshPro",
            "~/Settings/versionLabel: TextMeshPro", "~/Settings/adminCommands", "~/Settings/language",
            // JalberelSettings.Open/Close (the settings panel is saved hidden; its close button; the HUD menu's settings button)
            "~/Settings!: Visibility", "~/BackgroundMini: Visibility", // (BackgroundMini also: BuildingInfo.ShowInfoScreen/HideInfoScreen)
            "~/Settings/close", "~/MenuPanel/settings",
            // The menu's messages and toplist buttons (NguiToMarkuxBridge's openers; the code names neither object)
            "~/MenuPanel/messages", "~/MenuPanel/highscore",
            // UserObject
            "~/BaseListPanel/baseListCLONE/alphaPanel/BaseListGrid/baseItem",
            "~/BaseListPanel/baseListCLONE/alphaPanel/BaseListGrid/baseItem/baseItemLabel: TextMeshPro",
            "~/BaseListPanel/baseCLONE/baseName: TextMeshPro",
            "~/BaseListPanel/HomeFinder: BaseFinderArrow",
            "~/BaseListPanel/HomeFinder/HomeIcon/HomeIconSprite: UISprite",
            "~/BaseListPanel/HomeFinder/BaseFinderArrow/BaseArrow",
            "~/BaseListPanel/HomeFinder/BaseFinderArrow/DistanceLabel: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/buttons/alliance: BoxCollider, UIButton",
            "~/Alliance/allianceSlider/slider/tabs/chat/buttons/alliance/active",
            "~/Alliance/allianceSlider/slider/tabs/chat/buttons/alliance/deactive",
            "~/Alliance/allianceSlider/slider/allianceName: TextMeshPro",
            "~/Level/alliance/allianceLabel: TextMeshPro",
            "~/resourcesHud/Gold/label: TextMeshPro",
            "~/resourcesHud/Mutagen/label: TextMeshPro",
            "~/resourcesHud/Oil/label: TextMeshPro",
            "~/resourcesHud/Money/label: TextMeshPro",
            "~/resourcesHud/Food/label: TextMeshPro",
            "~/Unit/resources/labelCash: TextMeshPro",
            "~/UserResources/mutagenMeterBG/mutagenLabel: TextMeshPro",
            "~/UserResources/shopCategory0/goldLabel: TextMeshPro",
            // UIBase
            "~/BaseResources/oilMeterBg/oilLabel: TextMeshPro", "~/BaseResources/oilMeterBg/oilMeterProgress: UISprite",
            "~/BaseResources/OilInformation/bg/producePerHour: TextMeshPro", "~/BaseResources/OilInformation/bg/storageCapacity: TextMeshPro",
            "~/BaseResources/cashMeterBg/cashLabel: TextMeshPro", "~/BaseResources/cashMeterBg/cashMeterProgress: UISprite",
            "~/BaseResources/CashInformation/bg/producePerHour: TextMeshPro", "~/BaseResources/CashInformation/bg/storageCapacity: TextMeshPro",
            "~/BaseResources/foodMeterBg/foodLabel: TextMeshPro", "~/BaseResources/foodMeterBg/foodMeterProgress: UISprite",
            "~/BaseResources/FoodInformation/bg/producePerHour: TextMeshPro", "~/BaseResources/FoodInformation/bg/storageCapacity: TextMeshPro",
            "~/BaseResources/workerCountBG/workerLabel: TextMeshPro",
            "~/BaseResources/OilInformation: Visibility", "~/BaseResources/CashInformation: Visibility",
            "~/BaseResources/FoodInformation: Visibility", "~/BaseResources/WorkerInformation: Visibility",
            "~/BaseResources/WorkerInformation/bg/idleWorkers: TextMeshPro",
            "~/BaseResources/WorkerInformation/bg/workersInBase: TextMeshPro",
            // UiUser
            "~/BlockActions", "~/GenericBackground: Visibility",
            "~/MenuBtn: UIPlayTween, Visibility", "~/ShopBtn", "~/BETA", "~/AchievementBtn/Count: TextMeshPro",
            "~/AttackWarning: Visibility", "~/AttackWarning/bg: Visibility", "~/AttackWarning/bg/label: TextMeshPro",
            "~/AttackWarning/notifications/Label: TextMeshPro",
            "~/Level/bg/level: TextMeshPro", "~/Level/playername: TextMeshPro", "~/Level/power: TextMeshPro",
            "~/Level/bg/barFill: UISprite", "~/Level/ExperiencePoints: Visibility",
            "~/Level/ExperiencePoints/bg/untilNextLevel: TextMeshPro",
            "~/LevelUp: Animator, LevelUpAnim", "~/LevelUp/Badge: Animation", "~/LevelUp/NewObjects: UIGrid",
            // LevelUpAnim's phases (the clip's events, run by the host's LevelUpClipEvents; the parts are saved hidden)
            "~/LevelUp: TweenAlpha, UnityPlayer.LevelUpClipEvents",
            "~/LevelUp/Stars/ShineBackground!", "~/LevelUp/Stars/ShineBackgroundAdd!: TweenAlpha", "~/LevelUp/Stars/WhiteBackground!: TweenAlpha",
            "~/LevelUp/GeneralSalute!: TweenAlpha, TweenColor", "~/LevelUp/Background!: TweenAlpha",
            "~/LevelUp/Badge/Badge!", "~/LevelUp/Badge/Badge/LevelLabel: TextMeshPro", "~/LevelUp/CloseButton!: TweenAlpha, UIButton",
            "~/LevelUp/Text/NewLevel!", "~/LevelUp/Text/Gratz!", "~/LevelUp/Text/Shop!: tk2dSprite, TweenSpecial",
            // Map
            "~/BaseView/ButtonObject: TweenPosition, Visibility",
            "~/BaseView/ButtonObject/buttons: UIGrid", "~/BaseView/ButtonObject/Label: TextMeshPro",
            // GridPlacer / Building
            "~/BaseView/ButtonObject/buttons/buildingInfo", "~/BaseView/ButtonObject/buttons/buildingTrain",
            "~/BaseView/ButtonObject/buttons/buildingViewTroops", "~/BaseView/ButtonObject/buttons/buildingExplore",
            "~/BaseView/ButtonObject/buttons/buildingUpgradeWindow", "~/BaseView/ButtonObject/buttons/buildingRepair",
            "~/BaseView/ButtonObject/buttons/buildingSpeedUp", "~/BaseView/ButtonObject/buttons/buildingAlliance",
            "~/BaseView/ButtonObject/buttons/buildingResearch", "~/BaseView/ButtonObject/buttons/buildingRequestTroops",
            "~/BaseView/ButtonObject/buttons/buildingCancel", "~/BaseView/ButtonObject/buttons/buildingObstacle",
            "~/BaseView/ButtonObject/buttons/buildingSellOil", "~/BaseView/ButtonObject/buttons/buildingSellMoney",
            "~/BaseView/ButtonObject/buttons/buildingCivilians/civilians/count: UILabel",
            "~/BaseView/ButtonObject/buttons/buildingRepair/money: UISprite", "~/BaseView/ButtonObject/buttons/buildingRepair/money/price: TextMeshPro",
            "~/BaseView/ButtonObject/buttons/buildingSpeedUp/price: TextMeshPro",
            "~/BaseView/ButtonObject/buttons/buildingSellOil: UIButton", "~/BaseView/ButtonObject/buttons/buildingSellOil/Sprite: UISprite",
            "~/BaseView/ButtonObject/buttons/buildingSellMoney: UIButton",
            "~/BaseView/ButtonObject/buttons/buildingObstacle: UIButton",
            "~/BaseView/ButtonObject/buttons/buildingObstacle/money: UISprite", "~/BaseView/ButtonObject/buttons/buildingObstacle/money/price: TextMeshPro",
            "~/BaseView/ButtonObject/buttons/buildingObstacle/credits", "~/BaseView/ButtonObject/buttons/buildingObstacle/creditPay",
            "~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianMinus: UIButton",
            "~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus: UIButton",
            // ShopManager
            "~/FinishBuildingNow/bg/finishNearestConstruction/goldLabel: TextMeshPro",
            // Units
            "~/Unit: Visibility", "~/resourcesHud: Visibility",
            "~/Unit/topSection/finishNow/unitSpeedUp: Button",
            "~/Unit/selectorPopup/buildButton/costSprite: UISprite",
            "~/Unit/topSection/QueueSlots/Slot1/SlotLock", "~/Unit/topSection/QueueSlots/Slot1/SlotEmpty", "~/Unit/topSection/QueueSlots/Slot2/SlotLock", "~/Unit/topSection/QueueSlots/Slot2/SlotEmpty", "~/Unit/topSection/QueueSlots/Slot3/SlotLock", "~/Unit/topSection/QueueSlots/Slot3/SlotEmpty",
            "~/Unit/topSection/QueueSlots/Slot4/SlotLock", "~/Unit/topSection/QueueSlots/Slot4/SlotEmpty", "~/Unit/topSection/QueueSlots/Slot5/SlotLock", "~/Unit/topSection/QueueSlots/Slot5/SlotEmpty", "~/Unit/topSection/QueueSlots/Slot6/SlotLock", "~/Unit/topSection/QueueSlots/Slot6/SlotEmpty",
            "~/Unit/topSection/QueueSlots/Slot7/SlotLock", "~/Unit/topSection/QueueSlots/Slot7/SlotEmpty", "~/Unit/topSection/QueueSlots/Slot8/SlotLock", "~/Unit/topSection/QueueSlots/Slot8/SlotEmpty",
            "~/Unit/topSection/finishNow/unitSpeedUp/price: TextMeshPro", "~/Unit/topSection/capacity/value: TextMeshPro",
            "~/Unit/bottomSection", "~/Unit/cancelUnitPopup",
            "~/Unit/selectorPopup/slider: UISlider", "~/Unit/selectorPopup/buildButton: UIButton",
            "~/Unit/selectorPopup/buildButton/costLabel: TextMeshPro", "~/Unit/selectorPopup/buildButton/costSprite",
            "~/Unit/selectorPopup/slotsLabel: TextMeshPro", "~/Unit/selectorPopup/timeLabel: TextMeshPro",
            "~/Unit/selectorPopup/UnitItem/char: UISprite", "~/Unit/selectorPopup/UnitItem/countBg/count: TextMeshPro",
            "~/Unit/selectorPopup/UnitItem/unitLabel: TextMeshPro",
            // The unit selector popup (saved hidden), its cancel button and the unit screen's close button (ButtonClicks,
            // EventLists; the train-units tutorial's 1_4, 1_6 and 1_7 mirror them)
            "~/Unit/selectorPopup!", "~/Unit/selectorPopup/cancelButton: UIButton", "~/Unit/close: UIButton",
            // CommandCenterScreen (the menu's buildingViewTroops: the base's units by type)
            "Units: CommandCenterScreen",
            "~/CommandCenter: Visibility", "~/CommandCenter/bottomSection/UnitGridObject: UIGrid",
            "~/CommandCenter/topSection/Grid/UnderConstruction: TextMeshPro", "~/CommandCenter/topSection/Grid/OnAttack: TextMeshPro",
            "~/CommandCenter/topSection/TroopCapacity: TextMeshPro", "~/CommandCenter/topSection/bar/fill: UISprite",
            // Troops, TroopMovementNotification
            "~/HUDs/HUDAttack",
            "~/IncomingInformation!: Visibility, TroopMovementNotification",
            "~/IncomingInformation/bg/sentTroops/troopspanel", "~/IncomingInformation/bg/sentTroops/unit",
            "~/IncomingInformation/bg/sentTroops/unit/unitType: UISprite", "~/IncomingInformation/bg/sentTroops/unit/wall/troopsSentValue: TextMeshPro",
            "~/IncomingInformation/bg/noAttacks",
            "~/IncomingInformation/bg/ToggleView: UISprite, UIButton, TweenRotation", "~/IncomingInformation/bg/prevArrow: UISprite",
            "~/IncomingInformation/bg/nextArrow: UISprite", "~/IncomingInformation/bg/allianceValue: TextMeshPro",
            "~/IncomingInformation/bg/fromBase: TextMeshPro", "~/IncomingInformation/bg/attacker: TextMeshPro",
            "~/IncomingInformation/bg/incomingAttackTime: TextMeshPro", "~/IncomingInformation/bg/badge/attackerValue: TextMeshPro",
            "~/IncomingInformation/bg/badge/levelValue: TextMeshPro", "~/IncomingInformation/bg/incomingAttacksLabel: TextMeshPro, TweenScale",
            "~/IncomingInformation/bg/TroopsFinderArrow!: TweenScale, TroopsFinderArrow",
            "~/IncomingInformation/bg/TroopsFinderArrow/BaseArrow: TweenScale",
            "~/IncomingInformation/bg/TroopsFinderArrow/DistanceLabel: TextMeshPro",
            // BuildingInfo
            "~/BuildingInfo/maxlevel",
            "~/BuildingInfo/InfoItem: Visibility, BuildingInfo",
            "~/BuildingInfo/InfoItem/title: TextMeshPro", "~/BuildingInfo/InfoItem/image: UISprite",
            "~/BuildingInfo/InfoItem/label: TextMeshPro", "~/BuildingInfo/InfoItem/titleUpgrade: TextMeshPro",
            "~/BuildingInfo/InfoItem/buildingUpgrade: Visibility", "~/BuildingInfo/InfoItem/buildingUpgrade/time: TextMeshPro",
            // The upgrade screen (BuildingInfo.ShowInfoScreen shows its parent and BackgroundMini; the upgrade click: Button by name)
            "~/BuildingInfo: Visibility", "~/BuildingInfo/InfoItem/buildingUpgrade: Button, UIButton, UISprite",
            "~/BuildingInfo/InfoItem/currencyBg/currencyIcon0: UISprite", "~/BuildingInfo/InfoItem/currencyBg/currencyIcon1: UISprite",
            "~/BuildingInfo/InfoItem/currencyBg/currencyIcon0/currencyLabel: TextMeshPro",
            "~/BuildingInfo/InfoItem/currencyBg/currencyIcon1/currencyLabel: TextMeshPro",
            // Info (unit info)
            "~/BackgroundMini",
            "~/UnitInfo/0: Info",
            "~/UnitInfo/0/title: TextMeshPro", "~/UnitInfo/0/image: UISprite", "~/UnitInfo/0/label: TextMeshPro",
            "~/UnitInfo/0/custom/MovingSpeed: TextMeshPro", "~/UnitInfo/0/custom/TrainingTime: TextMeshPro",
            "~/UnitInfo/0/custom/SlotCost: TextMeshPro", "~/UnitInfo/0/custom/Capacity: TextMeshPro",
            // AttackSummary
            "~/AttackSummary: Visibility, AttackSummary",
            "~/AttackSummary/defender/player: TextMeshPro", "~/AttackSummary/defender/defLevelIcon/level: TextMeshPro",
            "~/AttackSummary/defender/alliance: TextMeshPro", "~/AttackSummary/defender/base: TextMeshPro",
            "~/AttackSummary/attacker/player: TextMeshPro", "~/AttackSummary/attacker/attLevelIcon/level: TextMeshPro",
            "~/AttackSummary/attacker/alliance: TextMeshPro", "~/AttackSummary/attacker/base: TextMeshPro",
            "~/AttackSummary/defender/lblNoUnits: TextMeshPro",
            "~/AttackSummary/defender/oilIcon/text: TextMeshPro", "~/AttackSummary/defender/moneyIcon/text: TextMeshPro",
            "~/AttackSummary/defender/foodIcon/text: TextMeshPro", "~/AttackSummary/defender/mutagenIcon/text: TextMeshPro",
            "~/AttackSummary/defender/xpGain/xpGainLabel: TextMeshPro",
            "~/AttackSummary/attacker/oilIcon/text: TextMeshPro", "~/AttackSummary/attacker/moneyIcon/text: TextMeshPro",
            "~/AttackSummary/attacker/foodIcon/text: TextMeshPro", "~/AttackSummary/attacker/mutagenIcon/text: TextMeshPro",
            "~/AttackSummary/attacker/xpGain/xpGainLabel: TextMeshPro",
            "~/AttackSummary/_unitKilled", "~/AttackSummary/_unitSent",
            "~/AttackSummary/attacker/draggableTroops/sent", "~/AttackSummary/attacker/draggableTroops/killed",
            "~/AttackSummary/defender/draggableTroops/sent", "~/AttackSummary/defender/draggableTroops/killed",
            // AttackSummary.open: the unit tile templates it clones (saved hidden) and the scroll views they drag
            "~/AttackSummary/_unitKilled!: UIDragScrollView, ReportAttackItem", "~/AttackSummary/_unitKilled/char: UISprite", "~/AttackSummary/_unitKilled/count: TextMeshPro",
            "~/AttackSummary/_unitSent!: UIDragScrollView, ReportAttackItem", "~/AttackSummary/_unitSent/char: UISprite", "~/AttackSummary/_unitSent/count: TextMeshPro",
            "~/AttackSummary/attacker/draggableTroops: UIScrollView", "~/AttackSummary/defender/draggableTroops: UIScrollView",
            "~/AttackSummary/baseConquered: UISprite", "~/AttackSummary/baseDestroyed: UISprite", "~/AttackSummary/baseLost: UISprite",
            // Attack
            "~/AttackScreen/BottomPanel: Visibility", "~/AttackScreen/BottomPanel/frame/grid: UIGrid",
            "~/AttackScreen/BottomPanel/frame/grid/_item!: AttackItemObject, UIButton, BoxCollider",
            "~/AttackScreen/BottomPanel/frame/grid/_item/count: TextMeshPro", "~/AttackScreen/BottomPanel/frame/grid/_item/char: UISprite",
            "~/AttackScreen/Attacking/SelectedTroops/selected/grid: UIGrid",
            "~/AttackScreen/BottomPanel/frame/nounits",
            "~/AttackScreen/Defending/DefencePanel: Visibility", "~/AttackScreen/Defending/DefencePanel/frame/grid: UIGrid",
            "~/AttackScreen/confirm/attack", "~/AttackScreen/estimate: TextMeshPro",
            "~/AttackScreen/Attacking/SelectedTroops/selected/grid/_item!", // the template select() clones (saved hidden: Clear keeps it)
            // Attack.select: the unit items' collider hits report the frame's rigidbody (a hit's transform), the chosen unit is cloned
            // from the selected template with its portrait and count
            "~/AttackScreen/BottomPanel/frame: Rigidbody",
            "~/AttackScreen/Attacking/SelectedTroops/selected/grid/_item/char: UISprite", "~/AttackScreen/Attacking/SelectedTroops/selected/grid/_item/count: TextMeshPro",
            "~/AttackScreen/Attacking/SelectedTroops/troopCountSelected: TextMeshPro",
            "~/AttackScreen/Attacking/Alliance: TextMeshPro", "~/AttackScreen/Attacking/BaseName: TextMeshPro",
            "~/AttackScreen/Attacking/Player: TextMeshPro", "~/AttackScreen/Attacking/LevelBadge/Label: TextMeshPro",
            "~/AttackScreen/Defending/Alliance: TextMeshPro", "~/AttackScreen/Defending/BaseName: TextMeshPro",
            "~/AttackScreen/Defending/Player: TextMeshPro", "~/AttackScreen/Defending/LevelBadge/Label: TextMeshPro",
            "~/AttackScreen/Defending/DefencePanel/DefenceStructures", "~/AttackScreen/Defending/DefencePanel/DefenseTroops",
            // Search (its row template is saved hidden)
            "~/Search: Visibility, Search",
            "~/Search/InputField: UIInput",
            "~/Search/list/bg_Search/draggablePanel: UIPanel, Visibility",
            "~/Search/list/bg_Search/draggablePanel/_sample!",
            "~/Search/list/bg_Search/draggablePanel/_sample/name: TextMeshPro",
            "~/Search/list/bg_Search/draggablePanel/_sample/playerIco/Label: TextMeshPro",
            "~/Search/list/bg_Search/draggablePanel/_sample/playerButton",
            "~/Search/list/bg_Search/draggablePanel/_sample/alliIco",
            "~/Search/list/bg_Search/draggablePanel/_sample/Type/currentType: TextMeshPro",
            "~/Search/list/bg_Search/draggablePanel/_sample/Members/memberCount: TextMeshPro",
            "~/Search/list/bg_Search/draggablePanel/_sample/allianceButton",
            "~/Search/list/bg_Search/draggablePanel/_sample/baseButton",
            "~/Search/NoResultsLabel: TextMeshPro",
            "~/Search/tabs/0", "~/Search/tabs/1", "~/Search/tabs/2", // Search.SetRequestType's tabs, named by the SearchType they pick
            "~/MenuPanel", "~/UserResources",
            // Chat
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat: GlobalChatUIGrid",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat: AllianceChatUIGrid",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance",
            "~/Alliance/allianceSlider/slider/tabs/chat/draggerPanel/globalChatDragger: BoxCollider",
            "~/Alliance/allianceSlider/slider/tabs/chat/draggerPanel/allianceChatDragger: BoxCollider",
            "~/Alliance/allianceSlider/slider/tabs/chat/InputField/input: UIInput",
            "~/Alliance/allianceSlider/slider/tabs/chat/nomessages: TextMeshPro",
            // AllianceObject
            "~/BackgroundMessage/input: UIInput",
            "~/Alliance/allianceSlider/slider: UIPlayTween",
            "~/Alliance/allianceSlider/slider/arrow",
            "~/Alliance/allianceSlider/slider/tabs/noAlliance",
            "~/Alliance/allianceSlider/slider/tabs/noAlliance/create", // the no-alliance tab's button to AllianceObject.InitializeCreate
            "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem",
            "~/Alliance/allianceSlider/slider/tabs/news/noNewsLabel: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/news/Draggable/items",
            "~/Alliance/allianceSlider/slider/tabs/news/Draggable/selectorFlash",
            "~/Alliance/allianceEditor: Visibility",
            "~/Alliance/allianceEditor/grid/line3/minLevelSlider: UISlider",
            "~/Alliance/allianceEditor/create: Visibility", "~/Alliance/allianceEditor/edit: Visibility",
            "~/Alliance/allianceEditor/grid/line1/value1: UIInput", "~/Alliance/allianceEditor/grid/line4/value2: UIInput",
            "~/Alliance/allianceEditor/grid/line2/open: UIToggle", "~/Alliance/allianceEditor/grid/line2/byrequest: UIToggle",
            "~/Alliance/allianceEditor/grid/line2/closed: UIToggle",
            "~/Alliance/allianceProfile: Visibility",
            "~/Alliance/allianceProfile/info/name: TextMeshPro", "~/Alliance/allianceProfile/info/desc: TextMeshPro",
            "~/Alliance/allianceProfile/info/membersLabel: TextMeshPro", "~/Alliance/allianceProfile/info/typeLabel: TextMeshPro",
            "~/Alliance/allianceProfile/info/minLevelLabel: TextMeshPro", "~/Alliance/allianceProfile/info/powerLabel: TextMeshPro",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli: Visibility",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample",
            "~/Alliance/allianceProfile/join", "~/Alliance/allianceProfile/edit",
            "~/Alliance/allianceProfile/sendMessage", "~/Alliance/allianceProfile/leaveAlliance",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem",
            // PlayerProfile
            "~/Player/info/levelIcon/level: TextMeshPro", "~/Player/info/name: TextMeshPro",
            "~/Player/info/power: TextMeshPro", "~/Player/info/alliance: TextMeshPro",
            "~/Player/info/alliance/allianceIcon", "~/Player/bg/baseScrollView: UIScrollView",
            "~/Player/bg/baseScrollView/_itemTemplate/basename: TextMeshPro",
            "~/Player/viewAllianceBtn", "~/Player/inviteBtn",
            // The alliance, chat, profile and battle report parts their handlers read
            "~/Alliance/allianceSlider/slider: TweenPosition", "~/Alliance/allianceSlider/slider/arrow: TweenRotation",
            "AllianceObject: UIPanel", "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem!",
            "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem/lvl: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem/name: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem/leader",
            "~/Alliance/allianceSlider/slider/tabs/members/Draggable/items/allianceMemberItem/info",
            "~/Alliance/allianceEditor/grid/line1/value1: BoxCollider",
            "~/Alliance/allianceEditor/grid/line1/value1/label: UILabel",
            "~/Alliance/allianceEditor/grid/line4/value2/label: UILabel",
            "~/Alliance/allianceEditor/grid/line3/value0: TextMeshPro",
            "~/Alliance/allianceEditor/grid/line3/value1: TextMeshPro",
            "~/Alliance/allianceEditor/grid/line3/value2: TextMeshPro",
            "~/Alliance/allianceEditor/grid/line3/value3: TextMeshPro",
            "~/Alliance/allianceEditor/grid/line3/value4: TextMeshPro",
            "~/Alliance/allianceEditor/grid/line3/value5: TextMeshPro", "~/Alliance/allianceProfile/join/label: TextMeshPro",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td1/name: TextMeshPro",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td1/levelText: TextMeshPro",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td1/leader",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td1/minimenu",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/kickMember!",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td3/points: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/Label: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/name: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/Type/type: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/MembersLabel: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/PowerLabel: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/Members/members: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/Power/power: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/desc: TextMeshPro",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/minimenu",
            "~/Player: Visibility",
            "~/Player/inviteBtn: UIButton", "~/Player/inviteBtn/active",
            "~/Player/inviteBtn/deactive", "~/AttackSummary/attacker/attLevelIcon: UISprite",
            "~/AttackSummary/defender/defLevelIcon: UISprite",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items!",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance/info",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance/name: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance/msg: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance/time: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/globalChat/items/_msgNoAlliance/medalion/lvl: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items!",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance/info",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance/name: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance/msg: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance/time: TextMeshPro",
            "~/Alliance/allianceSlider/slider/tabs/chat/allianceChat/items/_msgNoAlliance/medalion/lvl: TextMeshPro",

            // The MarkUX views (ViewManager's inspector fields name them); the ViewPresenter is added after them
            "MarkUX: Animation, UnityPlayer.ScreenTransitionEvents",
            "MarkUX/TintedBackground: UnityEngine.UI.Image",
            "MarkUX/ViewManager: ViewManager",
            "MarkUX/ViewManager/Switcher: CustomViewSwitcher",
            "MarkUX/ViewManager/Switcher/Research: ResearchView",
            // Its skill list and the skill's item view with the canvas its selection tween punches (OnSelectionChanged)
            "MarkUX/ViewManager/Switcher/Research/ComponentSkills: UnsortedList",
            "MarkUX/ViewManager/Switcher/Research/ComponentSkills/Skill!: CustomListItem",
            "MarkUX/ViewManager/Switcher/Research/ComponentSkills/Skill/SkillCanvas: ChildCanvas, RectTransform",
            "MarkUX/ViewManager/Switcher/ChangePlayerName: ChangePlayerNameView",
            // Its name input and confirm button, registered by their SaveKeys (tutorial 3_0)
            "MarkUX/ViewManager/Switcher/ChangePlayerName/Input: CustomView, MarkUX.Views.InputField, UnityEngine.UI.InputField",
            "MarkUX/ViewManager/Switcher/ChangePlayerName/ConfirmButton: CustomView, CustomButton",
            "MarkUX/ViewManager/Switcher/ChangeBaseName: ChangeBaseNameView",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/NameInput: MarkUX.Views.InputField",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/ConfirmButton: CustomButton",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/CloseButton: CustomButton",
            "MarkUX/ViewManager/Switcher/Messages: MessagesView",
            // Its tabs and close button, and its two lists' rows, made for each entry (a row's click reads its 1-based Name)
            "MarkUX/ViewManager/Switcher/Messages/InboxButton: CustomButton", "MarkUX/ViewManager/Switcher/Messages/AttackButton: CustomButton", "MarkUX/ViewManager/Switcher/Messages/DefenceButton: CustomButton",
            "MarkUX/ViewManager/Switcher/Messages/CloseButton: CustomButton",
            "MarkUX/ViewManager/Switcher/Messages/InboxList: List", "MarkUX/ViewManager/Switcher/Messages/InboxList/Item!: CustomButton",
            "MarkUX/ViewManager/Switcher/Messages/ReportList: List", "MarkUX/ViewManager/Switcher/Messages/ReportList/Item!: CustomButton",
            "MarkUX/ViewManager/Switcher/AttackReport: AttackReportView",
            "MarkUX/ViewManager/Switcher/Exploration: ExplorationView",
            // Its explore and finish-now buttons, registered by their SaveKeys (tutorial 4_9, 5_1, 5_2), and the task
            // list's pin, made for each task (OnSelectionChanged takes the tapped pin's task)
            "MarkUX/ViewManager/Switcher/Exploration/ExploreButtonEnabled: CustomView, CustomButton",
            "MarkUX/ViewManager/Switcher/Exploration/SpeedUpButton: CustomView, CustomButton",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList: UnsortedList",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin!: RectTransform, CustomListItem",
            // the pin's images and labels (MarkTweener's pin entry tween fades the images and turns the second label)
            "MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin/Outline: RectTransform, UnityEngine.UI.Image",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin/PinImage: RectTransform, UnityEngine.UI.Image",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin/Type: RectTransform, UnityEngine.UI.Text",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin/Time: RectTransform, UnityEngine.UI.Text",
            "MarkUX/ViewManager/Switcher/Achievements: AchievementsView",
            "MarkUX/ViewManager/Switcher/Shop: ShopView",
            "MarkUX/ViewManager/Switcher/Shop/Categories: CustomFlowList",
            // The shop's categories (named 2-6 for ShopView.OpenCategory; "Special" registered by its SaveKey for
            // tutorial 3_8) and its building and gold rows, made for each entry of ShopContentItems (tutorial 3_9, 4_0)
            "MarkUX/ViewManager/Switcher/Shop/Categories/Production: CustomFlowListItem",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Resources: CustomFlowListItem",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Defence: CustomFlowListItem",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Special: CustomFlowListItem, CustomView",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Gold: CustomFlowListItem",
            "MarkUX/ViewManager/Switcher/Shop/Content: List",
            "MarkUX/ViewManager/Switcher/Shop/Content/Item!: CustomView, CustomButton",
            "MarkUX/ViewManager/Switcher/Shop/Content/Item/ContentContainer/Item_BG: RectTransform",
            "MarkUX/ViewManager/Switcher/Shop/Packages: List",
            "MarkUX/ViewManager/Switcher/Shop/Packages/Item!: CustomButton",
            "MarkUX/ViewManager/Switcher/Highscore: HighscoreView",
            "MarkUX/ViewManager/Switcher/Highscore/PlayerButton: CustomButton",
            "MarkUX/ViewManager/Switcher/Highscore/AllianceButton: CustomButton",
            "MarkUX/ViewManager/Switcher/Highscore/CloseButton: CustomButton",
            "MarkUX/ViewManager/SlideInView: SlideInView",
            "MarkUX/ViewManager/BaseInfoPopup: RectTransform, BaseInfoPopup",
            // The abandoned base's conquer button and its image, registered by their SaveKeys (tutorial 2_5)
            "MarkUX/ViewManager/BaseInfoPopup/AbandonedBaseRegion/ConquerAbandonedBase: CustomView, CustomButton",
            "MarkUX/ViewManager/BaseInfoPopup/AbandonedBaseRegion/ConquerAbandonedBase/Button: CustomView",
            "MarkUX/ViewManager/BaseInfo: BaseInfo",
            "MarkUX/ViewManager/AttackConfirmationView: AttackConfirmationView",
            // The markup's click and entry tweens (MarkTweener.Instance: the research view's skill selection, the task pins)
            "MarkUX/MarkTweener: MarkTweener",
            "MarkUX: ViewPresenter",
            // The base info popup's canvas (ViewManager2, found by this path)
            "tmpBaseInfoPopupCanvas/LayoutRoot/ViewManager2: ViewManager2",
        };

        /// <summary>Prefabs the start path loads with Resources.Load: "resource path|child path[#tag][@layer]: Components".</summary>
        internal static readonly string[] Prefabs =
        {
            "Prefabs/WorldBaseBuilding: WorldBaseBuildingObject",
            "Prefabs/WorldBaseBuilding|graph: MeshRenderer, tk2dSprite",
            "Prefabs/WorldBaseBuilding|graph/bar0: tk2dSprite",
            "Prefabs/WorldBaseBuilding|graph/bar1: tk2dSprite",
            "Prefabs/WorldBaseBuilding|graph/bar2: tk2dSprite",
            "Prefabs/WorldBaseBuilding|grid: tk2dSprite",
            "Prefabs/WorldBaseBuilding|upgrade: tk2dSprite",
            "Prefabs/WorldBaseBuilding|damage: ParticleSystem",
            // The icon is tapped on the map only: it lies in the map's layer (14, as the troop movements Troops makes), which the strategy
            // view's taps hit and the base view's do not; the camera's trigger alone meets the base display collider, in Unity's
            // "Ignore Raycast" layer (2)
            "Prefabs/BaseIcon|Icon#baseIcon@14: tk2dSprite, MeshRenderer, BoxCollider, BaseInteraction",
            "Prefabs/BaseIcon|Icon/BaseDisplayColliderContainer/CamColliderForBaseDisplay#worldbase@2: BoxCollider",
            "Prefabs/BaseIcon|OccupationIcon: tk2dSprite",
            "Prefabs/BaseIcon|Dome: tk2dSpriteAnimator",
            "Prefabs/BaseIcon|BaseIconHud/baseIcon_player: TextMeshPro",
            "Prefabs/BaseIcon|BaseIconHud/baseIcon_base: TextMeshPro",
            "Prefabs/BaseIcon|BaseIconHud/baseIcon_level: tk2dSprite",
            "Prefabs/BaseIcon|BaseIconHud/baseIcon_level/baseIcon_levelLabel: TextMeshPro",
            "Prefabs/BaseIcon|BaseIconHud/baseIcon_resourceLevelLabel: TextMeshPro",

            // A building's progress bar (Building.AddHud, for a building under construction or a task running)
            "Prefabs/ProgressBar: WorldHud, AnimationSequence",
            "Prefabs/ProgressBar|bar: tk2dClippedSprite, tk2dUIProgressBar",
            "Prefabs/ProgressBar|bg: tk2dSprite",
            "Prefabs/ProgressBar|iconBg: tk2dSprite",
            "Prefabs/ProgressBar|iconBg/icon: tk2dSprite",
            "Prefabs/ProgressBar|label: TextMeshPro",

            // A reward row of RewardsCollector (its sprite, and the amount it counts up)
            "Prefabs/RewardContainer: SpriteRenderer",
            "Prefabs/RewardContainer|amount: TextMeshPro",

            // The unit screen's items (Units.Awake)
            "Prefabs/UnitItemPrefabSmall: UnitItem, UIButton, BoxCollider",
            "Prefabs/UnitItemPrefabSmall|count: TextMeshPro", "Prefabs/UnitItemPrefabSmall|char: UISprite",
            "Prefabs/UnitItemPrefabSmall|timer/bg/Label: TextMeshPro", "Prefabs/UnitItemPrefabSmall|timer/fill: UISprite",
            "Prefabs/UnitItemPrefabSmall|costIcon: Visibility, UISprite", "Prefabs/UnitItemPrefabSmall|lock: Visibility",
            "Prefabs/UnitItemPrefabSmall|unitInfo",
            "Prefabs/UnitItemPrefabLarge: UnitItem, UIButton, BoxCollider",
            "Prefabs/UnitItemPrefabLarge|count: TextMeshPro", "Prefabs/UnitItemPrefabLarge|char: UISprite",
            "Prefabs/UnitItemPrefabLarge|timer/bg/Label: TextMeshPro", "Prefabs/UnitItemPrefabLarge|timer/fill: UISprite",
            "Prefabs/UnitItemPrefabLarge|costIcon: Visibility, UISprite", "Prefabs/UnitItemPrefabLarge|lock: Visibility",
            "Prefabs/UnitItemPrefabLarge|unitInfo",
            // The command center screen's unit item (CommandCenterScreen.Start)
            "Prefabs/UnitItemPrefabCommandCenter: UnitItem",
            "Prefabs/UnitItemPrefabCommandCenter|count: TextMeshPro", "Prefabs/UnitItemPrefabCommandCenter|char: UISprite",

            // Prefabs set in the inspector (not under Resources): "Inspector/<script>.<field>", assigned by MainScene.
            // The particle effects ParticleManager pools (inspector fields)
            "Effects/WarStrategyEffect: ParticleSystem", "Effects/BuildingDropEffect: ParticleSystem",
            "Effects/ConstructEffect: ParticleSystem", "Effects/RefinerySmoke: ParticleSystem",
            "Effects/Glimmer: ParticleSystem", "Effects/GlimmerBurst: ParticleSystem",

            // The tutorial characters (ConversationManager.Characters: General, Zombie, Civilian)
            "Characters/General: Animator", "Characters/Zombie: Animator", "Characters/Civilian: Animator",

            "Inspector/ShopManager.NewTag: UIAnchor",
            "Inspector/ShopManager.NewTag|glow: UISprite",
            "Inspector/ShopManager.NewTag|text: TextMeshPro",
            // The defence building icon the attack view clones per defending building type
            "Inspector/Attack.DefenceItem", "Inspector/Attack.DefenceItem|char: UISprite", "Inspector/Attack.DefenceItem|bg: UISprite",
            "Inspector/Attack.DefenceItem|count: TextMeshPro",
            // The moving troops on the map (Troops.CreateMovement clones one a movement)
            "Inspector/Troops.TroopsMovementPrefab: LineRenderer, TweenLineRenderer, TroopsMove",
            "Inspector/Troops.TroopsMovementPrefab|FigureOfWar: UISprite, TweenColor, TweenAlpha",
            // The flying collect effects (CollectionPool clones forty of each; saved inactive, played from the pool)
            "Inspector/CollectionManager.CollectMoneyPrefab!: UISprite, Rigidbody, Visibility, GotoTarget",
            "Inspector/CollectionManager.CollectOilPrefab!: UISprite, Rigidbody, Visibility, GotoTarget",
            "Inspector/CollectionManager.CollectFoodPrefab!: UISprite, Rigidbody, Visibility, GotoTarget",
            "Inspector/CollectionManager.CollectXpPrefab!: UISprite, Rigidbody, Visibility, GotoTarget",
        };

        /// <summary>
        /// Inspector fields of scene objects: "path|Script.field = value", the value a scene path (the object, or its
        /// component of the field's type), "prefab:resource path", "[path; path]" (a list; "[]" empty, as Unity's
        /// serializer leaves an empty list), a number or "(x, y, z)"; a path under a prefab ("Prefabs/BaseIcon/Icon") sets the
        /// value in the prefab.
        /// </summary>
        internal static readonly string[] SceneFields =
        {
            "Building|GridPlacer.Hides = [~/BaseView/ButtonObject]",
            "~/LevelUp|LevelUpAnim.NewObjects = []",
            "~/AttackScreen/BottomPanel/frame/grid/_item|AttackItemObject.img = ~/AttackScreen/BottomPanel/frame/grid/_item/char",
            "MarkUX/ViewManager/Switcher/Shop|ShopView.Categories = MarkUX/ViewManager/Switcher/Shop/Categories",
            "ParticleManager|ParticleManager.WarStrategyEffectPrefab = prefab:Effects/WarStrategyEffect",
            "ParticleManager|ParticleManager.BuildingDropEffectPrefab = prefab:Effects/BuildingDropEffect",
            "ParticleManager|ParticleManager.ConstructEffectPrefab = prefab:Effects/ConstructEffect",
            "ParticleManager|ParticleManager.RefinerySmokePrefab = prefab:Effects/RefinerySmoke",
            "ParticleManager|ParticleManager.GlimmerPrefab = prefab:Effects/Glimmer",
            "ParticleManager|ParticleManager.GlimmerBurstPrefab = prefab:Effects/GlimmerBurst",
            "Canvas/TutorialCanvas|ConversationManager.Characters = [prefab:Characters/General; prefab:Characters/Zombie; prefab:Characters/Civilian]",
            "Canvas/TutorialCanvas|ConversationManager.IdleQuantityByCharacter = [3; 3; 3]",
            "Canvas/TutorialCanvas|ConversationManager.MouthLocator = UIParticleCamera/TutorialCharacters/ConversationSet/MouthLocator",
            "TutorialManager|TutorialManager.BlockTutorial = false",
            "Main Camera|InputManager.baseViewLayerMask = 1",
            "Main Camera|InputManager.strategyViewLayerMask = 16384", // the map's taps on base icons (layer 14)
            // Cam's trigger: a column from the camera down to the bases' icons (100 above the ground, Cam.CameraHeight under the camera)
            "Main Camera|Transform.position = (0, 200, 0)",
            "Main Camera|BoxCollider.isTrigger = true", "Main Camera|BoxCollider.center = (0, 0, 55)", "Main Camera|BoxCollider.size = (1, 1, 110)",
            // The base icon faces the camera looking down, at a fifth of the scale: the own base's colliders that UserObject and
            // BaseInteraction.SetupOwnPlayerBase size (250 x 150 to tap, 475 x 475 for the camera) cover its ground (24 tiles, about
            // 43 x 22), so the camera leaves its icon (Cam.OnTriggerExit) only when it leaves the base; the base display collider of the
            // others' covers about a smaller base's ground
            "Prefabs/BaseIcon/Icon|Transform.localEulerAngles = (90, 0, 0)", "Prefabs/BaseIcon/Icon|Transform.localScale = (0.2, 0.2, 0.2)",
            "Prefabs/BaseIcon/Icon/BaseDisplayColliderContainer/CamColliderForBaseDisplay|BoxCollider.size = (250, 250, 0.1)",
            "~/Alliance/allianceEditor/grid/line3/minLevelSlider|UISlider.numberOfSteps = 6",
            "~/Alliance/allianceEditor/grid/line1/value1|UIInput.label = ~/Alliance/allianceEditor/grid/line1/value1/label",
            "~/Alliance/allianceEditor/grid/line4/value2|UIInput.label = ~/Alliance/allianceEditor/grid/line4/value2/label",
            "~/Alliance/allianceEditor/grid/line3/value0|TextMeshPro.text = 0",
            "~/Alliance/allianceEditor/grid/line3/value1|TextMeshPro.text = 10",
            "~/Alliance/allianceEditor/grid/line3/value2|TextMeshPro.text = 20",
            "~/Alliance/allianceEditor/grid/line3/value3|TextMeshPro.text = 30",
            "~/Alliance/allianceEditor/grid/line3/value4|TextMeshPro.text = 40",
            "~/Alliance/allianceEditor/grid/line3/value5|TextMeshPro.text = 50",
            "tmpBaseInfoPopupCanvas/LayoutRoot/ViewManager2|ViewManager2.BaseInfoPopup = MarkUX/ViewManager/BaseInfoPopup",
            // AlertsManager's look of each alert type (colours "r g b a"; blank icons)
            "AlertsManager|AlertsManager.InfoColor = 1 1 1 1", "AlertsManager|AlertsManager.SuccessColor = 0 1 0 1",
            "AlertsManager|AlertsManager.FailureColor = 1 0 0 1",
            "AlertsManager|AlertsManager.InfoIcon = sprite:alert_info", "AlertsManager|AlertsManager.FailureIcon = sprite:alert_failure",
            // The markup views' SaveKeys (CustomView.UpdateLayout registers each view under its key), the shop categories'
            // names and the lists' item views (List.UpdateItems makes one for each entry)
            "MarkUX/ViewManager/BaseInfoPopup/AbandonedBaseRegion/ConquerAbandonedBase|CustomView.SaveKey = ConquerAbandonedBase",
            "MarkUX/ViewManager/BaseInfoPopup/AbandonedBaseRegion/ConquerAbandonedBase/Button|CustomView.SaveKey = ConquerAbandonedBaseButton",
            "MarkUX/ViewManager/Switcher/ChangePlayerName/Input|CustomView.SaveKey = ChangePlayerNameInput",
            "MarkUX/ViewManager/Switcher/ChangePlayerName/ConfirmButton|CustomView.SaveKey = ChangePlayerNameButton",
            "MarkUX/ViewManager/Switcher/Exploration/ExploreButtonEnabled|CustomView.SaveKey = ExploreButton",
            "MarkUX/ViewManager/Switcher/Exploration/SpeedUpButton|CustomView.SaveKey = FinishExploreButton",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList|UnsortedList.ItemTemplate = MarkUX/ViewManager/Switcher/Exploration/TaskList/Pin",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Production|CustomFlowListItem.Name = 2",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Resources|CustomFlowListItem.Name = 3",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Defence|CustomFlowListItem.Name = 4",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Special|CustomFlowListItem.Name = 5",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Special|CustomView.SaveKey = Special",
            "MarkUX/ViewManager/Switcher/Shop/Categories/Gold|CustomFlowListItem.Name = 6",
            "MarkUX/ViewManager/Switcher/Shop/Content|List.ItemTemplate = MarkUX/ViewManager/Switcher/Shop/Content/Item",
            "MarkUX/ViewManager/Switcher/Shop/Content|List.ItemBindings = [CustomView.SaveKey = {#Item.Name}; CustomButton.Name = {#Index}; CustomButton.Click = OnSelectionChanged]",
            "MarkUX/ViewManager/Switcher/Shop/Content/Item|CustomView.SaveView = true",
            "MarkUX/ViewManager/Switcher/Shop/Packages|List.ItemTemplate = MarkUX/ViewManager/Switcher/Shop/Packages/Item",
            "MarkUX/ViewManager/Switcher/Shop/Packages|List.ItemBindings = [CustomButton.Name = {#Item.Type}; CustomButton.Click = Purchase]",
            "MarkUX/ViewManager/Switcher/Messages/InboxList|List.ItemTemplate = MarkUX/ViewManager/Switcher/Messages/InboxList/Item",
            "MarkUX/ViewManager/Switcher/Messages/InboxList|List.ItemBindings = [CustomButton.Name = {#Index}; CustomButton.Click = OnInboxSelection]",
            "MarkUX/ViewManager/Switcher/Messages/ReportList|List.ItemTemplate = MarkUX/ViewManager/Switcher/Messages/ReportList/Item",
            "MarkUX/ViewManager/Switcher/Messages/ReportList|List.ItemBindings = [CustomButton.Name = {#Index}; CustomButton.Click = OnReportSelection]",
            "MarkUX/ViewManager/Switcher/Messages/InboxButton|CustomButton.Id = InboxButton", "MarkUX/ViewManager/Switcher/Messages/AttackButton|CustomButton.Id = AttackButton",
            "MarkUX/ViewManager/Switcher/Messages/DefenceButton|CustomButton.Id = DefenceButton",
            "MarkUX/ViewManager/Switcher/Highscore/PlayerButton|CustomButton.Id = PlayerButton",
            "MarkUX/ViewManager/Switcher/Highscore/AllianceButton|CustomButton.Id = AllianceButton",
            "MarkUX/ViewManager/Switcher/Research/ComponentSkills|UnsortedList.ItemTemplate = MarkUX/ViewManager/Switcher/Research/ComponentSkills/Skill",
        };

        /// <summary>
        /// NGUI buttons' inspector onClick: "button path = target path|Script.Method"; the button gets its UIButton and
        /// the target its script where missing.
        /// </summary>
        internal static readonly string[] ButtonClicks =
        {
            "~/BaseView/ButtonObject/buttons/buildingSpeedUp = ~/BaseView/ButtonObject/buttons/buildingSpeedUp|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingExplore = ~/BaseView/ButtonObject/buttons/buildingExplore|NguiToMarkuxBridge.SwitchToExplore",
            "~/BaseView/ButtonObject/buttons/buildingRepair = Building|GridPlacer.repairit",
            "~/ShopBtn = ~/ShopBtn|NguiToMarkuxBridge.SwitchToShop",
            "~/AttackScreen/BottomPanel/frame/grid/_item = Attack|Attack.select", // a unit item tapped in the attack view
            "~/Search/tabs/0 = ~/Search|Search.SetRequestType", "~/Search/tabs/1 = ~/Search|Search.SetRequestType", "~/Search/tabs/2 = ~/Search|Search.SetRequestType",
            "~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus = ~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianPlus|Button.OnClicked",
            // The research center's research button (Button's "buildingResearch"), the HUD's achievements and gold buttons
            "~/BaseView/ButtonObject/buttons/buildingResearch = ~/BaseView/ButtonObject/buttons/buildingResearch|Button.OnClicked",
            "~/AchievementBtn = ~/AchievementBtn|NguiToMarkuxBridge.SwitchToAchievements",
            "~/UserResources/shopCategory0 = ~/UserResources/shopCategory0|NguiToMarkuxBridge.SwitchToShopIap",
            // The menu's messages and toplist buttons
            "~/MenuPanel/messages = ~/MenuPanel/messages|NguiToMarkuxBridge.SwitchToMessages",
            "~/MenuPanel/highscore = ~/MenuPanel/highscore|NguiToMarkuxBridge.SwitchToHighscore",
            // The settings panel (JalberelSettings)
            "~/MenuPanel/settings = JalberelSettings|JalberelSettings.Open", "~/Settings/close = JalberelSettings|JalberelSettings.Close",
            "~/Settings/music/musicOn = JalberelSettings|JalberelSettings.toggleMusic", "~/Settings/music/musicOff = JalberelSettings|JalberelSettings.toggleMusic",
            "~/Settings/sound/soundOn = JalberelSettings|JalberelSettings.toggleSound", "~/Settings/sound/soundOff = JalberelSettings|JalberelSettings.toggleSound",
            "~/Settings/notifications/notificationsOn = JalberelSettings|JalberelSettings.toggleNotifications",
            "~/Settings/notifications/notificationsOff = JalberelSettings|JalberelSettings.toggleNotifications",
            "~/Settings/language = JalberelSettings|JalberelSettings.toggleLanguage",
            // The names: the player's and the base's name on the HUD open their rename views (NguiToMarkuxBridge)
            "~/Level/playername = ~/Level/playername|NguiToMarkuxBridge.SwitchToChangePlayerName",
            "~/BaseListPanel/baseCLONE/baseName = ~/BaseListPanel/baseCLONE/baseName|NguiToMarkuxBridge.SwitchToChangeBaseName",
            // The alliance (AllianceObject; the clicked object is UICamera.selectedObject, as the press made it)
            "~/Alliance/allianceSlider/slider/arrow = AllianceObject|AllianceObject.ToggleSlider",
            "~/Alliance/allianceSlider/slider/tabs/noAlliance/create = AllianceObject|AllianceObject.InitializeCreate",
            "~/BaseView/ButtonObject/buttons/buildingAlliance = AllianceObject|AllianceObject.RequestOwnAlliance",
            "~/Alliance/allianceEditor/create = AllianceObject|AllianceObject.createedit", "~/Alliance/allianceEditor/edit = AllianceObject|AllianceObject.createedit",
            "~/Alliance/allianceEditor/grid/line3/value0 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceEditor/grid/line3/value1 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceEditor/grid/line3/value2 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceEditor/grid/line3/value3 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceEditor/grid/line3/value4 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceEditor/grid/line3/value5 = AllianceObject|AllianceObject.SetMiniLeveler",
            "~/Alliance/allianceProfile/join = AllianceObject|AllianceObject.requestJoin", "~/Alliance/allianceProfile/edit = AllianceObject|AllianceObject.InitializeEdit",
            "~/Alliance/allianceProfile/leaveAlliance = AllianceObject|AllianceObject.leave",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/kickMember = AllianceObject|AllianceObject.KickMember",
            "~/Alliance/allianceProfile/list/bg/draggablePanel_Alli/_sample/td1/minimenu = AllianceObject|AllianceObject.RequestPlayerProfile",
            "~/Alliance/allianceRecommended/list/bgRecommended/draggablePanel/recommendedItem/minimenu = AllianceObject|AllianceObject.RequestAllianceProfileFromWorld",
            "~/Player/inviteBtn = AllianceObject|AllianceObject.invite", "~/Player/viewAllianceBtn = PlayerProfile|PlayerProfile.RequestAllianceProfile",
            // The other buttons Button.OnClicked handles by name
            "~/BaseView/ButtonObject/buttons/buildingViewTroops = ~/BaseView/ButtonObject/buttons/buildingViewTroops|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingInfo = ~/BaseView/ButtonObject/buttons/buildingInfo|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingTrain = ~/BaseView/ButtonObject/buttons/buildingTrain|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingUpgradeWindow = ~/BaseView/ButtonObject/buttons/buildingUpgradeWindow|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingCancel = ~/BaseView/ButtonObject/buttons/buildingCancel|Button.OnClicked",
            "~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianMinus = ~/BaseView/ButtonObject/buttons/buildingCivilians/bg/civilianMinus|Button.OnClicked",
            "~/BuildingInfo/InfoItem/buildingUpgrade = ~/BuildingInfo/InfoItem/buildingUpgrade|Button.OnClicked",
            "~/Unit/topSection/finishNow/unitSpeedUp = ~/Unit/topSection/finishNow/unitSpeedUp|Button.OnClicked",
            "~/FinishBuildingNow/bg/finishNearestConstruction = ~/FinishBuildingNow/bg/finishNearestConstruction|Button.OnClicked",
            // The unit screen: the selector's build and cancel buttons, its close button (the screen and the resources it showed)
            "~/Unit/selectorPopup/buildButton = Units|Units.QueueUnit",
            "~/Unit/selectorPopup/cancelButton = Units|Units.DisableSelectorPopup",
            "~/Unit/close = ~/Unit|Visibility.hide", "~/Unit/close = ~/resourcesHud|Visibility.hide",
            // WarningPopup's cancel popups: yes confirms, no closes
            "~/CancelBuildingWarning/bg/yes = WarningPopup|WarningPopup.ConfirmCancelBuilding",
            "~/CancelBuildingWarning/bg/no = WarningPopup|WarningPopup.ClosePopup",
            "~/CancelUnitWarning/bg/yes = WarningPopup|WarningPopup.ConfirmCancelUnit",
            "~/CancelUnitWarning/bg/no = WarningPopup|WarningPopup.ClosePopup",
        };

        /// <summary>Other NGUI event lists set in the inspector: "path|Component.list = target path|Script.Method".</summary>
        internal static readonly string[] EventLists =
        {
            "~/Unit/selectorPopup/slider|UISlider.onChange = Units|Units.SliderValueChanged",
            // The level-up screen's close button fades it out; the end of the fade hides it
            "~/LevelUp/CloseButton|UIButton.onClick = ~/LevelUp|LevelUpAnim.ResetAnim",
            "~/LevelUp|TweenAlpha.onFinished = ~/LevelUp|LevelUpAnim.ResetAnimDelay",
        };

        /// <summary>
        /// Views whose XML declares child views (MarkUX makes them from it; the XML is not read here): each empty view
        /// field of the view gets a child view of its type, named by the field ("!": the children are saved hidden, as the base
        /// popup's regions, of which it shows one at a time).
        /// </summary>
        internal static readonly string[] MarkupViews = { "MarkUX/ViewManager/Switcher/Research", "MarkUX/ViewManager/Switcher/Exploration", "MarkUX/ViewManager/Switcher/ChangeBaseName", "MarkUX/ViewManager/BaseInfoPopup!", "MarkUX/ViewManager/BaseInfo" };

        /// <summary>Lists whose Items the view's XML binds to a list of the view (Items="{Skills}"): "view path|list = items".</summary>
        internal static readonly string[] MarkupItems = { "MarkUX/ViewManager/Switcher/Research|ComponentSkills = Skills" };

        /// <summary>
        /// The same for the lists that make an item view for each entry (their ItemTemplate): the list is the view's
        /// field, or its child of that name.
        /// </summary>
        internal static readonly string[] MarkupListItems =
        {
            "MarkUX/ViewManager/Switcher/Exploration|TaskList = ExploreTasks",
            "MarkUX/ViewManager/Switcher/Shop|Content = ShopContentItems", "MarkUX/ViewManager/Switcher/Shop|Packages = ShopContentItems",
            "MarkUX/ViewManager/Switcher/Messages|InboxList = InboxItems", "MarkUX/ViewManager/Switcher/Messages|ReportList = ReportItems",
        };

        /// <summary>
        /// Actions the views' XML sets (Click="Method", SelectionChanged="Method"): "view path|Component.Action = Method",
        /// run on the view the XML belongs to.
        /// </summary>
        internal static readonly string[] MarkupActions =
        {
            "MarkUX/ViewManager/BaseInfoPopup/AbandonedBaseRegion/ConquerAbandonedBase|CustomButton.Click = ConquerAbandonedBase",
            "MarkUX/ViewManager/Switcher/ChangePlayerName/ConfirmButton|CustomButton.Click = ButtonClick",
            "MarkUX/ViewManager/Switcher/Exploration/ExploreButtonEnabled|CustomButton.Click = ClickExploreButtonSwitch",
            "MarkUX/ViewManager/Switcher/Exploration/SpeedUpButton|CustomButton.Click = ClickExploreButtonSwitch",
            "MarkUX/ViewManager/Switcher/Exploration/TaskList|UnsortedList.SelectionChanged = OnSelectionChanged",
            "MarkUX/ViewManager/Switcher/Shop/Categories|CustomFlowList.SelectionChanged = OpenCategory",
            "MarkUX/ViewManager/Switcher/Research/ComponentSkills|UnsortedList.SelectionChanged = OnSelectionChanged",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/NameInput|MarkUX.Views.InputField.TextChanged = InputValueChanged",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/ConfirmButton|CustomButton.Click = ButtonClick",
            "MarkUX/ViewManager/Switcher/ChangeBaseName/CloseButton|CustomButton.Click = CloseClick",
            "MarkUX/ViewManager/Switcher/Highscore/PlayerButton|CustomButton.Click = TabSelectionChanged",
            "MarkUX/ViewManager/Switcher/Highscore/AllianceButton|CustomButton.Click = TabSelectionChanged",
            "MarkUX/ViewManager/Switcher/Highscore/CloseButton|CustomButton.Click = CloseClick",
            "MarkUX/ViewManager/Switcher/Messages/InboxButton|CustomButton.Click = TabSelectionChanged", "MarkUX/ViewManager/Switcher/Messages/AttackButton|CustomButton.Click = TabSelectionChanged",
            "MarkUX/ViewManager/Switcher/Messages/DefenceButton|CustomButton.Click = TabSelectionChanged", "MarkUX/ViewManager/Switcher/Messages/CloseButton|CustomButton.Click = CloseClick",
        };

        /// <summary>Messages' pooled inbox rows (its children, thirty as Messages.MessageLimit).</summary>
        internal static readonly string[] MessageRows = System.Linq.Enumerable.Range(0, 30).SelectMany(i => new[]
        {
            "Messages/" + i + "/bg", "Messages/" + i + "/time: TextMeshPro",
            "Messages/" + i + "/inboxTemplate/new", "Messages/" + i + "/inboxTemplate/old",
            "Messages/" + i + "/inboxTemplate/accept", "Messages/" + i + "/inboxTemplate/refuse",
            "Messages/" + i + "/inboxTemplate/allianceIcon",
            "Messages/" + i + "/inboxTemplate/subject: TextMeshPro", "Messages/" + i + "/inboxTemplate/message: TextMeshPro",
        }).ToArray();

        /// <summary>The inbox rows' alliance request buttons (AllianceObject; each row's DataContainer holds its request).</summary>
        internal static readonly string[] MessageRowClicks = System.Linq.Enumerable.Range(0, 30).SelectMany(i => new[]
        {
            "Messages/" + i + "/inboxTemplate/accept = AllianceObject|AllianceObject.accept_invite",
            "Messages/" + i + "/inboxTemplate/refuse = AllianceObject|AllianceObject.reject_invite",
        }).ToArray();

        /// <summary>
        /// The clips the Audio object's ExecuteInEdit lists (blank audio): every id the audio code plays (MusicManager,
        /// AmbienceManager, FxManager and the scripts' PlayOneShot/PlayAudio calls).
        /// </summary>
        internal static readonly string[] AudioClips =
        {
            "music_maingame_long", "music_maingame_short_1", "music_maingame_short_2", "music_attack_screen",
            "ambience_loop", "ambience_trigger_1", "ambience_trigger_2", "ambience_trigger_3", "ambience_trigger_4", "ambience_trigger_5",
            "ambience_trigger_6", "ambience_trigger_7", "ambience_trigger_8", "ambience_trigger_9",
            "ui_click", "ui_add_troop_click", "ui_add_troop_swish", "Plopp", "Plopp2", "Pom", "Fap", "Notification", "new_mail",
            "new_item_available", "level_up", "base_select", "send_attack", "incoming_attack_player_countdown_sfx",
            "incoming_attack_player_hit", "incoming_attack_hostile_hit", "unit_start_produce", "unit_complete",
            "construction_start", "construction_finish_now", "upgrade_start", "upgrade_finish", "repair", "damaged_building_select",
            "farm_collect", "oil_collect", "money_collect", "Oil", "oil_countup_2", "money_countup_1", "money_countup_2", "money_countup_3",
            "money_countup_4", "money_countup_5", "money_countup_6", "exp_countup_1", "exp_countup_2", "exp_countup_3", "exp_countup_4",
            "airfield_select", "barrack_select", "defense_building_select", "factory_select", "generals_mansion_select", "radar_select",
            "oiltank_select", "engineer_workshop_select", "farm_loop", "airfield_loop", "barrack_loop", "defense_building_loop",
            "factory_loop", "generals_mansion_loop", "radar_loop", "oiltank_loop", "engineer_workshop_loop",
        };

        /// <summary>The atlases AtlasDictionary lists (blank UIAtlas art).</summary>
        internal static readonly string[] Atlases = { "shopcontent", "unitportraits", "unitinfo1", "figuresofwar" };

        /// <summary>
        /// Inspector fields of the prefabs above that point into the prefab: "resource path|Script.field = child path"
        /// (the child's component of the field's type; "[]" sets an empty list, as an inspector array left empty).
        /// </summary>
        internal static readonly string[] PrefabFields =
        {
            "Prefabs/ProgressBar|WorldHud.Sprite = bar", "Prefabs/ProgressBar|WorldHud.ProgressBar = bar",
            "Prefabs/ProgressBar|WorldHud.Bg = bg", "Prefabs/ProgressBar|WorldHud.IconBg = iconBg",
            "Prefabs/ProgressBar|WorldHud.TypeIcon = iconBg/icon", "Prefabs/ProgressBar|WorldHud.Label = label",
            "Prefabs/ProgressBar|AnimationSequence.Sequences = []",
        };

        /// <summary>The info bars BuildingInfo and Info build (InfoBar/InfoText: a "fill" sprite and a "label").</summary>
        internal static readonly string[] InfoBars =
        {
            "~/BuildingInfo/InfoItem/bars/HPBar", "~/BuildingInfo/InfoItem/bars/ValueBar",
            "~/BuildingInfo/InfoItem/bars/OilAmountBar", "~/BuildingInfo/InfoItem/bars/FoodAmountBar",
            "~/BuildingInfo/InfoItem/bars/MoneyAmountBar", "~/BuildingInfo/InfoItem/bars/ProductionSpeedBar",
            "~/BuildingInfo/InfoItem/bars/RangeBar", "~/BuildingInfo/InfoItem/bars/OilStorageBar",
            "~/BuildingInfo/InfoItem/bars/FoodStorageBar", "~/BuildingInfo/InfoItem/bars/MoneyStorageBar",
            "~/BuildingInfo/InfoItem/bars/AttackAgainstAirBar", "~/BuildingInfo/InfoItem/bars/AttackAgainstInfantryBar",
            "~/BuildingInfo/InfoItem/bars/AttackAgainstVehiclesBar", "~/BuildingInfo/InfoItem/bars/AvailableSlotsBar",
            "~/BuildingInfo/InfoItem/bars/PotentialCivilianInBuildingBar", "~/BuildingInfo/InfoItem/bars/CurrentCiviliansInBaseBar",
            "~/BuildingInfo/InfoItem/bars/PotentialCiviliansInBaseBar", "~/BuildingInfo/InfoItem/bars/VaultBar",
            "~/UnitInfo/0/bars/HPBar", "~/UnitInfo/0/bars/AttackAgainstAirBar",
            "~/UnitInfo/0/bars/AttackAgainstInfantryBar", "~/UnitInfo/0/bars/AttackAgainstVehiclesBar",
        };
    }
}
