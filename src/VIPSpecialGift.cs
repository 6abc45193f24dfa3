/*
 * VIP gift popup whose heading, form labels and button captions are filled from the VIP string
 * table each time it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPSpecialGift : Popup
{
	public Text congratulations;
	public Text info;
	public Text notice;

	/// <summary>
	/// These show label strings from the string table, not entered values.
	/// </summary>
	public Text fullName;
	public Text contanct;
	public Text email;
	public Text address;

	public Text noThanksButton;
	public Text submitButton;

	public void Close()
	{
		Hide();
	}

	public override void Show()
	{
		// Captions are assigned after the base Show, on every opening.
		base.Show();
		congratulations.text = StringDataManager.GetString("VIP", "VIPGIFT_CONGRATULATIONS");
		info.text = StringDataManager.GetString("VIP", "VIPGIFT_INFO");
		notice.text = StringDataManager.GetString("VIP", "VIPGIFT_NOTICE");
		fullName.text = StringDataManager.GetString("VIP", "VIPGIFT_NAME");
		contanct.text = StringDataManager.GetString("VIP", "VIPGIFT_CONTACT");
		email.text = StringDataManager.GetString("VIP", "VIPGIFT_EMAIL");
		address.text = StringDataManager.GetString("VIP", "VIPGIFT_ADDRESS");
		noThanksButton.text = StringDataManager.GetString("VIP", "VIPGIFT_NOTANKS");
		submitButton.text = StringDataManager.GetString("VIP", "VIPGIFT_SUBMIT");
	}

	public override void Hide()
	{
		base.Hide();
	}
}
