/// <summary>
/// Lists the inbox and handles deleting messages. Show sets the localized texts and calls
/// RefreshMessage. RefreshMessage clears the rows and subscribes to the server's load event before
/// requesting. HandleLoadAllMessages unsubscribes, deserializes the JSON and creates one
/// MessageItem prefab per entry. Row checkboxes fill SelectedMessageID. DeleteButton_Click sends
/// that list, and HandleDeleteMessage then removes those rows locally and resets the selection and
/// the button.
/// </summary>
public class MessagePopup : Popup
{
	public UnityEngine.Sprite titleRes;

	public UnityEngine.Sprite titleResCN;

	public UnityEngine.UI.Image titleImage;

	public UnityEngine.Transform Grid;

	public UnityEngine.UI.Scrollbar MessageScrollbar;

	public UnityEngine.GameObject DeleteButton;

	public UnityEngine.GameObject LoadingCircle;

	public UnityEngine.UI.Text NoMessageNotification;

	private LoadAllMessagesData allMessages;

	public UnityEngine.UI.Text TitleText;

	public UnityEngine.UI.Text ComposeText;

	public UnityEngine.UI.Text BlacklistText;

	/// <summary>
	/// MessageItem rows add and remove IDs here; UpdateDeleteButtonState shows Delete only while
	/// the list is nonempty.
	/// </summary>
	public System.Collections.Generic.List<int> SelectedMessageID = new System.Collections.Generic.List<int> ();

	/// <summary>
	/// Live rows in grid order; kept separately from the grid's children so rows can be found by
	/// MessageID.
	/// </summary>
	private System.Collections.Generic.List<MessageItem> m_messageItem = new System.Collections.Generic.List<MessageItem> ();

	private void SetupString ()
	{
		if (StringDataManager.ActiveLanguages == Languages.CN) {
			this.titleImage.sprite = this.titleResCN;
		} else {
			this.titleImage.sprite = this.titleRes;
		}
		this.TitleText.text = StringDataManager.GetString ("POPUPS", "MESSAGE_TITLE");
		this.ComposeText.text = StringDataManager.GetString ("POPUPS", "MESSAGE_COMPOSE");
		this.BlacklistText.text = StringDataManager.GetString ("POPUPS", "MESSAGE_BLACKLIST");
	}

	public override void Show ()
	{
		base.Show ();
		this.SetupString ();
		this.NoMessageNotification.gameObject.SetActive (false);
		this.NoMessageNotification.text = StringDataManager.GetString ("NOTIFICATION", "NO_MESSAGE");
		this.DeleteButton.SetActive (false);
		this.RefreshMessage ();
	}

	public void RefreshMessage ()
	{
		this.ClearGrid ();
		this.SelectedMessageID.Clear ();
		this.m_messageItem.Clear ();
		this.LoadingCircle.SetActive (true);
		// The subscription lasts only until the reply arrives, because HandleLoadAllMessages
		// removes it.
		ServerManager.Instance.OnLoadAllMessages += this.HandleLoadAllMessages;
		ServerManager.Instance.LoadAllMessages ();
	}

	public void RemoveMessage (int messageID)
	{
		// Only the first row with the ID is removed. Destroy runs at the end of the frame, but the
		// list entry goes at once, so the count below is already updated.
		for (int i = 0; i < this.m_messageItem.Count; i++) {
			if (this.m_messageItem [i].MessageID == messageID) {
				UnityEngine.Object.Destroy (this.m_messageItem [i].gameObject);
				this.m_messageItem.RemoveAt (i);
				break;
			}
		}
		// More than 4 rows shows the scrollbar. Reaching 0 rows also shows the no-message text.
		if (4 < this.m_messageItem.Count) {
			this.MessageScrollbar.gameObject.SetActive (true);
		} else {
			this.MessageScrollbar.gameObject.SetActive (false);
			if (this.m_messageItem.Count == 0) {
				this.NoMessageNotification.gameObject.SetActive (true);
			}
		}
	}

	public void HandleLoadAllMessages (string jsonData)
	{
		UnityEngine.Debug.Log (jsonData);
		this.LoadingCircle.SetActive (false);
		ServerManager.Instance.OnLoadAllMessages -= this.HandleLoadAllMessages;
		this.allMessages = Newtonsoft.Json.JsonConvert.DeserializeObject<LoadAllMessagesData> (jsonData);
		ServerManager.Instance.OnLoadAllMessages -= this.HandleLoadAllMessages;
		// Clears the grid and selection again before building rows from the reply.
		this.ClearGrid ();
		this.SelectedMessageID.Clear ();
		this.m_messageItem.Clear ();
		MessageData messageData = Newtonsoft.Json.JsonConvert.DeserializeObject<MessageData> (jsonData);
		// A Total of 0 or less shows the no-message text and builds no rows.
		if (0 < messageData.Total) {
			for (int i = 0; i < messageData.Data.Count; i++) {
				UnityEngine.GameObject gameObject = UnityEngine.Object.Instantiate (UnityEngine.Resources.Load ("Prefabs/MessageItem")) as UnityEngine.GameObject;
				gameObject.transform.SetParent (this.Grid);
				gameObject.transform.localScale = new UnityEngine.Vector3 (1f, 1f, 1f);
				MessageItem component = gameObject.GetComponent<MessageItem> ();
				component.Initialize (messageData.Data [i]);
				this.m_messageItem.Add (component);
			}
			// The scrollbar decision here uses the reply's Total, not the number of rows built.
			if (4 < messageData.Total) {
				this.MessageScrollbar.gameObject.SetActive (true);
			} else {
				this.MessageScrollbar.gameObject.SetActive (false);
			}
		} else {
			this.NoMessageNotification.gameObject.SetActive (true);
		}
	}

	public void ClearGrid ()
	{
		// Walks children from last to first and destroys each one.
		for (int i = this.Grid.childCount - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy (this.Grid.GetChild (i).gameObject);
		}
	}

	public void UpdateDeleteButtonState ()
	{
		if (0 < this.SelectedMessageID.Count) {
			this.DeleteButton.SetActive (true);
		} else {
			this.DeleteButton.SetActive (false);
		}
	}

	public void ComposeButton_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		PopupManager.Instance.ShowPopup ("ComposeMessagePopup");
	}

	public void BlacklistButton_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		PopupManager.Instance.ShowPopup ("BlacklistPopup");
	}

	public void DeleteButton_Click ()
	{
		SoundManager.instance.PlayButtonSound ();
		this.LoadingCircle.SetActive (true);
		ServerManager.Instance.OnDeleteMessages += this.HandleDeleteMessage;
		ServerManager.Instance.DeleteMessages (this.SelectedMessageID);
	}

	public void HandleDeleteMessage (string jsonData)
	{
		ServerManager.Instance.OnDeleteMessages -= this.HandleDeleteMessage;
		this.LoadingCircle.SetActive (false);
		Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Parse (jsonData);
		// The confirmation appears only when IsSucess is true.
		if ((bool)jObject ["IsSucess"]) {
			PopupManager.Instance.ShowFadeMessagePopup (StringDataManager.GetString ("NOTIFICATION", "MESSAGE_DELETED"), new UnityEngine.Color (0.4862745f, 0.9372549f, 1f), 2f);
		}
		// Rows are removed locally whatever the reply says, then the selection is cleared and
		// Delete is hidden.
		for (int i = 0; i < this.SelectedMessageID.Count; i++) {
			this.RemoveMessage (this.SelectedMessageID [i]);
		}
		this.SelectedMessageID.Clear ();
		this.UpdateDeleteButtonState ();
	}
}
