/*
 * Shows a code-entry popup, sends the typed text to the server as a SaveReferralCode request and,
 * when the reply arrives, shows the server's result message and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedeemCodePopup : Popup{
    public InputField inputField;
    public Text title;
    public Text info;
    public Text noti;
    public Text submit;

    public override void Show(){
        base.Show();
        inputField.text = string.Empty;
        title.text = StringDataManager.GetString("POPUPS", "REDEEM_TITLE");
        info.text = StringDataManager.GetString("POPUPS", "REDEEM_INFO");
        noti.text = StringDataManager.GetString("POPUPS", "REDEEM_NOTI");
        submit.text = StringDataManager.GetString("POPUPS", "REDEEM_SUBMIT");
    }

    public override void Hide(){
        base.Hide();
    }

    public void OnClickOK()
    {
        // The text goes as typed, with no trimming or empty check; OnGetCoupon is the reply
        // callback.
        ServerManager.Instance.SendProtocol(new SaveReferralCode(OnGetCoupon, inputField.text));
    }

    public void OnGetCoupon(SaveReferralData data){
        PopupManager.Instance.ShowFadeMessagePopup(data.resultMsg, Color.white, 2.0f);
        this.Hide();
    }
}
