// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers unpaid; only a test's own switch (UnityPurchasing.testPays) pays.
// Its catalog's price strings come from <GAME_DATA>/prices.txt (product id, tab, price; one a line).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable = 0, NonConsumable = 1, Subscription = 2 }
    public enum PurchaseProcessingResult { Complete = 0, Pending = 1 }
    public enum InitializationFailureReason { PurchasingUnavailable = 0, NoProductsAvailable = 1, AppNotKnown = 2 }
    public enum PurchaseFailureReason { PurchasingUnavailable = 0, PaymentDeclined = 5, Unknown = 7 }

    public class AppleAppStore { public const string Name = "AppleAppStore"; }
    public class GooglePlay { public const string Name = "GooglePlay"; }

    public interface IPurchasingModule { }
    public abstract class AbstractPurchasingModule : IPurchasingModule { }

    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        /// <summary>
        /// Each call gives a new module, unlike Unity, where Instance() returns one shared module.
        /// </summary>
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> productIds = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            productIds.Add(id);
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; set; } = "";
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; } = new ProductMetadata();
        /// <summary>
        /// Every product reads as available, unlike Unity, where this depends on what the store
        /// reported at initialization.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();

        /// <summary>
        /// An unknown id makes and keeps a new product, unlike Unity, which returns null for an id
        /// not in the catalog.
        /// </summary>
        public Product WithID(string id)
        {
            if (id == null) return null;
            if (!products.TryGetValue(id, out Product p))
                products[id] = p = new Product { definition = new ProductDefinition { id = id, storeSpecificId = id } };
            return p;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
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
        /// <summary>Only a test sets this: purchases then succeed with a Google Play shaped receipt.</summary>
        public static bool testPays;

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            foreach (string id in builder.productIds) store.products.WithID(id);
            string prices = Path.Combine(Resources.DataFolder, "prices.txt");
            foreach (string line in File.Exists(prices) ? File.ReadAllLines(prices) : new string[0])
            {
                string[] f = line.Split('\t');
                if (f.Length == 2 && builder.productIds.Contains(f[0])) store.products.WithID(f[0]).metadata.localizedPriceString = f[1];
            }
            // The listener hears back inside Initialize itself, unlike Unity, which reports
            // initialization later, once the store answers.
            listener.OnInitialized(store, store);
        }

        internal static void Reset() { testPays = false; Store.orders = 0; }

        class Store : IStoreController, IExtensionProvider
        {
            internal static int orders;
            readonly IStoreListener listener;
            public ProductCollection products { get; } = new ProductCollection();

            public Store(IStoreListener listener) { this.listener = listener; }

            /// <summary>
            /// Every extension comes back as null, unlike Unity, which hands over the current
            /// store's extension object.
            /// </summary>
            public T GetExtension<T>() where T : IStoreExtension { return default(T); }

            public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }

            public void InitiatePurchase(Product product, string payload)
            {
                // With testPays unset, every purchase is declined at once and no store is asked,
                // unlike Unity, which opens the store's payment flow.
                if (!testPays) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                int n = ++orders;
                var purchase = new Dictionary<string, object> {
                    { "orderId", "GPA.test-" + n }, { "packageName", "" }, { "productId", product.definition.storeSpecificId },
                    { "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }, { "purchaseState", 0 },
                    { "developerPayload", payload ?? "" }, { "purchaseToken", "token-" + n } };
                var payloadJson = new Dictionary<string, object> { { "json", MiniJson.Serialize(purchase) }, { "signature", "" } };
                product.receipt = MiniJson.Serialize(new Dictionary<string, object> {
                    { "Store", GooglePlay.Name }, { "TransactionID", "GPA.test-" + n }, { "Payload", MiniJson.Serialize(payloadJson) } });
                // The answer of ProcessPurchase is not used, so a Pending purchase is not kept or
                // offered again as it is in Unity.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
        }
    }
}
