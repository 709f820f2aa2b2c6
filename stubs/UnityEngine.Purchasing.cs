// Stand-in for Unity IAP (UnityEngine.Purchasing, legacy IStoreListener API): Initialize answers at once
// with one available product per AddProduct (no store price is known, so localizedPriceString is empty);
// a purchase answers unpaid (OnPurchaseFailed) unless a test sets StandInStore.PaymentsAccepted.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>Stand-in only: the switch a test sets to make purchases pay. Nothing else sets it.</summary>
    public static class StandInStore
    {
        public static bool PaymentsAccepted { get; set; }
    }

    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store-specific ids of one product: store name to id.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> _idByStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores)
            {
                _idByStore[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return _idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        private readonly List<string> _productIds = new List<string>();

        private ConfigurationBuilder()
        {
        }

        /// <summary>
        /// The modules are ignored here; Unity IAP builds the store configuration from them.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The type and storeIDs are ignored here, so a product keeps only its generic id,
            // unlike Unity IAP, which uses storeIDs to map that id to each store's own product id.
            if (!_productIds.Contains(id))
            {
                _productIds.Add(id);
            }
            return this;
        }

        internal IEnumerable<string> ProductIds => _productIds;
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string id)
        {
            this.id = id;
        }

        public string id { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }

        public string localizedPriceString { get; }
    }

    public class Product
    {
        internal Product(string id)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata("");
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products)
        {
            all = products;
        }

        public Product[] all { get; }

        /// <summary>The product with that id, or null when the store has none.</summary>
        public Product WithID(string id)
        {
            return all.FirstOrDefault(product => product.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>();
    }

    public interface IAppleExtensions
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IStoreListener
    {
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        /// <summary>Initializes at once (before returning) with the products the builder holds.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Unlike Unity IAP, which calls OnInitialized only after the store replies and can
            // call OnInitializeFailed instead (a member this stub's listener interface lacks),
            // this stub never fails.
            var products = builder.ProductIds.Select(id => new Product(id)).ToArray();
            listener.OnInitialized(new StoreController(listener, products), new ExtensionProvider());
        }

        private class StoreController : IStoreController
        {
            private readonly IStoreListener _listener;

            public StoreController(IStoreListener listener, Product[] products)
            {
                _listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !product.availableToPurchase || !products.all.Contains(product))
                {
                    Debug.Log("Store: product not available for purchase");
                    if (product != null)
                    {
                        _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    }
                    return;
                }

                if (!StandInStore.PaymentsAccepted)
                {
                    Debug.Log("Store: purchase of " + product.definition.id + " not paid");
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }

                Debug.Log("Store: purchase of " + product.definition.id + " paid");
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }

        /// <summary>The game runs on Google Play: no store extension (such as Apple's) is present.</summary>
        private class ExtensionProvider : IExtensionProvider
        {
            public T GetExtension<T>()
            {
                return default(T);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}
