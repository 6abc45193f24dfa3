/*
 * Exit confirmation popup: OnClick plays the button sound and hides it, while QuitGame shows the
 * loading transaction popup and then quits through TapjoyIntegration.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Collections;

using DrasariaUtil;

public class ExitPopup : Popup
{
	public Image ExitButton;
	public Image CancelButton;


	public Text DescriptionText;
	public Text ExitButtonText;
	public Text CancelButtonText;

	public void SetupString()
	{
		DescriptionText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.EXIT_DESC);
		ExitButtonText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.EXIT_BTN);
		CancelButtonText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.EXIT_CANCEL);
	}

	public override void Show()
	{
		base.Show();
		SetupString();
	}

	public void OnClick()
	{
		SoundManager.instance.PlayButtonSound();
		Hide();
	}

	public void QuitGame()
	{
		PopupManager.Instance.ShowLoadingTransactionPopup(false, 0f);

		SoundManager.instance.PlayButtonSound();
		// The quit call runs one second later through CapsaUtilities.CallDelayedMethod, with the
		// loading popup on screen meanwhile.
		CapsaUtilities.CallDelayedMethod(1.0f, () => TapjoyIntegration.Quit());
	}

	IEnumerator DelayQuit(float timeSec)
	{
		yield return new WaitForSeconds(timeSec);
		System.Diagnostics.Process.GetCurrentProcess().Kill();
	}
}
