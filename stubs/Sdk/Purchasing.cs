// Stand-in for the in-app store (UnityEngine.Purchasing). It answers unpaid: products come from
// the ConfigurationBuilder the game fills, and a purchase fails unless a test's own call has set
// Store.Pays; a receipt exists only for the ids a test puts in Store.Receipts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }

    public enum PurchaseProcessingResult { Complete }

    public enum PurchaseFailureReason { PaymentDeclined }

    public enum InitializationFailureReason { }

    /// <summary>The stand-in's own switches, for tests only: the store never pays on its own.</summary>
    public static class Store
    {
        public static bool Pays;
        public static HashSet<string> Receipts = new HashSet<string>();
    }

    public interface IPurchasingModule { }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }

    public static class GooglePlay { public const string Name = "GooglePlay"; }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store) { ids.Add(new KeyValuePair<string, string>(store, id)); }
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return ids.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(IPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Takes the first store id added, whatever the platform, where the real builder uses
            // the id given for the store in use.
            string storeId = storeIDs.Select(p => p.Value).FirstOrDefault() ?? id;
            products.Add(new Product(new ProductDefinition { id = id, storeSpecificId = storeId }));
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    /// <summary>The store's catalogue entry; the stand-in knows no prices.</summary>
    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string isoCurrencyCode { get; internal set; } = "USD";
        public string localizedPriceString { get; internal set; } = "-";
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata { localizedTitle = definition.id };
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string transactionID { get; internal set; }
        /// <summary>
        /// Depends only on Store.Receipts, so a paid purchase here leaves the product without a
        /// receipt, unlike the real store.
        /// </summary>
        public bool hasReceipt { get { return Store.Receipts.Contains(definition.id); } }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] products) { all = products; }

        public Product[] all { get; private set; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            StoreController store = new StoreController(listener, builder.products.ToArray());
            Console.WriteLine("[store] initialized with " + builder.products.Count + " products");
            // OnInitialized runs before Initialize returns; the real call answers later, after the
            // store replies.
            listener.OnInitialized(store, store);
        }
    }

    class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;
        int transactions;

        internal StoreController(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product)
        {
            if (!Store.Pays)
            {
                Console.WriteLine("[store] purchase of " + product.definition.id + " failed: not paid");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = "transaction-" + (++transactions);
            Console.WriteLine("[store] " + product.definition.id + " paid");
            // ProcessPurchase runs before InitiatePurchase returns, where the real store answers
            // after its payment flow.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        public void RestoreTransactions(Action<bool> callback)
        {
            Console.WriteLine("[store] restored " + Store.Receipts.Count + " purchases");
            // Always reports success and calls ProcessPurchase for nothing, whereas a real Apple
            // restore sends ProcessPurchase for each owned product.
            callback(true);
        }
    }
}
