/*
 * Modal message popup with one button. A callback set through SetButton runs once when the button
 * is clicked, then is cleared. By default the click hides every popup; olnyMssBox set to true
 * limits this to the notification popups.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopup : Popup {

	public delegate void OnFinished();

	public event OnFinished onFinished;
	[HideInInspector]
	public bool olnyMssBox;

	public Text NotificationText;
	public Text ButtonText;

	public override void  Show()
	{
		base.Show();
		// Show resets this flag, so callers must set it after Show for the narrower hide to apply.
		olnyMssBox = false;
		// Darkens the background with black at alpha 200.
		base.gameObject.GetComponent<Image>().color = new Color32(0, 0, 0, 200);
	}

	public void OnClick()
	{

		Hide();
		if (onFinished != null)
		{
			onFinished();
			// Cleared after running so the callback cannot fire again on a later click.
			onFinished = null;
		}
		if (olnyMssBox == false)
			PopupManager.Instance.HideAllPopups();
		else
			PopupManager.Instance.HidePopups("NotificationPopup");
	}

	public void SetButton(OnFinished finishCalled)
	{
		onFinished = finishCalled;
	}

}
