/*
 * Shows a blocked-account message; OK quits on Android and opens "iOSConnectPopup" on other
 * platforms.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlockAccountNoticePopup : MonoBehaviour 
{
	public Text contentText;

	public void Show(string message)
	{
		gameObject.SetActive(true);
		contentText.text = message;
	}

	public void OnOKButtonClick()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			Application.Quit();
		}
		else
		{
			PopupManager.Instance.ShowPopup("iOSConnectPopup");
		}
	}
}
