/*
 * Fills the sign-up prompt's title, description, three benefit lines, bonus and button labels with
 * localized text each time it is shown. Its button plays the click sound, then opens the sign-up
 * popup and hides this one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Facebook.Unity;

public class ForceSignUpPopup : Popup
{
	public Text TitleText;
	public Text DescriptionText;
	public Text BenefitsText;
	public Text Benefit1Text;
	public Text Benefit2Text;
	public Text Benefit3Text;
	public Text BonusText;
	public Text ButtonText;
	public void SetupString()
	{
		TitleText.text = StringDataManager.GetString("POPUPS", "FSIGNUP_TITLE");
		DescriptionText.text = StringDataManager.GetString("POPUPS", "FSIGNUP_DESC");
		BenefitsText.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BENEFITS");
		Benefit1Text.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BENEFIT1");
		Benefit2Text.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BENEFIT2");
		Benefit3Text.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BENEFIT3");
		BonusText.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BONUS");
		ButtonText.text = StringDataManager.GetString("POPUPS", "FSIGNUP_BTN");
	}

	public override void Show() {
		base.Show();
		SetupString();
	}

	/// <summary>
	/// The sign-up popup is requested before this popup hides.
	/// </summary>
	public void SignUp_Click() {
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("SignUpPopup");
		Hide();
	}
}
