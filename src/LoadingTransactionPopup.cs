/// <summary>
/// Shows a backdrop at alpha 200 of 255 when dim is true, or fully transparent otherwise; a click
/// hides the popup.
/// </summary>
public class LoadingTransactionPopup : Popup
{
	public UnityEngine.UI.Image DimBG;

	public void Show (bool dim)
	{
		base.Show ();
		if (dim) {
			this.DimBG.color = new UnityEngine.Color32 (0, 0, 0, 200);
		} else {
			this.DimBG.color = new UnityEngine.Color32 (0, 0, 0, 0);
		}
	}

	public void RequestTransaction ()
	{
	}

	public void OnClick ()
	{
		this.Hide ();
	}
}
