/*
 * Shows the Ayam Bank popup: it requests the bank's status from the server, renders level,
 * balance, event bonus, prices and a reset preview, and lets the player reset the bank or buy its
 * saved coins. Data flows from GetAyamBankStatus into aBankData, which OnGetAyamBankStatus and
 * UpdateAyam both render. Buying starts in buyCoinClick, which may detour through a guest-account
 * popup, then BuyPurchase attaches result handlers to ServerManager events and asks for the
 * payment-method list. Each result handler detaches the Ayam payment handlers before acting. The
 * Google handlers chain purchase, local consume record, consume, then the server payment request.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using Facebook.Unity;
using System.Collections.Generic;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;


public class AyamBankPopup : Popup
{
    [SerializeField]
    private Text evtBnsText;

    [SerializeField]
    private Text evtBnsTimeText;

    [SerializeField]
    private Text maxLvCoinText;

    [SerializeField]
    private Text savedCoinText;

    [SerializeField]
    private Text salesCoinText;

    [SerializeField]
    private Text buyCoinText;

    [SerializeField]
    private GameObject eventObj;

    [SerializeField]
    private GameObject savedImg;

    [SerializeField]
    private GameObject loadingCycle;

    [SerializeField]
    private Image lvImg;

    [SerializeField]
    private Text saleMoney;
    
    [SerializeField]
    private AyamEffect amEffect;

    [SerializeField]
    private AyamBankForm amForm;

    [SerializeField]
    private List<Sprite> levelImage;

    /// <summary>
    /// Latest bank status; null until the first status response. InAppSuccess overwrites its fields
    /// in place, so UpdateAyam renders the post-purchase values without a new request.
    /// </summary>
    private GetAyamBankStatusData aBankData;

    public GameObject _toolTip;
    public Text _toolTipText;
    public GameObject _closeButton;
   
    public Sprite bubbleResCN;
    public Sprite txt1ResCN;
    public Sprite txt2ResCN;
    public Image bubbleImage;
    public Image txt1Image;
    public Image txt2Image;

    /// <summary>
    /// Product key sent with the iOS purchase record in sendBillingServer, which reads it instead
    /// of aBankData.ProductKey.
    /// </summary>
    public int _productKey;

    public ThirdPartyListView thirdPartyListView;

    public GameObject resetInfo;
    public Text resetInfoText;
    public Text currentText;
    public Text afterText;
    public Text resetButtonText;
    public Text curLevel;
    public Text curBalance;
    public Text curPrice;
    public Text afterLevel;
    public Text afterBalance;
    public Text afterPrice;
    public GameObject noticePopup;

    /// <summary>
    /// Besides hiding, persists the Android inventory's pending consume records so an unfinished
    /// Google purchase survives the popup closing.
    /// </summary>
    public override void Hide()
    {
        base.Hide();

        _toolTip.SetActive(false);

        SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.saveConsumeData();
    }

    // Use this for initialization
    public override void Show()
    {
        // Resets the popup to its loading state on every open; the bank form, event panel and
        // reset panels stay hidden until OnGetAyamBankStatus fills them.
        base.Show();

        resetInfoText.text = StringDataManager.GetString("POPUPS", "AYAMBANK INFO");
        currentText.text = StringDataManager.GetString("POPUPS", "AYAMBANK CURRENT");
        afterText.text = StringDataManager.GetString("POPUPS", "AYAMBANK AFTER RESET");
        resetButtonText.text = StringDataManager.GetString("POPUPS", "AYAMBANK RESET BUTTON");

        // Zero offsets make the popup's edges sit exactly on its anchors, so with stretched
        // anchors it fills the parent.
        RectTransform myPos = GetComponent<RectTransform>();
        myPos.offsetMin = new Vector2(0f, 0f);
        myPos.offsetMax = new Vector2(0f, 0f);
        
        amForm.gameObject.SetActive(false);
        eventObj.SetActive(false);

        // InitEffect also deactivates the effect object, so no leftover coin burst from an earlier
        // purchase shows while loading.
        amEffect.InitEffect();

        // The reply arrives asynchronously in OnGetAyamBankStatus, which hides the loading spinner
        // and shows the form.
        ServerManager.Instance.SendProtocol(new GetAyamBankStatus(OnGetAyamBankStatus));

        loadingCycle.SetActive(true);
        buyCoinText.transform.parent.gameObject.SetActive(true);

        noticePopup.gameObject.SetActive(false);


        thirdPartyListView.gameObject.SetActive(false);
        // When the payment-method list closes, the buy button that buyCoinClick hid is shown
        // again.
        thirdPartyListView.CloseAction = OnCloseThirdPartyView;

    }

    /// <summary>
    /// Renders a full status reply: level sprite, event countdown, event and max-coin labels, buy
    /// button price, balances and the reset preview, then plays the bank sound. Also the callback
    /// for the re-request after a reset.
    /// </summary>
    public void OnGetAyamBankStatus(GetAyamBankStatusData data)
    {
        UnityEngine.Debug.Log("OnGetAyamBankStatus");

        aBankData = data;

        // AyamGrade is used directly as a list index, so it must lie between 0 and
        // levelImage.Count - 1.
        lvImg.sprite = levelImage[aBankData.AyamGrade];

        // Splits the remaining seconds into parts; for example 3725 gives hour 1, minute 2, second
        // 5, shown as "1h2m5s Left".
        int hour = (int)(aBankData.EventTimeleft / 3600);
        int minute = (int)((aBankData.EventTimeleft % 3600) / 60);
        int second = ((aBankData.EventTimeleft % 3600) % 60);

        string arg_time = string.Empty;

        // Zero parts are skipped, so 3600 reads "1h Left" and 0 reads just " Left".
        if (hour > 0)
        {
            arg_time = arg_time + hour.ToString() + "h";
        }

        if (minute > 0)
        {
            arg_time = arg_time + minute.ToString() + "m";
        }

        if (second > 0)
        {
            arg_time = arg_time + second.ToString() + "s";

        }

        arg_time += " Left";

        evtBnsTimeText.text = arg_time;

        evtBnsText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_EVENT_BONUS"), aBankData.EventBonusMultiplier);
        maxLvCoinText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_MAXCOIN"), CapsaUtilities.ConvertDisplayNumber(aBankData.Maximum));

        string strPrice = string.Empty;
			
		// USD keeps the double's decimals, for example 4.99; any other currency is cast to int,
		// dropping any fraction, before comma formatting.
		if(aBankData.PriceCurrency == "USD"){
			strPrice = aBankData.Price.ToString();
		}
		else{
			strPrice = CapsaUtilities.ConvertDisplayNumberForComma((int)aBankData.Price);
		}

        buyCoinText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_BUY_BTN"), aBankData.PriceCurrency, strPrice);

        loadingCycle.SetActive(false);
        _closeButton.SetActive(true);

        amForm.gameObject.SetActive(true);
        amForm.aniBankShake();
        buyCoinText.transform.parent.gameObject.SetActive(true);

        // EventStatus 0 means no event; any other value is treated as an active event.
        if (aBankData.EventStatus == 0)
        {
            // no event
            salesCoinText.text = string.Empty;
            savedCoinText.text = string.Format("{0:N0}", aBankData.AyamBalance);

            eventObj.SetActive(false);
            saleMoney.transform.parent.gameObject.SetActive(false);

            // The saved-coin image sits lower at y 18.7 with no event and moves up to 31.3 when
            // the sale row is shown beneath it.
            savedImg.transform.localPosition = new Vector3(savedImg.transform.localPosition.x, 18.7f, savedImg.transform.localPosition.z);
        }
        else
        {
            // During an event the sale row shows the raw balance and the saved row the boosted
            // one; balance 1000 with multiplier 2 shows "1,000" and "2,000" (N0 uses the current
            // culture's separator).
            salesCoinText.text = string.Format("{0:N0}", aBankData.AyamBalance);
            savedCoinText.text = string.Format("{0:N0}", (aBankData.AyamBalance * aBankData.EventBonusMultiplier));

            eventObj.SetActive(true);
            saleMoney.transform.parent.gameObject.SetActive(true);

            savedImg.transform.localPosition = new Vector3(savedImg.transform.localPosition.x, 31.3f, savedImg.transform.localPosition.z);
        }

        // Only CanReset equal to 1 shows the reset offer; any other value hides it.
        if(data.CanReset == 1)
        {
            resetInfo.SetActive(true);
        }
        else
        {
            resetInfo.SetActive(false);
        }

        // The current level is shown one-based, grade 2 as "LV.3", and the after-reset level uses
        // the raw grade, "LV.2", which shows the level one step down.
        curLevel.text = "LV." + (data.AyamGrade + 1);

        curBalance.text = CapsaUtilities.ConvertDisplayNumber(data.AyamBalance);



        if(aBankData.PriceCurrency == "USD"){
			strPrice = aBankData.Price.ToString();
		}
		else{
			strPrice = CapsaUtilities.ConvertDisplayNumberForComma((int)aBankData.Price);
		}

        curPrice.text = aBankData.PriceCurrency + " " + strPrice;
        

        afterLevel.text = "LV." + data.AyamGrade;

        afterBalance.text = CapsaUtilities.ConvertDisplayNumber(data.AfterBalance);

       if(aBankData.PriceCurrency == "USD"){
			strPrice = aBankData.AfterPrice.ToString();
		}
		else{
			strPrice = CapsaUtilities.ConvertDisplayNumberForComma(aBankData.AfterPrice);
		}

        afterPrice.text = aBankData.PriceCurrency + " " + strPrice;

        SoundManager.instance.Play(SoundManager.Channel.SFX2, "ayam_bank_touch");
    }

    /// <summary>
    /// First step of the reset: swaps the reset offer for the confirmation notice.
    /// </summary>
    public void OnResetNow()
    {
        
        SoundManager.instance.PlayButtonSound();

        resetInfo.SetActive(false);
        noticePopup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Confirmed reset; the reply goes to OnResetAyamBank.
    /// </summary>
    public void OnResetYesClick()
    {
        SoundManager.instance.PlayButtonSound();

        //send packet
        ServerManager.Instance.SendProtocol(new ResetAyamBank(OnResetAyamBank));

        noticePopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancelled reset restores the offer panel that OnResetNow hid.
    /// </summary>
    public void OnResetNoClick()
    {
        SoundManager.instance.PlayButtonSound();

        resetInfo.SetActive(true);

        noticePopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears the form and effect, shows a two-second success message, and re-requests status so
    /// OnGetAyamBankStatus redraws everything with the reset values.
    /// </summary>
    public void OnResetAyamBank(ResetAyamBankData data)
    {
        amForm.gameObject.SetActive(false);
        eventObj.SetActive(false);

        amEffect.InitEffect();

        PopupManager.Instance.ShowFadeMessagePopup("RESET SUCCESS", Color.white, 2f);

        ServerManager.Instance.SendProtocol(new GetAyamBankStatus(OnGetAyamBankStatus));

        // Special event data is refreshed only when the main menu is the current scene.
        if (SceneManager.CurrentScene is MainMenuScene)
        {
            SpecialEventController.Instance.GetSpecialEventData();
        }

        // The spinner stays on until the new status reply arrives.
        loadingCycle.SetActive(true);
    }

    public void OnCloseThirdPartyView()
    {
        buyCoinText.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the buy button to block repeat taps; the paths that continue restore it through
    /// OnCloseThirdPartyView or the purchase handlers.
    /// </summary>
    public void buyCoinClick()
    {
        SoundManager.instance.Play(SoundManager.Channel.SFX, "lucky_coin_btn");

       

        _toolTip.SetActive(false);

        buyCoinText.transform.parent.gameObject.SetActive(false);


        // Guests are stopped here unless all stores are open; then they get the guest-account
        // popup, whose continueAction calls BuyPurchase.
        if (!SpecialEventController.Instance.specialEventData.StoreAllOpen)
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                PopupManager.Instance.ShowPopup("NeedSignInPanel");
                this.closeClick();
                return;
            }
        }
        else
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                // Returns without buying; BuyPurchase runs only if that popup invokes
                // continueAction.
                GuestAccountPopup popup = PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup;
                popup.continueAction = BuyPurchase;
                return;
            }
        }

        BuyPurchase();
    }

    /// <summary>
    /// Builds the purchase from the current status and attaches result handlers before sending the
    /// request, so an early reply still reaches them.
    /// </summary>
    public void BuyPurchase()
    {
        PurchaseData purchaseData = new PurchaseData();
        purchaseData.productCode = aBankData.StoreCode;
        purchaseData.productKey = aBankData.ProductKey;
        purchaseData.promotionKey = 0;
        purchaseData.productName = aBankData.productName;



        // Android and the Windows editor use the Ayam payment events; every other platform listens
        // on the iOS billing callbacks. Both send the same pay-method request.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor)
        {
            ServerManager.Instance.AyamPaymentRequestFailed += InAppFail;
            ServerManager.Instance.AyamePaymentRequestSuccess += InAppSuccess;

            ServerManager.Instance.SendProtocol(new GetPayMethodList(purchaseData, thirdPartyListView));
        }
        else
        {
            ServerManager.Instance.OnIOSBilllingCallback += InAppSuccess;
            ServerManager.Instance.OnIOSBilllingCallbackFail += InAppFail; ;

            ServerManager.Instance.SendProtocol(new GetPayMethodList(purchaseData, thirdPartyListView));
        }
    }

    public void closeClick()
    {
        this.Hide();
    }

	/// <summary>
	/// Server confirmed the purchase: plays the bank effect, copies the new status from the JSON
	/// into aBankData, updates the player's coins and shows the result message.
	/// </summary>
	public void InAppSuccess(string JsonString)
	{
		ServerManager.Instance.AyamPaymentRequestFailed -= InAppFail;
		ServerManager.Instance.AyamePaymentRequestSuccess -= InAppSuccess;

		// Every key read below must be present; a missing key gives a null token and the cast to a
		// value type throws.
		JObject jdata = JObject.Parse(JsonString);

        amEffect.BankEffectShow();

        aBankData.AyamGrade = (int)jdata["AyamGrade"];
        aBankData.Minimum = (long)jdata["Minimum"];
        aBankData.Maximum = (long)jdata["Maximum"];
        aBankData.Price = (double)jdata["Price"];
        aBankData.StoreCode = (string)jdata["StoreCode"];
        aBankData.AyamBalance = (long)jdata["AyamBalance"];
        aBankData.EventStatus = (int)jdata["EventStatus"];
        aBankData.EventBonusMultiplier = (int)jdata["EventBonusMultiplier"];
        aBankData.PriceCurrency = (string)jdata["PriceCurrency"];

		ServerManager.Instance.PlayerData.InHandMoney = (long)jdata["InHandMoney"];

        long gainCoin = (long)jdata["GainCoin"];

        string msg = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_RESULT_CONTENT"), gainCoin);

        // Message-only notification; UpdateAyam runs when it finishes, so the popup redraws and
        // closes only after the player dismisses the result.
        NotificationPopup thisPopup = PopupManager.Instance.ShowPopup("NotificationPopup") as NotificationPopup;
        thisPopup.olnyMssBox = true;
        thisPopup.NotificationText.text = msg;
        thisPopup.onFinished += UpdateAyam;

        Image popImg = thisPopup.gameObject.GetComponent<Image>();
        // Fully transparent colour removes the notification's dark backdrop so the bank effect
        // stays visible behind it.
        popImg.color = new Color32(0, 0, 0, 0);
    }

    /// <summary>
    /// Server rejected the purchase: shows the error in a store notification and closes the popup.
    /// </summary>
    public void InAppFail(string strError)
	{
		ServerManager.Instance.AyamPaymentRequestFailed -= InAppFail;
		ServerManager.Instance.AyamePaymentRequestSuccess -= InAppSuccess;
		
		PopupManager.Instance.ShowNotificationStorePopup(strError);
		
		closeClick();
    }

    /// <summary>
    /// Redraws from the aBankData values that InAppSuccess updated, refreshes the store scene if it
    /// is open, then closes the popup. The reset panels are not redrawn here.
    /// </summary>
    void UpdateAyam()
    {
        UnityEngine.Debug.Log("updateAyam");
        amEffect.InitEffect();
        

        if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene _store = SceneManager.CurrentScene as StoreScene;

            _store.Refresh();
        }

        lvImg.sprite = levelImage[aBankData.AyamGrade];

        evtBnsText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_EVENT_BONUS"), aBankData.EventBonusMultiplier);
        maxLvCoinText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_MAXCOIN"), CapsaUtilities.ConvertDisplayNumber(aBankData.Maximum));

        string strPrice = string.Empty;
			
		if(aBankData.PriceCurrency == "USD"){
			strPrice = aBankData.Price.ToString();
		}
		else{
			strPrice = CapsaUtilities.ConvertDisplayNumberForComma((int)aBankData.Price);
		}

        buyCoinText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_BUY_BTN"), aBankData.PriceCurrency, strPrice);
        buyCoinText.transform.parent.gameObject.SetActive(true);

        if (aBankData.EventStatus == 0)
        {
            // no event
            salesCoinText.text = string.Empty;
            savedCoinText.text = string.Format("{0:N0}", aBankData.AyamBalance);

            eventObj.SetActive(false);
            saleMoney.transform.parent.gameObject.SetActive(false);

            savedImg.transform.localPosition = new Vector3(savedImg.transform.localPosition.x, 18.7f, savedImg.transform.localPosition.z);
        }
        else
        {
            salesCoinText.text = string.Format("{0:N0}", aBankData.AyamBalance);
            savedCoinText.text = string.Format("{0:N0}", (aBankData.AyamBalance * aBankData.EventBonusMultiplier));

            eventObj.SetActive(true);
            saleMoney.transform.parent.gameObject.SetActive(true);

            savedImg.transform.localPosition = new Vector3(savedImg.transform.localPosition.x, 31.3f, savedImg.transform.localPosition.z);
        }

        // Closing right after redrawing means the new values show only if the popup is opened
        // again, which calls Show and re-requests status.
        closeClick();
    }




    /// <summary>
    /// Handles a completed iOS store purchase: detaches the iOS store handlers, attaches the server
    /// billing callbacks, saves the receipt data locally and then sends it to the server.
    /// </summary>
    private void sendBillingServer(string result)
    {
        Debug.Log("sendBillingServer : " + result);

        iOSManager.GetInstance().OnIOSBillingFailed -= HandleIOSBillingFailed;
        iOSManager.GetInstance().OnIOSBillingAyamBank -= sendBillingServer;

        // Expects at least two ';'-separated fields; fewer makes datas[1] throw.
        string[] datas = result.Split(';');

		ServerManager.Instance.OnIOSBilllingCallback += InAppSuccess;
        ServerManager.Instance.OnIOSBilllingCallbackFail += InAppFail;

		// The record is saved before the server request, so it remains in PlayerPrefs under
		// "IOSBuyItem" even if the app stops before the server answers.
		PlayerPrefs.SetString("IOSBuyItem",datas[0] + ";" + datas[1] + ";" + this._productKey + ";" + CapsaUtilities.GetUSDPrice(aBankData.PriceCurrency, (float)aBankData.Price));
        PlayerPrefs.Save();

        ServerManager.Instance.IOSInApp(datas[0],datas[1], this._productKey.ToString(), CapsaUtilities.GetUSDPrice(aBankData.PriceCurrency, (float)aBankData.Price));
    }

    /// <summary>
    /// iOS store failure: detaches the store handlers and puts back the buy button, spinner and
    /// close button.
    /// </summary>
    private void HandleIOSBillingFailed(string result)
    {
		iOSManager.GetInstance().OnIOSBillingFailed -= HandleIOSBillingFailed;
		iOSManager.GetInstance().OnIOSBillingAyamBank -= sendBillingServer;

        buyCoinText.transform.parent.gameObject.SetActive(true);
        loadingCycle.SetActive(false);

        _closeButton.SetActive(true);
    }

    /// <summary>
    /// Google purchase succeeded: swaps the purchase handlers for consume handlers, records the
    /// purchase for later server delivery, then consumes it.
    /// </summary>
    private void OnPurchaseFinished(BillingResult result)
    {
        UnityEngine.Debug.Log("OnPurchaseFinished");

        BillingManager.instance.OnPuchaseFailed -= OnPurchaseFailed;
        BillingManager.instance.OnPuchaseSuccess -= OnPurchaseFinished;

        BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
        BillingManager.instance.OnConsumeSuccess += OnConsumeFinished;

        GoogleConsumeTemplate _template = new GoogleConsumeTemplate();
        // The purchase token is read from the "CapsaSaveData" PlayerPrefs entry, not from the
        // billing result.
        _template.buyDToken = PlayerPrefs.GetString("CapsaSaveData");
        _template.orderId = result.purchase.orderId;
        _template.SKU = result.purchase.SKU;
        _template.originalJson = result.purchase.originalJson;
        _template.signature = result.purchase.signature;
        _template.productkey = result.purchase.developerPayload;
        _template.tapjoyPrice = CapsaUtilities.GetUSDPrice(aBankData.PriceCurrency, (float)aBankData.Price);


        // Stored by order id before consuming, so a purchase whose consume or server call does not
        // finish stays in the inventory; OnConsumeFailed checks that count.
        SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.addConsume(result.purchase.orderId, _template);

        BillingManager.consume(result.purchase.SKU);
    }

    /// <summary>
    /// Google purchase failed: detaches handlers and restores the buttons and spinner; on response
    /// 7 a consume retry runs in the background.
    /// </summary>
    private void OnPurchaseFailed(BillingResult result)
    {
        UnityEngine.Debug.Log("OnPurchaseFailed");

        BillingManager.instance.OnPuchaseFailed -= OnPurchaseFailed;
        BillingManager.instance.OnPuchaseSuccess -= OnPurchaseFinished;

        if (result.response == 7)
        {
            //소비처리 안된 상품 있음, 다시 소비 요청
            BillingManager.instance.OnConsumeFailed += OnConsumeFailed;
            BillingManager.instance.OnConsumeSuccess += OnConsumeFinished;
            BillingManager.consume(result.purchase.SKU);

        }

        buyCoinText.transform.parent.gameObject.SetActive(true);
        loadingCycle.SetActive(false);

        _closeButton.SetActive(true);
    }

    /// <summary>
    /// Consume succeeded: attaches the Ayam payment handlers and reports the purchase to the game
    /// server, whose reply reaches InAppSuccess or InAppFail.
    /// </summary>
    private void OnConsumeFinished(BillingResult result)
    {
        UnityEngine.Debug.Log("OnConsumeFinished");

        BillingManager.instance.OnConsumeSuccess -= OnConsumeFinished;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;

 

        ServerManager.Instance.AyamPaymentRequestFailed += InAppFail;
        ServerManager.Instance.AyamePaymentRequestSuccess += InAppSuccess;

        // The price goes to the server converted to USD from the status price and currency.
        ServerManager.Instance.GooglePaymentRequest(result,true, result.purchase.SKU, CapsaUtilities.GetUSDPrice(aBankData.PriceCurrency, (float)aBankData.Price));
    }

    /// <summary>
    /// Consume failed: detaches consume handlers, clears or flags pending records by response code,
    /// and restores the buttons and spinner.
    /// </summary>
    private void OnConsumeFailed(BillingResult result)
    {
        UnityEngine.Debug.Log("OnConsumeFailed");

        BillingManager.instance.OnConsumeSuccess -= OnConsumeFinished;
        BillingManager.instance.OnConsumeFailed -= OnConsumeFailed;

        // A null result skips both the record removal and the unfinished-purchase check.
        if (result != null)
        {
            if (result.response == 8)
            {
                //이 상품은 소비처리 되었음, 해당 상품 로컬 저장소에서 삭제
                BillingManager.removeConsume(result.purchase.orderId);
            }
            else
            {
                // With any other code, still-pending consume records trigger the
                // unfinished-purchase popup.
                if (SA_Singleton<AndroidInAppPurchaseManager>.instance.inventory.GetConsumeCount() > 0)
                {
                    PopupManager.Instance.ShowPopup("UnfinishedPurchasePopup");
                }
            }
        }

        buyCoinText.transform.parent.gameObject.SetActive(true);
        loadingCycle.SetActive(false);
        _closeButton.SetActive(true);
    }







    /// <summary>
    /// Shows the tooltip, filling the localized template with a fixed English sentence.
    /// </summary>
    public void AyamClick()
    {
        UnityEngine.Debug.Log("AyamClick");

        SoundManager.instance.PlayButtonSound();
        _toolTip.SetActive(true);
        _toolTipText.text = string.Format(StringDataManager.GetString("POPUPS", "AYAMBANK_TOOLTIP"), "Ayam Bank balance will increased each time you lost coins in normal game.");
    }
}
