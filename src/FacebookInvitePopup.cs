/*
 * Shows the player's Facebook friends as checkable rows, sends a Facebook app request to the
 * checked ones, and records each invited name so later lists skip it. Show localizes the texts,
 * resets the panel and asks the server for friend info; OnGetFacebookFriendsInfo then fills the
 * grid over several frames. The login path runs Facebook login, loads the player's Facebook data
 * and signs in to the server before resetting the panel. isBankrupt picks which saved dictionary,
 * BankruptSaveDic or InviteSaveDic, is read and written; Hide sets it back to false, so it must be
 * set again for each bankrupt showing. A successful invite sets _needRefresh, which OnClose uses
 * to refresh the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FacebookInvitePopup : Popup {
	/// <summary>
	/// Called at the end of a successful invite, after the records are saved and the message is
	/// shown; may be left null.
	/// </summary>
	public UnityAction inviteSuccessAction;

	public GameObject facebookLoginPanel;
	public GameObject invitePanel;
	public Text noticeText;
	public Text emptyMss;
	public InputField searchname;
	public Text selectButtonText;
	public Text inviteButtonText;
	public Text nicknameText;

	public Text title;
	public Text contentText;
	public Text warningText;

	/// <summary>
	/// Set by OnSearchEnd; it lets the next change accept an empty field once, and OnSearchChange
	/// then clears it again.
	/// </summary>
	bool nickInputEnd = false;
	public Transform Grid;
	public GameObject circleObj;
	public Scrollbar listScrollbar;

	/// <summary>
	/// Set by a successful invite and cleared by InitInvitePanel; when true, OnClose refreshes the
	/// store scene or reloads the main menu.
	/// </summary>
	public bool _needRefresh = false;
	public int _inviteCount;
	public int _inviteReward;

	/// <summary>
	/// Chooses the bankrupt record or the normal invite record for filtering and saving; Hide
	/// resets it to false.
	/// </summary>
	public bool isBankrupt = false;

    /// <summary>
    /// The last accepted search query, kept so that a field that turns empty can be ignored.
    /// </summary>
    string nickText = string.Empty;
	/// <summary>
	/// The select button starts on SELECT_NONE, which matches the all-checked list that
	/// friendShowList builds.
	/// </summary>
	void SetupString()
	{
		title.text = StringDataManager.GetString("POPUPS", "INVITE_FACEBOOK_FRIENDS_TITLE");
		contentText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_CONTENT");
		warningText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_WARNING");
		emptyMss.text = StringDataManager.GetString("POPUPS", "FB_INVITE_NOFRIEND");
		selectButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_NONE");
		inviteButtonText.text =  StringDataManager.GetString("SCENES", "MAIN_INVITE");
		nicknameText.text =  StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");
		noticeText.text = StringDataManager.GetString("POPUPS", "FB_INVITE_NOTICE");
		noticeText.enabled = true;
	}

	public override void Show() {
		base.Show();
		SetupString();
		InitInvitePanel();	
        ServerManager.Instance.SendProtocol(new GetFacebookFriendsInfo());
	}

    /// <summary>
    /// The json is only logged; the list is built from FacebookManager's cached friend data.
    /// </summary>
    public void OnGetFacebookFriendsInfo(string json)
    {
        Debug.Log(json);
        StartCoroutine(friendShowList());
    }

    /// <summary>
    /// Resets the panel to an empty grid. The scrollbar stays hidden until friendShowList sees more
    /// than six friends, and the empty message here depends only on the cached friend count, not on
    /// what the grid will hold.
    /// </summary>
    void InitInvitePanel()
	{
		invitePanel.SetActive(true);
		facebookLoginPanel.SetActive(false);
		listScrollbar.gameObject.SetActive(false);

		searchname.text = string.Empty;
		selectButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_NONE");
		ClearGrid();

		if(FacebookManager.instance.myFacebookInfo.friends.data.Count>0)
		{
			emptyMss.gameObject.SetActive(false);
			emptyMss.text = string.Empty;
		}
		else
		{
			emptyMss.gameObject.SetActive(true);
			emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
		}

		_needRefresh = false;

	}

	public override void Hide()
	{
		base.Hide ();
		isBankrupt = false;
	}

	public void OnFacebookLoginButtonClick(){		
		circleObj.SetActive(true);//circle
		StartCoroutine(FacebookLoginCoroutine());
	}


	/// <summary>
	/// Waits 0.1 s before hooking the result callbacks and starting login; the callbacks are
	/// assigned, not added, so they replace whatever FacebookManager held.
	/// </summary>
	IEnumerator FacebookLoginCoroutine(){
		FacebookManager manager = FacebookManager.instance;
		yield return new WaitForSeconds(0.1f);
		manager.onAuthResult = OnFacebookLoginSuccess;
		manager.onAuthCancel = OnFacebookLoginCancel;
		manager.Login();
	}

	void OnFacebookLoginSuccess ()
	{
		GetFacebookData();
	}

	void OnFacebookLoginCancel ()
	{
		circleObj.SetActive(false);//circle
	}

	/// <summary>
	/// Without an authorized session the spinner is hidden and nothing else happens.
	/// </summary>
	void GetFacebookData ()
	{
		if(FacebookManager.instance.IsAuth == false){
			circleObj.SetActive(false);//circle
			return;
		}
		FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
		FacebookManager.instance.LoadMyFacebookData(false);

	}

	/// <summary>
	/// The server sign-in only starts once the user info is loaded; each of the two subscriptions
	/// is removed by its own handler when it fires.
	/// </summary>
	void OnGetFacebookDataSuccess()
	{
		if(FacebookManager.instance.IsLoadedUserInfo) {

			FacebookUserInfo userInfo = FacebookManager.instance.myFacebookInfo;
			// FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
			// ignored) always finds a GenderType name.
			GenderType gender = (GenderType)System.Enum.Parse(typeof(GenderType), userInfo.gender, true);

			ServerManager.Instance.ServerLoginAction += this.OnSignInSuccess;
			ServerManager.Instance.OnProfilePictureUpdate += this.OnProfilePictureUpdate;
			ServerManager.Instance.LoginToServerWithFacebook(userInfo.id, userInfo.first_name, userInfo.last_name,
				AccessToken.CurrentAccessToken.TokenString, userInfo.token_for_business, gender, userInfo.email);
		}else{
			circleObj.SetActive(false);
		}
	}

	/// <summary>
	/// Drops its server-login subscription, hides the spinner and resets the panel; it does not
	/// refill the grid itself.
	/// </summary>
	public void OnSignInSuccess(string json)
	{
		ServerManager.Instance.ServerLoginAction -= this.OnSignInSuccess;		
		circleObj.SetActive(false);//circle

		InitInvitePanel();

	}
	/// <summary>
	/// The profile is refreshed only when the main menu is the current scene.
	/// </summary>
	public void OnProfilePictureUpdate(string json)
	{
		ServerManager.Instance.OnProfilePictureUpdate -= this.OnProfilePictureUpdate;
		if( SceneManager.CurrentScene is MainMenuScene)
		{
			MainMenuScene scene = SceneManager.CurrentScene as MainMenuScene;

			scene.PlayerProfile.UpdateUserProfile();
		}
	}

	/// <summary>
	/// After an invite, the store scene is refreshed in place and the main menu is reloaded; other
	/// scenes get no refresh.
	/// </summary>
	public void OnClose(){
		if(_needRefresh){		
			if( SceneManager.CurrentScene is StoreScene )
			{
				StoreScene Scene = SceneManager.CurrentScene as StoreScene;
				Scene.Refresh();
			}
			else if(SceneManager.CurrentScene is MainMenuScene )
			{				
				SceneManager.LoadScene("MainMenuScene");
			}
		}

		Hide();
	}


	//-------------------------for invite 

	IEnumerator friendShowList(){

		// The scrollbar is shown and set to 1 when the cached friend list has more than six
		// entries, even though the rows come from the random invitable subset.
		if (FacebookManager.instance.myFacebookInfo.friends.data.Count > 6)
		{
			listScrollbar.value = 1f;
			listScrollbar.gameObject.SetActive(true);
		}

		InvitableFriends randFriends = FacebookManager.instance.myFacebookInfo.GetRandomInvitableFriends();

		int count = 0;

		// Names already in the mode's saved dictionary are skipped. At most 100 rows are made,
		// because the 101st unsaved friend breaks the loop. Each row waits for a fixed update,
		// which spreads creation over several frames.
		for (int i = 0; i < randFriends.data.Count; i++)
		{
			FacebookFriendData friend = randFriends.data[i];

			Dictionary<string, SaveInviteData> SaveDic = null;

			if(isBankrupt)
			{
				SaveDic = SaveDataManager.Instance.BankruptSaveDic;
			}
			else
			{
				SaveDic = SaveDataManager.Instance.InviteSaveDic;
			}

            if(SaveDic.ContainsKey(friend.name))
            {
                Debug.Log("Ignore: " + friend.name);
            }
            else
            {
                count++;
                if (count > 100)
                {
                    break;
                }

                GameObject g = Instantiate(Resources.Load("Prefabs/FBFriendItem")) as GameObject;
                g.transform.SetParent(Grid);
                g.transform.localScale = new Vector3(1, 1, 1);

                FBFriendItem fbF = g.GetComponent<FBFriendItem>();
                fbF.Initialize(friend);

                yield return new WaitForFixedUpdate();
            }
        }

        // Every row starts checked, so pressing Invite without changes targets the first 50 rows.
        for (int i = 0; i < Grid.childCount; i++)
        {
            FBFriendItem b = Grid.GetChild(i).GetComponent<FBFriendItem>();

            if (b != null)
            {
                b.Checkbox.isOn = true;
            }
        }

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
    }

	/// <summary>
	/// Object.Destroy runs at the end of the frame, so the children still count in Grid.childCount
	/// until then.
	/// </summary>
	public void ClearGrid()
    {
        for (int i = Grid.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(Grid.GetChild (i).gameObject);
		}
    }


	/// <summary>
	/// Collects the ids of checked rows in grid order, stopping at 50, and opens the Facebook
	/// request dialog with no filters, exclusions or extra data; the result goes to
	/// appRequestCallback. With no rows it returns before the spinner is shown.
	/// </summary>
	public void OnInviteBtn()
	{
		SoundManager.instance.PlayButtonSound();

		if(Grid.childCount <=0)
		{
			return;
		}

		circleObj.SetActive(true);//circle

		List<string> friends = new List<string> ();

		for(int i=0; i< Grid.childCount; i++)
		{
			FBFriendItem temp = Grid.GetChild(i).GetComponent<FBFriendItem>();

			if(temp.Checkbox.isOn)
			{
				friends.Add(temp.id);

				if(friends.Count >= 50)
				{
					break;
				}
			}
		}

		FB.AppRequest(StringDataManager.GetString("POPUPS", "INVITE"), friends.ToArray(), null, null, 0, string.Empty, StringDataManager.GetString("POPUPS", "FB_INVITE_FRIENDS"), appRequestCallback);
	}



	/// <summary>
	/// The label names the action of the next press. If it reads SELECT_ALL, every row is checked
	/// and the label becomes SELECT_NONE; otherwise every row is unchecked and the label becomes
	/// SELECT_ALL.
	/// </summary>
	public void OnAllSelectBtn()
	{
		SoundManager.instance.PlayButtonSound();

		if(Grid.childCount <= 0)
		{
			return;
		}

		bool toggle=false;

		if(selectButtonText.text == StringDataManager.GetString("POPUPS", "SELECT_ALL"))
		{
			selectButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_NONE"); 
			toggle=true;
		}
		else
		{
			selectButtonText.text = StringDataManager.GetString("POPUPS", "SELECT_ALL");  
			toggle=false;
		}

		for(int i=0; i< Grid.childCount; i++)
		{
			FBFriendItem temp = Grid.GetChild(i).GetComponent<FBFriendItem>();

			if(temp!=null)
			{
				temp.Checkbox.isOn = toggle;
			}
		}

	}

	/// <summary>
	/// Parses the dialog's raw JSON. A cancelled result does nothing. A result with a request id
	/// and a "to" field is split on commas into recipient ids, so "11,22" gives two ids.
	/// </summary>
	void appRequestCallback (IAppRequestResult result ) 
	{
		Debug.Log("sendInviteMss callback : " + result.RawResult );
		circleObj.SetActive(false);//circle

		if(result!=null){
			var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;
			object obj = 0;
			if (dict.TryGetValue ("cancelled", out obj)) {
				
			} else if (dict.TryGetValue ("request", out obj)) {
				string reqId = (string) obj;

				object toObj =0;

				if (dict.TryGetValue ("to", out toObj)) {
					string ids = (string) toObj;
					string[] idsArr = ids.Split(new char[] {','});					
					InviteScuccess(reqId, idsArr);
                }
			}
		}
	}

	/// <summary>
	/// Reports the request to the server, records and removes the sent rows, saves the mode's
	/// dictionary, updates the empty message, shows a two-second fade message and calls
	/// inviteSuccessAction.
	/// </summary>
	void InviteScuccess (string reqId, string[] ids)
	{
		ServerManager.Instance.SendFacebookInviteData(reqId, ids);

		_needRefresh = true;

		// Only the checked items that were sent (the first 50 in list order) are recorded as
		// invited. A name that is already saved is overwritten.
		int sentEnd = Grid.childCount - 1;
		int sentCount = 0;
		// For example, with 60 checked rows the loop stops at the row that holds the 50th check,
		// and the checked rows after it stay in the grid without being recorded.
		for(int j=0; j< Grid.childCount; j++)
		{
			if(Grid.GetChild(j).GetComponent<FBFriendItem>().Checkbox.isOn && ++sentCount >= 50)
			{
				sentEnd = j;
				break;
			}
		}

		for(int i= sentEnd; i>=0 ; i--)
		{
			FBFriendItem temp = Grid.GetChild(i).GetComponent<FBFriendItem>();

			if(temp.Checkbox.isOn)
			{
				// Each record stores the row's full name together with the local time of the
				// invite.
				SaveInviteData saveT = new SaveInviteData(temp.userFullName, System.DateTime.Now);

				if(isBankrupt)
				{
					SaveDataManager.Instance.BankruptSaveDic[saveT.name] = saveT;
				}
				else
				{
					SaveDataManager.Instance.InviteSaveDic[saveT.name] = saveT;
				}

				GameObject.Destroy(Grid.GetChild(i).gameObject);

			}
		}

		if(isBankrupt)
		{
			SaveDataManager.Instance.SaveData(SaveDataManager.Type.Bankrupt);
		}
		else
		{
			SaveDataManager.Instance.SaveData(SaveDataManager.Type.Invite);
		}


		if(Grid.childCount>0)
		{
			emptyMss.gameObject.SetActive(false);
			emptyMss.text = string.Empty;

		}
		else
		{
			emptyMss.gameObject.SetActive(true);
			emptyMss.text = StringDataManager.GetString("POPUPS", "FACEBOOK_INVITE_FR_EMPTY");
		}
		PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("POPUPS", "INVITE_SUCCESS"), new Color( 124f / 255f, 239f / 255f, 1f), 2f);

		if(inviteSuccessAction != null)
		{
			inviteSuccessAction();
		}

	}

	/// <summary>
	/// Rebuilds the grid from the search field's text rather than from value. An empty field is
	/// ignored while the previous query had two or more characters, unless OnSearchEnd ran since;
	/// in that case the grid keeps the last results.
	/// </summary>
	public void OnSearchChange(string value)
	{

		if( searchname.text.Length==0 && nickText.Length>1 && !nickInputEnd )
		{
			return;
		}
		else
		{
			nickInputEnd = false;
			nickText =searchname.text;
		}

		ClearGrid();

		bool empty = true;
		int count = 0;

		foreach(FacebookFriendData friend in FacebookManager.instance.myFacebookInfo.invitable_friends.data)
		{
			// Search filters on the saved dictionary for the current mode. It also lists
			// invitable_friends, not the random subset.
			if((isBankrupt ? SaveDataManager.Instance.BankruptSaveDic : SaveDataManager.Instance.InviteSaveDic).ContainsKey(friend.name))
			{
				Debug.Log("Ignore: " + friend.name);
				continue;
			}

			// The match is a case-insensitive substring test, so an empty query matches every
			// name. Search rows start unchecked, and the list stops at 100.
			if(friend.name.ToLower().Contains(nickText.ToLower()))
			{
				GameObject g = Instantiate(Resources.Load("Prefabs/FBFriendItem")) as GameObject;
				g.transform.SetParent(Grid);
				g.transform.localScale = new Vector3(1, 1, 1);

				FBFriendItem fbF = g.GetComponent<FBFriendItem>();
				fbF.Initialize(friend);

				fbF.Checkbox.isOn = false;
				empty = false;

				count++;
				if(count >= 100)
				{
					break;
				}
			}
		}

		if(empty)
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

	/// <summary>
	/// Marks editing as finished and puts the last accepted query back into the field.
	/// </summary>
	public void OnSearchEnd(string value)
	{
		nickInputEnd = true;
		searchname.text =nickText;
	}
}
