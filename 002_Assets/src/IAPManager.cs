/*
 * Buys gold through Unity IAP. Initialize registers the platform store's catalogue as consumables
 * and starts Unity IAP, which answers through OnInitialized or OnInitializeFailed; Products works
 * only after OnInitialized stores the controller. MakePurchase sets Init.IsPurchasing, which
 * ProcessPurchase or OnPurchaseFailed clears. ProcessPurchase validates the receipt on the device,
 * then sends an AddGoldRequest to the server, kept as a pending request until the server answers,
 * and credits the base only on success.
 */
using System;
using System.Linq;
using Assets.Script.Utility;
using WelveRix.Network;
using Jalberel.Shared;
using Jalberel.Shared.ApiRequests;
using Jalberel.Shared.Enums;
using static Jalberel.Shared.Globals;
using Jalberel.Shared.Models.Shared;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SocialPlatforms;

public class IAPManager : MonoBehaviour, IStoreListener {
    public static IAPManager Instance;
    /// <summary>
    /// Set false in Awake and true in OnInitialized; it stays false if initialization fails.
    /// </summary>
    public static bool IsInitialized;

    private IStoreController _controller;
    private IAppleExtensions _appleExtensions;

    public PlatformStore CurrentPlatformStore;

    /// <summary>
    /// Usable only after OnInitialized; before that _controller is null.
    /// </summary>
    public Product[] Products { get { return _controller.products.all; } }

    /// <summary>
    /// Picks the server catalogue for the platform store; any other store value throws, which also
    /// stops Initialize and ProcessPurchase.
    /// </summary>
    public SharedStoreItem[] CurrentStoreItems {
        get {
            switch (CurrentPlatformStore) {
                case PlatformStore.GooglePlay:
                    return Store.GooglePlayItems;
                case PlatformStore.AppStore:
                    return Store.AppStoreItems;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }

    /// <summary>
    /// The first instance is kept as Instance, but every instance that wakes resets IsInitialized.
    /// </summary>
    public void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        IsInitialized = false;
    }

    public void Initialize() {
        var module = StandardPurchasingModule.Instance();
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

        var builder = ConfigurationBuilder.Instance(module);
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey(GameSettings.GooglePlayPublicKey);

        // Each item is registered with its own id as the Google Play id, so catalogue ids and
        // store product ids are the same strings.
        foreach (var product in CurrentStoreItems) {
            Debugger.Info("Server Items Id: " + product.Id, Debugger.LogCategory.Store);
            builder.AddProduct(product.Id, ProductType.Consumable, new IDs() { { product.Id, "GooglePlay" } });
        }

        // Asynchronous; the result arrives through OnInitialized or OnInitializeFailed on this
        // listener.
        UnityPurchasing.Initialize(this, builder);
    }

    //BILLING SERVICES SETUP CALLBACK

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        _controller = controller;
        _appleExtensions = extensions.GetExtension<IAppleExtensions>();
        IsInitialized = true;
        Debugger.Info("Available items:", Debugger.LogCategory.Store);

        foreach (var item in Products) {
            Debugger.Info(string.Join(" - ",
                new[] {
                    item.definition.id,
                    item.metadata.localizedTitle,
                    item.metadata.localizedDescription,
                    item.metadata.isoCurrencyCode,
                    item.metadata.localizedPriceString
                }), Debugger.LogCategory.Store);
        }
    }

    public void MakePurchase(string productId) {
        // An unknown id or an unavailable product throws before any state changes, so IsPurchasing
        // stays false.
        var product = Products.FirstOrDefault(x => x.definition.id == productId);

        if (product == null) {
            throw new Exception("Could not find product in catalogue!");
        }
        if (!product.availableToPurchase) {
            throw new Exception("Product unavailable for purchase!");
        }
        Init.IsPurchasing = true;
        _controller.InitiatePurchase(product);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
        Init.IsPurchasing = false;

        Debugger.Info("Purchased item: " + e.purchasedProduct.definition.id, Debugger.LogCategory.Store);
        Debugger.Info("Receipt: " + e.purchasedProduct.receipt, Debugger.LogCategory.Store);

        // The validator checks the receipt on the device against the embedded store data and the
        // bundle id; a bad receipt raises IAPSecurityException, caught below.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
                    AppleTangle.Data(), Application.bundleIdentifier);

        try {
            var result = validator.Validate(e.purchasedProduct.receipt);
            var sharedReceipt = result.Select(p => SharedPurchaseRecieptConverter.ConvertToShared(p)).ToArray();

            // Only the first resource's amount goes into the gold total sent to the server: 500
            // gold plus a 100-gold pack gives a request carrying 600.
            var resources = CurrentStoreItems.Single(p => p.Id == e.purchasedProduct.definition.id).SharedResources;
            var firstResource = resources.First();

            var newUserGold = UserObject.MyUser.Gold + firstResource.Amount;
            var addGoldRequest = new AddGoldRequest(UserObject.MyUser.Id, (int)newUserGold, sharedReceipt, e.purchasedProduct.definition.id, CurrentPlatformStore);
            // Once a request is ready to be sent to the server set it as the pending request.
            PendingRequestsManager.SetRequest(addGoldRequest);
            // On success the pending request is removed, the resources are credited and the sale
            // is reported to analytics with the receipt signature; on failure it is removed and
            // the server's message is shown.
            ClientRequestQueue.AddItem(
                addGoldRequest,
                response => {
                    PendingRequestsManager.DeleteRequest(addGoldRequest);
                    World.Instance.CurrentBase.IncreaseResources(resources.ToArray(), changeSource: GoldChangeSource.Purchase);
                    AnalyticsManager.SendBusinessEvent(_controller.products.all.First().metadata.isoCurrencyCode, 1, "Gold", e.purchasedProduct.definition.id, "CartType", e.purchasedProduct.receipt, GetReceiptSignature(e.purchasedProduct.receipt));
                },
                response => {
                    PendingRequestsManager.DeleteRequest(addGoldRequest);
                    JalberelGame.Instance.DisplayError(string.Format("Purchase failed: {0}", response.Message));
                });
            // Shown as soon as the request is queued, before the server answers.
            AlertsManager.Instance.Add(string.Format(LanguageManager.getText(2948), firstResource.Amount), HudAlertType.Success);

        } catch (IAPSecurityException security) {
            AlertsManager.Instance.Add(string.Format("Purchase failed: {0}", security.Message), HudAlertType.Failure);
        }

        // Complete is returned even when validation failed, so Unity IAP treats the transaction as
        // finished either way.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Unity's receipt is JSON whose Payload, for Google Play, is JSON holding the purchase and its
    /// signature. Other stores' payloads carry no signature: null.
    /// </summary>
    private static string GetReceiptSignature(string receipt) {
        var payload = (string)JObject.Parse(receipt)["Payload"];
        // The leading-brace test keeps payloads that are not JSON objects away from JObject.Parse;
        // those return null.
        return payload != null && payload.TrimStart().StartsWith("{") ? (string)JObject.Parse(payload)["signature"] : null;
    }



    public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
        Init.IsPurchasing = false;
        Debugger.Warning("Purchase failed: " + item.definition.id, Debugger.LogCategory.Store);
        Debugger.Warning(r.ToString(), Debugger.LogCategory.Store);
        AlertsManager.Instance.Add(LanguageManager.getText(2949), HudAlertType.Failure);
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debugger.Info("Billing failed to initialize!", Debugger.LogCategory.Store);
        // Any other reason produces only the generic log line above.
        switch (error) {
            case InitializationFailureReason.AppNotKnown:
                Debugger.Error("Is your App correctly uploaded on the relevant publisher console?", Debugger.LogCategory.Store);
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                Debugger.Info("Billing disabled!", Debugger.LogCategory.Store);
                break;
            case InitializationFailureReason.NoProductsAvailable:
                Debugger.Info("No products available for purchase!", Debugger.LogCategory.Store);
                break;
        }
    }

    /// <summary>
    /// Takes the same AddGoldRequest path as ProcessPurchase with a hand-built Google Play receipt,
    /// skipping the store and validation; it adds a fixed 100 gold and requires exactly one
    /// catalogue item with this id.
    /// </summary>
    public void MakeTestPurchase() {
        var resources = CurrentStoreItems.Single(p => p.Id == "100.gold").SharedResources;
        var newUserGold = UserObject.MyUser.Gold + 100;
        ISharedPurchaseReceipt[] receipts = new ISharedPurchaseReceipt[] {
            new SharedGooglePlayReceipt() {
                ProductId = "100.gold",
                TransactionId = "GPA.1388-4080-1435-27945",
                PurchaseDate = DateTime.UtcNow,
                PurchaseToken = "<purchase-token>",
                PurchaseState = Jalberel.Shared.Models.Shared.GooglePurchaseState.Purchased,
                PackageName = GameSettings.ClientPackageName
            }
        };
        var addGoldRequest = new AddGoldRequest(UserObject.MyUser.Id, (int)newUserGold, receipts, "100.gold", CurrentPlatformStore);
        PendingRequestsManager.SetRequest(addGoldRequest);
        ClientRequestQueue.AddItem(
            addGoldRequest,
            response => {
                World.Instance.CurrentBase.IncreaseResources(resources.ToArray(), changeSource: GoldChangeSource.Purchase);
            },
            null);
    }

    void OnTransactionsRestored(bool success) {
        Debugger.Info("Transactions restored.", Debugger.LogCategory.Store);
    }

    void OnDeferred(Product item) {
        Debugger.Info("Purchase deferred: " + item.definition.id, Debugger.LogCategory.Store);
    }

    void RestorIosTransactions() {

    }
}
