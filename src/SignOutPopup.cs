/*
 * Sign-out confirmation popup whose text is localised on Show. Confirming logs out of Facebook for
 * Facebook accounts, clears the stored Facebook prefs and the player photo, and reloads the game
 * through LoadingScene.
 */
using UnityEngine;
using UnityEngine.UI;

public class SignOutPopup : Popup 
{
	public Text DescriptionText = null;
	public Text SignOutText = null;
	public Text CancelText = null;
	
	void SetupString()
	{
		CancelText.text = StringDataManager.GetString("OTHER", "CANCEL");
		DescriptionText.text = StringDataManager.GetString("POPUPS", "SIGNOUT_DESCRIPTION");
		SignOutText.text = StringDataManager.GetString("OTHER", "SIGN_OUT");
	}
	
	public override void Show()
	{
		base.Show();
		
		SetupString();
	}

	public void SignOutClick()
	{
		SoundManager.instance.PlayButtonSound();

		AccountType type = ServerManager.Instance.accountType;
		switch(type)
		{
			case AccountType.Facebook:
				FacebookManager.instance.Logout();
				break;
		}

		// Runs for every account type, not only Facebook.
		FacebookManager.instance.DeletePrefs();
		ServerManager.Instance.PlayerPhoto = null;

		SceneManager.LoadScene("LoadingScene");

		Hide();
	}
}
