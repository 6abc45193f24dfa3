/// <summary>
/// Shows a server-supplied message. Its button stops the three SFX channels, loads StoreScene,
/// shows a dimmed loading popup and hides itself.
/// </summary>
public class NeedDiamondPopup : Popup
{
	public UnityEngine.UI.Text notificationText;

	public override void Show ()
	{
		base.Show ();
	}

	public void OnClick ()
	{
		SoundManager.instance.PlayButtonSound ();
		SoundManager.instance.Stop (SoundManager.Channel.SFX);
		SoundManager.instance.Stop (SoundManager.Channel.SFX2);
		SoundManager.instance.Stop (SoundManager.Channel.SFX3);
		global::SceneManager.LoadScene ("StoreScene");
		PopupManager.Instance.ShowLoadingTransactionPopup (true, 0f);
		this.Hide ();
	}

	public void SetMessage (string serverMessage)
	{
		this.notificationText.text = serverMessage;
	}
}
