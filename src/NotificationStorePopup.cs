/*
 * Shows a server message with one button. Show(string) sets goToStore only when the message is
 * exactly one of two fixed insufficient-Diamond texts, and OnClick then stops the sound-effect
 * channels and opens the store. During the loading scene the click also resets that scene and asks
 * the server for the version again.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationStorePopup : Popup
{
    public Text notificationText;
	
	/// <summary>
	/// Set only by Show(string). Any other message text leaves it false.
	/// </summary>
	public bool goToStore;

    public NotificationStorePopup()
    {

    }

    public override void Show()
    {
        base.Show();
		Debug.Log ("NotificationStorePopup");
    }

    public void OnClick()
    {
        SoundManager.instance.PlayButtonSound();
		if (goToStore == true) {
			// All three SFX channels are stopped before the scene change.
			SoundManager.instance.Stop(SoundManager.Channel.SFX);
			SoundManager.instance.Stop(SoundManager.Channel.SFX2);
			SoundManager.instance.Stop(SoundManager.Channel.SFX3);
			SceneManager.LoadScene("StoreScene");
		}
		// Resets the loading scene and re-sends GetVersion so loading starts over after the
		// message is dismissed.
		if (SceneManager.CurrentScene is LoadingScene)
		{
			LoadingScene loadScene = SceneManager.CurrentScene as LoadingScene;
			loadScene.SetResetLoadingScene ();
			ServerManager.Instance.SendProtocol(new GetVersion());
		}
		Hide();
    }

	public void Show(string serverMessage)
	{
		
		goToStore = false;
		// The match is exact, so any change to the server's wording stops the store redirect.
		if (serverMessage == "Sorry! You don't have enough Diamond to buy this item. Please purchase Diamond first." ||
			serverMessage == "Maaf! Kamu tidak mempunyai cukup Diamond untuk membeli item ini. Kamu dapat membeli Diamond terlebih dahulu.") {
			goToStore = true;
		}
		notificationText.text = serverMessage;
		
	}
}
