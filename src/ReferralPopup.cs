/*
 * Sends a typed referral code to the server while a loading popup covers the wait, then closes
 * with a success message or shows a localized error. Server event handlers are added in Show and
 * removed in Hide, so each Show must be matched by a Hide. The two edit callbacks keep a backup of
 * the typed code and put it back when editing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class ReferralPopup : Popup
{
	public InputField ReferralCodeInputField;
	public Text ErrorText;
	string refeText = string.Empty; // 입력시 안 쓰이는 부분까지 자동으로 제거되서 백업작업.. .
	bool refeInputEnd;

	public Text TitleText;
	public Text DescriptionText;
	public Text EnterText;
	public Text PlaceholderText;

	void SetupString()
	{
		TitleText.text = StringDataManager.GetString("POPUPS", "REFERRAL_TITLE");
		DescriptionText.text = StringDataManager.GetString("POPUPS", "REFERRAL_DESCRIPTION");
		EnterText.text = StringDataManager.GetString("POPUPS", "REFERRAL_ENTER");
		PlaceholderText.text = StringDataManager.GetString("POPUPS", "REFERRAL_PLACEHOLDER");
	}

	public override void Show()
	{
		base.Show();

		SetupString();
		ErrorText.gameObject.SetActive(false);

		ServerManager.Instance.OnInputReferralCodeSuccess += HandleOnInputReferralCodeSuccess;
		ServerManager.Instance.OnServerError += HandleOnServerError;
	}

	void HandleOnServerError(string JsonData)
	{
		ErrorReport report = JsonConvert.DeserializeObject<ErrorReport>(JsonData);

		// Only error codes containing E5 produce visible text, picked from ErrorMessage by the
		// active language's numeric value; the loading popup is hidden for every error.
		if (report.ErrorCode.Contains("E5"))
		{
			ErrorText.gameObject.SetActive(true);
			ErrorText.text = report.ErrorMessage[(int)StringDataManager.ActiveLanguages];
		}

		PopupManager.Instance.HidePopups("LoadingTransactionPopup");
	}

	void HandleOnInputReferralCodeSuccess(string JsonData)
	{
		PopupManager.Instance.HidePopups("LoadingTransactionPopup");
		Hide();
		PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "REFERRAL_SUCCESS"), Color.cyan, 2.0f);
	}

	public void SendReferralCode()
	{
		SoundManager.instance.PlayButtonSound();
		ServerManager.Instance.InputReferralCode(ReferralCodeInputField.text);
		PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
	}

	public void OnClose()
	{
		Hide();
	}

	public override void Hide()
	{
		ServerManager.Instance.OnInputReferralCodeSuccess -= HandleOnInputReferralCodeSuccess;
		ServerManager.Instance.OnServerError -= HandleOnServerError;

		base.Hide();
	}


	public void OnEditRefeChange(string value)
	{
		// An empty field mid-edit is ignored while the backup holds two or more characters, so
		// refeText keeps, say, AB12 and OnEditRefeEnd writes it back; a one-character backup is
		// cleared normally.
		if (ReferralCodeInputField.text.Length == 0 && refeText.Length > 1 && !refeInputEnd)
		{
			return;
		}
		refeInputEnd = false;
		refeText = ReferralCodeInputField.text;
	}

	public void OnEditRefeEnd(string value)
	{
		refeInputEnd = true;
		ReferralCodeInputField.text = refeText;
	}
}
