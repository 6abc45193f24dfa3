/*
 * Room chat panel that slides in from the left with DOTween. Hide slides it out and only then
 * calls base.Hide; _isHiding blocks Show and sending while it slides. Text comes from
 * AndroidKeyboard, which Update polls each frame. A send waits half a second and then sends a
 * SendRoomMessage extension request to the last joined room. NewMessage puts the newest row at the
 * top and limits how many are kept.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

public class ChatPopup : Popup
{
	public InputField Message;
	public Button AMessage;
	public Text AChatText;
	public GameObject LoadingIcon;
	public GameObject AInfoText;
	[SerializeField] float _showTimeSec = 0.5f;
	[SerializeField] float _hideTimeSec = 0.5f;
	[SerializeField] int _maxStoredMessage = 30;
	public RectTransform Grid;
	public Scrollbar ScrollBar;
	public RectTransform _windowRectTransform;
	
	private bool _isHiding = false;
	private bool _isSending = false;
	private bool _isKeyboard = false;

	private RectTransform _rectTransform;

	public Text PlaceholderText;
	public Text PlaceholderAText;

	private void SetupString()
	{
		PlaceholderText.text = StringDataManager.GetString("POPUPS", "CHAT_PLACEHOLDER");
		PlaceholderAText.text = StringDataManager.GetString("POPUPS", "CHAT_PLACEHOLDER");
	}

	public override void Show()
	{
		SetupString();

		// A Show during the slide-out is ignored, so the closing tween cannot be interrupted.
		if (_isHiding)
		{
			return;
		}

		if (_rectTransform == null)
		{
			_rectTransform = GetComponent<RectTransform>();
		}
		_rectTransform.anchoredPosition = Vector2.zero;

		base.Show();

		// The window starts one width to the left and tweens to its anchored spot.
		_windowRectTransform.anchoredPosition = new Vector2(-_windowRectTransform.sizeDelta.x, 0.0f);
		_windowRectTransform.DOAnchorPos(Vector2.zero, _showTimeSec);

		_isSending = false;
		_isKeyboard = false;
		Message.gameObject.SetActive(false);
        AMessage.gameObject.SetActive(true);
		AChatText.text = string.Empty;
	}

	public override void Hide()
	{
		RoomScene.Instance.DeactiveChat();

		_isHiding = true;

		Sequence s = DOTween.Sequence();
		s.Append(_windowRectTransform.DOAnchorPos(new Vector2(-_windowRectTransform.sizeDelta.x, 0.0f), _hideTimeSec));
		// base.Hide runs only after the slide finishes, then Show is allowed again.
		s.AppendCallback(() => {
			DelayHide();
			_isHiding = false;
		});

		s.Play();

		AndroidKeyboard.Close();
		_isKeyboard = false;
	}
	
	void DelayHide()
	{
		base.Hide();
	}

	public void ClearMessages()
	{
		// destroy all lobbyChat items in Grid
		while (Grid.childCount > 0)
		{
			Transform chatItem = Grid.GetChild(Grid.childCount - 1);
			chatItem.SetParent(null);
			Destroy(chatItem.gameObject);
		}
	}
	
	public void Send_Click()
	{
		// Blocks overlapping sends until the delayed callback finishes.
		if (_isSending)
			return;

        _isKeyboard = false;

        _isSending = true;

		AndroidKeyboard.Close();

		Sequence s = DOTween.Sequence();
		s.AppendInterval(0.5f);
		s.AppendCallback(() => {
			// Whitespace-only text is not sent, and neither is text typed while the panel closes.
			if (_isHiding || string.IsNullOrEmpty(AChatText.text.Trim()))
			{
				_isSending = false;
				return;
			}
			
			LoadingIcon.SetActive(true);

            ServerManager sm = ServerManager.Instance;
			SFSObject obj = new SFSObject();
			obj.PutUtfString("msg", AChatText.text);
			sm.SendGameRequest(new ExtensionRequest ("SendRoomMessage", obj, sm.GameServer.LastJoinedRoom));
			
			Message.text = string.Empty;
			AChatText.text = string.Empty;

			_isSending = false;
		});
		s.Play();
	}

	public void NewMessage(string time, string senderNickname, string message)
	{
		// New rows are inserted first, so index max-1 is the oldest; with 30 stored, the 30th is
		// destroyed before a new one is added.
		if (Grid.childCount >= _maxStoredMessage)
		{
			Destroy(Grid.GetChild(_maxStoredMessage - 1).gameObject);
		}
		
		GameObject chatItem = (GameObject)Instantiate(Resources.Load("Prefabs/ChatItem"));

		RectTransform rectTransform = chatItem.GetComponent<RectTransform>();
        rectTransform.SetParent(Grid);
		rectTransform.localScale = Vector3.one;
		rectTransform.SetAsFirstSibling();

		ChatItem itemScript = chatItem.GetComponent<ChatItem>();

		itemScript.Sender.text = "[" + time + "] " + senderNickname + " :";
		itemScript.Message.text = message;

		// The scrollbar appears once the grid is at least 450 units tall.
		ScrollBar.gameObject.SetActive(Grid.sizeDelta.y >= 450.0f);
	}

	void Update()
	{
		// While the keyboard is open its text is copied each frame; Done sends it and Cancel
		// clears it.
		if (_isKeyboard)
		{
			AChatText.text = AndroidKeyboard.Text;
			if (AndroidKeyboard.IsDone)
			{
				Send_Click();
			}
			else if (AndroidKeyboard.IsCanceled)
			{
				AChatText.text = string.Empty;

				AndroidKeyboard.Close();
				
				_isKeyboard = false;
			}
		}

		if(AChatText.text.Length == 0)
		{
			AInfoText.SetActive(true);
		}
		else
		{
			AInfoText.SetActive(false);
		}
	}

	public void OnAndroidChatClick()
	{
		// Closing first discards any keyboard that is still open; the length limit is passed as
		// the string "72".
		AndroidKeyboard.Close();

		AndroidKeyboard.Open();
		AndroidKeyboard.SetMaxLength("72");
		_isKeyboard = true;
	}
}
