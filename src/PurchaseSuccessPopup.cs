/*
 * Sets a localized purchase title on every Show and hides on click; callers fill in the content
 * text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchaseSuccessPopup : Popup {
	public Text _TitleText;
	public Text _ContentText;

	override public void Show() {
		base.Show();

		_TitleText.text = StringDataManager.GetString("STORE", "STORE_PURCHASE_SUCCESS");
	}

	public void OnClick() {
		Hide();
	}
}
