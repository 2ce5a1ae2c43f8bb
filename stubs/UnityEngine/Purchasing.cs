// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: there is no store here, so
// initialisation fails (PurchasingUnavailable) and nothing is ever bought. Only a test may open a
// store, with UnityPurchasing.OpenStoreForTest, and it then gives each purchase the receipt it names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }

    /// <summary>A product's store-specific ids, each for the stores named with it.</summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> m_byStore = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (string s in stores) m_byStore[s] = id; }
        internal string For(string store) { return m_byStore.TryGetValue(store, out string id) ? id : null; }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return m_byStore.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type) { this.id = id; this.storeSpecificId = storeSpecificId ?? id; this.type = type; }
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return (id ?? "").GetHashCode(); }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; internal set; } = "";
        public string localizedTitle { get; internal set; } = "";
        public string localizedDescription { get; internal set; } = "";
        public string isoCurrencyCode { get; internal set; } = "";
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
        public bool hasReceipt { get { return !string.IsNullOrEmpty(receipt); } }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products;
        internal ProductCollection(List<Product> products) { m_products = products; }
        public Product WithID(string id) { return m_products.FirstOrDefault(p => p.definition.id == id); }
        public Product WithStoreSpecificID(string id) { return m_products.FirstOrDefault(p => p.definition.storeSpecificId == id); }
        public Product[] all { get { return m_products.ToArray(); } }
        public HashSet<Product> set { get { return new HashSet<Product>(m_products); } }
        internal void Add(Product p) { m_products.Add(p); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        void RestoreTransactions(Action<bool> callback);
    }
    public interface IUnityChannelExtensions : IStoreExtension { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return s_instance; }
    }

    public class ConfigurationBuilder
    {
        readonly List<ProductDefinition> m_products = new List<ProductDefinition>();
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public HashSet<ProductDefinition> products { get { return new HashSet<ProductDefinition>(m_products); } }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { return AddProduct(id, type, null); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            m_products.RemoveAll(p => p.id == id);
            m_products.Add(new ProductDefinition(id, storeIDs?.For("GooglePlay") ?? id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static Func<Product, string> s_testReceipt;

        /// <summary>For tests only: opens a store that sells every configured product and gives each purchase the
        /// receipt <paramref name="receiptFor"/> returns (a null receipt declines the payment). Nothing outside a
        /// test calls this, so everywhere else the store is unavailable.</summary>
        public static void OpenStoreForTest(Func<Product, string> receiptFor) { s_testReceipt = receiptFor; }
        /// <summary>For tests only: closes the store that OpenStoreForTest opened.</summary>
        public static void CloseStoreForTest() { s_testReceipt = null; }

        /// <summary>Starts the store: with no store it answers OnInitializeFailed(PurchasingUnavailable).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (s_testReceipt == null) { listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable); return; }
            var store = new TestStore(listener, s_testReceipt, builder.products);
            listener.OnInitialized(store, store);
        }

        sealed class TestStore : IStoreController, IExtensionProvider
        {
            readonly IStoreListener m_listener;
            readonly Func<Product, string> m_receipt;
            public ProductCollection products { get; }
            public TestStore(IStoreListener listener, Func<Product, string> receipt, IEnumerable<ProductDefinition> definitions)
            {
                m_listener = listener; m_receipt = receipt;
                products = new ProductCollection(definitions.Select(d => new Product(d) { availableToPurchase = true }).ToList());
            }
            public void InitiatePurchase(Product product, string payload)
            {
                if (product == null || !product.availableToPurchase) { m_listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable); return; }
                string receipt = m_receipt(product);
                if (receipt == null) { m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
                product.receipt = receipt;
                product.transactionID = Guid.NewGuid().ToString("N");
                m_listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            public void InitiatePurchase(string productId, string payload) { InitiatePurchase(products.WithID(productId), payload); }
            public void InitiatePurchase(Product product) { InitiatePurchase(product, ""); }
            public void InitiatePurchase(string productId) { InitiatePurchase(productId, ""); }
            public void FetchAdditionalProducts(HashSet<ProductDefinition> add, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                foreach (ProductDefinition d in add) if (products.WithID(d.id) == null) products.Add(new Product(d) { availableToPurchase = true });
                successCallback?.Invoke();
            }
            public void ConfirmPendingPurchase(Product product) { }
            public T GetExtension<T>() where T : IStoreExtension { return default(T); }
        }
    }
}
