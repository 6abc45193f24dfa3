/*
 * Runs a friends window with two tabs, the player's game friends and Facebook friends, and sends
 * gifts to selected Facebook friends. The game-friends path is a chain of callbacks. Show or
 * OnMyFriendsClick subscribes OnGetFriendList and sends a ListMyFriends request. OnGetFriendList
 * keeps the list and asks for the matching profiles, and OnGetPlayerProfileArray builds one row
 * per friend and downloads photos in turn. The Facebook tab builds its rows in
 * OnGetFacebookFriendByMe. Gifts go through FacebookAppRequest, OnFacebookAppRequestSuccess and a
 * SendMysteriousBox protocol, after which Dim marks the sent rows. activeTab, friendStatusDatas
 * and SentFbids carry state between these steps.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Facebook.Unity;

public class FriendsWindow : MonoBehaviour
{
    public enum TabType
    {
        MyFriends,
        FBFriends
    }

    /// <summary>
    /// Tracks the tab on screen. OnGetPlayerProfileArray discards its result unless this is
    /// MyFriends, and search uses it to pick the row component type.
    /// </summary>
    TabType activeTab;
    /// <summary>
    /// IDs from the last Facebook request; Dim marks only rows whose ID is in this list.
    /// </summary>
    List<string> SentFbids = new List<string>();

    public GameObject myFriendsButton;
    public GameObject fbFriendsButton;
    public Text myFriendsText;
    public Image myFriendLine;
    public Text fbFriendsText;
    public Image fbFriendLine;

    public ScrollRect FriendListScroll;
    public Text EmptyFriendList;
    public Text GetFBListError;
    public GameObject InviteButton;
    public GameObject RetryButton;
    public Text InviteButtonText;
    public Text RetryButtonText;

    public GameObject FriendStatusPrefab;
    public GameObject FBFriendStatusPrefab;
    public GridLayoutGroup FriendListGrid;
    public Toggle SelectAllToggle;
    public GameObject SendGiftButton;
    public Text MaximumNotice;

    public Text FriendCount;
    public GameObject loadingCircle;

    public Text SelectAllText;
    public Text SendGiftText;

    /// <summary>
    /// The game-friend list from the last OnGetFriendList, which OnGetPlayerProfileArray pairs by
    /// index with the profile array.
    /// </summary>
    List<FriendStatusData> friendStatusDatas;

    public InputField SearchField;
    /// <summary>
    /// White at 70% alpha, used for the inactive tab's text and underline.
    /// </summary>
    Color gray = new Color(1, 1, 1, 0.7f);
    /// <summary>
    /// The last search text applied to the rows; OnSearchEndValue writes it back into the field.
    /// </summary>
    string searchFrText  = string.Empty;

    /// <summary>
    /// Set by OnSearchEndValue so the next change event bypasses the early return in
    /// OnSearchChangeValue.
    /// </summary>
    bool sFrInput;

    /// <summary>
    /// Sets the localized labels and highlights the My Friends tab; Show repeats the tab state each
    /// time the window opens.
    /// </summary>
    void Start()
    {
        myFriendsText.color = Color.yellow;        
        myFriendLine.color = Color.yellow;
        fbFriendsText.color = gray;
        fbFriendLine.color = gray;

        myFriendsText.text = StringDataManager.GetString("SCENES", "FRIEND_MYFRIENDS");
        fbFriendsText.text = StringDataManager.GetString("SCENES", "FRIEND_FBFRIENDS");

        MaximumNotice.text = StringDataManager.GetString("SCENES", "FRIEND_INVITE_MAX_INFO");
        SelectAllText.text = StringDataManager.GetString("SCENES", "FRIEND_SELECTALL");
        SendGiftText.text = StringDataManager.GetString("SCENES", "FRIEND_SENDGIFT");

        activeTab = TabType.MyFriends;
    }

    public void Show()
    {
        gameObject.SetActive(true);
        activeTab = TabType.MyFriends;

        // Without a Facebook login both tab buttons are hidden, which leaves only the game-friends
        // list.
        if (FacebookManager.instance.IsAuth)
        {
            myFriendsButton.SetActive(true);
            fbFriendsButton.SetActive(true);
            SelectAllToggle.gameObject.SetActive(false);
            SendGiftButton.SetActive(false);
            MaximumNotice.gameObject.SetActive(true);
            myFriendsText.color = Color.yellow;
            myFriendLine.color = Color.yellow;
            fbFriendsText.color = gray;
            fbFriendLine.color = gray;
        }
        else
        {
            myFriendsButton.SetActive(false);
            fbFriendsButton.SetActive(false);
        }

        loadingCircle.SetActive(true);

        // OnGetFriendList removes itself when the reply arrives, so each request adds one
        // subscription.
        ServerManager.Instance.OnGetFriendList += OnGetFriendList;

        var rqObj = new Sfs2X.Entities.Data.SFSObject();
        // The SmartFoxServer extension request carries an empty SFSObject, and the reply reaches
        // OnGetFriendList through ServerManager.
        ServerManager.Instance.MasterServer.Send(new Sfs2X.Requests.ExtensionRequest("ListMyFriends", rqObj));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnMyFriendsClick()
    {
        SelectAllToggle.gameObject.SetActive(false);
        SendGiftButton.SetActive(false);
        MaximumNotice.gameObject.SetActive(true);
        myFriendsText.color = Color.yellow;
        myFriendLine.color = Color.yellow;
        fbFriendsText.color = gray;
        fbFriendLine.color = gray;

        SearchField.text = string.Empty;
        
        loadingCircle.SetActive(true);

        ServerManager.Instance.OnGetFriendList += OnGetFriendList;

        var rqObj = new Sfs2X.Entities.Data.SFSObject();
        ServerManager.Instance.MasterServer.Send(new Sfs2X.Requests.ExtensionRequest("ListMyFriends", rqObj));

        activeTab = TabType.MyFriends;
    }

    public void OnFBFriendsClick()
    {
        SelectAllToggle.gameObject.SetActive(true);
        SendGiftButton.SetActive(true);
        MaximumNotice.gameObject.SetActive(false);

        myFriendsText.color = gray;
        myFriendLine.color = gray;
        fbFriendsText.color = Color.yellow;
        fbFriendLine.color = Color.yellow;

        SearchField.text = string.Empty;

        // Unlike the My Friends tab, no loading circle is shown and no event is subscribed here.
        ServerManager.Instance.SendProtocol(new GetFacebookFriendByMe());

        activeTab = TabType.FBFriends;
    }

    public void OnGetFacebookFriendByMe(List<string> fbids)
    {
        // Removes every existing row; Destroy takes effect at the end of the frame.
        for (int i = FriendListGrid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(FriendListGrid.transform.GetChild(i).gameObject);
        }

        FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), FacebookManager.instance.myFacebookInfo.friends.data.Count);

        EmptyFriendList.gameObject.SetActive(false);
        GetFBListError.gameObject.SetActive(false);
        // There are three outcomes. If user info is not loaded, an error shows with Retry. If
        // there are zero Facebook friends, the empty message shows with Invite. Otherwise one row
        // is built per friend.
        if (!FacebookManager.instance.IsLoadedUserInfo)
        {
            GetFBListError.gameObject.SetActive(true);
            GetFBListError.text = StringDataManager.GetString("NOTIFICATION", "GET_FB_LIST_ERROR");
            RetryButtonText.text = StringDataManager.GetString("OTHER", "RETRY");
            RetryButton.SetActive(true);
        }
        else if (FacebookManager.instance.myFacebookInfo.friends.data.Count <= 0)
        {
            EmptyFriendList.gameObject.SetActive(true);
            EmptyFriendList.text = StringDataManager.GetString("NOTIFICATION", "EMPTY_FRIENDS_LIST_MESSAGE");
            InviteButton.SetActive(true);
        }
        else
        {            
            for (int i = 0, n =  FacebookManager.instance.myFacebookInfo.GetSortedFriends(fbids).data.Count; i < n; i++)
            {
                FacebookFriendData friendData = FacebookManager.instance.myFacebookInfo.friends.data[i];
                GameObject newFriend = Instantiate(FBFriendStatusPrefab);
                newFriend.transform.SetParent(FriendListGrid.transform);
                newFriend.transform.localScale = Vector3.one;
                FBFriendStatus friendStatus = newFriend.GetComponent<FBFriendStatus>();
                friendStatus.SetData(friendData);
                Debug.Log(friendData.id);          
                // Friends whose ID is in fbids get the invite marker shown.
                if (fbids.Contains(friendData.id))
                {
                    friendStatus.InviteImage.SetActive(true);
                }
                else
                {
                    friendStatus.InviteImage.SetActive(false);
                }

                // Friends already in the gift save list are dimmed to half alpha with their toggle
                // off and disabled, so select-all and sending skip them; all other rows start with
                // the select-all toggle's current value.
                if (SaveDataManager.Instance.GiftBoxSaveDataDic.ContainsKey(friendData.id))
                {                    
                    newFriend.GetComponent<CanvasGroup>().alpha = 0.5f;
                    friendStatus.SelectToggle.enabled = false;
                    friendStatus.SelectToggle.isOn = false;
                }
                else
                {
                    friendStatus.SelectToggle.enabled = true;
                    friendStatus.SelectToggle.isOn = SelectAllToggle.isOn;                    
                    newFriend.GetComponent<CanvasGroup>().alpha = 1f;
                }
            }
        }
    }

    public void OnGetFriendList(string JsonData)
    {
        // Unsubscribing first means this handler runs once per request, even when the window is
        // gone.
        ServerManager.Instance.OnGetFriendList -= OnGetFriendList;

        // Unity's overloaded == is true for a destroyed MonoBehaviour, so a reply that arrives
        // after the window was destroyed is dropped here.
        if (this == null)
        {
            Debug.Log("this is null");
            return;
        }

        for (int i = FriendListGrid.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(FriendListGrid.transform.GetChild(i).gameObject);
        }

        // A JSON null yields a null list, which both the count and the empty branch treat as zero
        // friends.
        friendStatusDatas = JsonConvert.DeserializeObject<List<FriendStatusData>>(JsonData);

        FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), friendStatusDatas == null ? 0 : friendStatusDatas.Count);

        GetFBListError.gameObject.SetActive(false);
        if (friendStatusDatas == null || friendStatusDatas.Count <= 0)
        {
            EmptyFriendList.gameObject.SetActive(true);
            EmptyFriendList.text = StringDataManager.GetString("NOTIFICATION", "EMPTY_FRIENDS_LIST_MESSAGE");
            InviteButton.SetActive(true);
            // The loading circle is hidden here only for an empty list; otherwise the profile
            // handlers hide it.
            loadingCircle.SetActive(false);
        }
        else
        {
            EmptyFriendList.gameObject.SetActive(false);

            // Removing before adding keeps back-to-back list replies from adding the profile
            // handlers twice.
            RemoveOnGetPlayerProfileArray();
            ServerManager.Instance.OnGetPlayerProfileArray += OnGetPlayerProfileArray;
            ServerManager.Instance.OnGetPlayerProfileArrayFail += OnGetPlayerProfileArrayFail;

            List<int> getProfileList = new List<int>();
            foreach(FriendStatusData friendData in friendStatusDatas)
            {
                getProfileList.Add(friendData.PlayerID);
            }

            // Coroutines can't start on an inactive object, so the profile request is made only
            // while the window is active.
            if(gameObject.activeSelf)
                StartCoroutine(ServerManager.Instance.GetPlayerProfileArray(getProfileList));
        }
    }

    public void RemoveOnGetPlayerProfileArray()
    {
        ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
        ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;
    }
    public void OnGetPlayerProfileArray(string JsonString)
    {
        Debug.Log("OnGetPlayerProfileArray : " + JsonString);
        if(this == null)
        {
            Debug.Log("this is null");
            return;
        }

        loadingCircle.SetActive(false);

        ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
        ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;

        // A reply that arrives after switching to the Facebook tab is discarded, after its
        // handlers have already been removed.
        if (activeTab != TabType.MyFriends)
            return;

        // Rows pair friendStatusDatas[i] with trimmedProfileArray[i], so the profile array must
        // follow the same order and have at least as many entries.
        GetTrimmedPlayerProfileArray[] trimmedProfileArray = JsonConvert.DeserializeObject<GetTrimmedPlayerProfileArray[]>(JsonString);

        EmptyFriendList.gameObject.SetActive(false);
        GetFBListError.gameObject.SetActive(false);

        RectTransform scrRectTransform = FriendListScroll.GetComponent<RectTransform>();
        RectTransform gridRectTransform = FriendListGrid.GetComponent<RectTransform>();
        // When the grid is at least as wide as the scroll view, the scroll resets to its left
        // edge.
        if (scrRectTransform.sizeDelta.x <= gridRectTransform.sizeDelta.x)
            FriendListScroll.horizontalNormalizedPosition = 0.0f;

        FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), friendStatusDatas.Count);

        List<FriendStatus> downloadProfileImageList = new List<FriendStatus>();
        for (int i = 0, n = friendStatusDatas.Count; i < n; i++)
        {
            FriendStatusData friendStatusData = friendStatusDatas[i];
            GameObject newFriend = Instantiate(FriendStatusPrefab);
            newFriend.transform.SetParent(FriendListGrid.transform);
            newFriend.transform.localScale = Vector3.one;
            FriendStatus friendStatus = newFriend.GetComponent<FriendStatus>();
            // Each row is filled twice: first the status data for ID and online text, then the
            // profile for name, money, level, gender and frame.
            friendStatus.SetData(friendStatusData);

            UserProfileData tempData = new UserProfileData();
            tempData.PlayerID = trimmedProfileArray[i].PlayerID;
            tempData.Nickname = trimmedProfileArray[i].Nickname;
            tempData.InHandMoney = trimmedProfileArray[i].InHandMoney;
            tempData.PlayerEXP = trimmedProfileArray[i].PlayerEXP;
            tempData.League = trimmedProfileArray[i].League;
            // Server gender codes map as follows: 0 is Male, 1 is Female, and any other value is
            // Other.
            switch (trimmedProfileArray[i].Gender)
            {
                case 0:
                    tempData.Gender = GenderType.Male;
                    break;
                case 1:
                    tempData.Gender = GenderType.Female;
                    break;
                default:
                    tempData.Gender = GenderType.Other;
                    break;
            }
            
            friendStatus.SetData(tempData);
            downloadProfileImageList.Add(friendStatus);
        }
        
        StartCoroutine(StartDownloadProfileImage(downloadProfileImageList));
    }

    public void OnGetPlayerProfileArrayFail(string str)
    {
        Debug.Log("OnGetPlayerProfileArrayFail : " + str);
        if (this == null)
        {
            Debug.Log("this is null");
            return;
        }

        loadingCircle.SetActive(false);

        ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
        ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;
    }

    IEnumerator StartDownloadProfileImage(List<FriendStatus> friendStatusList)
    {
        if (friendStatusList.Count <= 0)
            yield break;

        // Each row's download finishes before the next starts, so images arrive in list order and
        // take at least 0.05 seconds per row.
        for (int i = 0; i < friendStatusList.Count; i++)
        {
            yield return StartCoroutine(friendStatusList[i].DownloadProfileImage());
        }

        yield return null;
    }

    public void OnSelectAllClick()
    {
        foreach (FBFriendStatus UI in FriendListGrid.GetComponentsInChildren<FBFriendStatus>())
        {
            if(UI.SelectToggle.enabled)
                UI.SelectToggle.isOn = SelectAllToggle.isOn;
        }
    }

    /// <summary>
    /// Disabled toggles, which belong to already gifted rows, are ignored; with no rows it returns
    /// true.
    /// </summary>
    public bool IsSelectAll()
    {
        foreach (FBFriendStatus UI in FriendListGrid.GetComponentsInChildren<FBFriendStatus>())
        {
            if (UI.SelectToggle.enabled && !UI.SelectToggle.isOn)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Disabled toggles are checked too, though every place here that disables a toggle also turns
    /// it off; with no rows it returns true.
    /// </summary>
    public bool IsSelectNone()
    {
        foreach (FBFriendStatus UI in FriendListGrid.GetComponentsInChildren<FBFriendStatus>())
        {
            if (UI.SelectToggle.isOn)
                return false;
        }
        return true;
    }

    public void OnSendGiftClick()
    {
        SoundManager.instance.PlayButtonSound();
        // Nothing is sent when the grid has no rows.
        if (FriendListGrid.transform.childCount > 0)
            FacebookAppRequest();
    }

    public void FacebookAppRequest()
    {        
        // Collects enabled, checked rows in grid order and stops at 50 IDs; with 60 checked, only
        // the first 50 are sent.
        List<string> SelectedFbids = new List<string>();
        foreach (FBFriendStatus UI in FriendListGrid.GetComponentsInChildren<FBFriendStatus>())
        {
            if (UI.SelectToggle.enabled && UI.SelectToggle.isOn)
            {
                SelectedFbids.Add(UI.data.id);

                if (SelectedFbids.Count >= 50)
                    break;
            }
        }

        if (SelectedFbids.Count > 0)
        {
            // Stored so that Dim later marks exactly these rows.
            SentFbids = SelectedFbids;
            loadingCircle.SetActive(true);
            // The same localized text serves as message and title, and the result goes to
            // OnFacebookAppRequestSuccess.
            FB.AppRequest(
                StringDataManager.GetString("POPUPS", "SEND_GIFT_BOX"),
                SelectedFbids.ToArray(),
                null,
                null,
                0,
                string.Empty,
                StringDataManager.GetString("POPUPS", "SEND_GIFT_BOX"),
                OnFacebookAppRequestSuccess
             );
        }
    }

    public void OnFacebookAppRequestSuccess(IAppRequestResult result)
    {
        UnityEngine.Debug.Log("OnFacebookAppRequestSuccess : " + result.RawResult);
        loadingCircle.SetActive(false);

        string message = string.Empty;
        if (result != null)
        {
            // A Facebook error is shown in a popup, and processing stops here.
            if (!string.IsNullOrEmpty(result.Error))
            {
                message = "Facebook App Request Error\n" + result.Error;
                PopupManager.Instance.ShowNotificationStorePopup(message);
                return;
            }
            var resultDictionary = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            // A cancelled dialog returns without any server call, and the loading circle stays
            // hidden.
            if (resultDictionary.ContainsKey("cancelled"))
                return;
            // TryGetValue sets requestObj to null when the key is missing, so requestId can be
            // null.
            object requestObj = 0;
            resultDictionary.TryGetValue("request", out requestObj);
            string requestId = (string)requestObj;
            string ToIDs = string.Empty;
            object toObj = 0;
            if (resultDictionary.TryGetValue("to", out toObj))
            {
                ToIDs = (string)toObj;
            }

            // The "to" value is a comma-separated ID list, so "a,b" becomes two entries; without a
            // "to" key the array holds one empty string.
            string[] SendIDList = ToIDs.Split(',');
            loadingCircle.SetActive(true);
            // The loading circle stays on until OnSendNowSuccess or OnSendNowFail hides it.
            ServerManager.Instance.SendProtocol(new SendMysteriousBox(requestId, SendIDList));
        }
        else
        {
            message = "Facebook App Request is null";
            PopupManager.Instance.ShowNotificationStorePopup(message);
            return;
        }
    }

    public void OnSendNowSuccess(string json)
    {        
        loadingCircle.SetActive(false);
        Dim();
    }

    /// <summary>
    /// Shows the message, then still dims the rows from SentFbids that are checked.
    /// </summary>
    public void OnSendNowFail(string message)
    {
        loadingCircle.SetActive(false);
        PopupManager.Instance.ShowNotificationPopup(message);
        Dim();
    }

    /// <summary>
    /// Marks every selected row that was sent as gifted: adds it to the gift save list once,
    /// disables and dims it, then writes the save file. It assumes every child has FBFriendStatus.
    /// </summary>
    void Dim()
    {
        for (int i = FriendListGrid.transform.childCount - 1; i >= 0; i--)
        {
            FBFriendStatus friendStatus = FriendListGrid.transform.GetChild(i).GetComponent<FBFriendStatus>();
            if(friendStatus.SelectToggle.isOn && SentFbids.Contains(friendStatus.data.id))
            {
                if(!SaveDataManager.Instance.GiftBoxSaveDataDic.ContainsKey(friendStatus.data.id))
                {
                    // Stamped with the current local time and keyed by Facebook ID, so a friend is
                    // stored only once.
                    SaveData giftSaveData = new SaveData(friendStatus.data.id, System.DateTime.Now);
                    SaveDataManager.Instance.GiftBoxSaveDataDic.Add(giftSaveData.id, giftSaveData);
                }
                friendStatus.SelectToggle.isOn = false;
                friendStatus.SelectToggle.enabled = false;
                friendStatus.GetComponent<CanvasGroup>().alpha = 0.5f;
            }
        }
        SaveDataManager.Instance.SaveData(SaveDataManager.Type.Gift);
    }

    public void OnSearchChangeValue(string value)
    {
        // A field emptied while the last applied search was longer than one character is ignored
        // and keeps the old filter, unless the change came from OnSearchEndValue. For example,
        // clearing "ab" leaves the rows filtered by "ab", while clearing "a" shows every row.
        if(SearchField.text.Length == 0 && searchFrText.Length > 1 && !sFrInput)
            return;

        sFrInput = false;        
        searchFrText = SearchField.text;

        int searchCount = 0;
        for (int i = 0; i < FriendListGrid.transform.childCount; i++)
        {
            GameObject friendGO = FriendListGrid.transform.GetChild(i).gameObject;
            if (activeTab == TabType.MyFriends)
            {
                FriendStatus friend = friendGO.GetComponent<FriendStatus>();
                if (friend != null)
                {
                    // Matching is a case-insensitive substring test on the nickname, so an empty
                    // search matches every row.
                    if (friend.nickname.ToLower().Contains(searchFrText.ToLower()))
                    {
                        searchCount++;
                        friend.gameObject.SetActive(true);
                    }
                    else
                    {
                        friend.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                FBFriendStatus fbfriend = friendGO.GetComponent<FBFriendStatus>();
                if (fbfriend != null)
                {
                    if (fbfriend.nickname.ToLower().Contains(searchFrText.ToLower()))
                    {
                        searchCount++;
                        fbfriend.gameObject.SetActive(true);
                    }
                    else
                    {
                        fbfriend.gameObject.SetActive(false);
                    }
                }
            }

            // The count label is rewritten for each row and ends with the final total; with no
            // rows it is left unchanged.
            FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "SEARCH_RESULT"), searchCount);
        }

        GetFBListError.gameObject.SetActive(false);
        // No match shows the no-result message and hides Invite.
        if (searchCount <= 0)
        {
            EmptyFriendList.gameObject.SetActive(true);
            EmptyFriendList.text = StringDataManager.GetString("NOTIFICATION", "SEARCH_NO_RESULT");
            InviteButton.SetActive(false);
        }
        else
        {
            EmptyFriendList.gameObject.SetActive(false);
        }
    }

    public void OnSearchEndValue(string value)
    {
        // Restores the last applied search in the field, and the flag lets the resulting change
        // event pass the early return.
        sFrInput = true;
        SearchField.text = searchFrText;        
    }
}
