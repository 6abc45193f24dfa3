/*
 * Welcome-back popup: Show fills texts and shows a loading overlay until SetData supplies the
 * reward amount; claiming sends a request, and the reply sets the player's money, refreshes the
 * profile and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class WelcomeBackBonus : Popup
{
	public Text gradeText;
	public Text welcomeText;
	public Text infoText;
	public Text bonusText;
	public Text buttonText;

	public Text rewardText;
	
	public GameObject loading;

	public override void Show()
	{
		base.Show();
		loading.SetActive(true);
		// The title comes from the special event controller's VIP data, so that data must be
		// loaded before Show.
		gradeText.text = "VIP " + SpecialEventController.Instance.specialEventData.vip.info.title.ToUpper() + " " + StringDataManager.GetString("VIP", "VIP_INFO_GRADE").ToUpper();
		welcomeText.text = StringDataManager.GetString("VIP", "WELCOM_BACK") + " " + ServerManager.Instance.PlayerData.Nickname;
		infoText.text = StringDataManager.GetString("VIP", "WELCOM_INFO");
		bonusText.text = StringDataManager.GetString("VIP", "WELCOM_BONUS");
		buttonText.text = StringDataManager.GetString("VIP", "WELCOM_BUTTON");
    }
	public override void Hide()
	{
		base.Hide();

	}

	public void Close()
	{
		Hide();
    }

	public void SetData(long reward)
	{
		loading.SetActive(false);
		rewardText.text = CapsaUtilities.ConvertDisplayNumber(reward);
    }

	public void OnGetRewardClick()
	{
        SoundManager.instance.PlayButtonSound();

        // Shown during the request; OnGetReward hides it.
        loading.SetActive(true);
		ServerManager.Instance.SendProtocol(new ReceiveWelcombackBonus(OnGetReward));
	}

	public void OnGetReward(ReceiveWelcombackData data)
	{
        loading.SetActive(false);
        // Takes the server's post-claim total rather than adding the reward locally.
        ServerManager.Instance.PlayerData.InHandMoney = data.inHandMoney.to;
        MainMenuScene.Instance.PlayerProfile.UpdateUserProfile();

        Close();
    }

}
