/*
 * Shows one inbox message that is fetched from the server. Show(inboxID) resets the profile
 * panels, attaches HandleReadMessage to OnReadMessage and sends the read request. The handler
 * detaches itself, deserializes the reply into data and fills either the GM panel or the sender's
 * profile, then starts GetProfilePicture. Block, unblock and delete work the same way: attach a
 * handler, send the request, and the handler detaches itself and checks the reply's IsSucess flag.
 * Every button handler reads the shared data field, so they depend on HandleReadMessage having
 * filled it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class InboxPopup : Popup
{
    public InboxData data;
    public Text NicknameText;
    public RawImage Photo;
    public Text LevelText;
    public Image PlayerLevelImage;
    public Text CoinText;
    public Text ProfileMessage;

    public Text Message;

    public GameObject LoadingCircle;
    public GameObject GMProfile;
    public GameObject NormalProfile;

    public GameObject BlockButton;
    public GameObject UnblockButton;
    public RectTransform DeleteButton;
    public RectTransform ReplyButton;

    public Image _titleImage;
    public Image _backButtonImage;
    public Button _backButtonButton;

    public Image frame;

    public Sprite _sprTitle;
    public Sprite _sprBack_00;
    public Sprite _sprBack_01;

    public Sprite _sprTitle_cn;
    public Sprite _sprBack_00_cn;
    public Sprite _sprBack_01_cn;

    public Text TitleText;
    public Text BlockText;
    public Text UnblockText;
    public Text ReplyText;

    void SetupString()
    {
        this.TitleText.text = StringDataManager.GetString("POPUPS", "INBOX_TITLE");
        this.BlockText.text = StringDataManager.GetString("POPUPS", "INBOX_BLOCK");
        this.UnblockText.text = StringDataManager.GetString("POPUPS", "INBOX_UNBLOCK");
        this.ReplyText.text = StringDataManager.GetString("POPUPS", "INBOX_REPLY");

        // In Chinese, the title and back button use the _cn sprites. The back button's pressed
        // look comes from its SpriteState rather than from the Image.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            _titleImage.sprite = this._sprTitle_cn;
            _backButtonImage.sprite = this._sprBack_01_cn;
            _backButtonButton.spriteState = new SpriteState() { pressedSprite = this._sprBack_00_cn };
        }
        else
        {
            _titleImage.sprite = this._sprTitle;
            _backButtonImage.sprite = this._sprBack_01;
            _backButtonButton.spriteState = new SpriteState() { pressedSprite = this._sprBack_00 };
        }

        // The chosen sprites may differ in size, so each Image is resized to the pixel size of the
        // sprite it now holds.
        this._titleImage.SetNativeSize();
        this._backButtonImage.SetNativeSize();
        

    }

    public void Show(int inboxID)
    {
        base.Show();
        this.SetupString();

        Material mat = Resources.Load("Materials/DefaultProfileMaterial") as Material;
        // The loaded material is copied for this popup, so setting mainTexture later changes only
        // this Photo and not the shared asset.
        this.Photo.material = Instantiate<Material>(mat);

        NormalProfile.SetActive(true);
        GMProfile.SetActive(false);
        LoadingCircle.SetActive(true);

        // The handler is attached before the request goes out. HandleReadMessage removes itself on
        // its first call, so each subscription serves one reply.
        ServerManager.Instance.OnReadMessage += HandleReadMessage;
        ServerManager.Instance.ReadMessage(inboxID);
    }

    public void HandleReadMessage(string jsonData)
    {
        ServerManager.Instance.OnReadMessage -= HandleReadMessage;
        LoadingCircle.SetActive(false);

        Debug.Log(jsonData);

        data = JsonConvert.DeserializeObject<InboxData>(jsonData);

        if (!data.IsCTCoupon)
        {
            Message.text = data.Message;
        }
        else {
            // For a coupon, the message text is appended to CTCouponURL, which OnMessageClick
            // later opens. For example, a URL of "base" and a message of "X" give "baseX". The
            // message is also shown as argument {0} of the MESSAGE_COUPON string.
            data.CTCouponURL += data.Message;
            Message.text = string.Format(StringDataManager.GetString("POPUPS", "MESSAGE_COUPON"), data.Message);
        }

        // SenderID 0 selects the GM panel, which has no reply option and loads no profile picture.
        // This branch leaves the block and unblock buttons in whatever state they already had.
        if (data.SenderID == 0)
        {
            GMProfile.SetActive(true);
            NormalProfile.SetActive(false);

            DeleteButton.gameObject.SetActive(true);
            ReplyButton.gameObject.SetActive(false);
        }
        else
        {
            GMProfile.SetActive(false);
            NormalProfile.SetActive(true);

            DeleteButton.gameObject.SetActive(true);
            ReplyButton.gameObject.SetActive(true);

            NicknameText.text = data.Nickname;
            ProfileMessage.text = data.PersonalMessage;
            CoinText.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
            int level = CapsaUtilities.GetLevel(data.PlayerEXP);
            // Levels of 100 or more show no "Lv." text, but the level badge sprite below is still
            // set. For example, level 7 shows "Lv.7".
            if (level >= 100) {
                LevelText.text = string.Empty;
            }
            else {
                LevelText.text = "Lv." + level.ToString();
            }               
            // The level is mapped through GetLevelTextureID to an index into LevelBGResList. The
            // badge background is chosen by that index, not by the raw level.
            PlayerLevelImage.sprite = SpriteResourceManager.Instance.LevelBGResList[CapsaUtilities.GetLevelTextureID(level)];

            if (data.IsBlocked)
            {
                BlockButton.SetActive(false);
                UnblockButton.SetActive(true);
            }
            else
            {
                BlockButton.SetActive(true);
                UnblockButton.SetActive(false);
            }

            StartCoroutine(this.GetProfilePicture());
        }

        // The league frame appears only for a grade above 0. Its sprite index comes from both the
        // grade and the division.
        if (data.LeagueGrade > 0) {
            this.frame.gameObject.SetActive(true);
            int id = CapsaUtilities.GetLeagueFrameIndex(data.LeagueGrade, data.LeagueDivision);
            this.frame.sprite = SpriteResourceManager.Instance.leagueFrameList[id];
        }
        else {
            this.frame.gameObject.SetActive(false);
        }
    }

    public IEnumerator GetProfilePicture()
    {
        // The URL is the content server URL, the sender ID and ".jpg?t=" followed by a random
        // integer from 0 to 999 (Range excludes its int maximum). For example, sender 42 may give
        // ".../42.jpg?t=517", so repeated requests use different URLs.
        string photoURL = ServerManager.Instance.contentServerUrl + data.SenderID.ToString() + ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
        WWW WebServer = new WWW(photoURL);
        yield return WebServer;
        if (string.IsNullOrEmpty(WebServer.error))
        {
            if (WebServer.texture != null)
            {
                // The download is re-encoded as a JPG at quality 100 and loaded into a new 1x1
                // texture. LoadImage resizes that texture to the image's real size.
                Texture2D t2d = new Texture2D(1, 1, TextureFormat.ARGB32, false);
                t2d.LoadImage(WebServer.texture.EncodeToJPG(100));
                Photo.material.mainTexture = t2d;
            }
            else
            {
                // If the download yields no texture, the default picture for the sender's gender
                // is used. Any gender value other than Male gets the woman image.
                if (data.Gender == (int)GenderType.Male)
                {
                    Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
                }
                else
                {
                    Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
                }
            }
        }
        else
        {
            // A download error falls back to the same gender default as a missing texture.
            if (data.Gender == (int)GenderType.Male)
            {
                Photo.material.mainTexture = SpriteResourceManager.Instance.profileManImage;
            }
            else
            {
                Photo.material.mainTexture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }

        // Turning the object off and back on makes the UI graphic rebuild with the material's new
        // texture.
        Photo.gameObject.SetActive(false);
        Photo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Only coupon messages react to a click. They open the URL built in HandleReadMessage.
    /// </summary>
    public void OnMessageClick()
    {
        if (data.IsCTCoupon)
        {
            Application.OpenURL(data.CTCouponURL);
        }
    }

    public void BackButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        Hide();
    }

    /// <summary>
    /// The block request uses the SenderID from the loaded message. HandleBlockPlayer hides the
    /// loading circle whether or not the request succeeds.
    /// </summary>
    public void BlockButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        LoadingCircle.SetActive(true);

        ServerManager.Instance.OnBlockPlayer += HandleBlockPlayer;
        ServerManager.Instance.BlockPlayer(data.SenderID);
    }

    public void HandleBlockPlayer(string jsonData)
    {
        ServerManager.Instance.OnBlockPlayer -= HandleBlockPlayer;
        LoadingCircle.SetActive(false);

        JObject jsonObject = JObject.Parse(jsonData);

        // The buttons swap and the notice appears only on success. On failure, just the loading
        // circle is hidden.
        if ((bool)jsonObject["IsSucess"])
        {
            // The notice uses the nickname currently shown in NicknameText, not a field of data.
            PopupManager.Instance.ShowFadeMessagePopup(string.Format(StringDataManager.GetString("NOTIFICATION", "PLAYER_BLOCKED"), this.NicknameText.text), new Color(124.0f / 255.0f, 239.0f / 255.0f, 1), 2.0f);

            BlockButton.SetActive(false);
            UnblockButton.SetActive(true);
        }
    }

    public void UnblockButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        LoadingCircle.SetActive(true);

        ServerManager.Instance.OnUnblockPlayer += HandleUnblockPlayer;
        // Unblocking takes a list, so the single sender is wrapped in a one-item list.
        ServerManager.Instance.UnblockPlayers(new List<int>() { data.SenderID });
    }

    public void HandleUnblockPlayer(string jsonData)
    {
        ServerManager.Instance.OnUnblockPlayer -= HandleUnblockPlayer;
        LoadingCircle.SetActive(false);

        JObject jsonObject = JObject.Parse(jsonData);

        if ((bool)jsonObject["IsSucess"])
        {
            PopupManager.Instance.ShowFadeMessagePopup(string.Format(StringDataManager.GetString("NOTIFICATION", "PLAYER_UNBLOCKED"), this.NicknameText.text), new Color(124.0f / 255.0f, 239.0f / 255.0f, 1), 2.0f);

            BlockButton.SetActive(true);
            UnblockButton.SetActive(false);
        }
    }

    public void DeleteButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        LoadingCircle.SetActive(true);

        ServerManager.Instance.OnDeleteMessages += HandleDeleteMessage;
        // The delete request takes a list of inbox IDs and is sent here with only the current
        // message's ID.
        ServerManager.Instance.DeleteMessages(new List<int>() { data.InboxID });
    }

    public void HandleDeleteMessage(string jsonData)
    {
        ServerManager.Instance.OnDeleteMessages -= HandleDeleteMessage;

        JObject jsonObject = JObject.Parse(jsonData);

        // The success check affects only the fade notice. The steps below run whatever the flag
        // says.
        if ((bool)jsonObject["IsSucess"])
        {
            PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "MESSAGE_DELETED"), new Color(124.0f / 255.0f, 239.0f / 255.0f, 1), 2.0f);
        }

        // The message is removed from the MessagePopup list by InboxID, and this popup then
        // closes.
        MessagePopup messagePopup = PopupManager.Instance.GetPopup("MessagePopup", false) as MessagePopup;
        messagePopup.RemoveMessage(data.InboxID);

        Hide();
    }

    public void ReplyButton_Click()
    {
        SoundManager.instance.PlayButtonSound();

        // The compose popup is addressed to the nickname shown here.
        ComposeMessagePopup popup = PopupManager.Instance.ShowPopup("ComposeMessagePopup") as ComposeMessagePopup;
        popup.receiver = this.NicknameText.text;
    }
}
