/*
 * Shows a two-choice balance notice with store and enter buttons. SetButton hides prevPopup,
 * stores the two callbacks and sets the button labels. Each button shows prevPopup again, runs its
 * callback and closes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TorBalancePopup : Popup {

	/*------------------------------------------------*/
	/*--------------- PUBLIC PROPERTIES --------------*/
	public delegate void OnStore();
	public event OnStore	onStore;

	public delegate void OnEnter();
	public event OnEnter	onEnter;

	public Text NotificationText;
	public Text _enterText;
	public Text _storeText;

	public	Popup	prevPopup;
	/*------------------------------------------------*/


	/*------------------------------------------------*/
	/*---------------- PUBLIC METHODS ----------------*/

	public override void Show() 
	{
		base.Show();
	}

	public void Store_Click() {
		Debug.Log ("Store_Click");
		SoundManager.instance.PlayButtonSound();
		if (prevPopup != null) {
			prevPopup.gameObject.SetActive (true);
		}
		// A callback runs at most once per SetButton, since it is cleared right after it runs.
		if(onStore != null) {
			onStore();
			onStore = null;
		}
		Hide();
	}

	public void Enter_Click() {
		Debug.Log ("Enter_Click");
		SoundManager.instance.PlayButtonSound();
		if (prevPopup != null) {
			prevPopup.gameObject.SetActive (true);
		}
		if(onEnter != null) {
			onEnter();
			onEnter = null;
		}
		Hide();
	}

	public void Exit_Click() {
		Debug.Log ("Exit_Click");
		SoundManager.instance.PlayButtonSound();
		// Exit shows prevPopup again and closes without running either callback; both stay set
		// until the next SetButton replaces them.
		if (prevPopup != null) {
			prevPopup.gameObject.SetActive (true);
		}
		Hide ();
	}

	public void SetButton(OnStore	StoreCalled, OnEnter	EnterCalled, string storeText, string enterText) {
		Debug.Log ("SetButton");
		// prevPopup is hidden while this popup is open, and every click handler shows it again.
		if (prevPopup != null) {
			prevPopup.gameObject.SetActive (false);
		}
		onStore = StoreCalled;
		onEnter = EnterCalled;
		_storeText.text = storeText;
		_enterText.text = enterText;

	}

	/*------------------------------------------------*/
}
