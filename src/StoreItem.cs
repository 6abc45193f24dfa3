/*
 * One purchasable item card filled from server store data. SetItem fills the texts, the sale and
 * special-offer markers and the tier sprites from a GetStoreInfoData.Item, and it seeds the
 * countdown. Update then counts the offer down once per second and asks the store scene to refresh
 * when the offer ends. ClickBuyCoin checks the login type and a special event flag before
 * BuyPurchase asks the server for payment methods, passing it the third-party list view.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class StoreItem : MonoBehaviour
{
    private void Update()
    {
        // The countdown runs only while itemData.leftSec is positive. Because updateTime starts at
        // -1, the first tick happens on the first frame, so leftSec 90 shows 00:01:29 at once.
        if (this.itemData.leftSec > 0L)
        {
            this.updateTime -= Time.deltaTime;
            if (this.updateTime < 0f)
            {
                // Resets to a full second and drops any time left below zero, so ticks can run
                // slightly slower than real time.
                this.updateTime = 1f;
                this.offerTime -= 1L;
                if (this.offerTime > 0L)
                {
                    this.SetLeftTime(this.offerTime);
                }
                else
                {
                    // Setting leftSec to -1 stops further ticks while the card stays in place.
                    this.updateTime = -1f;
                    this.itemData.leftSec = -1L;
                    this.specialOffer.SetActive(false);
                    Debug.Log("specialOffer finish");
                    if (SceneManager.CurrentScene is StoreScene)
                    {
                        StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
                        storeScene.Refresh();
                    }
                }
            }
        }
    }

    private void SetLeftTime(long leftTime)
    {
        // For 3725 seconds: 3725 / 3600 = 1 hour, 3725 / 60 % 60 = 2 minutes and 3725 % 60 = 5
        // seconds, shown as "01:02:05". Hours do not wrap, so 100 hours shows as "100".
        long seconds = leftTime % 60L;
        long minutes = leftTime / 60L % 60L;
        long hours = leftTime / 3600L;
        this.offerTimeText.text = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
    }

    public void ClickBuyCoin()
    {
        SoundManager.instance.PlayButtonSound();
        // Without StoreAllOpen a guest only gets the sign-in prompt. With it, a guest gets
        // GuestAccountPopup, whose continue action runs BuyPurchase. A non-guest buys directly in
        // both cases.
        if (!SpecialEventController.Instance.specialEventData.StoreAllOpen)
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                PopupManager.Instance.ShowPopup("NeedSignInPanel");
                return;
            }
        }
        else if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            (PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup).continueAction = new UnityAction(this.BuyPurchase);
            return;
        }
        this.BuyPurchase();
    }

    private void BuyPurchase()
    {
        PurchaseData purchaseData = new PurchaseData();
        purchaseData.productCode = this.itemData.productCode;
        purchaseData.productKey = this.itemData.productKey;
        // The promotion key is always 0 for purchases started here.
        purchaseData.promotionKey = 0;
        purchaseData.productName = this.itemData.productName;
        ServerManager.Instance.SendProtocol(new GetPayMethodList(purchaseData, this.thirdPartyListView));
    }

    public void SetItem(GetStoreInfoData.Item data)
    {
        this.itemData = data;
        this.offerTime = data.leftSec;
        this.pointValue.text = CapsaUtilities.ConvertDisplayNumber(data.vipPoint);
        this.coinText.text = CapsaUtilities.ConvertDisplayNumberForComma(data.reward.value);
        this.originalCoinText.text = data.tagRefText;
        this.priceText.text = data.price.currency + " " + CapsaUtilities.ConvertDisplayNumberForComma(data.price.sale);
        this.originalPriceText.text = StringDataManager.GetString("STORE", "STORE_WAS") + " " + CapsaUtilities.ConvertDisplayNumberForComma(data.price.org);
        // tagRefText feeds both markers: TAGC0010 shows it as the original coin text, and TAGC0030
        // shows the original price, the sale badge and tagRefText as the sale text. Any other code
        // hides both.
        if (data.tagCode == "TAGC0010")
        {
            this.originalCoinText.gameObject.SetActive(true);
        }
        else
        {
            this.originalCoinText.gameObject.SetActive(false);
        }
        if (data.tagCode == "TAGC0030")
        {
            this.originalPriceText.gameObject.SetActive(true);
            this.saleBadge.SetActive(true);
            this.saleText.text = data.tagRefText;
        }
        else
        {
            this.originalPriceText.gameObject.SetActive(false);
            this.saleBadge.SetActive(false);
        }
        // The offer marker needs both specialOffer "Y" and a positive leftSec.
        if (data.specialOffer == "Y")
        {
            if (data.leftSec > 0L)
            {
                this.specialOffer.SetActive(true);
            }
            else
            {
                this.specialOffer.SetActive(false);
            }
        }
        else
        {
            this.specialOffer.SetActive(false);
        }
        // An unknown display tier falls back to 0. Each sprite list is indexed by tier, so
        // DTIR0070 needs at least seven entries in each list.
        int tier = 0;
        if (data.displayTier == "DTIR0010")
        {
            tier = 0;
        }
        else if (data.displayTier == "DTIR0020")
        {
            tier = 1;
        }
        else if (data.displayTier == "DTIR0030")
        {
            tier = 2;
        }
        else if (data.displayTier == "DTIR0040")
        {
            tier = 3;
        }
        else if (data.displayTier == "DTIR0050")
        {
            tier = 4;
        }
        else if (data.displayTier == "DTIR0060")
        {
            tier = 5;
        }
        else if (data.displayTier == "DTIR0070")
        {
            tier = 6;
        }
        this.itemBG.sprite = this.itemBgList[tier];
        this.itemButton.sprite = this.itemButtonList[tier];
        this.itemImage.sprite = this.itemImageList[tier];
    }

    public Text coinText;

    public Text originalCoinText;

    public Text pointValue;

    public Text pointText;

    public Text priceText;

    public Text originalPriceText;

    public GameObject saleBadge;

    public Text saleText;

    public GameObject specialOffer;

    public Text offerTimeText;

    public Image itemBG;

    public Image itemButton;

    public Image itemImage;

    public List<Sprite> itemBgList;

    public List<Sprite> itemButtonList;

    public List<Sprite> itemImageList;

    public ThirdPartyListView thirdPartyListView;

    public GameObject loadingScreen;

    private GetStoreInfoData.Item itemData;

    private long offerTime;

    /// <summary>
    /// A negative value means a tick is due; it starts at -1 so the first frame ticks.
    /// </summary>
    private float updateTime = -1f;
}
