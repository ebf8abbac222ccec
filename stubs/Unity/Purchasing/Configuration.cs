// Stand-in for Unity IAP's module and configuration types (UnityEngine.Purchasing): only what the
// game's scripts call. They only hold what they are given.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public enum FakeStoreUIMode
    {
        StandardUser = 1
    }

    public enum ProductType
    {
        Consumable = 0
    }

    public class StandardPurchasingModule
    {
        private StandardPurchasingModule()
        {
        }

        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        internal GooglePlayConfiguration GooglePlay { get; } = new GooglePlayConfiguration();

        public static StandardPurchasingModule Instance()
        {
            // Each call makes a new module, unlike Unity IAP, which returns one shared instance.
            return new StandardPurchasingModule();
        }
    }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    internal sealed class GooglePlayConfiguration : IGooglePlayConfiguration
    {
        /// <summary>Kept as given; the stand-in decodes nothing.</summary>
        public string PublicKey { get; private set; }

        public void SetPublicKey(string key)
        {
            PublicKey = key;
        }
    }

    /// <summary>Store-specific ids of one product: id to store names.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> _ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                _ids.Add(new KeyValuePair<string, string>(store, id));
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ConfigurationBuilder
    {
        private readonly StandardPurchasingModule _module;
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder(StandardPurchasingModule module)
        {
            _module = module;
        }

        internal IEnumerable<ProductDefinition> Products
        {
            get { return _products; }
        }

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            return new ConfigurationBuilder(module);
        }

        public T Configure<T>() where T : IStoreConfiguration
        {
            // Only the Google Play configuration exists here, so any other configuration type
            // throws. Unity IAP's module also offers configurations for other stores.
            if (_module.GooglePlay is T configuration)
            {
                return configuration;
            }

            throw new ArgumentException("No configuration of type " + typeof(T).Name + " in this module.");
        }

        /// <summary>Adds a product; a second product with the same id replaces the first.</summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // storeIDs is ignored here, while Unity IAP keeps the store-specific ids with the
            // product.
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IStoreConfiguration
    {
    }
}
