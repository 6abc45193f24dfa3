/*
 * Lets a signed-in player send a text message to another player by nickname. Show resets the
 * fields, applies localized text and the title sprite for the active language, and shows either
 * the guest panel or the compose panel depending on the login type. Input-field callbacks copy
 * typed text into mReceiver and mContent, and OnSend validates those buffers before it subscribes
 * HandleComposeMessage to the server's reply event and sends the request. The handler unsubscribes
 * itself, shows a fade message on success, and hides the popup whatever the result. While a
 * request is pending, the active loading circle blocks a second send.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using Newtonsoft.Json.Linq;
using Facebook.Unity;

public class ComposeMessagePopup : Popup
{
    #region Define
    /// <summary>
    /// Checked against the untrimmed content, so "abc" is rejected and "abcd" passes.
    /// </summary>
    private readonly int MIN_CONTENT_LENGTH = 4;
    public Sprite titleRes;
    public Sprite titleResCN;
    public Image titleImage;
    #endregion

    #region Life Cycle
    [SerializeField]
    private GameObject _userRoot;

    [SerializeField]
    private InputField _receiver;

    [SerializeField]
    private InputField _content;

    [SerializeField]
    private GameObject _guestRoot;

    [SerializeField]
    private GameObject _loadingCircle;

    [SerializeField]
    private Color _successMessageTextColor = new Color(124f / 255, 239f / 255, 1);

    /// <summary>
    /// Set when editing of a field ends and cleared on its next change; while false, the change
    /// handlers refuse to let an emptied field wipe a longer buffer.
    /// </summary>
    bool mReceInputEnd = false;
    bool mContInputEnd = false;

    [SerializeField]
    private Text _receiverPlaceholder;

    [SerializeField]
    private Text _contentPlaceholder;

    [SerializeField]
    private Text _sendButton;

    [SerializeField]
    private Text _signinText;
    private void SetupString()
    {
        _receiverPlaceholder.text = StringDataManager.GetString("POPUPS", "COMPOSE_SUBJECTPLACEHOLDER");
        _contentPlaceholder.text = StringDataManager.GetString("POPUPS", "COMPOSE_CONTENTPLACEHOLDER");
        _sendButton.text = StringDataManager.GetString("POPUPS", "COMPOSE_SEND");
        _signinText.text = StringDataManager.GetString("NOTIFICATION", "PLEASE_SIGN_IN");
    }
    public override void Show()
    {
        base.Show();
        if (StringDataManager.ActiveLanguages == Languages.CN) {
            titleImage.sprite = titleResCN;
        } else {
            titleImage.sprite = titleRes;
        }
        SetupString();
        _receiver.text = string.Empty;
        _content.text = string.Empty;

        // Exact, case-sensitive match on the login type string; any other value gets the compose
        // panel.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            _guestRoot.SetActive(true);
            _userRoot.SetActive(false);
        }
        else
        {
            _guestRoot.SetActive(false);
            _userRoot.SetActive(true);
        }
    }
    /// <summary>
    /// Buffered copies of the field text that OnSend validates and sends, instead of reading the
    /// InputFields directly.
    /// </summary>
    private string mReceiver = string.Empty;
    private string mContent = string.Empty;
    #endregion

    #region Event Handler

    public void OnSend()
    {
        // An active loading circle means a send is in flight, so returning here avoids a second
        // subscription and a duplicate request.
        if (_loadingCircle.activeInHierarchy)
        {
            return;
        }
        SoundManager.instance.PlayButtonSound();
        
        // Trimming applies only to this emptiness check, so "  " is rejected, while a padded name
        // is sent with its spaces.
        if (string.IsNullOrEmpty(mReceiver.Trim()))
        {
            PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("NOTIFICATION", "MESSAGE_ENTER_NICKNAME"));
            return;
        }

        if (mContent.Length < MIN_CONTENT_LENGTH)
        {
            PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("NOTIFICATION", "MESSAGE_MINIMUM_CHAR"));
            return;
        }

        ServerManager sm = ServerManager.Instance;
        // Case-insensitive, so sending to "bob" while signed in as "Bob" is refused.
        if (string.Compare(mReceiver, sm.PlayerData.Nickname, true) == 0)
        {
            PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString("NOTIFICATION", "CANT_SEND_TO_MYSELF"));
            return;
        }

        _loadingCircle.SetActive(true);
        // Subscribing before sending means the reply cannot arrive before the handler is attached.
        sm.OnComposeMessageByNickname += HandleComposeMessage;
        sm.ComposeMessageByNickname(mReceiver, mContent);
    }

    private void HandleComposeMessage(string jsonData)
    {
        // Removing itself first means each send runs this handler once, and a later send can
        // subscribe again cleanly.
        ServerManager.Instance.OnComposeMessageByNickname -= HandleComposeMessage;

        JObject data = JObject.Parse(jsonData);
        // Reads the "IsSucess" key as spelled; on false no message is shown, but the popup still
        // closes below.
        if ((bool)data["IsSucess"])
        {
            string messageSent = string.Format(StringDataManager.GetString("NOTIFICATION", "MESSAGE_SENT"), _receiver.text);
            PopupManager.Instance.ShowFadeMessagePopup(messageSent, _successMessageTextColor, 2f);
        }

        _loadingCircle.SetActive(false);
        Hide();

    }

    public void OnEditRecChange(string value)
    {
        // An empty field while the buffer holds more than one character and editing has not ended
        // is ignored, so if the field clears mid-edit, a buffer such as "Bob" stays "Bob".
        if (_receiver.text.Length == 0 && mReceiver.Length > 1 && !mReceInputEnd)
            return;

        mReceInputEnd = false;
        mReceiver = _receiver.text;
    }
    public void OnEditRecEnd(string value)
    {
        mReceInputEnd = true;
        // Writes the buffer back into the field, restoring any text the guard above kept.
        _receiver.text = mReceiver;
    }
    /// <summary>
    /// Applies the same buffering rule as OnEditRecChange, but to the message content.
    /// </summary>
    public void RemoveReturnCharacter(string value)
    {
        if (_content.text.Length == 0 && mContent.Length > 1 && !mContInputEnd)
            return;

        mContInputEnd = false;
        mContent = _content.text;
    }
    public void SelectMessageText(string value)
    {
        mContInputEnd = true;
        // Restores the buffered content into the field when content editing ends, mirroring
        // OnEditRecEnd.
        _content.text = mContent;
    }
    #endregion

    public string receiver
    {
        get
        {
            return _receiver.text;
        }
        set
        {
            _receiver.text = value;
        }
    }

    public string content
    {
        get
        {
            return _content.text;
        }
        set
        {
            _content.text = value;
        }
    }

    /// <summary>
    /// Because OnSend treats the active circle as busy, showing it from outside also blocks
    /// sending.
    /// </summary>
    public void ShowLoadingCircle(bool show)
    {
        _loadingCircle.SetActive(show);
    }
}
