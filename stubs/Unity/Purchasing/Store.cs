// Stand-in for Unity IAP's store side (UnityEngine.Purchasing): only what the game's scripts call.
// The store answers unpaid: every purchase fails unless a test itself asks for one to complete
// (StandInStore.CompleteNextPurchaseForTest). No store is reached.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete = 0
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable = 2,
        PaymentDeclined = 5
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable = 0,
        NoProductsAvailable = 1,
        AppNotKnown = 2
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }

        public ProductType type { get; }
    }

    /// <summary>
    /// No store is reached, so there is no localized store data: the title is the product id, the
    /// price is zero and the other texts are empty.
    /// </summary>
    public class ProductMetadata
    {
        public ProductMetadata(string localizedTitle)
        {
            this.localizedTitle = localizedTitle;
        }

        public string localizedTitle { get; }

        public string localizedDescription { get; } = string.Empty;

        public string isoCurrencyCode { get; } = string.Empty;

        public string localizedPriceString { get; } = string.Empty;

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata(definition.id);
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; }

        public bool availableToPurchase
        {
            get { return true; }
        }

        /// <summary>Null until a purchase of this product completes.</summary>
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        /// <summary>Null for extensions the store does not have (the stand-in has none).</summary>
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);

        void OnInitializeFailed(InitializationFailureReason error);

        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Answers at once: OnInitialized with the builder's products, or OnInitializeFailed
        /// (NoProductsAvailable) when there are none.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
            {
                throw new ArgumentNullException("listener");
            }

            var products = builder.Products.Select(d => new Product(d)).ToArray();
            if (products.Length == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            var controller = new StandInStoreController(listener, products);
            listener.OnInitialized(controller, controller);
        }
    }

    /// <summary>
    /// Stand-in only (not in Unity IAP), for tests: the store answers every purchase unpaid
    /// (OnPurchaseFailed with PaymentDeclined). Only a test's own call to
    /// CompleteNextPurchaseForTest makes the next purchase go to ProcessPurchase, with the given
    /// receipt. Game code must never call this.
    /// </summary>
    public static class StandInStore
    {
        private static readonly object Lock = new object();
        private static string _nextReceipt;

        /// <summary>Test only: the next InitiatePurchase completes with this receipt.</summary>
        public static void CompleteNextPurchaseForTest(string receipt)
        {
            if (string.IsNullOrEmpty(receipt))
            {
                throw new ArgumentException("A receipt is required.", "receipt");
            }

            lock (Lock)
            {
                _nextReceipt = receipt;
            }
        }

        /// <summary>Test only: drops a completion asked for and not yet used.</summary>
        public static void ResetForTest()
        {
            lock (Lock)
            {
                _nextReceipt = null;
            }
        }

        internal static string TakeReceipt()
        {
            lock (Lock)
            {
                string receipt = _nextReceipt;
                _nextReceipt = null;
                return receipt;
            }
        }
    }

    internal sealed class StandInStoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener _listener;

        public StandInStoreController(IStoreListener listener, Product[] products)
        {
            _listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return default(T);
        }

        public void InitiatePurchase(Product product)
        {
            if (product == null || !products.all.Contains(product))
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                return;
            }

            string receipt = StandInStore.TakeReceipt();
            if (receipt == null)
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            product.receipt = receipt;
            _listener.ProcessPurchase(new PurchaseEventArgs(product));
        }
    }
}
