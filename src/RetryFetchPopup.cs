/*
 * Disconnect popup that closes itself straight away when the launcher reconnect popup is showing,
 * otherwise sets its localized texts; its button quits through TapjoyIntegration rather than
 * reloading a scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class RetryFetchPopup : Popup
{
    public Text DescriptionText;
    public Text RetryText;

    void SetupString()
    {
        DescriptionText.text = StringDataManager.GetString("POPUPS", "IOS_ONLY_DISCONNECT_POPUP");
        RetryText.text = StringDataManager.GetString("POPUPS", "LRECONNECT_QUIT");
    }

    public override void Show()
    {
        base.Show();
        // Quit popup 에서는 Show 를 할수 없다.
        if (PopupManager.Instance.IsShowPopups("LauncherReconnectPopup"))
        {
            Hide();
            return;
        }

        // Texts are filled only when the popup stays open.
        SetupString();
    }

    public void Retry_Click()
    {
        SoundManager.instance.PlayButtonSound();

        TapjoyIntegration.Quit();
    }
}
