/*
 * Shows a localized three-text tip about a third-party action, and on iPhone swaps tip2's image
 * for iosSprite; on other platforms tip2 keeps the sprite set on it in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThirdPartyTipPopup : Popup 
{
    /*--------------------------------------------------
	// Properties
	--------------------------------------------------*/
    public Sprite iosSprite;
    public Image tip2;
    public Text title;
    public Text desc1;
    public Text desc2;

    /*--------------------------------------------------
	// Methods
	--------------------------------------------------*/
    public override void Show() {
        base.Show();

        title.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "THIRD_TIP_POPUP_TITLE");
        desc1.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "THIRD_TIP_POPUP_DESC_1");
        desc2.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "THIRD_TIP_POPUP_DESC_2");

        if(Application.platform == RuntimePlatform.IPhonePlayer)
            tip2.sprite = iosSprite;
    }

    public override void Hide() {
        base.Hide();
    }
}
