/*
 * Runs one purchase through the store billing flow and keeps the store screens in step with it.
 * BuyPurchase stores the PurchaseData, turns on loading overlays and starts an Android billing
 * purchase. Each billing or server callback removes its own pair of handlers and adds the next
 * pair, so control moves from purchase to consume to a server payment request, and ends in a store
 * refresh or in hidden loading overlays. The iOS path listens to server and iOS billing events
 * instead and ends in the same refresh or hide step. The purchase field is set only by
 * BuyPurchase, so it must run before either BuyDiamond method.
 */
using System;
using UnityEngine;

public class PurchaseManager
{
    /// <summary>
    /// Created on first access and reused after that, so every handler subscription below lives on
    /// this one object.
    /// </summary>
    public static PurchaseManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new PurchaseManager();
            }
            return instance;
        }
    }

    public PurchaseManager()
    {
    }

    /// <summary>
    /// Each loading overlay is turned on only if its screen is current or its popup is open, and
    /// the Android purchase is then started whatever the platform.
    /// </summary>
    public void BuyPurchase(PurchaseData purchase)
    {
        this.purchase = purchase;
        if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
            storeScene.loadingScreen.SetActive(true);
        }
        if (PopupManager.Instance.IsShowPopups("CardPackPopup"))
        {
            CardPackPopup cardPackPopup = PopupManager.Instance.GetPopup("CardPackPopup") as CardPackPopup;
            cardPackPopup.loading.SetActive(true);
        }
        BuyDiamond_Android();
    }

    public void BuyDiamond_Android()
    {
        // Handlers are attached before the purchase call so that a result cannot arrive before
        // anyone is listening.
        BillingManager.instance.OnPuchaseFailed += OnPurchaseFailed;
        BillingManager.instance.OnPuchaseSuccess += OnPuchaseSuccess;
        BillingManager.purchase(purchase.productCode, purchase.productKey);
    }

    public void BuyDiamond_IOS()
    {
        // An iOS failure can come from either the server or the iOS billing object, so
        // HandleIOSBillingFailed is attached to both, while success comes only from the server.
        ServerManager.Instance.OnIOSBilllingSuccess += new Action<string>(HandleIOSBillingSuccess);
        ServerManager.Instance.OnIOSBilllingFailed += new Action<string>(HandleIOSBillingFailed);
        iOSManager.GetInstance().OnIOSBillingFailed += new Action<string>(HandleIOSBillingFailed);
        iOSManager.GetInstance().BuyItem(purchase.productCode, purchase.productKey.ToString(), 0.0f);
    }

    private void HandleIOSBillingSuccess(string jsonData)
    {
        // Removing with a freshly built delegate works because delegates compare equal when target
        // and method match.
        ServerManager.Instance.OnIOSBilllingSuccess -= new Action<string>(HandleIOSBillingSuccess);
        ServerManager.Instance.OnIOSBilllingFailed -= new Action<string>(HandleIOSBillingFailed);
        iOSManager.GetInstance().OnIOSBillingFailed -= new Action<string>(HandleIOSBillingFailed);
        PurchaseManager.StoreUpdate();
    }

    /// <summary>
    /// Refreshes the diamond count in the store scene and reloads packs in the card pack popup,
    /// whichever is showing; with neither showing it does nothing.
    /// </summary>
    private static void StoreUpdate()
    {
        if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
            storeScene.DisplayDiamond();
        }
        if (PopupManager.Instance.IsShowPopups("CardPackPopup"))
        {
            CardPackPopup cardPackPopup = PopupManager.Instance.GetPopup("CardPackPopup") as CardPackPopup;
            cardPackPopup.GetUserCardPack();
        }
    }

    private void HandleIOSBillingFailed(string result)
    {
        ServerManager.Instance.OnIOSBilllingSuccess -= new Action<string>(HandleIOSBillingSuccess);
        ServerManager.Instance.OnIOSBilllingFailed -= new Action<string>(HandleIOSBillingFailed);
        iOSManager.GetInstance().OnIOSBillingFailed -= new Action<string>(HandleIOSBillingFailed);
        PurchaseManager.HideLoading();
    }

    /// <summary>
    /// Unlike BuyPurchase, this also covers the main menu loading object; store and main menu are
    /// exclusive branches, and the popup is checked separately.
    /// </summary>
    private static void HideLoading()
    {
        if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
            storeScene.loadingScreen.SetActive(false);
        }
        else if (SceneManager.CurrentScene is MainMenuScene)
        {
            MainMenuScene.Instance._loading.SetActive(false);
        }
        if (PopupManager.Instance.IsShowPopups("CardPackPopup"))
        {
            CardPackPopup cardPackPopup = PopupManager.Instance.GetPopup("CardPackPopup") as CardPackPopup;
            cardPackPopup.loading.SetActive(false);
        }
    }

    /// <summary>
    /// The purchase step succeeded: purchase handlers are swapped for consume handlers, the
    /// purchase is recorded in the local inventory as Purchased under its order id, and the SKU is
    /// then consumed. Recording first lets OnConsumeSuccess find and update the same entry.
    /// </summary>
    private void OnPuchaseSuccess(BillingResult result)
    {
        Debug.Log("OnPuchaseSuccess: " + result.message);
        BillingManager.instance.OnPuchaseFailed -= OnPurchaseFailed;
        BillingManager.instance.OnPuchaseSuccess -= OnPuchaseSuccess;
        BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
        BillingManager.instance.OnConsumeSuccess += OnConsumeSuccess;

        GoogleConsumeTemplate googleConsumeTemplate = new GoogleConsumeTemplate();
        // PlayerPrefs.GetString returns an empty string when this key has never been saved.
        googleConsumeTemplate.buyDToken = PlayerPrefs.GetString("CapsaSaveData");
        googleConsumeTemplate.orderId = result.purchase.orderId;
        googleConsumeTemplate.SKU = result.purchase.SKU;
        googleConsumeTemplate.originalJson = result.purchase.originalJson;
        googleConsumeTemplate.signature = result.purchase.signature;
        googleConsumeTemplate.productkey = result.purchase.developerPayload;
        googleConsumeTemplate.tapjoyPrice = CapsaUtilities.GetTapjoyPrice(result.purchase.SKU);
        googleConsumeTemplate.type = TempleteType.Purchased;

        AndroidInAppPurchaseManager.instance.inventory.addConsume(result.purchase.orderId, googleConsumeTemplate);

        BillingManager.consume(result.purchase.SKU);
    }

    private void OnPurchaseFailed(BillingResult result)
    {
        Debug.Log("OnPurchaseFailed: response " + result.response);
        Debug.Log("OnPurchaseFailed: purchase.orderId " + result.purchase.orderId);
        BillingManager.instance.OnPuchaseFailed -= OnPurchaseFailed;
        BillingManager.instance.OnPuchaseSuccess -= OnPuchaseSuccess;
        if (result != null)
        {
            // Response 7, logged as item already owned, is handled by consuming the owned SKU so
            // that the flow goes on through OnConsumeSuccess as if the purchase had worked.
            if (result.response == 7)
            {
                Debug.Log("BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED");
                BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
                BillingManager.instance.OnConsumeSuccess += OnConsumeSuccess;
                BillingManager.consume(result.purchase.SKU);
            }
            else
            {
                PurchaseManager.HideLoading();
                // Every other response hides loading; 1 and -1005 end quietly, and any other code
                // shows the billing message to the player.
                if (result.response != 1 && result.response != -1005)
                {
                    PopupManager.Instance.ShowNotificationPopup(result.message);
                }
            }
        }
    }

    /// <summary>
    /// Marks the inventory entry Consumed by adding it again under the same order id, then reports
    /// the purchase to the server. Server handlers are attached first. If no entry exists, as on
    /// the already-owned path where nothing was recorded, the server request is still sent.
    /// </summary>
    private void OnConsumeSuccess(BillingResult result)
    {
        Debug.Log("OnConsumeSuccess: " + result.message);
        BillingManager.instance.OnConsumeSuccess -= OnConsumeSuccess;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;
        ServerManager.Instance.GooglePaymentRequestSuccess += OnGoogleInAppSucceedApply;
        ServerManager.Instance.GooglePaymentRequestFailed += OnGoogleInAppFailedApply;

        GoogleConsumeTemplate consume = AndroidInAppPurchaseManager.instance.inventory.GetConsumeDetails(result.purchase.orderId);
        if (consume != null)
        {
            consume.type = TempleteType.Consumed;
            AndroidInAppPurchaseManager.instance.inventory.addConsume(result.purchase.orderId, consume);
        }
        ServerManager.Instance.GooglePaymentRequest(result, false, "dd", 0f);
    }

    private void OnConsumeFailed(BillingResult result)
    {
        Debug.Log("OnConsumeFailed: " + result.message);
        BillingManager.instance.OnConsumeSuccess -= OnConsumeSuccess;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;
        if (result != null)
        {
            // Response 8 removes the consume record through billing and leaves loading shown; any
            // other response hides loading, and neither case shows a popup.
            if (result.response == 8)
            {
                BillingManager.removeConsume(result.purchase.orderId);
            }
            else
            {
                PurchaseManager.HideLoading();
            }
        }
    }

    /// <summary>
    /// The server applied the payment, so the store display is refreshed.
    /// </summary>
    private void OnGoogleInAppSucceedApply(BillingResult result, string message)
    {
        PurchaseManager.StoreUpdate();
        ServerManager.Instance.GooglePaymentRequestSuccess -= OnGoogleInAppSucceedApply;
        ServerManager.Instance.GooglePaymentRequestFailed -= OnGoogleInAppFailedApply;
    }

    /// <summary>
    /// The server rejected the payment: loading is hidden and the localized purchase-failure
    /// message is shown.
    /// </summary>
    private void OnGoogleInAppFailedApply(BillingResult result, string message)
    {
        PurchaseManager.HideLoading();
        ServerManager.Instance.GooglePaymentRequestSuccess -= OnGoogleInAppSucceedApply;
        ServerManager.Instance.GooglePaymentRequestFailed -= OnGoogleInAppFailedApply;
        PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("STORE", "STORE_PURCHASE_FAIL"));
    }

    private static PurchaseManager instance;

    private PurchaseData purchase;
}
