/*
 * Shows customer-service contact details. Show sets the localized title and info text and sends a
 * GetCSInfo request with OnGetCSInfo as its callback. The callback stores the response and fills
 * the labels. The click handlers read that stored response to open the website, the Facebook page
 * or a mail draft.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class ContactUsPopup : Popup {
    #region Lobby Setting Popup
    public Text title;
    public Text info;
    public Text webText;
    public Text fbText;
    public Text mailText;
    
    public GetCSInfoData infoData;
    public override void Show()
    {
        base.Show();
        ServerManager.Instance.SendProtocol(new GetCSInfo(OnGetCSInfo));

        title.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CONTACT US");
        info.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CONTACT US INFO");
    }

    public void OnGetCSInfo(GetCSInfoData data)
    {
        this.infoData = data;
        // The labels show the display fields ending in _ST, while the click handlers open the
        // separate Website and Facebook fields.
        webText.text = data.csInfo.Website_ST;
        fbText.text = data.csInfo.Facebook_ST;
        mailText.text = data.csInfo.Email;
    }
    public override void Hide()
    {
        base.Hide();
    }
    public void OnWebSiteClick()
    {
        SoundManager.instance.PlayButtonSound();
        Application.OpenURL(infoData.csInfo.Website);
    }

    public void OnFBClick()
    {
        SoundManager.instance.PlayButtonSound();
        Application.OpenURL(infoData.csInfo.Facebook);
    }

    public void OnMailClick()
    {
        SoundManager.instance.PlayButtonSound();
        string email = infoData.csInfo.Email;
        // Both subject and body are empty strings passed through the same escaping, so the mailto
        // link carries empty parameters.
        string subject = MyEscapeURL("");
        string body = MyEscapeURL("");
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
    #endregion
}
