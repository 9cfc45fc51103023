// Stand-in for Unity IAP (UnityEngine.Purchasing, .Security, GooglePlayTangle, AppleTangle). The
// store answers unpaid: InitiatePurchase ends in OnPurchaseFailed, unless a test's own call
// (StandInStore.MarkPaid) marked the product paid; then ProcessPurchase runs. There is no key
// here, so CrossPlatformValidator always refuses the receipt.
using System;
using System.Collections;
using System.Collections.Generic;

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
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }
    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreController { ProductCollection products { get; } void InitiatePurchase(Product product); }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here; Unity IAP sets it from what the store reports for the product.
        /// </summary>
        public bool availableToPurchase => true;
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly Dictionary<string, Product> byId = new Dictionary<string, Product>();
        public Product WithID(string id) => byId.TryGetValue(id, out var p) ? p : null;
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class IDs : IEnumerable
    {
        readonly Dictionary<string, string> _ids = new Dictionary<string, string>();
        public void Add(string id, params string[] stores) { foreach (var s in stores) _ids[s] = id; }
        public IEnumerator GetEnumerator() => _ids.GetEnumerator();
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // The store IDs are ignored here and the store-specific ID is the product ID; Unity
            // IAP takes each store's ID from them.
            products.Add(new ProductDefinition { id = id, storeSpecificId = id, type = type });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener);
            foreach (var d in builder.products) store.products.byId[d.id] = new Product { definition = d };
            // Calls OnInitialized at once, before Initialize returns; Unity IAP answers later,
            // once the store replies.
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store that answers unpaid.</summary>
    public sealed class StandInStore : IStoreController, IExtensionProvider
    {
        static readonly HashSet<string> _paid = new HashSet<string>();
        static int _transactions;
        readonly IStoreListener _listener;
        internal StandInStore(IStoreListener listener) { _listener = listener; }
        public ProductCollection products { get; } = new ProductCollection();

        /// <summary>For a test's own call only: the next purchase of this product is paid.</summary>
        public static void MarkPaid(string productId) => _paid.Add(productId);

        public void InitiatePurchase(Product product)
        {
            if (!_paid.Remove(product.definition.id)) { _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); return; }
            product.transactionID = "T" + (++_transactions);
            product.receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"\"}";
            // The returned result is ignored here; Unity IAP keeps a Pending purchase open until
            // ConfirmPendingPurchase is called.
            _listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
        }

        /// <summary>
        /// Every extension is null here; Unity IAP returns the store's extension, such as
        /// IAppleExtensions on Apple platforms.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => default;
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception { public IAPSecurityException(string m) : base(m) { } }
    public interface IPurchaseReceipt { string transactionID { get; } }
    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public int purchaseState { get; }
        public string purchaseToken { get; }
        public string transactionID { get; }
    }
    public class AppleInAppPurchaseReceipt : IPurchaseReceipt
    {
        public string originalTransactionIdentifier { get; }
        public DateTime cancellationDate { get; }
        public int quantity { get; }
        public string transactionID { get; }
    }

    /// <summary>With no key here every receipt is refused.</summary>
    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string receipt) => throw new IAPSecurityException("No store key here: the receipt can't be validated.");
    }

    public static class GooglePlayTangle { public static byte[] Data() => new byte[0]; }
    public static class AppleTangle { public static byte[] Data() => new byte[0]; }
}
