// Stand-in for Unity IAP (UnityEngine.Purchasing): the store is a billing service and isn't rebuilt.
// It lists the products the game adds and answers every purchase unpaid (OnPurchaseFailed); only a test's
// own call of UnityPurchasing.AnswerPaid may make it answer paid. Restoring goes through IAppleExtensions.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum InitializationFailureReason
    {
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum PurchaseFailureReason
    {
        UserCancelled,
        PaymentDeclined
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
        void InitiatePurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string localizedTitle;
        public string localizedPriceString = string.Empty;
        public decimal localizedPrice;
        public string isoCurrencyCode = string.Empty;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();
        public ProductMetadata metadata = new ProductMetadata();
        public string receipt;
        public bool availableToPurchase = true;
    }

    public class ProductCollection
    {
        public Product[] all;

        public Product WithID(string id)
        {
            return Array.Find(all, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct;
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<Product> products = new List<Product>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            Product product = new Product();
            product.definition.id = id;
            product.definition.type = type;
            // The title is the product id and the price strings stay empty, whereas Unity fills
            // this metadata from the store's product data.
            product.metadata.localizedTitle = id;
            products.Add(product);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool answerPaid;

        /// <summary>
        /// For tests only: makes the store answer the next purchases paid (or unpaid again).
        /// </summary>
        public static void AnswerPaid(bool paid)
        {
            answerPaid = paid;
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Store store = new Store();
            store.listener = listener;
            store.products = new ProductCollection();
            store.products.all = builder.products.ToArray();
            // Answers at once, inside Initialize, with every added product available; Unity's
            // store answers later, after asking the store for the products, and can call
            // OnInitializeFailed instead.
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public IStoreListener listener;

            public ProductCollection products { get; set; }

            public void InitiatePurchase(Product product)
            {
                Debug.Log("Store asked for " + product.definition.id);
                if (!answerPaid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                product.receipt = "{\"Store\":\"stand-in\",\"TransactionID\":\"" + Guid.NewGuid() + "\"}";
                PurchaseEventArgs e = new PurchaseEventArgs();
                e.purchasedProduct = product;
                listener.ProcessPurchase(e);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            // No store account here: nothing was bought before, so nothing comes back.
            public void RestoreTransactions(Action<bool> callback)
            {
                callback(true);
            }
        }
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            // Only logs; Unity's Analytics.Transaction reports the purchase to the Unity Analytics
            // service.
            Debug.Log("Analytics.Transaction " + productId + " " + amount + " " + currency);
        }
    }
}
