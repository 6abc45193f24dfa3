/*
 * Shows a localized tip about a special offer, and its button loads "StoreScene" with
 * GlobalVariables.openTip set to true, then closes the popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpecialOfferTipPopup : Popup 
{
    /*--------------------------------------------------
	// Properties
	--------------------------------------------------*/
    public Text title;
    public Text desc;
    public Text buttonText;

    /*--------------------------------------------------
	// Methods
	--------------------------------------------------*/
    public override void Show() {
        base.Show();

        title.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "SPECIAL_TIP_POPUP_TITLE");
        desc.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "SPECIAL_TIP_POPUP_DESC");
        buttonText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "SPECIAL_TIP_POPUP_BUTTON");
    }

    public override void Hide() {
        base.Hide();
    }

    public void OnGotoStore() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("StoreScene");
        // The flag is set in the same call that starts loading the store scene, so it is already
        // set when that scene loads.
        GlobalVariables.openTip = true;
        Hide();
    }
}
