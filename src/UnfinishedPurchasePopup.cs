/*
 * Resumes purchases that were paid for but not completed when the player presses the popup's
 * button. On Android it works through the in-app inventory: a pending purchase, or a consume
 * record of type 0, is first consumed through BillingManager and then applied by the server, while
 * other consume records go to the server directly. Each server success checks the inventory again,
 * so the popup stays open until no records remain. On iOS a stored purchase string is replayed to
 * the server. Handlers detach their subscriptions before hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class UnfinishedPurchasePopup : Popup
{
    public Text content;
    public GameObject loading;
    
    public override void Show()
    {
        base.Show();
        content.text = StringDataManager.GetString("POPUPS", "UNFINISHEDPURCHASE");
    }

    public override void Hide()
    {
        // Hiding clears the spinner shown by OnButtonClick, whichever path closes the popup.
        loading.SetActive(false);
        base.Hide();
    }

    public void OnButtonClick()
    {
        SoundManager.instance.PlayButtonSound();

        // The spinner stays on until one of the result handlers calls Hide.
        loading.SetActive(true);

        if (Application.platform == RuntimePlatform.Android)
        {
            // Pending purchases take priority over consume records, and only the first entry of
            // either list is handled per step.
            if (AndroidInAppPurchaseManager.instance.inventory.purchases.Count > 0)
            {
                BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
                BillingManager.instance.OnConsumeSuccess += OnConsumeFinished;
                BillingManager.consume(AndroidInAppPurchaseManager.instance.inventory.purchases[0].SKU);
            }
            else if (AndroidInAppPurchaseManager.instance.inventory.consume.Count > 0)
            {
                // Type 0 records are consumed before the server request, and other types are sent
                // to the server directly.
                if (AndroidInAppPurchaseManager.instance.inventory.consume[0].type == 0)
                {
                    BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
                    BillingManager.instance.OnConsumeSuccess += OnConsumeFinished;
                    BillingManager.consume(AndroidInAppPurchaseManager.instance.inventory.consume[0].SKU);
                }
                else
                {
                    ServerManager.Instance.GooglePaymentRequestSuccess += OnGoogleInAppSucceedApply;
                    ServerManager.Instance.GooglePaymentRequestFailed += OnGoogleInAppFailedApply;
                    RequestGooglePurchase();
                }
            }
        }
        else
        {
            // Stored as a semicolon-separated string. It needs at least four fields, and the
            // fourth must parse as a float.
            string item = PlayerPrefs.GetString("IOSBuyItem", string.Empty);

            if (item != string.Empty)
            {
                ServerManager.Instance.OnIOSBilllingSuccess += HandleIOSBillingSuccess;
                ServerManager.Instance.OnIOSBilllingFailed += HandleIOSBillingFailed;
                // Failures can come from either the server or the native iOS side, and both go to
                // the same handler.
                iOSManager.GetInstance().OnIOSBillingFailed += HandleIOSBillingFailed;
                var split = item.Split(';');
                ServerManager.Instance.IOSInApp(split[0], split[1], split[2], float.Parse(split[3]));
            }
        }
    }

    public void OnCloseClick()
    {
        Hide();
    }

    #region Google
    void OnConsumeFinished(BillingResult result)
    {
        // Consume handlers are detached so each consume result is handled once.
        // OnGoogleInAppSucceedApply attaches them again if another record needs consuming.
        BillingManager.instance.OnConsumeSuccess -= OnConsumeFinished;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;

        ServerManager.Instance.GooglePaymentRequestSuccess += OnGoogleInAppSucceedApply;
        ServerManager.Instance.GooglePaymentRequestFailed += OnGoogleInAppFailedApply;
        ServerManager.Instance.GooglePaymentRequest(result, false, "dd", 0);
    }

    void OnConsumeFailed(BillingResult result)
    {
        BillingManager.instance.OnConsumeSuccess -= OnConsumeFinished;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;

        // A null result skips cleanup and just closes. Otherwise the record is removed, and only
        // responses other than 8 go to the server error log.
        if (result != null)
        {
            if (result.response == 8) //Item not owned
            {
                BillingManager.removeConsume(result.purchase.orderId);
            }
            else
            {
                BillingManager.removeConsume(result.purchase.orderId);

                string message = Newtonsoft.Json.JsonConvert.SerializeObject(result);
                ServerManager.Instance.SendProtocol(new addClientPaymentErrorLog("[Android] ConsumeFailed: " + message));
            }
        }

        Hide();
    }

    static void RequestGooglePurchase()
    {
        List<GoogleConsumeTemplate> consumes = AndroidInAppPurchaseManager.instance.inventory.consume;

        // Uses only the first consume record. Both callers check that the list is not empty first.
        GoogleConsumeTemplate tempData = consumes[0];
        GooglePurchaseTemplate google = new GooglePurchaseTemplate();
        google.SKU = tempData.SKU;
        google.orderId = tempData.orderId;
        google.originalJson = tempData.originalJson;
        google.signature = tempData.signature;
        // The record's product key is sent as the developer payload.
        google.developerPayload = tempData.productkey;

        // Wrapped as a response-0 result, so the server request has the same shape as one that
        // follows a real consume.
        BillingResult result = new BillingResult(0, string.Empty, google);
        ServerManager.Instance.GooglePaymentRequest(result, true, google.SKU, tempData.tapjoyPrice);
    }

    void OnGoogleInAppSucceedApply(BillingResult result, string message)
    {
        Debug.Log("OnGoogleInAppSucceedApply");
        Debug.Log(AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount());

        // Checked again after each server success, so records are handled one at a time until the
        // inventory is empty. The server handlers stay attached for the next request.
        if (AndroidInAppPurchaseManager.instance.inventory.GetConsumeCount() > 0)
        {
            List<GoogleConsumeTemplate> consumes = AndroidInAppPurchaseManager.instance.inventory.consume;
            if (consumes[0].type == 0)
            {
                BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
                BillingManager.instance.OnConsumeSuccess += OnConsumeFinished;
                BillingManager.consume(consumes[0].SKU);
            }
            else
            {
                RequestGooglePurchase();
            }
        }
        else
        {
            Debug.Log("Hide");
            ServerManager.Instance.GooglePaymentRequestSuccess -= OnGoogleInAppSucceedApply;
            ServerManager.Instance.GooglePaymentRequestFailed -= OnGoogleInAppFailedApply;

            Hide();
        }
    }

    void OnGoogleInAppFailedApply(BillingResult result, string message)
    {
        BillingManager.removeConsume(result.purchase.orderId);
        ServerManager.Instance.GooglePaymentRequestSuccess -= OnGoogleInAppSucceedApply;
        ServerManager.Instance.GooglePaymentRequestFailed -= OnGoogleInAppFailedApply;
        string result_message = Newtonsoft.Json.JsonConvert.SerializeObject(result);

        // A message of E932 closes the popup without adding an error log entry.
        if (message != "E932")
        {
            ServerManager.Instance.SendProtocol(new addClientPaymentErrorLog("[Android] Server Request Failed: " + result_message));
        }

        Hide();
    }
    #endregion

    #region iOS
    private void HandleIOSBillingSuccess(string jsonData)
    {
        // All three subscriptions made in OnButtonClick are removed before hiding.
        ServerManager.Instance.OnIOSBilllingSuccess -= HandleIOSBillingSuccess;
        ServerManager.Instance.OnIOSBilllingFailed -= HandleIOSBillingFailed;
        iOSManager.GetInstance().OnIOSBillingFailed -= HandleIOSBillingFailed;
        Hide();
    }

    private void HandleIOSBillingFailed(string result)
    {
        // Clears the stored purchase so the next open finds nothing to replay. Save writes the
        // preferences to disk at once.
        PlayerPrefs.SetString("IOSBuyItem", string.Empty);
        PlayerPrefs.Save();
        ServerManager.Instance.OnIOSBilllingSuccess -= HandleIOSBillingSuccess;
        ServerManager.Instance.OnIOSBilllingFailed -= HandleIOSBillingFailed;
        iOSManager.GetInstance().OnIOSBillingFailed -= HandleIOSBillingFailed;

        if (result != "E932")
        {
            ServerManager.Instance.SendProtocol(new addClientPaymentErrorLog("[ios] Server Request Failed: " + result));
        }

        Hide();
    }
    #endregion Ios
}
