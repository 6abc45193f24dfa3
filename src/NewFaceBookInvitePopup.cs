/*
 * Runs a popup that lists Facebook friends the player can invite, lets the player filter and check
 * them, and sends a Facebook app request for the checked ones. Show fills the labels and rebuilds
 * the friend grid from FacebookManager's cached info. When that info is missing, it first loads
 * it, or runs a chain of Facebook login, data load and game-server sign-in. Friend rows are prefab
 * instances under Grid, and inviting, select-all, search and the reward text all read checkbox
 * state straight from Grid's children. Names saved in SaveDataManager's InviteSaveDic are left out
 * of the list, and a successful request adds the sent names there. SetData must have been called
 * before the list finishes building, because the reward text reads inviteData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;

using Facebook.MiniJSON;

public class NewFaceBookInvitePopup : Popup
{
    /// <summary>
    /// Optional callback that Hide runs before the base class hides the popup.
    /// </summary>
    public UnityAction CloseAction;
    public GameObject facebookLoginPanel;

    public Text emptyMss;
    public InputField searchname;
    public Text inviteButtonText;
    public Toggle selectAllToggle;
    public Text selectAllText;

    public Text nicknameText;
    public Text title;
    public Text contentText;
    public Text rewardText;

    /// <summary>
    /// Together with nickText, lets OnSearchChange ignore a change to an empty field while the last
    /// search had two or more characters and editing has not ended; OnSearchEnd then puts nickText
    /// back into the field.
    /// </summary>
    private bool nickInputEnd;
    private string nickText = string.Empty;

    public Transform Grid;

    public GameObject circleObj;
    public Scrollbar listScrollbar;
    /// <summary>
    /// Set by InviteScuccess after a send and cleared by each InitInvitePanel; OnClose uses it to
    /// decide whether the current scene must be refreshed.
    /// </summary>
    public bool _needRefresh;
    /// <summary>
    /// Holds total, each, max and the invited count; SetRewardText caps the reward by max minus
    /// invite, and OnInviteSeccess updates invite from the server reply.
    /// </summary>
    private NewFaceBookInviteData inviteData;
    public int _inviteCount;
    public int _inviteReward;

    public override void Show()
    {
        base.Show();

        //Show 전에 필요한 초기화는 여기서
        SetupString();
        // Runs after SetupString because some of its branches overwrite the emptyMss text that
        // SetupString just set.
        InitInvitePanel();
    }

    public override void Hide()
    {
        //꼭 닫히기 전에 필요한 처리가 있을때만
        if (CloseAction != null)
        {
            CloseAction();
        }

        base.Hide();
    }

    /// <summary>
    /// Fills the localized title with the total and the content with the per-friend and maximum
    /// amounts, all formatted by ConvertDisplayNumber, and keeps the data for later reward
    /// calculations.
    /// </summary>
    public void SetData(NewFaceBookInviteData data)
    {
        this.inviteData = data;
        string str = StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_TITLE");
        string total = CapsaUtilities.ConvertDisplayNumber(data.total);
        this.title.text = string.Format(str, total);
        string str2 = StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_CONTENT");
        string each = CapsaUtilities.ConvertDisplayNumber(data.each);
        string max = CapsaUtilities.ConvertDisplayNumber(data.max);
        this.contentText.text = string.Format(str2, each, max);
    }

    private void SetupString()
    {
        emptyMss.text = StringDataManager.GetString("POPUPS", "FB_INVITE_NOFRIEND");
        inviteButtonText.text = StringDataManager.GetString("SCENES", "MAIN_INVITE");
        nicknameText.text = StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");
        selectAllText.text = StringDataManager.GetString("SCENES", "FRIEND_SELECTALL");
    }

    /// <summary>
    /// Resets the panel (login panel and scrollbar hidden, search cleared, grid emptied), then
    /// picks one of three cases. If friend info was never loaded, it shows the error text and
    /// requests a load. If it is loaded with at least one friend, it builds the list. If it is
    /// loaded with no friends, it shows the empty text.
    /// </summary>
    private void InitInvitePanel()
    {
        facebookLoginPanel.SetActive(false);
        listScrollbar.gameObject.SetActive(false);
        searchname.text = string.Empty;

        // Unity's Destroy takes effect at the end of the frame, so removed rows are still counted
        // by Grid.childCount until then.
        ClearGrid();

        if (!FacebookManager.instance.IsLoadedUserInfo) // 정보를 처음 열었는데 불러온 기록이 없으면 가져옴.
        {
            emptyMss.gameObject.SetActive(true);
            emptyMss.text = StringDataManager.GetString("NOTIFICATION", "GET_FB_LIST_ERROR");

            GetFBFriends();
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
                emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
            }
        }

        _needRefresh = false;
    }

    /// <summary>
    /// Hides the empty message, then builds the rows in a coroutine that adds one row per fixed
    /// update.
    /// </summary>
    public void ShowFreindsList()
    {
        emptyMss.gameObject.SetActive(false);
        emptyMss.text = string.Empty;

        StartCoroutine(friendShowList());
    }

    #region FB login


    #region 친구 정보 불러오기

    /// <summary>
    /// When authenticated, registers the finish handler by assignment, replacing any earlier one,
    /// and reloads Facebook data. Otherwise it calls the finish handler directly, which does
    /// nothing unless info is already loaded, so the error text stays.
    /// </summary>
    public void GetFBFriends()
    {
        Debug.Log("GetFBFriends");

        if(FacebookManager.instance.IsAuth) // 이미 로그인 되있으면 
        {
            FacebookManager.instance.onLoadMyFacebookInfo = () =>
            {
                OnGetFBFriendsFinish();
            };
            FacebookManager.instance.LoadMyFacebookData(false);
        }
        else
        {
            OnGetFBFriendsFinish();
        }
    }

    public void OnGetFBFriendsFinish()
    {
        // 현재 있는 리스트도 다시 갱신하고 싶을수도 있기 때문에 다시 불러오는 절차는 밖에서 처리.

        if (FacebookManager.instance.IsLoadedUserInfo)
        {
            ShowFreindsList();
        }
    }

    #endregion

    // Facebook 로그인 버튼 클릭
    public void OnFacebookLoginButtonClick()
    {
        circleObj.SetActive(true);
        StartCoroutine(FacebookLoginCoroutine());
    }

    IEnumerator FacebookLoginCoroutine()
    {
        FacebookManager manager = FacebookManager.instance;

        yield return new WaitForSeconds(0.1f);

        // Both callbacks are assigned before Login, so whichever result comes back reaches this
        // popup and replaces earlier handlers.
        manager.onAuthResult = OnFacebookLoginSuccess;
        manager.onAuthCancel = OnFacebookLoginCancel;
        manager.Login();
    }

    void OnFacebookLoginSuccess()
    {
        GetFacebookData();
    }

    void OnFacebookLoginCancel()
    {
        circleObj.SetActive(false);
    }

    /// <summary>
    /// Checks authentication again: on failure it only hides circleObj; on success it loads the
    /// user data and continues in OnGetFacebookDataSuccess.
    /// </summary>
    void GetFacebookData()
    {
        if (!FacebookManager.instance.IsAuth) // 로그인 실패
        {
            circleObj.SetActive(false);
        }
        else
        {
            FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
            FacebookManager.instance.LoadMyFacebookData(false);
        }
    }

    // 페이스북 유저정보를 불러온 후 액션을 나눔.
    void OnGetFacebookDataSuccess()
    {
        if (FacebookManager.instance.IsLoadedUserInfo)
        {
            var fb = FacebookManager.instance.myFacebookInfo;

            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            GenderType gender = (GenderType)Enum.Parse(typeof(GenderType), fb.gender, true);
            // Both handlers are added with += and each removes itself on its first call, so a
            // later login does not run them twice.
            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.OnProfilePictureUpdate += OnProfilePictureUpdate;
            // Sends the Facebook id, names, current access token, business token, parsed gender
            // and email to the game server; OnSignInSuccess follows.
            ServerManager.Instance.LoginToServerWithFacebook(fb.id, fb.first_name, fb.last_name,
                   AccessToken.CurrentAccessToken.TokenString, fb.token_for_business, gender, fb.email);
        }
        else
        {
            circleObj.SetActive(false);
        }
    }

    public void OnSignInSuccess(string json)
    {
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;
        circleObj.SetActive(false);
        
        // Sign-in is done and user info is loaded, so rebuilding the panel now reaches the
        // friend-list branch.
        InitInvitePanel();
    }

    public void OnProfilePictureUpdate(string json)
    {
        ServerManager.Instance.OnProfilePictureUpdate -= OnProfilePictureUpdate;

        // Only the main menu's player profile is refreshed; in any other scene the picture update
        // is ignored.
        if (SceneManager.CurrentScene is MainMenuScene)
        {
            var mainMenu = SceneManager.CurrentScene as MainMenuScene;
            mainMenu.PlayerProfile.UpdateUserProfile();
        }
    }

    #endregion

    public void OnClose()
    {
        // After a send, a store scene refreshes in place and a main menu scene is reloaded whole;
        // other scenes get nothing.
        if (_needRefresh)
        {
            if(SceneManager.CurrentScene is StoreScene)
            {
                StoreScene _store = SceneManager.CurrentScene as StoreScene;
                _store.Refresh();
            }
            else if(SceneManager.CurrentScene is MainMenuScene)
            {
                SceneManager.LoadScene("MainMenuScene");
            }
        }

        Hide();
    }

    IEnumerator friendShowList()
    {
        // The scrollbar is shown only for more than 6 friends, counted from friends.data rather
        // than from the random invitable list below.
        if (FacebookManager.instance.myFacebookInfo.friends.data.Count > 6)
        {
            this.listScrollbar.value = 1.0f;
            this.listScrollbar.gameObject.SetActive(true);
        }

        var randFriends = FacebookManager.instance.myFacebookInfo.GetRandomInvitableFriends();

        int cnt = 0;

        for (int i = 0; i < randFriends.data.Count; i++)
        {
            var friend = randFriends.data[i];

            // Friends already saved by name in InviteSaveDic are skipped and do not count toward
            // the row limit.
            if(SaveDataManager.Instance.InviteSaveDic.ContainsKey(friend.name))
            {
                Debug.Log("Ignore: " + friend.name);
                continue;
            }

            // cnt counts only friends not skipped, and the break fires on the 101st, so at most
            // 100 rows are built.
            cnt++;
            if (cnt > 100)
            {
                break;
            }

            var go = Instantiate(Resources.Load("Prefabs/NewFBFriendItem")) as GameObject;
            go.transform.SetParent(Grid);
            go.transform.localScale = new Vector3(1f, 1f, 1f);

            var fbF = go.GetComponent<FBFriendItem>();
            fbF.Initialize(friend);
            // New rows copy the select-all toggle, so a list rebuilt with select-all on starts
            // fully checked.
            fbF.Checkbox.isOn = selectAllToggle.isOn;

            yield return new WaitForFixedUpdate();
        }

        if (inviteData.invite < inviteData.max)
        {
            SetRewardText();
        }
        else
        {
            rewardText.text = string.Empty;
        }


        // The empty text is chosen from the rows actually created, so a list where every friend is
        // already saved shows it.
        if(Grid.childCount > 0)
        {
            emptyMss.gameObject.SetActive(false);
            emptyMss.text = string.Empty;
        }
        else
        {
            emptyMss.gameObject.SetActive(true);
            emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
        }
    }

    #region 초기화 함수들

    public void ClearGrid()
    {
        for (int i = Grid.childCount - 1; i >= 0; i--)
        {
            Destroy(Grid.GetChild(i).gameObject);
        }
    }
    #endregion

    #region 버튼 함수들

    /// <summary>
    /// Collects the ids of checked rows in grid order and stops at 50; with 70 checked, only the
    /// first 50 are sent. An empty grid returns before circleObj is shown.
    /// </summary>
    public void OnInviteBtn()
    {
        SoundManager.instance.PlayButtonSound();

        if (Grid.childCount <= 0) { return; }

        circleObj.SetActive(true);
        
        List<string> ids = new List<string>();
        for(int i=0; i < Grid.childCount; i++)
        {
            var item = Grid.GetChild(i).GetComponent<FBFriendItem>();
            if(item.Checkbox.isOn)
            {
                ids.Add(item.id);

                if(ids.Count >= 50)
                {
                    break;
                }
            }
        }

        // Arguments are message, recipient ids, no filters, no excluded ids, a max recipients of
        // 0, empty data, a title, and the callback.
        FB.AppRequest(StringDataManager.GetString("POPUPS", "INVITE"),
            ids.ToArray(),
            null,
            null,
            0,
            string.Empty,
            StringDataManager.GetString("POPUPS", "FB_INVITE_FRIENDS"),
            appRequestCallback);
    }

    /// <summary>
    /// Parses RawResult as a JSON object. A "cancelled" key ends here; otherwise both "request" and
    /// "to" are needed to record the invite, and any other shape is ignored.
    /// </summary>
    void appRequestCallback(IAppRequestResult result)
    {
        Debug.Log("sendInviteMss callback : " + result.RawResult);
        circleObj.SetActive(false);

        if (result != null)
        {
            var responseObject = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            object obj = 0;

            if(responseObject.TryGetValue("cancelled", out obj))
            {
                return;
            }
            else if(responseObject.TryGetValue("request", out obj))
            {
                string requestId = (string)obj;

                if (responseObject.TryGetValue("to", out obj))
                {
                    string ids = (string)obj;
                    // "to" is a comma-separated id string, so "11,22" becomes two ids.
                    string[] arrayIDs = ids.Split(',');

                    InviteScuccess(requestId, arrayIDs);

                }

            }

        }

    }

    /// <summary>
    /// Checked items up to the 50 that were sent are saved and removed here.
    /// </summary>
    void InviteScuccess(string reqId, string[] ids)
    {
        // Reports the request id and recipient ids to the server. It then finds the index of the
        // 50th checked row (n counts checked rows), or keeps the last index when fewer than 50 are
        // checked. Every checked row from there down to 0 is saved by full name with the current
        // time and destroyed. With checked rows at 0, 2 and 5, all three go.
        ServerManager.Instance.SendProtocol(new InviteFacebookFriends_v15(reqId, ids));
        _needRefresh = true;

        int cnt = 0;
        int lastSent = Grid.childCount - 1;
        for (int i = 0, n = 0; i < Grid.childCount; i++)
        {
            if (Grid.GetChild(i).GetComponent<FBFriendItem>().Checkbox.isOn && ++n >= 50) { lastSent = i; break; }
        }
        for(int i = lastSent; i >= 0; i--)
        {
            var item = Grid.GetChild(i).GetComponent<FBFriendItem>();
            if (item.Checkbox.isOn)
            {
                SaveInviteData _saveInvite = new SaveInviteData(item.userFullName, DateTime.Now);
                // A name that is already saved is overwritten.
                SaveDataManager.Instance.InviteSaveDic[_saveInvite.name] = _saveInvite;

                Destroy(Grid.GetChild(i).gameObject);
                cnt++;
            }
        }

        // Persists the invite save data once, after all entries are written.
        SaveDataManager.Instance.SaveData(SaveDataManager.Type.Invite);

        if (Grid.childCount > 0)
        {
            emptyMss.gameObject.SetActive(false);
            emptyMss.text = string.Empty;
        }
        else
        {
            emptyMss.gameObject.SetActive(true);
            emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
        }

        PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("POPUPS", "INVITE_SUCCESS"), new Color(0.4862745f, 0.9372549f, 1f), 2);
    }

    /// <summary>
    /// Shows the server message in the active language, using the language enum as the array index,
    /// and stores the server's invited count. Only in FriendsScene does it also update the friends
    /// window's daily mission info and reset the reward text to 0, or clear it at the cap.
    /// </summary>
    public void OnInviteSeccess(InviteFacebookFriendsData data)
    {
        PopupManager.Instance.ShowFadeMessagePopup(data.Message[(int)StringDataManager.ActiveLanguages], Color.white, 2);

        inviteData.invite = data.InvitedCnt;

        if (SceneManager.CurrentScene is FriendsScene)
        {
            var _scene = SceneManager.CurrentScene as FriendsScene;
            _scene.inviteWindow.SetDailyMissionInfo(inviteData);

            if (inviteData.invite < inviteData.max)
            {
                string str = StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_YOUR_REWARD");
                rewardText.text = string.Format(str, 0);
            }
            else
            {
                rewardText.text = string.Empty;
            }
        }

    }

    public void OnInviteFail(InviteFacebookFriendsData data)
    {
        PopupManager.Instance.ShowFadeMessagePopup(data.Message[(int)StringDataManager.ActiveLanguages], Color.white, 4);
    }


    /// <summary>
    /// Rebuilds the grid from the full invitable_friends list using a case-insensitive substring
    /// match, skipping saved names. Rows start unchecked, and the loop stops after the 100th match.
    /// An empty search matches every name, because Contains("") is true.
    /// </summary>
    public void OnSearchChange(string value)
    {
        if (searchname.text.Length == 0 && nickText.Length > 1 && nickInputEnd == false)
        {
            return;
        }
        nickInputEnd = false;
        nickText = searchname.text;

        ClearGrid();

        // Despite its name, found stays true only when no row was added, and that case shows the
        // empty text.
        bool found = true;
        int cnt = 0;
        foreach (FacebookFriendData f in FacebookManager.instance.myFacebookInfo.invitable_friends.data)
        {
            if (SaveDataManager.Instance.InviteSaveDic.ContainsKey(f.name))
            {
                Debug.Log("Ignore: " + f.name);
                continue;
            }

            if (f.name.ToLower().Contains(nickText.ToLower()))
            {
                GameObject go = Instantiate(Resources.Load("Prefabs/NewFBFriendItem")) as GameObject;
                go.transform.SetParent(Grid);
                go.transform.localScale = new Vector3(1f, 1f, 1f);

                var fbF = go.GetComponent<FBFriendItem>();
                fbF.Initialize(f);
                fbF.Checkbox.isOn = false;
                found = false;

                cnt++;
                if (cnt >= 100)
                {
                    break;
                }
            }
        }

        if (found == true)
        {
            emptyMss.gameObject.SetActive(true);
            emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
        }
        else
        {
            emptyMss.gameObject.SetActive(false);
            emptyMss.text = string.Empty;
        }
    }

    public void OnSearchEnd(string value)
    {
        nickInputEnd = true;
        searchname.text = nickText;
    }

    /// <summary>
    /// Copies the toggle state to every row that has an FBFriendItem, then recomputes or clears the
    /// reward text.
    /// </summary>
    public void OnSelectAllCheck()
    {
        SoundManager.instance.PlayButtonSound();

        FBFriendItem item;
        for (int i = 0; i < Grid.childCount; i++)
        {
            item = Grid.GetChild(i).GetComponent<FBFriendItem>();
            if (item != null)
            {
                item.Checkbox.isOn = selectAllToggle.isOn;
            }
        }

        if (inviteData.invite < inviteData.max)
        {
            SetRewardText();
        }
        else
        {
            rewardText.text = string.Empty;
        }
    }

    /// <summary>
    /// Counts every checked row, with no 50 limit, caps the count at max minus invite, and
    /// multiplies by each as a long. For example, each 1000, max 10, invite 7 and 5 checked give 3
    /// rows and 3000.
    /// </summary>
    void SetRewardText()
    {
        string str = StringDataManager.GetString("POPUPS", "NEW_INVITE_FB_FRIENDS_YOUR_REWARD");

        long _each = inviteData.each;
        int _max = inviteData.max;
        int _invite = inviteData.invite;

        int _fbFriend = 0;
        for (int i = 0; i < Grid.childCount; i++)
        {
            var item = Grid.GetChild(i).GetComponent<FBFriendItem>();
            if (item.Checkbox.isOn)
            {
                _fbFriend++;
            }
        }

        int _leftCnt = _max - _invite;
        if (_fbFriend > _leftCnt) _fbFriend = _leftCnt;

        long _rewardTotal = _each * _fbFriend;
        string _rewardStr = CapsaUtilities.ConvertDisplayNumber(_rewardTotal);

        this.rewardText.text = string.Format(str, _rewardStr);
    }

    /// <summary>
    /// Recomputes the reward text from the current checkboxes, or clears it once the invited count
    /// has reached max.
    /// </summary>
    public void OnCheck()
    {
        if (inviteData.invite < inviteData.max)
        {
            SetRewardText();
        }
        else
        {
            rewardText.text = string.Empty;
        }
    }

    #endregion
}
