/*
 * Shows a timed purchase offer. SetData stores the offer, derives its type from tag and product
 * codes, shows the matching ribbon, fills reward, price and store-bonus lines, and sets the
 * countdown; Update then counts down once a second and hides the popup at zero. The type field
 * drives IsSale, IsDiaValue and IsDiaBonus, so it must be set before SetReward runs. Buying sends
 * guests to a sign-in or guest-account popup first, then asks the server for payment methods for
 * the stored offer.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class LimitedOfferPopup : Popup
{
    private LimitedOfferType type = LimitedOfferType.CoinSale;
    public Sprite FreeCoinsButtonRes;
    public Sprite FreeCoinsButtonResCN;
    public Image FreeCoinsButtonImage;
    public List<RibbonBase> ribbonList;

    public Text titleText;
    public GameObject coinImage;
    public GameObject diaImage;
    public Text rewardText;
    public Text forOnlyText;
    public Text priceText;
    public Text originalText;
    public GameObject line;
    public Text timeText;

    public GameObject _loading;
    /// <summary>
    /// BuyPurchase reads the product fields from here after SetData.
    /// </summary>
    public GetLimitedOfferInfoData offerData;
    private long leftSec;
    private float remainTime = 1f;

    public ThirdPartyListView thirdPartyListView;

    public GameObject googleBonus;
    public Text googleBonusText;
    public GameObject appleBonus;
    public Text appleBonusText;
    public GameObject pulsaBonus;
    public Text pulsaBonusText;


    void Update()
    {
        // Frame-time accumulator: when it drops below zero it resets to one second and leftSec
        // loses one, so the label ticks about once a second at any frame rate. The popup hides
        // once leftSec reaches zero or less.
        remainTime -= Time.deltaTime;
        if (remainTime < 0.0f)
        {
            remainTime = 1.0f;
            --leftSec;
            timeText.text = CapsaUtilities.TimeLeftToString(leftSec);
            if (leftSec <= 0)
            {
                Hide();
            }
        }
    }

    public override void Show()
    {
        base.Show();

        // The payment-method list starts hidden each time the popup opens; BuyPurchase hands it to
        // the server request.
        thirdPartyListView.gameObject.SetActive(false);

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            FreeCoinsButtonImage.sprite = FreeCoinsButtonResCN;
        }
        else
        {
            FreeCoinsButtonImage.sprite = FreeCoinsButtonRes;
        }

        titleText.text = StringDataManager.GetString("POPUPS", "LIMITEDOFFER");
    }
    

    public void SetData(GetLimitedOfferInfoData data)
    {
        offerData = data;
        // This must come before SetReward and the IsSale calls below, which all read the type
        // field.
        type = GetType(data);
        // Ribbons whose type matches are shown and every other ribbon in the list is hidden.
        foreach (RibbonBase r in ribbonList)
        {
            if(r.type == type)
            {
                r.Show(data);
            }
            else
            {
                r.Hide();
            }
        }

        
        SetReward(data);
        // The original price and the line object only appear for the two sale types.
        originalText.gameObject.SetActive(IsSale());
        line.SetActive(IsSale());

        string salePrice = string.Empty;
        string orgPrice = string.Empty;


        // USD prices keep their decimal form from ToString; other currencies are cast to int
        // before comma formatting, so any fraction is dropped.
        if (data.price.currency == "USD")
        {
            salePrice = data.price.sale.ToString();
            orgPrice = data.price.org.ToString();
        }
        else
        {
            salePrice = CapsaUtilities.ConvertDisplayNumberForComma((int)data.price.sale);
            orgPrice = CapsaUtilities.ConvertDisplayNumberForComma((int)data.price.org);
        }

        priceText.text = string.Format(StringDataManager.GetString("POPUPS", "OFFER_BUY"), " " + data.price.currency + " " + salePrice);
        originalText.text = data.price.currency + " " + orgPrice;
        leftSec = data.leftSec;
        timeText.text = CapsaUtilities.TimeLeftToString(leftSec);

        Debug.Log(data.sale.store);
        // A store bonus panel appears only when status is "Y" and the store code is one of the
        // three checked. That panel is shown and the other two hidden, and any other combination
        // hides all three.
        if(data.sale.status == "Y" && data.sale.store == "GS")
        {
            googleBonus.SetActive(true);
            appleBonus.SetActive(false);
            pulsaBonus.SetActive(false);
            googleBonusText.text = CapsaUtilities.ConvertDisplayNumber(data.sale.reward.value);
        }
        else if(data.sale.status == "Y" && data.sale.store == "AS")
        {
            appleBonus.SetActive(true);
            googleBonus.SetActive(false);
            pulsaBonus.SetActive(false);
            appleBonusText.text = CapsaUtilities.ConvertDisplayNumber(data.sale.reward.value);
        }
        else if(data.sale.status == "Y" && data.sale.store == "TD")
        {
            pulsaBonus.SetActive(true);
            appleBonus.SetActive(false);
            googleBonus.SetActive(false);
            pulsaBonusText.text = CapsaUtilities.ConvertDisplayNumber(data.sale.reward.value);
        }
        else
        {
            googleBonus.SetActive(false);
            appleBonus.SetActive(false);
            pulsaBonus.SetActive(false);
        }
    }

    void SetReward(GetLimitedOfferInfoData data)
    {
        // Rich text: rewardBase opens a color tag it does not close; the bonus line closes it and
        // opens its own, and the final append closes whichever is open.
        string rewardBase = "<color={0}><size=60>{1}</size> {2}";
        string forOnlyBase = StringDataManager.GetString("POPUPS", "FOR_ONLY") + " <b>{0} {1}</b>";
        if (IsDiaValue())
        {
            coinImage.SetActive(false);
            diaImage.SetActive(true);
        }
        else
        {
            coinImage.SetActive(true);
            diaImage.SetActive(false);
        }

        if (IsDiaValue())
        {
            rewardText.text = string.Format(rewardBase, "#EAD2FDFF", CapsaUtilities.ConvertDisplayNumber(data.GetRewardValue("DIA")), StringDataManager.GetString("TOR", "TOR_DIAMOND"));
        }
        else
        {
            rewardText.text = string.Format(rewardBase, "#FFFF00FF", CapsaUtilities.ConvertDisplayNumber(data.GetRewardValue("COIN")), StringDataManager.GetString("TOR", "TOR_COIN"));
        }

        
        // Only the four bonus types get a second line. For example, Coin_DiaBonus shows the coin
        // image and the coin amount in the coin color, then a "+" bonus line in diamonds in the
        // diamond color.
        if(!IsSale())
        {
            if (IsDiaBonus())
            {
                rewardText.text += "</color><color=#EAD2FDFF>\n+ " + CapsaUtilities.ConvertDisplayNumber(data.GetBonus()) + " " + StringDataManager.GetString("TOR", "TOR_DIAMOND");

            }
            else
            {
                rewardText.text += "</color><color=#FFFF00FF>\n+ " + CapsaUtilities.ConvertDisplayNumber(data.GetBonus()) + " " + StringDataManager.GetString("TOR", "TOR_COIN");
            }
        }
        rewardText.text += "</color>";
        

        string salePrice = string.Empty;

        if(data.price.currency == "USD")
        {
            salePrice = data.price.sale.ToString();
        }
        else
        {
            salePrice = CapsaUtilities.ConvertDisplayNumberForComma((int)data.price.sale);
            Debug.Log(salePrice);
        }

        forOnlyText.text = string.Format(forOnlyBase, data.price.currency, salePrice);
    }

    public bool IsSale()
    {
        if (type == LimitedOfferType.CoinSale || type == LimitedOfferType.DiaSale)
        {
            return true;
        }
        return false;
    }

    public bool IsDiaValue()
    {
        if (type == LimitedOfferType.DiaSale || type == LimitedOfferType.Dia_DiaBonus || type == LimitedOfferType.Dia_CoinBonus)
        {
            return true;
        }
        return false;
    }

    public bool IsDiaBonus()
    {
        if (type == LimitedOfferType.Dia_DiaBonus || type == LimitedOfferType.Coin_DiaBonus)
        {
            return true;
        }
        return false;
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Tag code "TAGC0030" marks a sale, so product type alone picks DiaSale or CoinSale. Any other
    /// tag gives a bonus type, chosen by product type and by whether GetBonusType returns "DIA".
    /// Product type "PROT0010" picks the diamond variants and anything else the coin ones.
    /// </summary>
    public LimitedOfferType GetType(GetLimitedOfferInfoData data)
    {
        LimitedOfferType result = LimitedOfferType.CoinSale;
        if (data.tagCode == "TAGC0030")
        {
            if (data.productTypeCode == "PROT0010")
            {
                result = LimitedOfferType.DiaSale;
            }
                
            else
            {
                result = LimitedOfferType.CoinSale;
            }
        }
        else
        {
            if (data.productTypeCode == "PROT0010")
            {
                if (data.GetBonusType() == "DIA")
                {
                    result = LimitedOfferType.Dia_DiaBonus;
                }
                else
                {
                    result = LimitedOfferType.Dia_CoinBonus;
                }
            }
            else
            {
                if (data.GetBonusType() == "DIA")
                {
                    result = LimitedOfferType.Coin_DiaBonus;
                }
                else
                {
                    result = LimitedOfferType.Coin_CoinBonus;
                }
            }
        }
        return result;
    }


    /// <summary>
    /// Opens the free coins popup, then closes this one.
    /// </summary>
    public void OnFreeCoinsClick()
    {
        PopupManager.Instance.ShowPopup("FreeCoinsPopup");
        Hide();
    }

    public void OnCloseClick()
    {
        Hide();
    }

    public void OnBuyClick()
    {
        SoundManager.instance.PlayButtonSound();

        // Guests never reach BuyPurchase directly. With StoreAllOpen false they get the sign-in
        // panel and the purchase stops; with it true, the guest account popup opens and is given
        // BuyPurchase as its continueAction. Other login types buy at once.
        if (SpecialEventController.Instance.specialEventData.StoreAllOpen == false)
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                PopupManager.Instance.ShowPopup("NeedSignInPanel");
                return;
            }
        }
        else
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                GuestAccountPopup guestAccountPopup = PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup;
                guestAccountPopup.continueAction = BuyPurchase;
                return;
            }
        }
        BuyPurchase();
    }

    private void BuyPurchase()
    {
        // Builds the purchase from the stored offer with promotion key 0. Closing the payment list
        // view runs OnCloseClick, which also hides this popup.
        PurchaseData purchaseData = new PurchaseData();
        purchaseData.productCode = offerData.productCode;
        purchaseData.productKey = offerData.productKey;
        purchaseData.promotionKey = 0;
        purchaseData.productName = offerData.productName;

        thirdPartyListView.CloseAction = OnCloseClick;
        ServerManager.Instance.SendProtocol(new GetPayMethodList(purchaseData, thirdPartyListView));
    }
}
