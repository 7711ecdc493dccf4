/*
 * Bridges the Amazon in-app purchasing plugin to the rest of the app through strange signals. The
 * public methods send requests to the AmazonIapV2Impl singleton and return at once; each answer
 * arrives later at a private handler, which re-dispatches it on the matching Signal field. The
 * handlers are attached in OnEnable and detached in OnDisable, so responses reach subscribers only
 * while the component is enabled. Purchase responses also trigger a fulfillment notice before they
 * are dispatched.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.amazon.device.iap.cpt;
using strange.extensions.signal.impl;

public class AmazonIAPHandler : MonoBehaviour
{
    /// <summary>
    /// The three SKU fields hold the same string; the product-data handler looks up its entry with
    /// JUNGLE_AMAZON_SKU.
    /// </summary>
    public static string JUNGLE_UNIBILL_SKU = "com.brimevex.PawPatrol2amazon.jungleiap";
    public static string JUNGLE_AMAZON_SKU = "com.brimevex.PawPatrol2amazon.jungleiap";

    public static string JUNGLE_AMAZON_INTL_SKU = "com.brimevex.PawPatrol2amazon.jungleiap";

    private bool _billingSupported = true;

    private const string ANDROID_AMAZON_PUBLIC_KEY = "YOUR_AMAZON_PUBLIC_KEY";

    /// <summary>
    /// Each signal forwards one plugin response object unchanged, except the failure signal, which
    /// carries no payload.
    /// </summary>
    public Signal<GetUserDataResponse> getUserDataResponseSignal = new Signal<GetUserDataResponse>();
    public Signal<PurchaseResponse> purchaseResponseSignal = new Signal<PurchaseResponse>();
    public Signal<GetProductDataResponse> getProductDataResponseSignal = new Signal<GetProductDataResponse>();
    public Signal<GetPurchaseUpdatesResponse> getPurchaseUpdatesResponseSignal = new Signal<GetPurchaseUpdatesResponse>();
    public Signal getProductDataResponseSignalFailed = new Signal();

    /// <summary>
    /// Reads the purchase flag from GlobalSettings rather than asking the store.
    /// </summary>
    public static bool isJungleIAPPurchased
    {
        get { return GlobalSettings.iapJunglePurchased; }
    }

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
        // Only an exact match on this string disables the component; any other BUILD_STORE value
        // leaves it enabled.
        if (TelteRex.BUILD_STORE == "BuildStoreGoogle")
        {   //disable script if store type is google play
            Debug.Log("Disabling AmazonIAPHandler since this is a GooglePlay build.");
            // Disabling keeps the plugin listeners detached, because they are only attached in
            // OnEnable.
            this.enabled = false;
        }
    }

    void Update()
    {
    }

    private void OnEnable()
    {
        Debug.Log("AMZNIAP : Event delegates added");
        
        // OnDisable removes the same four method groups added here, so each enable is matched by a
        // removal of the same handlers.
        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;

        amazonIap.AddGetUserDataResponseListener(GetUserDataResponseEventHandler);
        amazonIap.AddPurchaseResponseListener(PurchaseResponseEventHandler);
        amazonIap.AddGetProductDataResponseListener(GetProductDataResponseEventHandler);
        amazonIap.AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEventHandler);
    }

    private void OnDisable()
    {
        Debug.Log("AMZNIAP : Event delegates removed");

        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;

        amazonIap.RemoveGetUserDataResponseListener(GetUserDataResponseEventHandler);
        amazonIap.RemovePurchaseResponseListener(PurchaseResponseEventHandler);
        amazonIap.RemoveGetProductDataResponseListener(GetProductDataResponseEventHandler);
        amazonIap.RemoveGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseEventHandler);
    }

    public void GetUserData()
    {
        Debug.Log("AMZNIAP : Call GetUserData");

        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;
        // The user data is delivered later to GetUserDataResponseEventHandler; the returned
        // RequestOutput is not kept.
        RequestOutput output = amazonIap.GetUserData();
    }

    public void Purchase(string sku)
    {
        Debug.Log("AMZNIAP : Call Purchase " + sku);

        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;
        SkuInput input = new SkuInput();
        input.Sku = sku;
        // The outcome arrives in PurchaseResponseEventHandler, which also sends the fulfillment
        // notice.
        RequestOutput output = amazonIap.Purchase(input);
    }

    public void GetProductData(string[] aSku)
    {
        Debug.Log("AMZNIAP : Call GetProductData");
        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;
        SkusInput skusInput = new SkusInput();
        // A null array throws in the foreach before any request is sent; an empty array sends an
        // empty SKU list.
        List<string> aSkuList = new List<string>();
        foreach (string sku in aSku)
        {
            aSkuList.Add(sku);
        }
        skusInput.Skus = aSkuList;
        RequestOutput output = amazonIap.GetProductData(skusInput);
    }

    public void GetPurchasesUpdates()
    {
        Debug.Log("AMZNIAP : Call GetPurchasesUpdates");
        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;
        ResetInput resetInput = new ResetInput();
        // With Reset true the plugin is asked for the purchase history from the start rather than
        // only changes since the previous call.
        resetInput.Reset = true;
        RequestOutput output = amazonIap.GetPurchaseUpdates(resetInput);
    }

    public void NotifyFulfillment(string receiptID, bool fulfilled)
    {
        Debug.Log("AMZNIAP : Call NotifyFulfillment " + receiptID + " , " + fulfilled.ToString());

        IAmazonIapV2 amazonIap = AmazonIapV2Impl.Instance;
        NotifyFulfillmentInput nfi = new NotifyFulfillmentInput();
        nfi.ReceiptId = receiptID;
        // True maps to FULFILLED and false to UNAVAILABLE; no other result is ever sent from here.
        nfi.FulfillmentResult = fulfilled ? "FULFILLED" : "UNAVAILABLE";
        amazonIap.NotifyFulfillment(nfi);
    }

    private void GetUserDataResponseEventHandler(GetUserDataResponse args)
    {
        Debug.Log("AMZNIAP : Event GetUserDataResponseEventHandler triggered");

        String requestId = args.RequestId;
        // A response without AmazonUserData throws here, so the signal below is never dispatched.
        String userId = args.AmazonUserData.UserId;
        String marketPlace = args.AmazonUserData.Marketplace;
        String status = args.Status;

        getUserDataResponseSignal.Dispatch(args);
    }

    private void PurchaseResponseEventHandler(PurchaseResponse args)
    {
        Debug.Log("AMZNIAP : Event PurchaseResponseEventHandler triggered");

        Debug.Log("AMZNIAP : Handling purchase response...");
        if (args.Status == "ALREADY_PURCHASED")
        {
        }
        else if (args.Status == "FAILED" ||
                        args.Status == "INVALID_SKU" ||
                        args.Status == "NOT_SUPPORTED")
        {
        }
        else if (args.Status == "SUCCESSFUL")
        {

        }


        Debug.Log("AMZNIAP : Handling purchase receipts...");
        // SUCCESSFUL is reported fulfilled and FAILED, INVALID_SKU or NOT_SUPPORTED unavailable;
        // ALREADY_PURCHASED and any other status send no notice. The receipt is read in both
        // branches, so a null PurchaseReceipt on a failure throws before dispatch.
        if (args.Status == "SUCCESSFUL")
        {
            NotifyFulfillment(args.PurchaseReceipt.ReceiptId, true);
        }
        else if (args.Status == "FAILED" ||
                        args.Status == "INVALID_SKU" ||
                        args.Status == "NOT_SUPPORTED")
        {
            NotifyFulfillment(args.PurchaseReceipt.ReceiptId, false);
        }

        // Reached for every status that did not throw, after any fulfillment notice.
        purchaseResponseSignal.Dispatch(args);
    }

    private void GetProductDataResponseEventHandler(GetProductDataResponse args)
    {
        Debug.Log("AMZNIAP : Event GetProductDataResponseEventHandler triggered");

        String sku = JUNGLE_AMAZON_SKU;
        String requestId = args.RequestId;
        Dictionary<String, ProductData> productDataMap = args.ProductDataMap;
        List<String> unavailableSkus = args.UnavailableSkus;
        String status = args.Status;

        // A non-empty map must contain JUNGLE_AMAZON_SKU; if it holds only other SKUs the lookup
        // throws KeyNotFoundException and neither signal fires.
        if (args.ProductDataMap.Count > 0)
        {
            String sku0 = productDataMap[sku].Sku;
            String productType0 = productDataMap[sku].ProductType;
            String price0 = productDataMap[sku].Price;
            String title0 = productDataMap[sku].Title;
            String desc0 = productDataMap[sku].Description;
            String smallIconUrl0 = productDataMap[sku].SmallIconUrl;

            getProductDataResponseSignal.Dispatch(args);
        }
        else if (unavailableSkus.Count > 0 && status == "SUCCESSFUL")
        {
            string unavailable = unavailableSkus[0] + " is currently unavailable or does not exist.";
            MobileNativeMessage msg = new MobileNativeMessage("Product Unavailable", unavailable);
            getProductDataResponseSignalFailed.Dispatch();
        }
        else
        {
            string failure = "Error fetching product SKU.";
            MobileNativeMessage msg = new MobileNativeMessage("Product Unavailable", failure);
            getProductDataResponseSignalFailed.Dispatch();
        }
    }
    
    private void GetPurchaseUpdatesResponseEventHandler(GetPurchaseUpdatesResponse args)
    {
        Debug.Log("AMZNIAP : Event GetPurchaseUpdatesResponseEventHandler triggered");

        // Forwards the response unchanged; any fulfillment for these receipts is left to
        // subscribers.
        getPurchaseUpdatesResponseSignal.Dispatch(args);
    }
}
