// Stand-in for Unity IAP (UnityEngine.Purchasing): a store that answers on the next frame and never
// takes money. Initialization succeeds with placeholder prices; every purchase fails with
// PaymentDeclined, unless a test's own call to PurchasingTestHook.SucceedNextPurchase() says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Only Consumable here; Unity IAP also has NonConsumable and Subscription.
    /// </summary>
    public enum ProductType { Consumable }

    public enum InitializationFailureReason { NoProductsAvailable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    /// <summary>
    /// Only Complete here; Unity IAP also has Pending, and this stub never reads what
    /// ProcessPurchase returns.
    /// </summary>
    public enum PurchaseProcessingResult { Complete }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    /// <summary>The store's platform extensions: there are none here.</summary>
    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; }
        public ProductType type { get; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string isoCurrencyCode { get; }
        public ProductMetadata(string priceString, decimal price, string currencyCode)
        {
            localizedPriceString = priceString;
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public bool hasReceipt { get; internal set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool available)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = available;
        }
    }

    public class ProductCollection
    {
        readonly Product[] m_All;
        internal ProductCollection(Product[] all) { m_All = all; }

        public Product[] all => m_All;
        public Product WithID(string id) => m_All.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The modules are ignored in this stub, so no platform store backs the builder.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule s_Instance = new StandardPurchasingModule();
        StandardPurchasingModule() { }
        public static StandardPurchasingModule Instance() => s_Instance;
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers on the next frame: OnInitialized with every added product at a placeholder
        /// price, or OnInitializeFailed(NoProductsAvailable) when none was added.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // Every product gets the same placeholder price and is available, where Unity IAP
            // takes prices and availability from the store.
            Product[] products = builder.m_Products
                .Select(d => new Product(d, new ProductMetadata("$0.01", 0.01m, "USD"), true)).ToArray();
            Store.NextFrame(() =>
            {
                if (products.Length == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(new Store(listener, new ProductCollection(products)), new Store.Extensions());
            });
        }
    }

    /// <summary>Test hook: only a test calls this. No key, setting, variable or file reaches it.</summary>
    public static class PurchasingTestHook
    {
        internal static bool s_SucceedNext;

        static PurchasingTestHook()
        {
            EngineLoop.OnReset += () => s_SucceedNext = false;
        }

        /// <summary>Test hook: the next purchase goes to ProcessPurchase instead of OnPurchaseFailed.</summary>
        public static void SucceedNextPurchase() => s_SucceedNext = true;
    }

    // The store controller handed to OnInitialized.
    sealed class Store : IStoreController
    {
        internal sealed class Extensions : IExtensionProvider { }

        readonly IStoreListener m_Listener;
        public ProductCollection products { get; }

        internal Store(IStoreListener listener, ProductCollection products)
        {
            m_Listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
            => InitiatePurchase(products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.Consumable), new ProductMetadata("", 0m, ""), false));

        public void InitiatePurchase(Product product)
        {
            if (product == null) { Debug.LogError("Trying to purchase a null Product"); return; }
            // Payment succeeds only after SucceedNextPurchase, and one purchase of an available
            // product uses up that flag; Unity IAP would hand the purchase to the platform store
            // instead.
            bool pay = PurchasingTestHook.s_SucceedNext && product.availableToPurchase;
            if (pay) PurchasingTestHook.s_SucceedNext = false;
            NextFrame(() =>
            {
                if (!product.availableToPurchase) m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (!pay) m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                else
                {
                    product.hasReceipt = true;
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
            });
        }

        internal static void NextFrame(Action answer)
        {
            AsyncOperation op = new AsyncOperation();
            op.completed += _ => answer();
            EngineLoop.CompleteNextFrame(op);
        }
    }
}
