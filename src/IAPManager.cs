/*
 * Works as a persistent singleton holding the store controller in a static field, so
 * initialization happens at most once per run. Purchase requests go through BuyProductID, which
 * reports a store that isn't ready, or a product that can't be bought, the same way as a failed
 * purchase. The price getters read the store's localized metadata and fall back to an empty string
 * or zero until initialization has succeeded.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The subscription store: initializes the store with the four subscription products, starts a purchase
/// for the plan the parent picks, and hands a completed purchase to DataManager.PurchaseDone (a failed one
/// to DataManager.ShowProblemPurchase). The purchase stays pending until the game's server has taken the
/// receipt (ConfirmSubscriptionPurchase).
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    public static IAPManager instance;
    public static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;
    public static bool bypassSubscription;

    public static string productIDSubsMonthly = "subscription_monthly_1_renewable_abcworld";
    public static string productIDSubsAnually = "subscription_anually_1_renewable_abcworld";
    public static string productIDSubsMonthlyProDiscount = "subscription_monthly_1_renewable_abcworld_pro_discount";
    public static string productIDSubsAnuallyProDiscount = "subscription_anually_1_renewable_abcworld_pro_discount";

    public bool m_PurchaseInProgress;

    void Awake()
    {
        // Any later copy destroys itself, leaving the first one as the store listener.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // Skipped when an earlier initialization already set the controller, since the field is
        // static.
        if (m_StoreController == null)
        {
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(productIDSubsMonthly, ProductType.Subscription);
            builder.AddProduct(productIDSubsAnually, ProductType.Subscription);
            builder.AddProduct(productIDSubsMonthlyProDiscount, ProductType.Subscription);
            builder.AddProduct(productIDSubsAnuallyProDiscount, ProductType.Subscription);
            UnityPurchasing.Initialize(this, builder);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("<iap> store not initialized: " + error);
    }

    public void BuySubscriptionMonthly()
    {
        BuyProductID(productIDSubsMonthly);
    }

    public void BuySubscriptionMonthlyProDiscount()
    {
        BuyProductID(productIDSubsMonthlyProDiscount);
    }

    public void BuySubscriptionAnually()
    {
        BuyProductID(productIDSubsAnually);
    }

    public void BuySubscriptionAnuallyProDiscount()
    {
        BuyProductID(productIDSubsAnuallyProDiscount);
    }

    void BuyProductID(string productId)
    {
        // Before OnInitialized the controller is null, so a buy request then takes the error
        // branch.
        Product product = m_StoreController != null ? m_StoreController.products.WithID(productId) : null;
        if (product != null && product.availableToPurchase)
        {
            m_StoreController.InitiatePurchase(product);
        }
        else
        {
            Debug.LogError("<iap> product not available: " + productId);
            // Each outcome clears m_PurchaseInProgress, so a refused request releases it just as a
            // completed or failed purchase does.
            m_PurchaseInProgress = false;
            DataManager.instance.ShowProblemPurchase();
        }
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Cleared first, so the flag is already down even if handing the purchase on throws.
        m_PurchaseInProgress = false;
        Product product = args.purchasedProduct;
        ReceiptInfo receiptInfo = new ReceiptInfo();
        receiptInfo.receiptData = product.receipt;
        // Any product id containing "monthly" is reported as monthly and every other one as
        // annually, which covers both discounted variants.
        string renewalType = product.definition.id.Contains("monthly") ? "monthly" : "annually";
        DataManager.instance.PurchaseDone(receiptInfo, renewalType, product);
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.LogError("<iap> purchase failed: " + product.definition.id + " " + failureReason);
        m_PurchaseInProgress = false;
        DataManager.instance.ShowProblemPurchase();
    }

    public void ConfirmSubscriptionPurchase(Product product)
    {
        // Needs an initialized store, because m_StoreController is used here without a null check.
        m_StoreController.ConfirmPendingPurchase(product);
    }

    Product GetProduct(string id)
    {
        return m_StoreController != null ? m_StoreController.products.WithID(id) : null;
    }

    public string GetStringMonthlyPrice()
    {
        return GetPrice(productIDSubsMonthly);
    }

    public string GetPrice(string id)
    {
        Product product = GetProduct(id);
        // Returns an empty string while the store isn't initialized or the id is unknown.
        return product != null ? product.metadata.localizedPriceString : "";
    }

    public decimal GetPriceNumber(string id)
    {
        Product product = GetProduct(id);
        // Yields 0 for an uninitialized store or an unknown id, and GetSavePrice12 then uses that
        // 0 as the monthly price.
        return product != null ? product.metadata.localizedPrice : 0;
    }

    public string GetIsoCodeCoin(string id)
    {
        Product product = GetProduct(id);
        return product != null ? product.metadata.isoCurrencyCode : "";
    }

    /// <summary>What twelve months of the monthly plan cost more than this (yearly) plan.</summary>
    public string GetSavePrice12(string id)
    {
        Product product = GetProduct(id);
        if (product == null)
            return "";
        // Invariant culture always writes a dot as the decimal separator. Example: a monthly price
        // of 4.99 and a yearly one of 39.99 give 59.88 - 39.99 = "19.89".
        return (GetPriceNumber(productIDSubsMonthly) * 12 - product.metadata.localizedPrice).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
    }
}
