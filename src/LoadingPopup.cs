/// <summary>
/// Shows the connecting text and plays a chip animation; both Show and Hide leave the image
/// disabled.
/// </summary>
public class LoadingPopup : Popup
{
	public UnityEngine.UI.Text _loadingText;

	public UnityEngine.Animator chipAni;

	public UnityEngine.UI.Image image;

	public string loadingText {
		set {
			this._loadingText.text = value;
		}
	}

	public override void Show ()
	{
		this.image.enabled = false;
		base.Show ();
		this.loadingText = StringDataManager.GetString ("OTHER", "CONNECTING");
		// Random.Range with int bounds excludes the upper bound, so the state is ChipLoading1 to
		// ChipLoading4.
		string text = "ChipLoading" + UnityEngine.Random.Range (1, 5);
		this.chipAni.Play (text);
	}

	public override void Hide ()
	{
		this.image.enabled = false;
		base.Hide ();
	}
}
