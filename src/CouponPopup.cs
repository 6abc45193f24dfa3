/*
 * Redeems a coupon code. OnClickOK sends UseCoupon with the typed code and OnGetCoupon as its
 * callback. The callback shows the server's message, adds coin rewards to the local in-hand money,
 * refreshes the profile and clears the input.
 */
using UnityEngine.UI;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class CouponPopup : Popup {
    #region Lobby Setting Popup
    public InputField inputField;
    public Text title;
    public Text enterCode;
    
    public override void Show()
    {
        base.Show();
        inputField.text = string.Empty;
        title.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "COUPON");
        enterCode.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "COUPON CODE");
    }
    public override void Hide()
    {
        base.Hide();
    }

    public void OnClickOK()
    {
        ServerManager.Instance.SendProtocol(new UseCoupon(OnGetCoupon, inputField.text));
    }

    public void OnGetCoupon(UseCouponData data)
    {
        PopupManager.Instance.ShowFadeMessagePopup(data.Message, Color.white, 2f);
        // Only the "coin" reward type changes local state; any other type only shows the message.
        if (data.RwdType == "coin")
        {
            ServerManager.Instance.PlayerData.InHandMoney += data.RwdAmount;
            MainMenuScene.Instance.PlayerProfile.UpdateUserProfile();
        }
        inputField.text = string.Empty;
    }
    #endregion
}    
