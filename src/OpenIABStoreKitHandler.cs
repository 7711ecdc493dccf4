/*
 * Drives OpenIAB for one product, the Jungle SKU. Awake starts the store, but only when
 * TelteRex.BUILD_STORE is BuildStoreGoogle; otherwise the component disables itself. While
 * enabled, the component listens on OpenIABEventManager's static events. Each public request gets
 * its answer later through one of those handlers, which either records state or dispatches a
 * signal. Three fields carry state between calls: whether billing is supported, the last inventory
 * a query returned, and whether the current restore has seen the Jungle SKU.
 */
using UnityEngine;
using OnePF;
using strange.extensions.signal.impl;

/// <summary>
/// Google Play billing for the Jungle IAP through OpenIAB; the Google-build sibling of
/// AmazonIAPHandler. Store answers arrive on OpenIABEventManager's events and are passed on as
/// signals to MapScene.
/// </summary>
public class OpenIABStoreKitHandler : MonoBehaviour
{
    /// <summary>
    /// A static field, not a const, holding the same SKU string as
    /// AmazonIAPHandler.JUNGLE_UNIBILL_SKU.
    /// </summary>
    public static string JUNGLE_GOOGLE_SKU = AmazonIAPHandler.JUNGLE_UNIBILL_SKU;

    /// <summary>
    /// Registered as the Google store's key in the Options that Init passes to OpenIAB.init.
    /// </summary>
    private const string ANDROID_GOOGLE_PUBLIC_KEY = "YOUR_GOOGLE_PUBLIC_KEY";

    private bool _billingSupported = false;
    private Inventory _inventory;
    /// <summary>
    /// Reset by RestorePurchases, set by TransactionRestoredEventHandler, and reported by
    /// RestoreSucceededEventHandler.
    /// </summary>
    private bool _jungleRestored;

    /// <summary>
    /// Dispatched only for a successful purchase of the Jungle SKU.
    /// </summary>
    public Signal productPurchasedSignal = new Signal();
    /// <summary>
    /// Dispatched for any failed purchase, whatever the SKU.
    /// </summary>
    public Signal purchaseFailedSignal = new Signal();
    public Signal productsReceivedSignal = new Signal();
    public Signal productListErrorSignal = new Signal();
    /// <summary>
    /// Carries whether the Jungle SKU came back in this restore. It is always false when the
    /// restore fails.
    /// </summary>
    public Signal<bool> restorePurchasesSignal = new Signal<bool>();

    /// <summary>
    /// False until the store has answered init.
    /// </summary>
    public bool isBillingSupported
    {
        get { return _billingSupported; }
    }

    private void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (TelteRex.BUILD_STORE != "BuildStoreGoogle")
        {   //disable script if store type is not google play
            Debug.Log("Disabling OpenIABStoreKitHandler since this is not a GooglePlay build.");
            this.enabled = false;
            return;
        }

        // Maps the SKU to the same id for the Google store before init.
        OpenIAB.mapSku(JUNGLE_GOOGLE_SKU, OpenIAB_Android.STORE_GOOGLE, JUNGLE_GOOGLE_SKU);

        Options options = new Options();
        options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, ANDROID_GOOGLE_PUBLIC_KEY);
        // The answer to init arrives later on billingSupportedEvent or billingNotSupportedEvent,
        // which set _billingSupported.
        OpenIAB.init(options);
    }

    private void OnEnable()
    {
        Debug.Log("OPENIAB : Event delegates added");

        // The events are static, so every += here has a matching -= in OnDisable. Adding a handler
        // means editing both lists.
        OpenIABEventManager.billingSupportedEvent += BillingSupportedEventHandler;
        OpenIABEventManager.billingNotSupportedEvent += BillingNotSupportedEventHandler;
        OpenIABEventManager.queryInventorySucceededEvent += QueryInventorySucceededEventHandler;
        OpenIABEventManager.queryInventoryFailedEvent += QueryInventoryFailedEventHandler;
        OpenIABEventManager.purchaseSucceededEvent += PurchaseSucceededEventHandler;
        OpenIABEventManager.purchaseFailedEvent += PurchaseFailedEventHandler;
        OpenIABEventManager.transactionRestoredEvent += TransactionRestoredEventHandler;
        OpenIABEventManager.restoreSucceededEvent += RestoreSucceededEventHandler;
        OpenIABEventManager.restoreFailedEvent += RestoreFailedEventHandler;
    }

    private void OnDisable()
    {
        Debug.Log("OPENIAB : Event delegates removed");

        OpenIABEventManager.billingSupportedEvent -= BillingSupportedEventHandler;
        OpenIABEventManager.billingNotSupportedEvent -= BillingNotSupportedEventHandler;
        OpenIABEventManager.queryInventorySucceededEvent -= QueryInventorySucceededEventHandler;
        OpenIABEventManager.queryInventoryFailedEvent -= QueryInventoryFailedEventHandler;
        OpenIABEventManager.purchaseSucceededEvent -= PurchaseSucceededEventHandler;
        OpenIABEventManager.purchaseFailedEvent -= PurchaseFailedEventHandler;
        OpenIABEventManager.transactionRestoredEvent -= TransactionRestoredEventHandler;
        OpenIABEventManager.restoreSucceededEvent -= RestoreSucceededEventHandler;
        OpenIABEventManager.restoreFailedEvent -= RestoreFailedEventHandler;
    }

    public void PurchaseJungle()
    {
        Debug.Log("OPENIAB : Call Purchase " + JUNGLE_GOOGLE_SKU);
        // The outcome arrives on purchaseSucceededEvent or purchaseFailedEvent.
        OpenIAB.purchaseProduct(JUNGLE_GOOGLE_SKU);
    }

    public void QueryInventory()
    {
        Debug.Log("OPENIAB : Call QueryInventory");
        // Queries only the Jungle SKU. On success GetJunglePrice can read its details.
        OpenIAB.queryInventory(new string[] { JUNGLE_GOOGLE_SKU });
    }

    public void RestorePurchases()
    {
        Debug.Log("OPENIAB : Call RestorePurchases");
        // Cleared first, so a previous restore's result cannot carry over.
        _jungleRestored = false;
        OpenIAB.restoreTransactions();
    }

    /// <summary>
    /// Empty until an inventory query has returned the Jungle SKU's details.
    /// </summary>
    public string GetJunglePrice()
    {
        if (_inventory == null)
        {
            return "";
        }
        SkuDetails details = _inventory.GetSkuDetails(JUNGLE_GOOGLE_SKU);
        return details != null ? details.Price : "";
    }

    private void BillingSupportedEventHandler()
    {
        Debug.Log("OPENIAB : Event BillingSupportedEventHandler triggered");
        _billingSupported = true;
    }

    private void BillingNotSupportedEventHandler(string error)
    {
        Debug.Log("OPENIAB : Event BillingNotSupportedEventHandler triggered: " + error);
        _billingSupported = false;
    }

    private void QueryInventorySucceededEventHandler(Inventory inventory)
    {
        Debug.Log("OPENIAB : Event QueryInventorySucceededEventHandler triggered");
        // Each successful query replaces the whole inventory.
        _inventory = inventory;
        productsReceivedSignal.Dispatch();
    }

    private void QueryInventoryFailedEventHandler(string error)
    {
        Debug.Log("OPENIAB : Event QueryInventoryFailedEventHandler triggered: " + error);
        // Failure keeps any earlier inventory, so a price from an earlier query stays readable.
        productListErrorSignal.Dispatch();
    }

    private void PurchaseSucceededEventHandler(Purchase purchase)
    {
        Debug.Log("OPENIAB : Event PurchaseSucceededEventHandler triggered: " + purchase.Sku);
        // Purchases of other SKUs are only logged.
        if (purchase.Sku == JUNGLE_GOOGLE_SKU)
        {
            productPurchasedSignal.Dispatch();
        }
    }

    private void PurchaseFailedEventHandler(int errorCode, string error)
    {
        Debug.Log("OPENIAB : Event PurchaseFailedEventHandler triggered: " + errorCode + " " + error);
        purchaseFailedSignal.Dispatch();
    }

    private void TransactionRestoredEventHandler(string sku)
    {
        Debug.Log("OPENIAB : Event TransactionRestoredEventHandler triggered: " + sku);
        if (sku == JUNGLE_GOOGLE_SKU)
        {
            _jungleRestored = true;
        }
    }

    private void RestoreSucceededEventHandler()
    {
        Debug.Log("OPENIAB : Event RestoreSucceededEventHandler triggered");
        // The value is true only if a Jungle transaction arrived since RestorePurchases.
        restorePurchasesSignal.Dispatch(_jungleRestored);
    }

    private void RestoreFailedEventHandler(string error)
    {
        Debug.Log("OPENIAB : Event RestoreFailedEventHandler triggered: " + error);
        // Reports false even if a Jungle transaction was flagged before the failure.
        restorePurchasesSignal.Dispatch(false);
    }
}
