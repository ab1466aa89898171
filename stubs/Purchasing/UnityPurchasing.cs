// Stand-in for the store (Unity IAP, UnityEngine.Purchasing): only the members Purchaser calls. No
// store is reached and nothing is ever paid: a purchase answers PaymentDeclined, unless a test has
// called StandInStore.PayNextPurchase for that one purchase. There are no store prices here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (var store in stores) byStore[store] = id;
        }

        internal string For(string store) { return byStore.TryGetValue(store, out var id) ? id : null; }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() { return byStore.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get { return ""; } }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; } = new ProductMetadata();
        /// <summary>
        /// Always true here, unlike Unity IAP, where it reflects whether the store offers the
        /// product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            var definition = new ProductDefinition { id = id, type = type, storeSpecificId = storeIDs.For(GooglePlay.Name) ?? id };
            products.all.Add(new Product { definition = definition });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }
    }

    public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool payNext;
        readonly IStoreListener listener;

        internal StandInStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        /// <summary>For tests only: the next purchase is paid. The player never calls it.</summary>
        public static void PayNextPurchase() { payNext = true; }

        internal static void Reset() { payNext = false; }

        public void InitiatePurchase(Product product)
        {
            bool paid = payNext;
            payNext = false;
            if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
            else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }

        /// <summary>
        /// Always reports failure to the callback, unlike Unity IAP's Apple extension, which
        /// reports whether the restore succeeded.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback) { callback(false); }
    }
}
