using UnityEngine;
using UnityEngine.UI;

public class LauncherReconnectPopup : Popup
{
    public LoadingScene loadingScene;

    public GameObject iosPanel;
    public GameObject androidPanel;

    public Text MessageText;
    public Text RetryText;
    public Text QuitGameText;

    void SetupString()
    {
        this.MessageText.text = StringDataManager.GetString("POPUPS", "LRECONNECT_DESCRIPTION");
        this.RetryText.text = StringDataManager.GetString("POPUPS", "LRECONNECT_RETRY");
        this.QuitGameText.text = StringDataManager.GetString("POPUPS", "LRECONNECT_QUIT");
    }

    public override void Show()
    {
        base.Show();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene")
        {
            this.loadingScene.SetResetLoadingScene();
        }

        this.SetupString();

#if UNITY_IOS
        this.iosPanel.SetActive(true);
#else
        this.iosPanel.SetActive(false);
        this.androidPanel.SetActive(true);
#endif
    }

    public void Retry_Click()
    {
        SoundManager.instance.PlayButtonSound();

        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "LoadingScene")
        {
            this.loadingScene.SetResetLoadingScene();
        }

        ServerManager.Instance.SendProtocol(new GetVersion());
        this.Hide();
    }

	public void Quit_Click()
	{
		SoundManager.instance.PlayButtonSound();

        TapjoyIntegration.Quit();
	}
}
