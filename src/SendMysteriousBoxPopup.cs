/*
 * Builds a list of Facebook friends not yet sent a mysterious box, lets the user select, search
 * and send them a Facebook app request, then tells the server who received it. Show sends
 * GetSentGiftFacebookFriend; OnGetSentGiftFacebookFriend rebuilds the grid from FacebookManager
 * data, loading it first if needed. If the user is not signed in, the login region signs in to
 * Facebook, loads the profile, logs in to the game server and closes the popup. After the app
 * request, the response's request id and recipient ids go to the server, and OnSendNowSuccess
 * records each confirmed friend in GiftBoxSaveDataDic, which later keeps them out of the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using System.Linq;

/// <summary>
/// One friend row in the grid: Init stores the friend data, shows the name and starts loading the
/// profile picture on this object.
/// </summary>
public class GiftMysteriousBoxItem : MonoBehaviour
{
    public Text userName;
    public RawImage photo;
    public Toggle toggle;
    public FacebookFriendData data;

    public void Init(FacebookFriendData _data)
    {
        data = _data;

        userName.text = data.name;
        StartCoroutine(DownloadPhoto(data.picture.data.url));
    }

    /// <summary>
    /// If the download fails or gives no texture, the photo keeps its previous texture.
    /// </summary>
    IEnumerator DownloadPhoto(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        if (www.error == null)
        {
            if (www.texture != null)
            {
                photo.texture = www.texture;
            }
        }
    }
}

public class AppRequestData
{
    public string[] to;
    public string request = string.Empty;
    public bool cancelled;
}

public class SendMysteriousBoxPopup : Popup
{
    public GameObject DefaultItem;
    public Button selectAllButton;
    public Button selectNoneButton;
    public Text title;
    public Text contentText;
    public Text warningText;
    public Text emptyMss;
    public Text selectAllButtonText;
    public Text selectNoneButtonText;
    public Text sendNowButtonText;
    public Text selectCnt;
    public Text nicknameText;
    public InputField searchName;
    public GameObject loadingCircle;
    public Scrollbar ScrollBar;
    public GridLayoutGroup gridLayoutGroup;

    /// <summary>
    /// Rows now in the grid, not counting the DefaultItem template; select, search and send all
    /// work on this list.
    /// </summary>
    List<GiftMysteriousBoxItem> itemList = new List<GiftMysteriousBoxItem>();
    /// <summary>
    /// Ids sent in the last app request; OnSendNowSuccess only records friends that appear here.
    /// </summary>
    List<string> requestedIds = new List<string>();

    public override void Show()
    {
        base.Show();

        SetupString();

        ServerManager.Instance.SendProtocol(new GetSentGiftFacebookFriend());
    }

    public void OnGetSentGiftFacebookFriend(string json)
    {
        // The json argument is not read; the grid is built purely from FacebookManager data.
        SetGiftFriendsScrollRect();
    }

    public override void Hide()
    {
        // Clearing the search field means the next build starts unfiltered.
        searchName.text = string.Empty;

        foreach(Transform child in gridLayoutGroup.transform)
        {
            // The template is told apart by name; Instantiate gives clones a "(Clone)" suffix, so
            // every clone is destroyed.
            if(child.name != DefaultItem.name)
            {
                Destroy(child.gameObject);
            }
        }

        base.Hide();
    }

    void SetupString()
    {
        sendNowButtonText.text = StringDataManager.GetString("POPUPS", "SEND_NOW");
        selectAllButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_ALL");
        selectNoneButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_NONE");
        title.text = StringDataManager.GetString("POPUPS", "MYSTERIOUS_TITLE");
        contentText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_CONTENT");
        warningText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_WARNING");
        nicknameText.text = StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");
    }

    #region Facebook Login

    public void OnFacebookLoginButtonClick()
    {
        loadingCircle.SetActive(true);
        StartCoroutine(FacebookLoginCoroutine());
    }

    IEnumerator FacebookLoginCoroutine()
    {
        FacebookManager manager = FacebookManager.instance;

        // Waits a short moment before setting the callbacks and starting login.
        yield return new WaitForSeconds(0.1f);

        // These assignments replace any callbacks another screen had set on FacebookManager.
        manager.onAuthResult = OnFacebookLoginSuccess;
        manager.onAuthCancel = OnFacebookCancel;

        manager.Login();
    }

    void OnFacebookLoginSuccess()
    {
        // A result callback can still leave the user unauthenticated; then only the spinner is
        // stopped.
        if (FacebookManager.instance.IsAuth == false)
        {
            loadingCircle.SetActive(false);

            return;
        }

        FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
        FacebookManager.instance.LoadMyFacebookData();
    }

    void OnFacebookCancel()
    {
        loadingCircle.SetActive(false);
    }

    void OnGetFacebookDataSuccess()
    {
        if (FacebookManager.instance.IsLoadedUserInfo == true)
        {
            FacebookUserInfo facebookUserInfo = FacebookManager.instance.myFacebookInfo;
            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            GenderType genderType = (GenderType)Enum.Parse(typeof(GenderType), facebookUserInfo.gender, true);

            // Removed again in OnSignInSuccess, which then closes the popup.
            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.LoginToServerWithFacebook(facebookUserInfo.id, facebookUserInfo.first_name, facebookUserInfo.last_name
                , AccessToken.CurrentAccessToken.TokenString, facebookUserInfo.token_for_business, genderType, facebookUserInfo.email);
        }
        else
        {
            loadingCircle.SetActive(false);
        }
    }

    public void OnSignInSuccess(string json)
    {
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;

        this.Hide();
    }

    #endregion Facebook Login

    void SetGiftFriendsScrollRect()
    {
        // A rebuilt list has no selection, so the counter and select buttons are reset to match.
        selectCnt.text = "0 " + StringDataManager.GetString("POPUPS", "FRIENDS_SELECTED");
        selectNoneButton.gameObject.SetActive(false);
        selectAllButton.gameObject.SetActive(true);

        // itemList still holds the last build's rows after Hide; clearing it here keeps stale
        // entries out of select and send.
        if (itemList.Count > 0)
        {
            itemList.Clear();
        }

        foreach (Transform child in gridLayoutGroup.transform)
        {
            if (child.name != DefaultItem.name)
            {
                Destroy(child.gameObject);
            }
        }

        // When the profile is not loaded, it is requested and the error text is shown;
        // OnGetFBFriendsFinish fills the list if loading succeeds, and ShowFreindsList hides the
        // message.
        if (FacebookManager.instance.IsLoadedUserInfo == false)
        {
            GetFBFriends();
            emptyMss.gameObject.SetActive(true);
            emptyMss.text = StringDataManager.GetString("NOTIFICATION", "GET_FB_LIST_ERROR");
        }
        else
        {
            if (FacebookManager.instance.myFacebookInfo.friends.data.Count > 0)
            {
                ShowFreindsList();
            }
            else
            {
                emptyMss.gameObject.SetActive(true);
                emptyMss.text = StringDataManager.GetString("POPUPS", "FB_GIFT_NOFRIEND");
            }
        }
    }

    public void ShowFreindsList()
    {
        foreach (FacebookFriendData data in FacebookManager.instance.myFacebookInfo.friends.data)
        {
            // The message is hidden as soon as any friend exists, whether or not a row is made for
            // that friend.
            emptyMss.gameObject.SetActive(false);

            // Friends already stored in GiftBoxSaveDataDic get no row.
            if (!SaveDataManager.Instance.GiftBoxSaveDataDic.ContainsKey(data.id))
            {
                GameObject go = Instantiate(DefaultItem);
                go.transform.SetParent(gridLayoutGroup.transform);
                go.SetActive(true);
                go.transform.localScale = Vector2.one;

                GiftMysteriousBoxItem item = go.GetComponent<GiftMysteriousBoxItem>();
                item.Init(data);

                itemList.Add(item);
            }
        }

        // The scrollbar appears only for more than 10 rows; 10 or fewer leave it hidden.
        if (itemList.Count > 10)
        {
            ScrollBar.gameObject.SetActive(true);
        }
        else
        {
            ScrollBar.gameObject.SetActive(false);
        }
    }

    public void GetFBFriends()
    {
        Debug.Log("GetFBFriends");
        if (FacebookManager.instance.IsAuth == true)
        {
            loadingCircle.SetActive(true);

            FacebookManager.instance.onLoadMyFacebookInfo = OnGetFBFriendsFinish;
            FacebookManager.instance.LoadMyFacebookData();
        }
        else
        {
            // Not authenticated: the finish handler runs at once, stops the spinner and builds
            // nothing unless the profile is already loaded.
            OnGetFBFriendsFinish();
        }
    }

    public void OnGetFBFriendsFinish()
    {
        loadingCircle.SetActive(false);

        if (FacebookManager.instance.IsLoadedUserInfo == true)
        {
            ShowFreindsList();
        }
    }

    public void OnSendNow()
    {
        SoundManager.instance.PlayButtonSound();

        if (itemList.Count > 0)
        {
            FacebookAppRequest();
        }
    }

    public void FacebookAppRequest()
    {
        List<string> listId = new List<string>();

        foreach (GiftMysteriousBoxItem item in itemList)
        {
            if (item.toggle.isOn == true)
            {
                listId.Add(item.data.id);

                // A request holds at most 50 ids; selected friends after the first 50 in list
                // order are left out of this send.
                if (listId.Count >= 50)
                {
                    break;
                }
            }
        }

        if (listId.Count > 0)
        {
            // Replaces the previous request's ids before the new request starts.
            requestedIds = listId;
            loadingCircle.SetActive(true);

            // Arguments in order: message, recipient ids, no filters, no excluded ids, max
            // recipients 0, empty data string, title, callback.
            FB.AppRequest(
                StringDataManager.GetString("POPUPS", "SEND_GIFT_BOX"), //message
                listId.ToArray(), //userId
                null,
                null,
                0,
                "",
                StringDataManager.GetString("POPUPS", "SEND_GIFT_BOX"), //title
                OnFacebookAppRequestSuccess
                );
        }
    }

    public void OnFacebookAppRequestSuccess(IAppRequestResult result)
    {
        Debug.Log("OnFacebookAppRequestSuccess : " + result.RawResult);
        loadingCircle.SetActive(false);

        string error = string.Empty;

        if (result != null)
        {
            if (string.IsNullOrEmpty(result.Error) == true)
            {
                var responseObject = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;

                //on completed callback
                if (responseObject.ContainsKey("cancelled") == false)
                {
                    object objRequest = 0;
                    responseObject.TryGetValue("request", out objRequest);
                    // If "request" is missing, TryGetValue leaves null and the cast gives a null
                    // string.
                    string request = (string)objRequest;

                    string to = string.Empty;
                    object objTo = 0;
                    if (responseObject.TryGetValue("to", out objTo) == true)
                    {
                        to = (string)objTo;
                    }

                    // The recipients come as one comma-separated string, e.g. "11,22" gives ["11",
                    // "22"]; with no "to" key the result is one empty string.
                    string[] ids = to.Split(',');

                    // The spinner stays on until OnSendNowSuccess or OnSendNowFail.
                    loadingCircle.SetActive(true);
                    ServerManager.Instance.SendProtocol(new SendMysteriousBox(request, ids));
                }
            }
            else
            {
                error = "Facebook App Request Error\n" + result.Error;
                PopupManager.Instance.ShowNotificationStorePopup(error);
            }
        }
        else
        {
            error = "Facebook App Request is null";
            PopupManager.Instance.ShowNotificationStorePopup(error);
        }
    }

    public void OnSendNowSuccess(string json)
    {
        loadingCircle.SetActive(false);

        // Runs backwards so RemoveAt does not skip the next row.
        for (int i = itemList.Count - 1; i >= 0; --i)
        {
            // A row counts only if it is still ticked and its id was in the last request.
            if (itemList[i].toggle.isOn == true && requestedIds.Contains(itemList[i].data.id))
            {
                if (SaveDataManager.Instance.GiftBoxSaveDataDic.ContainsKey(itemList[i].data.id) == false)
                {
                    // The current local time is stored with the id, and ShowFreindsList then
                    // leaves this friend out.
                    SaveData saveData = new SaveData(itemList[i].data.id, DateTime.Now);
                    SaveDataManager.Instance.GiftBoxSaveDataDic.Add(saveData.id, saveData);

                    Destroy(itemList[i].gameObject);
                    itemList.RemoveAt(i);
                }
            }
        }

        this.Hide();
    }

    public void OnSendNowFail(string message)
    {
        loadingCircle.SetActive(false);
        // The popup is closed before the server's message is shown.
        Hide();

        PopupManager.Instance.ShowNotificationPopup(message);
    }

    public void OnSelectNone()
    {
        foreach (GiftMysteriousBoxItem item in itemList)
        {
            item.toggle.isOn = false;
        }

        selectCnt.text = "0 " + StringDataManager.GetString("POPUPS", "FRIENDS_SELECTED");
        selectNoneButton.gameObject.SetActive(false);
        selectAllButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// The count covers every row, including rows hidden by the search filter.
    /// </summary>
    public void OnSelectAll()
    {
        int cnt = 0;

        foreach (GiftMysteriousBoxItem item in itemList)
        {
            item.toggle.isOn = true;
            ++cnt;
        }

        selectCnt.text = cnt + " " + StringDataManager.GetString("POPUPS", "FRIENDS_SELECTED");
        selectNoneButton.gameObject.SetActive(true);
        selectAllButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Recounts ticked rows: any tick shows Select None, none shows Select All.
    /// </summary>
    public void OnSelectedToggle()
    {
        bool isChecked = false;
        int cnt = 0;

        foreach (GiftMysteriousBoxItem item in itemList)
        {
            if (item.toggle.isOn == true)
            {
                isChecked = true;
                ++cnt;
            }
        }

        if (isChecked == true)
        {
            selectAllButton.gameObject.SetActive(false);
            selectNoneButton.gameObject.SetActive(true);
        }
        else
        {
            selectAllButton.gameObject.SetActive(true);
            selectNoneButton.gameObject.SetActive(false);
        }

        selectCnt.text = cnt + " " + StringDataManager.GetString("POPUPS", "FRIENDS_SELECTED");
    }

    public void OnCloseButtonClick()
    {
        this.Hide();
    }

    /// <summary>
    /// Case-insensitive substring match on the friend name; an empty search shows every row.
    /// </summary>
    public void OnSearchName(string name)
    {
        foreach (GiftMysteriousBoxItem item in itemList)
        {
            if (item.data.name.ToLower().Contains(name.ToLower()))
            {
                item.gameObject.SetActive(true);
            }
            else
            {
                // Hidden rows keep their toggle state, so they are still sent if ticked.
                item.gameObject.SetActive(false);
            }
        }
    }
}
