/// <summary>
/// Fills one row of the blocked-user list from a BlacklistData record and keeps the
/// BlacklistPopup's selection in step with the row's checkbox. Awake finds the popup once.
/// Initialize copies the record into fields and labels, sets the league frame, then starts a
/// coroutine that loads the user's photo. Checkbox_Click edits the popup's SelectedBlockID list and
/// asks the popup to refresh its unblock button.
/// </summary>
public class BlacklistItem : UnityEngine.MonoBehaviour
{
	public int BlockedID;

	public int Gender;

	public UnityEngine.UI.Toggle Checkbox;

	public UnityEngine.UI.RawImage Photo;

	public UnityEngine.UI.Text Nickname;

	public UnityEngine.UI.Text Date;

	public UnityEngine.UI.Image frame;

	private BlacklistPopup m_popup;

	public void Awake ()
	{
		this.m_popup = (PopupManager.Instance.GetPopup ("BlacklistPopup", false) as BlacklistPopup);
	}

	public void Initialize (BlacklistData data)
	{
		this.BlockedID = data.BlockID;
		this.Gender = data.Gender;
		this.Date.text = data.BlockTime;
		this.Nickname.text = data.Nickname;
		// Only a positive grade shows a frame; grade and division together pick the index into
		// leagueFrameList.
		if (0 < data.LeagueGrade) {
			this.frame.gameObject.SetActive (true);
			int frameIndex = CapsaUtilities.GetLeagueFrameIndex (data.LeagueGrade, data.LeagueDivision);
			this.frame.sprite = SpriteResourceManager.Instance.leagueFrameList [frameIndex];
		} else {
			this.frame.gameObject.SetActive (false);
		}
		// StartCoroutine needs this object to be active.
		base.StartCoroutine (this.GetProfilePicture ());
	}

	public System.Collections.IEnumerator GetProfilePicture ()
	{
		// The URL is contentServerUrl, then the blocked ID, then ".jpg" with a random t from 0 to
		// 999, so repeated loads of one user use different URLs.
		string photoURL = ServerManager.Instance.contentServerUrl + this.BlockedID.ToString () + ".jpg?t=" + UnityEngine.Random.Range (0, 1000);
		UnityEngine.WWW WebServer = new UnityEngine.WWW (photoURL);
		yield return WebServer;
		// A download error or a null texture falls back to the Gender 0 placeholder, or to the
		// other placeholder for any other value.
		if (!string.IsNullOrEmpty (WebServer.error)) {
			if (this.Gender == 0) {
				this.Photo.texture = SpriteResourceManager.Instance.profileManImage;
			} else {
				this.Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
			}
		} else if (WebServer.texture != null) {
			UnityEngine.Texture2D texture = new UnityEngine.Texture2D (1, 1, UnityEngine.TextureFormat.ARGB32, false);
			// Re-encodes the download as JPG at quality 100 into a new 1x1 texture, which
			// LoadImage resizes to the image's size.
			UnityEngine.ImageConversion.LoadImage (texture, UnityEngine.ImageConversion.EncodeToJPG (WebServer.texture, 100));
			this.Photo.texture = texture;
		} else if (this.Gender == 0) {
			this.Photo.texture = SpriteResourceManager.Instance.profileManImage;
		} else {
			this.Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
		}
		yield break;
	}

	public void Checkbox_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		if (this.Checkbox.isOn) {
			this.m_popup.SelectedBlockID.Add (this.BlockedID);
		} else {
			this.m_popup.SelectedBlockID.Remove (this.BlockedID);
		}
		this.m_popup.UpdateUnblockButtonState ();
	}
}
