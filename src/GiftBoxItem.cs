/*
 * Shows one received gift as a row in the gift box list and lets the player accept it or share it
 * to Facebook. Initialize fills the row from one server gift token; its branches depend on the
 * gift type and on whether SenderID is 0, which means the details come from the token's
 * ExtraMessage object. Accepting subscribes HandleAcceptGift to ServerManager.OnAcceptGift before
 * calling AcceptGift, and the handler removes itself on its first call. ListUpdate then removes
 * the gift from GiftBoxPopup.GiftIDs, may open a reward box and hides the row. ownedPhoto holds
 * the downloaded sender photo, which this component destroys itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class GiftBoxItem : MonoBehaviour
{
    public RawImage Photo;
    public Text Date;
    public Text Message;
    public Text Money;
    public Text Diamond;
    public Text Property;

    public GameObject MysteriousBox;
    public GameObject HotTimeBoxIcon;
    public GameObject LoadingCircle;
    public GameObject ShareButton;

    public GameObject MaskImg;
    public GameObject gmImage;

    public int GiftID;
    public int SenderID;
    public GiftType Type;
    public int Value;
    public GenderType Gender;


    /// <summary>
    /// Read from ExtraMessage ID when ExtraMessage Type is 0; also sent as the achid parameter in
    /// SendFeed and passed to SendShare, and stays 0 when no achievement branch ran.
    /// </summary>
    private int achievementID;

    /// <summary>
    /// Set only for ExtraMessage Type 7 and cast to ExtraMessageIDType when ListUpdate opens a
    /// reward box, so it is 0 for every other gift.
    /// </summary>
    private int rewardBoxID;
    private int rewardItemID;
    /// <summary>
    /// Texture created from a downloaded photo; this component owns it and destroys it when it is
    /// replaced or in OnDestroy.
    /// </summary>
    private Texture2D ownedPhoto;


    public Text ReceiveText;
    public Text ShareText;

    private void SetupString()
    {
        ReceiveText.text = StringDataManager.GetString("OTHER", "RECEIVE");
        ShareText.text = StringDataManager.GetString("OTHER", "SHARE");
    }

    public void Initialize(JToken dataToken)
    {
        // Labels are refreshed on every Initialize, so a reused row picks up the active language.
        SetupString();

        GiftID = (int)dataToken["GiftID"];
        SenderID = (int)dataToken["SenderID"];
        // Type, Gender and the ExtraMessage fields are read by direct casts, so a missing or
        // non-numeric key throws and leaves the row partly filled.
        Type = (GiftType)(int)dataToken["GiftType"];
        Value = (int)dataToken["Value"];
        Gender = (GenderType)(int)dataToken["Gender"];
        Date.text = (string)dataToken["SendTime"];

        bool canShare = (bool)dataToken["CanShareFacebook"];
        if (canShare)
        {
            ShareButton.SetActive(true);
        }
        else
        {
            ShareButton.SetActive(false);
        }
        
        // Mysterious boxes show only the sender nickname with no sent-suffix, hide the photo mask
        // and never load a photo, whatever the sender is.
        if (Type == GiftType.MysteriousBox)
        {
            Money.gameObject.SetActive(false);
            Property.gameObject.SetActive(true);

            string msg = (string)dataToken["Nickname"];
            Message.text = msg;

            Property.text = StringDataManager.GetString("POPUPS", "MYSTERIOUS");
            HotTimeBoxIcon.SetActive(false);
            MysteriousBox.SetActive(true);
            Photo.texture = null;

            MaskImg.SetActive(false);
            gmImage.SetActive(false);

            // Value doubles as the reward item id that ListUpdate passes to giftRewardBox when the
            // box is accepted.
            rewardItemID = (int)dataToken["Value"];
        }
        else
        {
            MaskImg.SetActive(true);
            MysteriousBox.SetActive(false);
            gmImage.SetActive(false);

            if (Type == GiftType.Coins)
            {
                Money.gameObject.SetActive(true);
                Diamond.gameObject.SetActive(false);
                Property.gameObject.SetActive(false);

                string msg = (string)dataToken["Nickname"];
                Message.text = msg + " " + StringDataManager.GetString("NOTIFICATION", "SENT");

                // Coins show comma-grouped; Money.text is also sent as the reward parameter in
                // SendFeed.
                Money.text = CapsaUtilities.ConvertDisplayNumberForComma(Value);
            }
            else if (Type == GiftType.Diamond)
            {
                Money.gameObject.SetActive(false);
                Diamond.gameObject.SetActive(true);
                Property.gameObject.SetActive(false);

                string msg = (string)dataToken["Nickname"];
                Message.text = msg + " " + StringDataManager.GetString("NOTIFICATION", "SENT");

                Diamond.text = Value.ToString();
            }
            else
            {
                Money.gameObject.SetActive(false);
                Diamond.gameObject.SetActive(false);
                Property.gameObject.SetActive(true);

                string msg = (string)dataToken["Nickname"];
                Message.text = msg + " " + StringDataManager.GetString("NOTIFICATION", "SENT_PROPERTY");

                // Value is used as a property number to build the key, for example Value 12 gives
                // the key PROP12_NAME.
                Property.text = StringDataManager.GetString("PROPERTY", "PROP" + Value + "_NAME");  
            }

            // SenderID 0 marks a system gift described by ExtraMessage; any other sender gets a
            // gender placeholder photo and then a download.
            if (SenderID == 0)
            {
                // Kept for every system gift so that ListUpdate can pass it to a reward box.
                rewardItemID = (int)dataToken["Value"];

                // 업적 보상
                JToken ex = dataToken["ExtraMessage"];

                // Type selects the branch: 0 achievement, 2 and 3 fixed texts with gmImage, 7
                // hot-time reward box, any other value shows ExtraMessage Message.
                int ExType = (int)ex["Type"];
                if (ExType == 0)
                {
                    achievementID = (int)ex["ID"];
                    // Image names are one-based and two-digit, for example achievementID 4 loads
                    // Images/Achievements/Arch05.
                    Photo.texture = Resources.Load<Texture2D>("Images/Achievements/Arch" + (achievementID + 1).ToString("D2"));
                    Message.text = string.Format(StringDataManager.GetString("POPUPS", "GIFTBOX_ACHIEVE_REWARD"),
                        StringDataManager.GetString("ACHIEVEMENT", "NAME_" + achievementID));
                }
                else if (ExType == 2)
                {
                    MaskImg.SetActive(false);
                    gmImage.SetActive(true);
                    Message.text = StringDataManager.GetString("POPUPS", "GIFT_BOX_VIP_LOGIN");
                }
                else if (ExType == 3)
                {
                    int id = (int)ex["ID"];
                    MaskImg.SetActive(false);
                    gmImage.SetActive(true);
                    Message.text = string.Format(StringDataManager.GetString("POPUPS", "GIFT_BOX_TOUNAMENT"), id);
                }
                else if(ExType == 7)
                {
                    rewardBoxID = (int)ex["ID"];
                    // The photo is hidden and the hot-time icon shown instead; the message set by
                    // the gift-type branch above is replaced only for HotTimeReward gifts.
                    Photo.gameObject.SetActive(false);
                    HotTimeBoxIcon.SetActive(true);
                    Money.gameObject.SetActive(false);
                    Property.gameObject.SetActive(false);
                    if(Type == GiftType.HotTimeReward)
                    {
                        Message.text = "Hot Time Event Reward";
                    }
                }
                else
                {
                    MaskImg.SetActive(false);
                    gmImage.SetActive(true);
                    Message.text = (string)ex["Message"];
                }
            }
            else
            {
                if (Gender == GenderType.Male)
                {
                    // The placeholder shows at once; GetProfilePicture replaces it only if a photo
                    // downloads.
                    Photo.texture = SpriteResourceManager.Instance.profileManImage;
                }
                else
                {
                    Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
                }

                StartCoroutine(GetProfilePicture());
            }
        }
    }

    public IEnumerator GetProfilePicture()
    {
        // The photo URL is the content server base followed by the sender id and .jpg, plus a
        // random t value from 0 to 999 so that repeated requests use different URLs.
        string photoURL = ServerManager.Instance.contentServerUrl + SenderID.ToString();
        photoURL += ".jpg?t=" + UnityEngine.Random.Range(0, 1000);
        WWW WebServer = new WWW(photoURL);
        yield return WebServer;
        // Any download error, or a response with no texture, falls back to the gender placeholder.
        if (string.IsNullOrEmpty(WebServer.error))
        {
            Texture2D downloaded = WebServer.texture;
            if (downloaded != null)
            {
                // The download is re-encoded to JPG at quality 100 and loaded into a new RGB24
                // texture, and the WWW texture is destroyed, so only the copy stays alive.
                Texture2D texture = new Texture2D(1, 1, TextureFormat.RGB24, false);
                texture.LoadImage(downloaded.EncodeToJPG(100));
                Destroy(downloaded);
                // The previous owned texture is released before it is replaced, so a row that
                // loads its photo again keeps only one copy.
                if (ownedPhoto != null)
                {
                    Destroy(ownedPhoto);
                }
                ownedPhoto = texture;
                Photo.texture = texture;
            }
            else if (Gender == GenderType.Male)
            {
                Photo.texture = SpriteResourceManager.Instance.profileManImage;
            }
            else
            {
                Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }
        else
        {
            if (Gender == GenderType.Male)
            {
                Photo.texture = SpriteResourceManager.Instance.profileManImage;
            }
            else
            {
                Photo.texture = SpriteResourceManager.Instance.profileWomanImage;
            }
        }
        // Runs on success and on failure.
        WebServer.Dispose();
    }

    private void OnDestroy()
    {
        if (ownedPhoto != null)
        {
            Destroy(ownedPhoto);
        }
    }

    /// <summary>
    /// Sends a single-id accept request; the loading circle stays visible until HandleAcceptGift
    /// runs.
    /// </summary>
    public void Receive_Click()
    {
        SoundManager.instance.PlayButtonSound();
        List<int> giftIDsList = new List<int>();
        giftIDsList.Add(GiftID);

        LoadingCircle.SetActive(true);
        // Subscribe before the request so the reply cannot arrive with no handler attached.
        ServerManager.Instance.OnAcceptGift += HandleAcceptGift;
        ServerManager.Instance.AcceptGift(giftIDsList);
    }

    public void OnShareButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        // Without a Facebook login, the sign-in popup opens marked as called from the gift box,
        // and the gift box popup is hidden behind it.
        if (FacebookManager.instance.IsAuth)
        {
            SendFeed();
        }
        else
        {
            (PopupManager.Instance.ShowPopup("NeedFacebookSignInPopup") as NeedFacebookSignInPopup).callType = NeedFacebookSignInPopup.CallType.GiftBoxPopup;
            (PopupManager.Instance.GetPopup("GiftBoxPopup") as GiftBoxPopup).Hide();
        }
    }

    public void OnFacebookLoginSuccessAction()
    {
       
    }
    
    /// <summary>
    /// Builds a share link whose placeholders are filled in order with achievementID, own nickname,
    /// Money.text, the language enum as an integer and a random number from 0 to 998.
    /// </summary>
    private void SendFeed()
    {
        string nickname = ServerManager.Instance.PlayerData.Nickname;
        int rand = UnityEngine.Random.Range(0, 999);
        string url = "https://social.example/susun_fbshare.php?achid={0}&nickName={1}&reward={2}&lang={3}&rand={4}";
        
        url = string.Format(url, achievementID, nickname, Money.text, (int)StringDataManager.ActiveLanguages, rand);
        
        // OnFeedResult receives the outcome and hides the loading circle that is shown just below.
        FB.ShareLink(new Uri(url), string.Empty, string.Empty, null, OnFeedResult);


        LoadingCircle.SetActive(true);
    }

    private void OnFeedResult(IShareResult result)
    {
        LoadingCircle.SetActive(false);

        // A null result only clears the loading circle.
        if (result == null)
        {
            return;
        }

        if (result.Error != null)
        {
            PopupManager.Instance.ShowNotificationPopup("Feed Write Fail!");
        }
        else
        {
            // Any cancelled key in the raw result, whatever its value, counts as cancelled, and
            // then no share is reported.
            Dictionary<string, object> responseData = JsonConvert.DeserializeObject<Dictionary<string, object>>(result.RawResult);

            object isCanceled = 0;
            if (!responseData.TryGetValue("cancelled", out isCanceled))
            {
                // The server is told of the share only when the result has no error and no
                // cancelled key; OnShareSuccess continues from there.
                ServerManager.Instance.SendShare(achievementID, this.OnShareSuccess);
            }
        }
    }
    /// <summary>
    /// Holds the BonusCoin and InHandMoney fields that OnShareSuccess and HandleAcceptGift read
    /// from JSON by key.
    /// </summary>
    public class ShareSuccessData
    {
        public int BonusCoin;
        public int InHandMoney;
    }

    /// <summary>
    /// A successful share also accepts the gift, by the same path as Receive_Click, and shows the
    /// bonus coins in a fade message.
    /// </summary>
    public void OnShareSuccess(string jsonData)
    {
        JObject dataObj = JObject.Parse(jsonData);
        long bonus = (long)dataObj["BonusCoin"];

        List<int> giftIDsList = new List<int>();
        giftIDsList.Add(GiftID);
        
        LoadingCircle.SetActive(true);
        ServerManager.Instance.OnAcceptGift += HandleAcceptGift;
        ServerManager.Instance.AcceptGift(giftIDsList);
        
        string message = StringDataManager.GetString("NOTIFICATION", "FBSHARE_SUCCESS_MESSAGE");
        message = string.Format(message, CapsaUtilities.ConvertDisplayNumber(bonus));
        PopupManager.Instance.ShowFadeMessagePopup(message, new Color(0.5f, 0.9f, 1f), 2f);
    }

    /// <summary>
    /// Handles the accept reply whether it came from Receive_Click or OnShareSuccess; it
    /// unsubscribes first so later accept replies do not reach this row.
    /// </summary>
    public void HandleAcceptGift(string jsonData)
    {
        LoadingCircle.SetActive(false);
        ServerManager.Instance.OnAcceptGift -= HandleAcceptGift;

        JObject dataObj = JObject.Parse(jsonData);
        // The reply's InHandMoney updates both the profile label in the main menu scene and
        // PlayerData before ListUpdate runs.
        long money = (long)dataObj["InHandMoney"];

        (SceneManager.CurrentScene as MainMenuScene).PlayerProfile.InHandMoney.text = CapsaUtilities.ConvertDisplayNumberForComma(money);
        ServerManager.Instance.PlayerData.InHandMoney = money;

        ListUpdate();
    }

    /// <summary>
    /// Counts one received gift for the special event, removes the gift from the popup's list,
    /// opens a reward box for special gift types and hides this row.
    /// </summary>
    private void ListUpdate()
    {
        SpecialEventController.Instance.DecreaseGiftCount(1, ServerManager.Instance.PlayerData.InHandMoney);
        
        // Coins is the default when the gift is no longer in GiftIDs, so no reward box opens in
        // that case.
        GiftType type = GiftType.Coins;
        GiftBoxPopup popup = PopupManager.Instance.GetPopup("GiftBoxPopup", false) as GiftBoxPopup;
        if (popup.GiftIDs.ContainsKey(GiftID))
        {
            JToken giftToken;
            if (popup.GiftIDs.TryGetValue(GiftID, out giftToken))
            {
                type = (GiftType)(int)giftToken["GiftType"];
            }
            // Removing the id keeps the popup's count in step with the visible rows.
            popup.GiftIDs.Remove(GiftID);
        }
        if(type == GiftType.HotTimeReward)
        {
            popup.hotTimeRewardBox.gameObject.SetActive(true);
            popup.hotTimeRewardBox.SetItemImage(type, (ExtraMessageIDType)rewardBoxID, rewardItemID);
        }
        else if(type == GiftType.MysteriousBox)
        {
            popup.giftRewardBox.gameObject.SetActive(true);
            popup.giftRewardBox.SetItemImage(type, (ExtraMessageIDType)rewardBoxID, rewardItemID);
        }
        // Four or fewer remaining gifts need no scrollbar, the same threshold HandleGift uses.
        if(popup.GiftIDs.Count <= 4)
        {
            popup.ScrollBar.gameObject.SetActive(false);
        }

        // The row is deactivated, not destroyed, and stays a child of the grid.
        gameObject.SetActive(false);
    } 
}
