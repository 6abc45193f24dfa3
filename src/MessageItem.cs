/// <summary>
/// Displays one inbox message row and works with MessagePopup and InboxPopup. Initialize fills the
/// labels and sets a placeholder photo, league frame and new-message icon, then starts a photo
/// download for non-admin senders. Clicking the row marks it read once and opens InboxPopup for
/// this message. The checkbox adds or removes MessageID in the popup's SelectedMessageID list,
/// which drives the Delete button.
/// </summary>
public class MessageItem : UnityEngine.MonoBehaviour
{
	public int MessageID;

	public int SenderID;

	public int IsRead;

	public GenderType Gender;

	public string CTCouponURL;

	public UnityEngine.UI.Toggle Checkbox;

	public UnityEngine.UI.RawImage Photo;

	public UnityEngine.UI.Text GMName;

	public UnityEngine.UI.Text Message;

	public UnityEngine.UI.Text Date;

	public UnityEngine.GameObject NewIcon;

	public UnityEngine.UI.Image frame;

	private MessagePopup m_popup;

	public UnityEngine.Texture2D _sprDiamond_admin_img;

	public UnityEngine.Texture2D _sprProfile_man;

	public UnityEngine.Texture2D _sprProfile_woman;

	public void Awake ()
	{
		this.m_popup = (PopupManager.Instance.GetPopup ("MessagePopup", false) as MessagePopup);
	}

	public void Initialize (MessageData.Info data)
	{
		this.MessageID = data.InboxID;
		this.SenderID = data.SenderID;
		this.Date.text = data.SentTime;
		this.Message.text = data.Message;
		this.IsRead = data.IsRead;
		this.Gender = (GenderType)data.Gender;
		// Sender ID 0 gets the admin image and no download. Other senders show a gender
		// placeholder at once, and the downloaded photo replaces it when it arrives.
		if (data.SenderID == 0) {
			this.Photo.texture = this._sprDiamond_admin_img;
		} else {
			if (this.Gender == GenderType.Male) {
				this.Photo.texture = this._sprProfile_man;
			} else {
				this.Photo.texture = this._sprProfile_woman;
			}
			// An inactive row cannot start a coroutine, so it keeps its placeholder photo.
			if (base.gameObject.activeInHierarchy) {
				base.StartCoroutine (this.GetProfilePicture ());
			}
		}
		if (0 < data.LeagueGrade) {
			this.frame.gameObject.SetActive (true);
			int frameIndex = CapsaUtilities.GetLeagueFrameIndex (data.LeagueGrade, data.LeagueDivision);
			this.frame.sprite = SpriteResourceManager.Instance.leagueFrameList [frameIndex];
		} else {
			this.frame.gameObject.SetActive (false);
		}
		// Only IsRead 0 counts as unread; any other value hides the new icon.
		if (data.IsRead == 0) {
			this.NewIcon.SetActive (true);
		} else {
			this.NewIcon.SetActive (false);
		}
	}

	public void MessageItem_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		// Setting IsRead to 1 makes sure the unread counters drop only on the first click, not on
		// later clicks.
		if (this.IsRead == 0) {
			this.IsRead = 1;
			this.NewIcon.SetActive (false);
			ServerManager.Instance.UnreadMessage--;
			SpecialEventController.Instance.DecreaseNewMessageCount ();
		}
		(PopupManager.Instance.ShowPopup ("InboxPopup") as InboxPopup).Show (this.MessageID);
	}

	public void Checkbox_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		// Toggle events alternate on and off, so each Add is matched by one Remove; Remove drops
		// only the first matching ID.
		if (this.Checkbox.isOn) {
			this.m_popup.SelectedMessageID.Add (this.MessageID);
		} else {
			this.m_popup.SelectedMessageID.Remove (this.MessageID);
		}
		this.m_popup.UpdateDeleteButtonState ();
	}

	public System.Collections.IEnumerator GetProfilePicture ()
	{
		// A random t from 0 to 999 gives repeated loads of one sender different URLs.
		string photoURL = ServerManager.Instance.contentServerUrl + this.SenderID.ToString () + ".jpg?t=" + UnityEngine.Random.Range (0, 1000);
		UnityEngine.WWW WebServer = new UnityEngine.WWW (photoURL);
		yield return WebServer;
		// A download error or a null texture both fall back to the gender placeholder.
		if (!string.IsNullOrEmpty (WebServer.error)) {
			if (this.Gender == GenderType.Male) {
				this.Photo.texture = this._sprProfile_man;
			} else {
				this.Photo.texture = this._sprProfile_woman;
			}
		} else if (WebServer.texture != null) {
			UnityEngine.Texture2D texture = new UnityEngine.Texture2D (1, 1, UnityEngine.TextureFormat.ARGB32, false);
			// Re-encodes the download as JPG at quality 100 into a new 1x1 texture, which
			// LoadImage resizes.
			UnityEngine.ImageConversion.LoadImage (texture, UnityEngine.ImageConversion.EncodeToJPG (WebServer.texture, 100));
			this.Photo.texture = texture;
		} else if (this.Gender == GenderType.Male) {
			this.Photo.texture = this._sprProfile_man;
		} else {
			this.Photo.texture = this._sprProfile_woman;
		}
		yield break;
	}
}
