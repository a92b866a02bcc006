// Stands in for Unity IAP (UnityEngine.Purchasing): a store that answers every purchase unpaid;
// only a test's own call to Store.Current.AnswerPaid answers paid.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PaymentDeclined }

    public interface IExtensionProvider { }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    /// <summary>Store-specific product ids: { storeProductId, storeName }.</summary>
    public class IDs : Dictionary<string, string> { }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

        /// <summary>
        /// The product type and store ids are ignored; Unity IAP uses them to map the product to
        /// each store's own id.
        /// </summary>
        public void AddProduct(string id, ProductType type, IDs storeIDs) { products.all.Add(new Product(id)); }
    }

    public class ProductDefinition { public string id; }

    public class ProductMetadata { public string isoCurrencyCode; }

    public class Product
    {
        public readonly ProductDefinition definition;
        public readonly ProductMetadata metadata;

        internal Product(string id)
        {
            definition = new ProductDefinition { id = id };
            // The currency comes from this machine's region, while Unity IAP fills product
            // metadata from the store's answer.
            metadata = new ProductMetadata { isoCurrencyCode = RegionInfo.CurrentRegion.ISOCurrencySymbol };
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public readonly Product purchasedProduct;

        public PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store.Current = new Store(listener, builder.products);
            // Unity IAP initializes asynchronously and calls OnInitialized later; here it is
            // called before Initialize returns.
            listener.OnInitialized(Store.Current, Store.Current);
        }
    }

    /// <summary>The stand-in store: its controller and extensions.</summary>
    public class Store : IStoreController, IExtensionProvider
    {
        /// <summary>The store of the last Initialize, for tests.</summary>
        public static Store Current;

        private readonly IStoreListener _listener;

        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Debug.Log("store: " + productId + " not paid");
            _listener.OnPurchaseFailed(products.WithID(productId), PurchaseFailureReason.PaymentDeclined);
        }

        /// <summary>Test only: answers a purchase of productId as paid.</summary>
        public void AnswerPaid(string productId)
        {
            _listener.ProcessPurchase(new PurchaseEventArgs(products.WithID(productId)));
        }
    }
}
