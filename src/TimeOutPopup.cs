/*
 * Runs a timeout popup that offers to leave or to wait. Exit marks the room as left and bankrupt,
 * disconnects and loads the main menu. Wait, and the 10 s auto-hide started in OnEnable, both show
 * the wait panel with the result-wait text and close the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TimeOutPopup : MonoBehaviour {

	public Text contentText;

	void Start () {
		contentText.text = StringDataManager.GetString("POPUPS", "TIME_OUP_CONTENT");
	}

    private void OnEnable(){
		// Each enable starts a new timer, and deactivating the object stops it, so a button click
		// cancels the pending auto-hide.
		StartCoroutine(AutoHide());
    }


    public void OnExitClick(){
		RoomScene.Instance.isLeave = true;
		RoomScene.Instance.isBankrupt = true;
		ServerManager.Instance.DisconnectGameServer();
		SceneManager.LoadScene("MainMenuScene");
		gameObject.SetActive(false);
	}

	public void OnWaitClick(){
		RoomScene.Instance.SetActiveWaitPanel(true);

		RoomScene.Instance.waitText.text = StringDataManager.GetString("INROOM", "RESULT_WAIT");
		RoomScene.Instance.timerText.text = StringDataManager.GetString("INROOM", "RESULT_WAIT");

		gameObject.SetActive(false);
	}

	IEnumerator AutoHide() {
		yield return new WaitForSeconds(10f);
		RoomScene.Instance.SetActiveWaitPanel(true);

		RoomScene.Instance.waitText.text = StringDataManager.GetString("INROOM", "RESULT_WAIT");
		RoomScene.Instance.timerText.text = StringDataManager.GetString("INROOM", "RESULT_WAIT");

		gameObject.SetActive(false);
	}
}
