// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: there is no store here, so
// initialisation fails (PurchasingUnavailable) and nothing is ever bought.
using System;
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

    /// <summary>A product's store-specific ids; no store here reads them.</summary>
    public class IDs
    {
        public void Add(string id, params string[] stores) { }
    }

    public class ProductDefinition
    {
        /// <summary>
        /// storeSpecificId is always the product id here, where Unity IAP can map it to a different
        /// id per store.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return (id ?? "").GetHashCode(); }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; } = "";
        public string isoCurrencyCode { get; } = "";
        public decimal localizedPrice { get; }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        public bool availableToPurchase { get; }
        public string receipt { get; }
    }

    public class ProductCollection
    {
        readonly List<Product> m_products;
        public Product WithID(string id) { return m_products.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void FetchAdditionalProducts(HashSet<ProductDefinition> products, Action successCallback, Action<InitializationFailureReason> failCallback);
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

    /// <summary>The products to sell; the failing store reads none of them.</summary>
    public class ConfigurationBuilder
    {
        ConfigurationBuilder() { }
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs) { return this; }
    }

    public static class UnityPurchasing
    {
        /// <summary>Starts the store: with no store it answers OnInitializeFailed(PurchasingUnavailable).</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The failure is reported before Initialize returns, whereas Unity IAP answers later;
            // code after the call therefore runs after OnInitializeFailed.
            listener.OnInitializeFailed(InitializationFailureReason.PurchasingUnavailable);
        }
    }
}
