// Stand-in for the engine's in-app purchasing package (UnityEngine.Purchasing): a billing service that answers unpaid unless a test sets TestStore.Paid.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Subscription = 2
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        ExistingPurchasePending = 1,
        ProductUnavailable = 2,
        PaymentDeclined = 5
    }

    public enum InitializationFailureReason
    {
        NoProductsAvailable = 1
    }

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
        void ConfirmPendingPurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }
        public string isoCurrencyCode { get; }
        public decimal localizedPrice { get; }

        internal ProductMetadata(string priceString, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }

        internal Product(ProductDefinition definition, ProductMetadata metadata, bool available)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = available;
        }
    }

    public class ProductCollection
    {
        private readonly List<Product> list;

        internal ProductCollection(List<Product> list)
        {
            this.list = list;
        }

        public Product WithID(string id)
        {
            return list.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product product)
        {
            purchasedProduct = product;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    // The billing service the store stand-in talks to. Its product list gives the prices; every purchase is
    // declined (OnPurchaseFailed, PaymentDeclined) unless a test sets Paid = true, which makes purchases succeed
    // with a receipt.
    public static class TestStore
    {
        public static bool Paid;

        // The store's product list: product id -> price in CurrencyCode. A product the game asks for that is not
        // listed is unknown to the store (not available to purchase).
        public static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal>();

        public static string CurrencyCode = "USD";

        // Told of each receipt the store issues, before the game gets it (a game server checks receipts with the store).
        public static Action<string> ReceiptIssued;
    }

    public static class UnityPurchasing
    {
        // Answers on a later frame, as the store does: OnInitialized with the game's products, priced from the store's
        // product list, or OnInitializeFailed when none of them is known to the store.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            foreach (var def in builder.products)
            {
                decimal price;
                bool known = TestStore.Prices.TryGetValue(def.id, out price);
                string priceString = known ? price.ToString("0.00", CultureInfo.InvariantCulture) + " " + TestStore.CurrencyCode : "";
                var metadata = new ProductMetadata(priceString, known ? TestStore.CurrencyCode : "", known ? price : 0m);
                products.Add(new Product(def, metadata, known));
            }
            var controller = new StoreController(listener, new ProductCollection(products));
            if (products.Exists(p => p.availableToPurchase))
                StoreRunner.Later(() => listener.OnInitialized(controller, controller));
            else
                StoreRunner.Later(() => listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable));
        }
    }

    internal class StoreController : IStoreController, IExtensionProvider
    {
        private readonly IStoreListener listener;
        private readonly List<Product> pending = new List<Product>();

        public ProductCollection products { get; }

        public StoreController(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        // The answer comes on a later frame: declined while the store is unpaid, else ProcessPurchase with a receipt.
        public void InitiatePurchase(Product product)
        {
            StoreRunner.Later(() =>
            {
                if (product == null || !product.availableToPurchase)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                }
                else if (pending.Contains(product))
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                }
                else if (!TestStore.Paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
                else
                {
                    string transaction = Guid.NewGuid().ToString("N");
                    product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"" + transaction + "\"}";
                    TestStore.ReceiptIssued?.Invoke(product.receipt);
                    if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Pending)
                        pending.Add(product);
                }
            });
        }

        public void ConfirmPendingPurchase(Product product)
        {
            pending.Remove(product);
        }
    }

    // Runs the store's answers on the next frame, from a hidden object (re-created after a host Reset).
    internal class StoreRunner : MonoBehaviour
    {
        private static StoreRunner runner;
        private readonly List<Action> queue = new List<Action>();

        internal static void Later(Action action)
        {
            if (runner == null)
            {
                var go = new GameObject("[Store]");
                go.hideFlags = HideFlags.HideAndDontSave;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<StoreRunner>();
            }
            runner.queue.Add(action);
        }

        private void Update()
        {
            var now = new List<Action>(queue);
            queue.Clear();
            foreach (var action in now)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
