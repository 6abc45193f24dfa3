/*
 * Asks the player to sign in: OK hides this popup and opens SignInPopup, while Cancel only hides
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestrictPopup : Popup {
	public Text DescriptionText;
	public Text OKText;
	public Text CancelText;

	void SetupString()
	{
		DescriptionText.text = StringDataManager.GetString("POPUPS", "RESTRICT_DESCRIPTION");
		OKText.text = StringDataManager.GetString("POPUPS", "RESTRICT_OK");
		CancelText.text = StringDataManager.GetString("POPUPS", "RESTRICT_CANCEL");
	}

	public override void Show()
	{
		base.Show();
		// The texts are filled after base.Show, on every showing.
		SetupString();
	}

	public void OK_Click()
	{
		SoundManager.instance.PlayButtonSound();
		Hide();
		PopupManager.Instance.ShowPopup("SignInPopup");
	}

	public void Cancel_Click()
	{
		SoundManager.instance.PlayButtonSound();
		Hide();
	}
}
