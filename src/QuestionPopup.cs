/*
 * Yes/no dialog. SetButton stores a one-shot callback and the button labels, and hides an optional
 * previous popup. Yes runs and clears the callback, refreshes the diamond display when the store
 * scene is current, then hides; No restores the previous popup and hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionPopup : Popup {
	public Text NotificationText;
	public Text YesText;
	public Text NoText;

	public Popup prevPopup;

	public delegate void OnFinished();
	public event OnFinished onFinished;

	override public void Show() {
		base.Show();
	}

	public void Yes_Click() {
		SoundManager.instance.PlayButtonSound();

		if ( onFinished != null ) {
			onFinished();
			// Cleared after running, so a later Yes click without a new SetButton does nothing.
			onFinished = null;
		}

		if (SceneManager.CurrentScene is StoreScene) {
			StoreScene currentScene = SceneManager.CurrentScene as StoreScene;
			currentScene.DisplayDiamond();
		}

		Hide();
	}

	public void No_Click() {
		SoundManager.instance.PlayButtonSound();

		if ( prevPopup != null ) {
			prevPopup.gameObject.SetActive( true );
		}

		Hide();
	}

	public void SetButton( OnFinished finishCalled, string yesText, string noText ) {
		if ( prevPopup != null ) {
			prevPopup.gameObject.SetActive( false );
		}

		onFinished = finishCalled;
		YesText.text = yesText;
		NoText.text = noText;
	}

}
