/*
 * Disconnect popup: Show closes it again at once if the launcher reconnect popup is already open,
 * otherwise fills in its localized text, and the restart button reloads the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class RetryConnectionPopup : Popup
{
    public Text DescriptionText;
    public Text RestartText;
    void SetupString()
    {
        DescriptionText.text = StringDataManager.GetString("POPUPS", "IOS_ONLY_DISCONNECT_POPUP");
    }

    public override void Show()
    {
        // Stops coroutines still running from an earlier showing before the popup opens again.
        StopAllCoroutines();

        base.Show();

        // Quit popup 에서는 Show 를 할수 없다.
        if (PopupManager.Instance.IsShowPopups("LauncherReconnectPopup"))
        {
            Hide();
            return;
        }

        SetupString();
    }

    public void RestartClick()
    {
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene("LoadingScene");
    }
}
