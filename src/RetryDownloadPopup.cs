/*
 * Popup that shows a localized retry-download message; its button plays the click sound, loads the
 * loading scene and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RetryDownloadPopup : Popup
{
    public Text contentText;

    public override void Show()
    {
        base.Show();
		contentText.text = StringDataManager.GetString("POPUPS", "RETRY_DOWNLOAD");
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void RetryButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene("LoadingScene");

        this.Hide();
    }

}
