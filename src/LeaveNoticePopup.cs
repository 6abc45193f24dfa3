/*
 * Shows a message; confirming loads TournamentScene, sets the room scene's bankrupt flag and
 * closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaveNoticePopup : MonoBehaviour {

	public Text contentText;

	public void SetPopup(string message)
	{
		this.gameObject.SetActive (true);
		this.contentText.text = message;
	}

	public void OnClick()
	{
		SceneManager.LoadScene("TournamentScene");
		RoomScene.Instance.isBankrupt = true;
		this.gameObject.SetActive(false);
		
	}
}
