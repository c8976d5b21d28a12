/*
 * Wraps Unity IAP: it registers three products under the same id for the Apple and Google stores
 * and keeps the store controller in static fields after OnInitialized. BuyMethod stores one
 * success callback and one fail callback and then calls BuyProductID; the store later reports back
 * through ProcessPurchase or OnPurchaseFailed, which call them. Localized prices are cached by
 * product title for TryGetPrice. Awake keeps a single instance alive across scene loads.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the controller outlives any one instance; IsInitialized uses it to skip
    /// initializing a second time.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Only one pending pair is held, so a second BuyMethod call before the store answers replaces
    /// the callbacks from the first.
    /// </summary>
    private System.Action purchaseSuccess;
    private System.Action purchaseFail;

    ModelDev2Dev modelDev2Dev;
    RewardsAds modelAds;

    DebugBones Log;

    /// <summary>
    /// Maps localized title to localized price string; Dictionary.Add throws if two products share
    /// a title.
    /// </summary>
    System.Collections.Generic.Dictionary<string, string> packageList = new System.Collections.Generic.Dictionary<string, string>();

    public void DebugLog(string message)
    {
    }

    void Start()
    {
        DebugLog("m_StoreController = " + m_StoreController);
        modelDev2Dev = GameObject.Find("model_dev2dev").GetComponent<ModelDev2Dev>();
        modelAds = GameObject.Find("model_ads").GetComponent<RewardsAds>();

        InitializePurchasing();
    }

    public void Awake()
    {
        // FindObjectsOfType counts this object too, so any copy found when another already exists
        // destroys its own GameObject.
        DontDestroyOnLoad(this);

        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        DebugLog("InitializePurchasing()");

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each call takes a local id, a product type and the store-specific ids; here the same
        // string serves both stores.
        builder.AddProduct("bank_package_1", ProductType.Consumable, new IDs
            {
                {"com.ralmera.bones.bank_package_1", AppleAppStore.Name},
                {"com.ralmera.bones.bank_package_1", GooglePlay.Name}
            }
        );
        builder.AddProduct("bank_package_2", ProductType.Consumable, new IDs
            {
                {"com.ralmera.bones.bank_package_2", AppleAppStore.Name},
                {"com.ralmera.bones.bank_package_2", GooglePlay.Name}
            }
        );
        // The only non-consumable; OnInitialized checks its receipt to remove ads.
        builder.AddProduct("bank_package_3", ProductType.NonConsumable, new IDs
            {
                {"com.ralmera.bones.bank_package_3", AppleAppStore.Name},
                {"com.ralmera.bones.bank_package_3", GooglePlay.Name}
            }
        );

        // Initialization is asynchronous; the result arrives through OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
        DebugLog("InitializePurchasing SUCCES()");
    }

    private bool IsInitialized()
    {
        // Both values are set together in OnInitialized, so either being null means the store is
        // not ready.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    /// <summary>
    /// Интерфейс покупки. Вызов покупки подходящего индефикатора.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="func_succes">* Вызов функции Success</param>
    /// <param name="func_fail">* Вызов функции Failed</param>
    public void BuyMethod(String id, System.Action func_succes = null, System.Action func_fail = null)
    {
        DebugLog("[BuyMethod] numSkinFromShop " + id);

        purchaseSuccess = func_succes;
        purchaseFail = func_fail;
        BuyProductID(id);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Reports the transaction to analytics with a quantity of 1 before running the success
        // callback.
        modelDev2Dev.AnalyticsInAppPurchases(
            args.purchasedProduct.transactionID,
            args.purchasedProduct.metadata.localizedTitle,
            1,
            args.purchasedProduct.metadata.localizedPrice,
            args.purchasedProduct.metadata.isoCurrencyCode,
            args.purchasedProduct.metadata.localizedPriceString
        );

        // Callbacks are not cleared after use, so a later purchase event with no new BuyMethod
        // call runs the last success callback again.
        if (purchaseSuccess != null)
        {
            purchaseSuccess();
        }

        DebugLog("[PurchaseProcessingResult] id = " + args.purchasedProduct.definition.id + " storeSpecificId = " + args.purchasedProduct.definition.storeSpecificId);
        // Complete tells the store the purchase is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (purchaseFail != null)
        {
            purchaseFail();
        }

        DebugLog(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    private void BuyProductID(string productId)
    {
        // Every path that does not start a purchase calls the fail callback, except an exception,
        // which is only logged.
        try
        {
            if (IsInitialized())
            {
                Product product = m_StoreController.products.WithID(productId);

                // A product that is unknown, or known but not available, counts as a failure.
                if (product != null && product.availableToPurchase)
                {
                    DebugLog(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    DebugLog("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                    if (purchaseFail != null)
                    {
                        purchaseFail();
                    }
                }
            }
            else
            {
                DebugLog("BuyProductID FAIL. Not initialized.");
                if (purchaseFail != null)
                {
                    purchaseFail();
                }
            }
        }
        catch (Exception e)
        {
            DebugLog("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            DebugLog("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Only Apple platforms restore; restored purchases then arrive through ProcessPurchase.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            DebugLog("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                DebugLog("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            DebugLog("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        DebugLog("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        // Fills the price cache used by TryGetPrice.
        foreach (Product item in m_StoreController.products.all)
        {
            packageList.Add(item.metadata.localizedTitle, item.metadata.localizedPriceString);
            DebugLog("OnInitialized: " + item.metadata.localizedTitle + " price = " + item.metadata.localizedPriceString);
        }

        // Index 2 is the third entry in products.all; a receipt on it calls
        // RemoveInterstitialAndBanner.
        if (m_StoreController.products.all[2].hasReceipt)
        {
            modelAds.RemoveInterstitialAndBanner();
        }
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        DebugLog("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Returns the price of the first cached title that contains the given text, or an empty string
    /// if none does or the store is not initialized; Dictionary enumeration order is not
    /// guaranteed.
    /// </summary>
    public string TryGetPrice(string part_package_name)
    {
        string resultString = String.Empty;

        foreach (System.Collections.Generic.KeyValuePair<string, string> pair in packageList)
        {
            if (pair.Key.Contains(part_package_name))
            {
                return pair.Value;
            }
        }

        return resultString;
    }
}
