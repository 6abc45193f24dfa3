/*
 * Fills and shows a payment-method picker for one purchase. SetData resets the scroll area, shows
 * the view, builds the product label, sets the payment notice and replaces all rows with new
 * copies of defaultItem, one per method. Each row gets Close as its click action, so picking any
 * row runs CloseAction and then hides the view. GetIcon maps a store or operator code to a sprite
 * from iconList by the sprite's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThirdPartyListView : MonoBehaviour
{
    public GameObject defaultItem;
    public List<Sprite> iconList;
    public Transform itemRoot;
    public Text productName;
    public Text paymentNoti;

    public Transform scrollArea;

    public GameObject diaIcon;
    public GameObject coinIcon;

    public Action CloseAction;

    public void SetData(GetPayMethodListData list, PurchaseData purchase)
    {
        scrollArea.localPosition = Vector3.zero;
        gameObject.SetActive(true);
        // While LimitedOfferPopup is shown, the label also lists that offer's reward amount and
        // bonus.
        if (PopupManager.Instance.IsShowPopups("LimitedOfferPopup"))
        {
            LimitedOfferPopup popup = PopupManager.Instance.GetPopup("LimitedOfferPopup") as LimitedOfferPopup;

            string value = string.Empty;
            string bonus = string.Empty;
            string type = string.Empty;
            string bonusType = string.Empty;

            // Later rewards overwrite earlier ones, so the label keeps the last reward with a
            // positive value and the last with a positive bonus. Example: rewards DIA value 100
            // and COIN bonus 50 give the product name, the formatted 100, "Diamonds", " + 50" and
            // "Coins".
            for (int i = 0; i < popup.offerData.reward.Length; i++)
            {
                var reward = popup.offerData.reward[i];

                if (reward.value > 0)
                {
                    value = CapsaUtilities.ConvertDisplayNumber(reward.value);
                    // Any type other than "DIA" counts as coins.
                    if (reward.type == "DIA") type = "Diamonds";
                    else type = "Coins";
                }
                if (reward.bonus > 0)
                {
                    bonus = " + " + CapsaUtilities.ConvertDisplayNumber(reward.bonus);
                    if (reward.type == "DIA") bonusType = "Diamonds";
                    else bonusType = "Coins";
                }
            }

            productName.text = purchase.productName + " " + value + " " + type + bonus + " " + bonusType;
        }
        else productName.text = purchase.productName;

        paymentNoti.text = StringDataManager.GetString("SCENES", "STORE_THIRD_PAYMENT");

        // Runs backward over the children. Destroy takes effect at frame end, so the old rows stay
        // children while the new ones are added.
        for (int i = itemRoot.childCount - 1; i >= 0; i--)
        {
            Destroy(itemRoot.GetChild(i).gameObject);
        }

        // Rows are added in this order: organic, then ximpay, then weltanix. ximpay and weltanix
        // must be non-null, and an empty list adds no rows.
        if (list.organic != null)
        {
            var go = Instantiate<GameObject>(defaultItem);
            // Keeps world position while reparenting, then resets local position and scale so each
            // row starts at the root's origin with unit scale.
            go.transform.SetParent(itemRoot, true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            var item = go.GetComponent<ThirdPartyItem>();
            // The organic row's icon comes from its store code, ximpay rows use opCode and
            // weltanix rows use pg.
            item.SetData(list.organic, GetIcon(list.organic.store), purchase);
            item.clickAction = Close;
        }

        foreach (var x in list.ximpay)
        {
            var go = Instantiate<GameObject>(defaultItem);
            go.transform.SetParent(itemRoot, true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            var item = go.GetComponent<ThirdPartyItem>();
            item.SetData(x, GetIcon(x.opCode), purchase);
            item.clickAction = Close;
        }

        foreach (var x in list.weltanix)
        {
            var go = Instantiate<GameObject>(defaultItem);
            go.transform.SetParent(itemRoot, true);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            var item = go.GetComponent<ThirdPartyItem>();
            item.SetData(x, GetIcon(x.pg), purchase);
            item.clickAction = Close;
        }
    }

    /// <summary>
    /// Returns the first sprite whose name matches the given code; an unknown code or a missing
    /// sprite gives null.
    /// </summary>
    public Sprite GetIcon(string name)
    {
        foreach (var x in iconList)
        {
            if (name == "TSEL" && x.name == "logo_telkomsel") return x;
            if (name == "XL" && x.name == "logo_XL") return x;
            if (name == "ISAT" && x.name == "logo_indosat") return x;
            if (name == "GudangVoucher" && x.name == "logo_GV") return x;

            if (name == "@Cash" && x.name == "logo_cash") return x;
            if (name == "UniPin" && x.name == "logo_unipin") return x;
            if (name == "MolPoints" && x.name == "logo_mol") return x;
            if (name == "IndoMog" && x.name == "logo_indomog") return x;

            if (name == "android" && x.name == "logo_google") return x;
            if (name == "ios" && x.name == "logo_apple") return x;

            if (name == "HTI" && x.name == "logo_tri") return x;
        }
        return null;
    }

    /// <summary>
    /// CloseAction runs before the view is hidden, and a null action is skipped.
    /// </summary>
    public void Close()
    {
        if(CloseAction != null)
            CloseAction();

        gameObject.SetActive(false);
    }
}
