/*
 * One payment method row in the third-party payment list. The SetData overload for the payment
 * type fills the name, price, icon and sale bonus, stores the PurchaseData and records the type.
 * OnItemClick then dispatches by that type: a web view on iOS, a server preparation request on
 * other platforms, or the platform billing flow through PurchaseManager. clickAction, set by the
 * owner, runs after whichever path is taken.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ThirdPartyItem : MonoBehaviour
{
    private void Awake()
    {
    }

    public void SetData(Organic organic, Sprite sprite, PurchaseData purchase)
    {
        // The store values "android" and "ios" get their platform store names; any other value is
        // shown as it is.
        if (organic.store == "android")
        {
            this.nameText.text = "Google";
        }
        else if (organic.store == "ios")
        {
            this.nameText.text = "Apple";
        }
        else
        {
            this.nameText.text = organic.store;
        }
        this.priceText.text = organic.priceCurrency + " " + CapsaUtilities.ConvertDisplayNumberForComma(organic.priceSale);
        this.icon.sprite = sprite;
        this.purchase = purchase;
        // Organic rows keep no provider data, because they go through PurchaseManager with only
        // the purchase.
        this.type = ThirdPartyItem.Type.Organic;
        // The sale bonus shows only for status "Y". Reward type "DIA" fills the diamond bonus
        // text, and any other type fills the coin bonus text; either gets a leading "+".
        if (organic.sale.status == "Y")
        {
            this.bonusBG.SetActive(true);
            this.saleIcon.SetActive(true);
            if (organic.sale.reward.type == "DIA")
            {
                this.coinBonusValue.gameObject.SetActive(false);
                this.diaBonusValue.gameObject.SetActive(true);
                this.diaBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(organic.sale.reward.value);
            }
            else
            {
                this.diaBonusValue.gameObject.SetActive(false);
                this.coinBonusValue.gameObject.SetActive(true);
                this.coinBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(organic.sale.reward.value);
            }
        }
        else
        {
            this.bonusBG.SetActive(false);
            this.saleIcon.SetActive(false);
        }
    }

    public void SetData(Ximpay ximpay, Sprite sprite, PurchaseData purchase)
    {
        // The operator codes TSEL, ISAT and HTI map to display names; an unknown code is shown
        // raw.
        if (ximpay.opCode == "TSEL")
        {
            this.nameText.text = "Telkomsel";
        }
        else if (ximpay.opCode == "ISAT")
        {
            this.nameText.text = "Indosat";
        }
        else if (ximpay.opCode == "HTI")
        {
            this.nameText.text = "tri";
        }
        else
        {
            this.nameText.text = ximpay.opCode;
        }
        this.priceText.text = ximpay.priceCurrency + " " + CapsaUtilities.ConvertDisplayNumberForComma(ximpay.priceSale);
        this.icon.sprite = sprite;
        // Kept for OnItemClick, which needs opCode, itemCode and pgURL.
        this.ximpay = ximpay;
        this.purchase = purchase;
        this.type = ThirdPartyItem.Type.Ximpay;
        if (ximpay.sale.status == "Y")
        {
            this.bonusBG.SetActive(true);
            this.saleIcon.SetActive(true);
            if (ximpay.sale.reward.type == "DIA")
            {
                this.coinBonusValue.gameObject.SetActive(false);
                this.diaBonusValue.gameObject.SetActive(true);
                this.diaBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(ximpay.sale.reward.value);
            }
            else
            {
                this.diaBonusValue.gameObject.SetActive(false);
                this.coinBonusValue.gameObject.SetActive(true);
                this.coinBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(ximpay.sale.reward.value);
            }
        }
        else
        {
            this.bonusBG.SetActive(false);
            this.saleIcon.SetActive(false);
        }
    }

    public void SetData(Weltanix weltanix, Sprite sprite, PurchaseData purchase)
    {
        // Weltanix rows use the pg field as the displayed name.
        this.nameText.text = weltanix.pg;
        this.priceText.text = weltanix.priceCurrency + " " + CapsaUtilities.ConvertDisplayNumberForComma(weltanix.priceSale);
        this.icon.sprite = sprite;
        // Kept for OnItemClick, which needs pg, itemCode and pgURL.
        this.weltanix = weltanix;
        this.purchase = purchase;
        this.type = ThirdPartyItem.Type.Weltanix;
        if (weltanix.sale.status == "Y")
        {
            this.bonusBG.SetActive(true);
            this.saleIcon.SetActive(true);
            if (weltanix.sale.reward.type == "DIA")
            {
                this.coinBonusValue.gameObject.SetActive(false);
                this.diaBonusValue.gameObject.SetActive(true);
                this.diaBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(weltanix.sale.reward.value);
            }
            else
            {
                this.diaBonusValue.gameObject.SetActive(false);
                this.coinBonusValue.gameObject.SetActive(true);
                this.coinBonusValue.text = "+" + CapsaUtilities.ConvertDisplayNumber(weltanix.sale.reward.value);
            }
        }
        else
        {
            this.bonusBG.SetActive(false);
            this.saleIcon.SetActive(false);
        }
    }

    public void OnItemClick()
    {
        SoundManager.instance.PlayButtonSound();
        // On iOS the Ximpay and Weltanix options open pgURL in the web view popup. On other
        // platforms the server is asked to prepare the payment.
        if (this.type == ThirdPartyItem.Type.Ximpay)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                NewWebViewPopup newWebViewPopup = PopupManager.Instance.ShowPopup("NewWebViewPopup") as NewWebViewPopup;
                newWebViewPopup.LoadURL(this.ximpay.pgURL, false, true);
            }
            else
            {
                // The server request carries the operator code, the item code and the purchase.
                ServerManager.Instance.SendProtocol(new Ready4XimPay(this.ximpay.opCode, this.ximpay.itemCode, this.purchase));
            }
        }
        else if (this.type == ThirdPartyItem.Type.Weltanix)
        {
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                NewWebViewPopup newWebViewPopup2 = PopupManager.Instance.ShowPopup("NewWebViewPopup") as NewWebViewPopup;
                newWebViewPopup2.LoadURL(this.weltanix.pgURL, false, true);
            }
            else
            {
                ServerManager.Instance.SendProtocol(new Ready4WeltaNix(this.weltanix.pg, this.weltanix.itemCode, this.purchase));
            }
        }
        else
        {
            // Organic rows start billing, and PurchaseManager.BuyPurchase always takes its Android
            // billing path.
            PurchaseManager.Instance.BuyPurchase(this.purchase);
        }
        // Runs on every path, before any asynchronous payment result comes back, so it cannot
        // depend on that result.
        if (this.clickAction != null)
        {
            this.clickAction.Invoke();
        }
    }

    public UnityAction clickAction;

    /// <summary>
    /// Stays Organic until a SetData call sets it, since Organic is the enum's first value.
    /// </summary>
    private ThirdPartyItem.Type type;

    public Text nameText;

    public Text priceText;

    public Image icon;

    public GameObject bonusBG;

    public Text bonusText;

    public Text diaBonusValue;

    public Text coinBonusValue;

    public GameObject saleIcon;

    private Ximpay ximpay;

    private Weltanix weltanix;

    private PurchaseData purchase;

    private enum Type
    {
        Organic,
        Ximpay,
        Weltanix
    }
}
