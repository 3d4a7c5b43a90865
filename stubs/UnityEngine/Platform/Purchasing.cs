// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security) and the
// UnityEngine.SocialPlatforms namespace. Plain replacement, not Unity's code. There is no store and
// no key: UnityPurchasing.Initialize answers OnInitializeFailed(PurchasingUnavailable) and every
// purchase fails, unless a test's own call sets UnityPurchasing.TestStoreAvailable (initialization
// succeeds with the configured products) and UnityPurchasing.TestPurchaseReceipt (the receipt a
// purchase of a product yields; null means the purchase fails with TestPurchaseFailure).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled,
        PaymentDeclined, DuplicateTransaction, Unknown
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider { }
    public interface IPurchasingModule { }
    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public static class GooglePlay { public const string Name = "GooglePlay"; }
    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() => instance;
    }

    /// <summary>Store-specific ids of one product: { id, store, store... }.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) ids[s] = id; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ids.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ProductDefinition
    {
        public string id { get; }
        internal ProductDefinition(string id) { this.id = id; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; set; } = "JPY";
        public decimal localizedPrice { get; set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase => true;
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class ProductCollection
    {
        readonly List<Product> list;
        internal ProductCollection(IEnumerable<Product> products) { list = products.ToList(); }
        public Product[] all => list.ToArray();
        public Product WithID(string id) => list.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        class GooglePlayConfiguration : IGooglePlayConfiguration
        {
            public string key;
            public void SetPublicKey(string key) => this.key = key;
        }

        readonly GooglePlayConfiguration googlePlay = new GooglePlayConfiguration();
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public T Configure<T>() where T : IStoreConfiguration => googlePlay is T t ? t : default;

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Test hook: true makes Initialize succeed with the configured products.</summary>
        public static bool TestStoreAvailable;
        /// <summary>Test hook: the receipt a purchase of the product yields; null (or no hook) fails it.</summary>
        public static Func<Product, string> TestPurchaseReceipt;
        /// <summary>Test hook: the reason a failed purchase reports.</summary>
        public static PurchaseFailureReason TestPurchaseFailure = PurchaseFailureReason.PurchasingUnavailable;
        /// <summary>Products whose pending purchase the game confirmed, in order.</summary>
        public static readonly List<Product> ConfirmedPurchases = new List<Product>();

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (!TestStoreAvailable)
            {
                listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
                return;
            }
            listener.OnInitialized(new Store(listener, builder.products.Select(d => new Product(d))), new Extensions());
        }

        class Extensions : IExtensionProvider { }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            int transactions;
            public ProductCollection products { get; }

            public Store(IStoreListener listener, IEnumerable<Product> list)
            {
                this.listener = listener;
                products = new ProductCollection(list);
            }

            public void InitiatePurchase(Product product, string payload)
            {
                var receipt = TestPurchaseReceipt?.Invoke(product);
                if (receipt == null)
                {
                    listener.OnPurchaseFailed(product, TestPurchaseFailure);
                    return;
                }
                product.receipt = receipt;
                product.transactionID = "test-transaction-" + ++transactions;
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    ConfirmedPurchases.Add(product);
            }

            public void ConfirmPendingPurchase(Product product)
            {
                ConfirmedPurchases.Add(product);
            }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Stand-in of the store key holder's decoder: it decodes nothing and hands the bytes back as they are; there is no key here.</summary>
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => (byte[])data.Clone();
    }

    /// <summary>The generated Google Play key holder; there is no key here.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data() => Array.Empty<byte>();
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The namespace is imported by the game; nothing in it is called.</summary>
    public interface ILocalUser { }
}
