/*
 * Drives the friends screen: four tab panels (friend list, incoming requests, player search and
 * invites), each filled from server replies that arrive through ServerManager events. Start
 * localizes the labels first. For a Facebook-type account that is not yet authorized, it then runs
 * a silent Facebook login and server sign-in before Init picks the opening tab. The list and
 * request flows share one pattern: a one-shot list handler stores the deserialized entries,
 * subscribes one pair of profile handlers after clearing every pair, and asks for profiles by
 * player ID; the profile handler builds one row per entry and then downloads portraits one after
 * another. Update tracks whether each grid has stopped moving, so IsVisibleFriendListObject and
 * IsVisibleFriendRequestListObject report a rect only once its grid has settled. Tab switches and
 * OnLeaveScene stop this object's coroutines, and OnLeaveScene also detaches the server event
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Core;

#pragma warning disable 0649    // warning CS0649: Field 'name' is never assigned to, and will always have its default value 'value'
public class FriendsScene : Scene
{
	/// <summary>
	/// Set in Start, so it points at the most recently started friends scene.
	/// </summary>
	public static FriendsScene Instance;

	private const float STOP_CHECK_TIME_SEC = 0.1f;
	private const int MAX_GENERATE_FRIEND_STATUS_PER_FRAME = 4;
	/// <summary>
	/// These three messages are static and stay null until SetupString fills them from the string
	/// tables in Start; the list and search handlers read them later.
	/// </summary>
	private static string EMPTY_FRIENDS_LIST_MESSAGE;
	private static string SEARCH_FRIENDS_MESSAGE;
	private static string SEARCH_FALSE_MESSAGE;

	[SerializeField] private RectTransform _friendListGridRectTransform;
	[SerializeField] private RectTransform _friendRequestListGridRectTransform;
	/// <summary>
	/// Positions from the previous frame; Update compares each grid's current position against
	/// these to restart its stop-check countdown.
	/// </summary>
	private Vector3 _storedFriendListGridPosition;
	private Vector3 _storedFriendRequestListPosition;

	//Friends
	public GridLayoutGroup FriendListGrid;
	public GridLayoutGroup FriendRequestListGrid;
	public FriendsWindow friendsWindow;
	public GameObject FriendRequest;
	public GameObject SearchFriend;
	public InviteWindow inviteWindow;
	public GameObject SignUpWindow;

	public Text EmptyFriendList;
	public Text EmptyFriendRequest;

	public Text GetFBListError;
	public GameObject InviteButton;
	public GameObject RetryButton;
	public Text InviteButtonText;
	public Text RetryButtonText;

	public InputField SearchPlayerField;

	public GameObject FriendStatusPrefab;
	public GameObject RequestedFriendStatusPrefab;

	public ScrollRect FriendListScroll;
	public ScrollRect FriendRequestScroll;

	public Text FriendCount;
	public Text FriendRequestCount;

	public FriendStatus SearchFriendStatus;
	public Text SearchErrorMessage;

	//Languages
	public Text FriendListBtnText;
	public Text FriendRequestBtnText;
	public Text SearchBtnText;
	public Text InviteBtnText;
	public Text SignUpNowBtnText;
	public Text InviteNowBtnText;
	public Text AcceptAllBtnText;

	/// <summary>
	/// Last non-empty search text that was kept; ProcessSearchFriend writes it back into the field
	/// before searching.
	/// </summary>
	private string searchPlText = string.Empty;
	/// <summary>
	/// True right after a search is submitted, so the next change to the field is always accepted
	/// into searchPlText even when it empties the field.
	/// </summary>
	private bool sPlInput = false;
	public Image feedBg;

	public GameObject LoadingCircle;

	[SerializeField] private RectTransform _friendsViewMaskRectTransform;
	/// <summary>
	/// Screen-space area that counts as visible, computed once in Init from the mask's position and
	/// size.
	/// </summary>
	public Rect _visibleRect = new Rect();

	public Image _titleImage;
	public Image _backButtonImage;
	public Button _backButtonButton;
	public Text _nicknameText;
	public Text _nicknameSearchText;

	public Sprite _sprTitle;
	public Sprite _sprTitle_cn;
	public Sprite _sprBack_00;
	public Sprite _sprBack_01;
	public Sprite _sprBack_00_cn;
	public Sprite _sprBack_01_cn;

	[Space]
	public Toggle FriendListTab;
	public Toggle FriendRequestTab;
	public Toggle SearchPlayerTab;
	public Toggle InviteFriendTab;
	public Button AcceptAllButton;

	/// <summary>
	/// Kept between the friend-list reply and the profile reply, because OnGetPlayerProfileArray
	/// reads it by index to build the rows.
	/// </summary>
	private List<FriendStatusData> friendStatusDatas;
	/// <summary>
	/// Kept between the request-list reply and the profile reply; OnGetPlayerProfileArrayRequest
	/// pairs it by index with the returned profiles.
	/// </summary>
	private List<FriendRequestResponse> friendRequestResponses;

	public Text SignUpNoticeText;

	private int _loadedFriendStatusCount = 0;

	/// <summary>
	/// Seconds left before each grid counts as still; reset to STOP_CHECK_TIME_SEC whenever that
	/// grid moves, and counted down in Update.
	/// </summary>
	private float _remainFriendListGridStopCheckTimeSec = 0;
	private float _remainFriendRequestListGridStopCheckTimeSec = 0;

	/// <summary>
	/// Fills every tab label and message from the string tables and picks the title and back-button
	/// sprites by language. It must run before any handler shows EMPTY_FRIENDS_LIST_MESSAGE,
	/// SEARCH_FRIENDS_MESSAGE or SEARCH_FALSE_MESSAGE.
	/// </summary>
	void SetupString()
	{
		FriendListBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_MYFRIENDS");
		FriendRequestBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_REQUESTED");
		SearchBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_SEARCH");
		InviteBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_INVITE");
		EMPTY_FRIENDS_LIST_MESSAGE = StringDataManager.GetString("NOTIFICATION", "EMPTY_FRIENDS_LIST_MESSAGE");
		SEARCH_FRIENDS_MESSAGE = StringDataManager.GetString("NOTIFICATION", "SEARCH_FRIENDS_MESSAGE");
		SEARCH_FALSE_MESSAGE = StringDataManager.GetString("NOTIFICATION", "SEARCH_FALSE_MESSAGE");
		EmptyFriendRequest.text = StringDataManager.GetString("SCENES", "FRIEND_REQUESTED_EMPTY");
		InviteNowBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_INVITENOW");
		SignUpNowBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_SIGNUPNOW");
		AcceptAllBtnText.text = StringDataManager.GetString("SCENES", "FRIEND_ACCEPTALL");
		SignUpNoticeText.text = StringDataManager.GetString("POPUPS", "FRIEND_SIGNUPNOTICE");
		InviteButtonText.text = StringDataManager.GetString("SCENES", "FB_INVITE_BTN");
		_nicknameText.text = StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");
		_nicknameSearchText.text = StringDataManager.GetString("SCENES", "FRIEND_NICKNAME");

		// For CN, the title and both back-button states use the _cn sprites; any other language
		// uses the default set.
		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			_titleImage.sprite = _sprTitle_cn;
			// SetNativeSize resizes the title image to the pixel size of the sprite just assigned,
			// because the two language sprites can differ in size.
			_titleImage.SetNativeSize();
			_backButtonImage.sprite = _sprBack_01_cn;
			// Assigning a new SpriteState replaces the whole struct, so only the pressed sprite is
			// set and the other transition sprites are left empty.
			_backButtonButton.spriteState = new SpriteState
			{
				pressedSprite = _sprBack_00_cn
			};
		}
		else
		{
			_titleImage.sprite = _sprTitle;
			_titleImage.SetNativeSize();
			_backButtonImage.sprite = _sprBack_01;
			_backButtonButton.spriteState = new SpriteState
			{
				pressedSprite = _sprBack_00
			};
		}
	}

	/// <summary>
	/// Start sets Instance and the strings, then either calls Init directly or reaches Init at the
	/// end of the Facebook login chain. In that chain, success and failure both finish in
	/// OnFacebookLoginFinish.
	/// </summary>
	void Start()
	{
		Instance = this;

		SetupString();

		// Only a Facebook-type account that has no live Facebook authorization takes the silent
		// login path; every other account opens the screen at once.
		if (ServerManager.Instance.PlayerData.LoginType.Equals("Facebook") &&
			!FacebookManager.instance.IsAuth)
		{
			Debug.Log("facebook login silently");
			StartCoroutine(FacebookLoginCoroutine());
		}
		else
		{
			Init();
		}
	}

	/// <summary>
	/// Init runs once the player's login state is settled. It refreshes counts, opens the tab
	/// stored in GlobalVariables.selectedFriendsTab, works out the visible area, and hooks up the
	/// search result handler.
	/// </summary>
	void Init()
	{
		UpdateMessageAndFriendCount();
		

		// The invite tab's toggle is set right away, but the invite panel itself appears only when
		// OnGetInviteInfo runs with the invite data.
		if (GlobalVariables.selectedFriendsTab == FriendsTab.InviteFacebookFriends)
		{
			InviteFriendTab.isOn = true;
			ShowInviteWindow(false);
		}
		else
		{
			FriendListTab.isOn = true;
			ShowFriendListWindow(false);
		}

		// Resets the backing field directly, so the loadedFriendStatusCount setter's logging is
		// skipped.
		_loadedFriendStatusCount = 0;

		// The visible area spans 0.8 of the mask width on each side of the mask position, and
		// twice 0.8 of its height above and below. For example, a mask at (0,0) with sizeDelta
		// (1000,400) gives min (-800,-640) and max (800,640).
		Vector2 pos = _friendsViewMaskRectTransform.position;
		Vector2 gridSize = _friendsViewMaskRectTransform.sizeDelta * 0.8f;
		_visibleRect.min = new Vector2(pos.x - gridSize.x, pos.y - gridSize.y * 2f);
		_visibleRect.max = new Vector2(pos.x + gridSize.x, pos.y + gridSize.y * 2f);

		// OnLeaveScene removes this subscription; HandleSearchPlayer receives the results of
		// searches that ProcessSearchFriend sends.
		ServerManager.Instance.OnGetSearchFriendResult += HandleSearchPlayer;

		ServerManager.Instance.SendProtocol(new GetFacebookFriendSavingReward());

		TapjoyIntegration.enterFriendsPlacement();
	}

	//  Process search when input something
	public void ProccessSearchFriendChange(string value)
	{
		if (SearchPlayerField.text.Length == 0 && searchPlText.Length > 1 && !sPlInput)
		{
			return;
		}

		sPlInput = false;
		searchPlText = SearchPlayerField.text;
	}

	//  Process search when press enter
	public void ProcessSearchFriend(string nickname)
	{
		// Marks the submit, so ProccessSearchFriendChange accepts the next change even if it
		// empties the field.
		sPlInput = true;
		SearchPlayerField.text = searchPlText;

		// An empty query sends nothing and shows the search prompt instead.
		if (string.IsNullOrEmpty(SearchPlayerField.text))
		{
			Debug.Log("hide loading circle");
			LoadingCircle.SetActive(false);

			SearchErrorMessage.gameObject.SetActive(true);
			SearchErrorMessage.text = SEARCH_FRIENDS_MESSAGE;
		}
		else
		{
			Debug.Log("show loading circle");
			LoadingCircle.SetActive(true);

			// Sends the nickname under the key "nick" in a "SearchUser" extension request; the
			// loading circle stays up until HandleSearchPlayer runs.
			SFSObject sfsObject = new SFSObject();
			sfsObject.PutUtfString("nick", SearchPlayerField.text);
			ServerManager.Instance.MasterServer.Send(new ExtensionRequest("SearchUser", sfsObject));
		}
	}

	/// <summary>
	/// Walks the children from last to first. Destroy is deferred to the end of the frame, so the
	/// old rows still count in childCount until then.
	/// </summary>
	void EmptyGrid(GridLayoutGroup targetGrid)
	{
		for (int ite = targetGrid.transform.childCount - 1; ite >= 0; ite--)
		{
			Destroy(targetGrid.transform.GetChild(ite).gameObject);
		}
	}

	/// <summary>
	/// A grid counts as still only after its position has stayed unchanged for STOP_CHECK_TIME_SEC.
	/// For example, with a 0.1 s window at 60 fps, about 6 unmoved frames are needed after
	/// scrolling stops. Until then, the IsVisible checks return false. The back key is read here,
	/// once a frame.
	/// </summary>
	void Update()
	{
		if (_storedFriendListGridPosition != _friendListGridRectTransform.position)
		{
			_remainFriendListGridStopCheckTimeSec = STOP_CHECK_TIME_SEC;
		}
		else if (_remainFriendListGridStopCheckTimeSec > 0)
		{
			_remainFriendListGridStopCheckTimeSec -= Time.deltaTime;
		}
		_storedFriendListGridPosition = _friendListGridRectTransform.position;

		if (_storedFriendRequestListPosition != _friendRequestListGridRectTransform.position)
		{
			_remainFriendRequestListGridStopCheckTimeSec = STOP_CHECK_TIME_SEC;
		}
		else if (_remainFriendRequestListGridStopCheckTimeSec > 0)
		{
			_remainFriendRequestListGridStopCheckTimeSec -= Time.deltaTime;
		}
		_storedFriendRequestListPosition = _friendRequestListGridRectTransform.position;

		// Mirrors ServerManager.totalInvite into _storedInviteFriendsCount each frame.
		if (_storedInviteFriendsCount != ServerManager.Instance.totalInvite)
		{
			_storedInviteFriendsCount = ServerManager.Instance.totalInvite;
		}

		BackFunc();
	}

	/// <summary>
	/// True only when the friend-list grid has settled and both corners of rect lie inside
	/// _visibleRect. With the example area from Init, a rect from (-100,-50) to (100,50) passes,
	/// while one reaching x = 900 does not.
	/// </summary>
	public bool IsVisibleFriendListObject(Rect rect)
	{
		return _remainFriendListGridStopCheckTimeSec <= 0.0f && _visibleRect.Contains(rect.min) && _visibleRect.Contains(rect.max);
	}

	/// <summary>
	/// Same test as IsVisibleFriendListObject, but gated by the request grid's own settle
	/// countdown.
	/// </summary>
	public bool IsVisibleFriendRequestListObject(Rect rect)
	{
		return _remainFriendRequestListGridStopCheckTimeSec <= 0.0f && _visibleRect.Contains(rect.min) && _visibleRect.Contains(rect.max);
	}

	/// <summary>
	/// The setter stores the count and logs when the count is positive while the loading circle is
	/// hidden, or zero or less while it is shown.
	/// </summary>
	public int loadedFriendStatusCount
	{
		get { return _loadedFriendStatusCount; }
		set
		{
			_loadedFriendStatusCount = value;

			if (_loadedFriendStatusCount > 0)
			{
				if (LoadingCircle.activeSelf == false)
				{
					Debug.Log("show loading circle");
				}
			}
			else
			{
				if (LoadingCircle.activeSelf == true)
				{
					Debug.Log("hide loading circle");
				}
			}
		}
	}

	/// <summary>
	/// Builds one friend-list row per entry of the given array under FriendListGrid. It yields one
	/// frame after all rows are created, so the whole batch is instantiated in a single frame.
	/// </summary>
	System.Collections.IEnumerator CreateFriendStatus(FriendStatusData[] friendStatusDatas)
	{
		Debug.Log("CreateFriendStatus start");

		LoadingCircle.SetActive(true);
		FriendListScroll.gameObject.SetActive(true);
		GetFBListError.gameObject.SetActive(false);
		EmptyFriendList.gameObject.SetActive(false);

		RectTransform friendListScrollRectTransform = FriendListScroll.GetComponent<RectTransform>();
		RectTransform friendListGridRectTransform = FriendListGrid.GetComponent<RectTransform>();
		// When the scroll view is no wider than the grid, the horizontal scroll is reset to its
		// left end (0).
		if (friendListScrollRectTransform.sizeDelta.x <= friendListGridRectTransform.sizeDelta.x)
		{
			FriendListScroll.horizontalNormalizedPosition = 0;
		}

		// Stores the grid's current position, so the next Update does not treat the rebuild as
		// movement and restart the settle countdown.
		_storedFriendListGridPosition = _friendListGridRectTransform.position;

		// FRIENDS_AMOUNT is used as a format string with the friend count as {0}.
		FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), friendStatusDatas.Length);

		List<FriendStatus> friendStatusList = new List<FriendStatus>();

		Debug.Log("friendStatusDatas.Length : " + friendStatusDatas.Length);
		for (int i = 0, maxCount = friendStatusDatas.Length; i < maxCount; i++)
		{
			Debug.Log("i : " + i);
			FriendStatusData friendStatusData = friendStatusDatas[i];

			GameObject obj = Instantiate(FriendStatusPrefab);
			obj.transform.SetParent(FriendListGrid.transform);
			obj.transform.localScale = Vector3.one;

			FriendStatus friendStatus = obj.GetComponent<FriendStatus>();
			friendStatus.SetData(friendStatusData);
			friendStatusList.Add(friendStatus);
		}

		yield return null;

		Debug.Log("CreateFriendStatus end");
	}

	/// <summary>
	/// Builds one request row per response, giving each row this scene through SetupForRequest. It
	/// then waits for the sequential portrait downloads in StartDownloadProfileImage.
	/// </summary>
	System.Collections.IEnumerator CreateFriendStatus(FriendRequestResponse[] friendRequestResponses)
	{
		Debug.Log("show loading circle");
		LoadingCircle.SetActive(true);
		FriendRequestScroll.gameObject.SetActive(true);
		EmptyFriendRequest.gameObject.SetActive(false);

		RectTransform friendListScrollRectTransform = FriendRequestScroll.GetComponent<RectTransform>();
		RectTransform friendRequestListGridRectTransform = FriendRequestListGrid.GetComponent<RectTransform>();
		// For the request list, the reset happens when the scroll view is at least as wide as the
		// grid.
		if (friendListScrollRectTransform.sizeDelta.x >= friendRequestListGridRectTransform.sizeDelta.x)
		{
			FriendRequestScroll.horizontalNormalizedPosition = 0;
		}

		_storedFriendRequestListPosition = _friendRequestListGridRectTransform.position;

		FriendRequestCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIEND_REQUEST_FOUND"), friendRequestResponses.Length);
		// Clears earlier request rows with DestroyImmediate, which removes them at once rather
		// than at the end of the frame.
		for (int i = 0; i < FriendRequestListGrid.transform.childCount; i++)
		{
			DestroyImmediate(FriendRequestListGrid.transform.GetChild(i).gameObject);
		}

		List<FriendStatus> friendStatusList = new List<FriendStatus>();

		for (var i = 0; i < friendRequestResponses.Length; i++)
		{
			var friendRequestResponse = friendRequestResponses[i];
			GameObject obj = Instantiate(RequestedFriendStatusPrefab);
			obj.transform.SetParent(FriendRequestListGrid.transform);
			obj.transform.localScale = Vector3.one;

			FriendStatus friendStatus = obj.GetComponent<FriendStatus>();
			friendStatus.SetupForRequest(friendRequestResponse.PlayerID, friendRequestResponse.UpdateTime, this);
			friendStatusList.Add(friendStatus);
		}

		LoadingCircle.SetActive(false);

		yield return StartCoroutine(StartDownloadProfileImage(friendStatusList));
	}

	/// <summary>
	/// Handles the profile reply for the friend list. It detaches its own handler pair, then builds
	/// one row per entry of friendStatusDatas and fills it with the profile at the same index. The
	/// reply must therefore hold at least as many profiles as the friend list, in the order the IDs
	/// were requested by HandleOnGetFriendList.
	/// </summary>
	public void OnGetPlayerProfileArray(string JsonString)
	{
		Debug.Log("OnGetPlayerProfileArray : " + JsonString);

		// Unity's == reports a destroyed object as null, so this guard drops a reply that arrives
		// after the scene object is gone.
		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		LoadingCircle.SetActive(false);

		// Both handlers of the pair are removed, so a later profile reply for another tab cannot
		// reach this method.
		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;
		

		GetTrimmedPlayerProfileArray[] getTrimmedPlayerProfileArray = JsonConvert.DeserializeObject<GetTrimmedPlayerProfileArray[]>(JsonString);

		FriendListScroll.gameObject.SetActive(true);
		GetFBListError.gameObject.SetActive(false);
		EmptyFriendList.gameObject.SetActive(false);
		
		RectTransform friendListScrollRectTransform = FriendListScroll.GetComponent<RectTransform>();
		RectTransform friendListGridRectTransform = FriendListGrid.GetComponent<RectTransform>();
		if (friendListScrollRectTransform.sizeDelta.x <= friendListGridRectTransform.sizeDelta.x)
		{
			FriendListScroll.horizontalNormalizedPosition = 0;
		}

		_storedFriendListGridPosition = _friendListGridRectTransform.position;

		FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), friendStatusDatas.Count);

		List<FriendStatus> friendStatusList = new List<FriendStatus>();

		Debug.Log("friendStatusDatas.Count : " + friendStatusDatas.Count);
		for (int i = 0, maxCount = friendStatusDatas.Count; i < maxCount; i++)
		{
			Debug.Log("i : " + i);
			FriendStatusData friendStatusData = friendStatusDatas[i];
		
			GameObject obj = Instantiate(FriendStatusPrefab);
			obj.transform.SetParent(FriendListGrid.transform);
			obj.transform.localScale = Vector3.one;
		
			FriendStatus friendStatus = obj.GetComponent<FriendStatus>();
			// The row first takes the friend-list entry and then the profile, so values from the
			// profile are applied second.
			friendStatus.SetData(friendStatusData);

			UserProfileData userProfileData = new UserProfileData();
			userProfileData.PlayerID = getTrimmedPlayerProfileArray[i].PlayerID;
			userProfileData.Nickname = getTrimmedPlayerProfileArray[i].Nickname;
			userProfileData.InHandMoney = getTrimmedPlayerProfileArray[i].InHandMoney;
			userProfileData.PlayerEXP = getTrimmedPlayerProfileArray[i].PlayerEXP;
			userProfileData.League = getTrimmedPlayerProfileArray[i].League;

			// The server's gender code maps 0 to Male and 1 to Female; any other value, such as 2,
			// becomes Other.
			switch (getTrimmedPlayerProfileArray[i].Gender)
			{
				case 0:
					userProfileData.Gender = GenderType.Male;
					break;
				case 1:
					userProfileData.Gender = GenderType.Female;
					break;
				default:
					userProfileData.Gender = GenderType.Other;
					break;
			}
			friendStatus.SetData(userProfileData);			
			
			friendStatusList.Add(friendStatus);
		}

		// Portraits download one row at a time after every row exists; switching tabs or leaving
		// stops them through StopAllCoroutines.
		StartCoroutine( StartDownloadProfileImage(friendStatusList) );

		Debug.Log("CreateFriendStatus end");
	}

	/// <summary>
	/// Handles the profile reply for the request tab. It pairs profile i with
	/// friendRequestResponses[i] the same way the friend list does, so the reply's order and length
	/// must follow the IDs sent in HandleOnGetFriendRequest.
	/// </summary>
	public void OnGetPlayerProfileArrayRequest(string JsonString)
	{
		Debug.Log("OnGetPlayerProfileArrayRequest : " + JsonString);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		LoadingCircle.SetActive (false);

		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArrayRequest;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayRequestFail;

		GetTrimmedPlayerProfileArray[] getTrimmedPlayerProfileArray = JsonConvert.DeserializeObject<GetTrimmedPlayerProfileArray[]>(JsonString);

		FriendRequestScroll.gameObject.SetActive(true);
		EmptyFriendRequest.gameObject.SetActive(false);

		RectTransform friendListScrollRectTransform = FriendRequestScroll.GetComponent<RectTransform>();
		RectTransform friendRequestListGridRectTransform = FriendRequestListGrid.GetComponent<RectTransform>();
		if (friendListScrollRectTransform.sizeDelta.x >= friendRequestListGridRectTransform.sizeDelta.x)
		{
			FriendRequestScroll.horizontalNormalizedPosition = 0;
		}

		_storedFriendRequestListPosition = _friendRequestListGridRectTransform.position;

		FriendRequestCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIEND_REQUEST_FOUND"), friendRequestResponses.Count);
		for (int i = 0; i < FriendRequestListGrid.transform.childCount; i++)
		{
			DestroyImmediate(FriendRequestListGrid.transform.GetChild(i).gameObject);
		}

		List<FriendStatus> friendStatusList = new List<FriendStatus>();

		for (int i = 0, maxCount = friendRequestResponses.Count; i < maxCount; i++)
		{
			var friendRequestResponse = friendRequestResponses[i];
			GameObject obj = Instantiate(RequestedFriendStatusPrefab);
			obj.transform.SetParent(FriendRequestListGrid.transform);
			obj.transform.localScale = Vector3.one;

			FriendStatus friendStatus = obj.GetComponent<FriendStatus>();
			friendStatus.SetupForRequest(friendRequestResponse.PlayerID, friendRequestResponse.UpdateTime, this);

			UserProfileData userProfileData = new UserProfileData();
			userProfileData.PlayerID = getTrimmedPlayerProfileArray[i].PlayerID;
			userProfileData.Nickname = getTrimmedPlayerProfileArray[i].Nickname;
			userProfileData.InHandMoney = getTrimmedPlayerProfileArray[i].InHandMoney;
			userProfileData.PlayerEXP = getTrimmedPlayerProfileArray[i].PlayerEXP;
			userProfileData.League = getTrimmedPlayerProfileArray[i].League;

			switch (getTrimmedPlayerProfileArray[i].Gender)
			{
				case 0:
					userProfileData.Gender = GenderType.Male;
					break;
				case 1:
					userProfileData.Gender = GenderType.Female;
					break;
				default:
					userProfileData.Gender = GenderType.Other;
					break;
			}

			friendStatus.SetData(userProfileData);
			// This starts a per-row download as soon as each row is filled, in addition to the
			// sequential pass started after the loop.
			StartCoroutine(friendStatus.DownloadProfileImage());
			friendStatusList.Add(friendStatus);
		}

		LoadingCircle.SetActive(false);
		StartCoroutine( StartDownloadProfileImage(friendStatusList) );

		Debug.Log("CreateFriendStatus request end");
	}

	/// <summary>
	/// Handles the profile reply for a search. Each returned profile is written into the single
	/// SearchFriendStatus row, so with several entries the last one is what remains shown.
	/// HandleSearchPlayer asks for only one ID.
	/// </summary>
	public void OnGetPlayerProfileArraySearch(string JsonString)
	{
		Debug.Log("OnGetPlayerProfileArraySearch : " + JsonString);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		LoadingCircle.SetActive (false);

		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArraySearch;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFailSearch;

		GetTrimmedPlayerProfileArray[] getTrimmedPlayerProfileArray = JsonConvert.DeserializeObject<GetTrimmedPlayerProfileArray[]>(JsonString);

		for (int i = 0, maxCount = getTrimmedPlayerProfileArray.Length; i < maxCount; i++)
		{
			UserProfileData userProfileData = new UserProfileData();
			userProfileData.PlayerID = getTrimmedPlayerProfileArray[i].PlayerID;
			userProfileData.Nickname = getTrimmedPlayerProfileArray[i].Nickname;
			userProfileData.InHandMoney = getTrimmedPlayerProfileArray[i].InHandMoney;
			userProfileData.PlayerEXP = getTrimmedPlayerProfileArray[i].PlayerEXP;
			userProfileData.League = getTrimmedPlayerProfileArray[i].League;

			switch (getTrimmedPlayerProfileArray[i].Gender)
			{
				case 0:
					userProfileData.Gender = GenderType.Male;
					break;
				case 1:
					userProfileData.Gender = GenderType.Female;
					break;
				default:
					userProfileData.Gender = GenderType.Other;
					break;
			}

			SearchFriendStatus.SetData(userProfileData);
			StartCoroutine(SearchFriendStatus.DownloadProfileImage());
		}

		Debug.Log("OnGetPlayerProfileArraySearch end");
	}

	/// <summary>
	/// Runs each row's DownloadProfileImage to completion before starting the next, so portraits
	/// load one by one in list order. An empty list ends at once.
	/// </summary>
	System.Collections.IEnumerator StartDownloadProfileImage( List<FriendStatus> friendStatusList )
	{
		if (friendStatusList.Count <= 0)
		{
			yield break;
		}

		for (int i = 0; i < friendStatusList.Count; i++)
		{
			yield return StartCoroutine(friendStatusList[i].DownloadProfileImage());
		}

		yield return null;
	}

	/// <summary>
	/// A failed friend-list profile request only detaches its handler pair; the loading circle and
	/// the rows are left as they are.
	/// </summary>
	public void OnGetPlayerProfileArrayFail(string str )
	{
		Debug.Log("OnGetPlayerProfileArrayFail : " + str );

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;
	}

	/// <summary>
	/// Detaches the request-tab handler pair after a failed profile request.
	/// </summary>
	public void OnGetPlayerProfileArrayRequestFail(string str)
	{
		Debug.Log("OnGetPlayerProfileArrayRequestFail : " + str );

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArrayRequest;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayRequestFail;
	}

	/// <summary>
	/// Detaches the search handler pair after a failed profile request.
	/// </summary>
	public void OnGetPlayerProfileArrayFailSearch(string str)
	{
		Debug.Log("OnGetPlayerProfileArrayFailSearch : " + str);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArraySearch;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFailSearch;
	}

	//menu buttons
	public void GoToMainMenuScene()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("MainMenuScene");
	}

	public void GoToStoreScene()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("StoreScene");
	}

	/// <summary>
	/// Detaches the search handler and every profile handler pair before stopping coroutines.
	/// ServerManager outlives this scene, so handlers left attached would still fire on the
	/// destroyed object.
	/// </summary>
	public override void OnLeaveScene()
	{
		ServerManager.Instance.OnGetSearchFriendResult -= HandleSearchPlayer;
		RemoveOnGetPlayerProfileArray();

		StopAllCoroutines();

		base.OnLeaveScene();
	}

	//Friends
	public void RemoveOnGetPlayerProfileArray()
	{
		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArray;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFail;
		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArrayRequest;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayRequestFail;
		ServerManager.Instance.OnGetPlayerProfileArray -= OnGetPlayerProfileArraySearch;
		ServerManager.Instance.OnGetPlayerProfileArrayFail -= OnGetPlayerProfileArrayFailSearch;
	}

	/// <summary>
	/// Resets all four tab labels to the same colour; each tab switch then paints its own label
	/// yellow.
	/// </summary>
	private void SetInactive()
	{
		Color c = new Color(255, 255, 255, 140);
		FriendListBtnText.color = c;
		FriendRequestBtnText.color = c;
		SearchBtnText.color = c;
		InviteBtnText.color = c;
	}

	/// <summary>
	/// The tab click handlers act only when their toggle is not yet on, so clicking the active tab
	/// does not reload it. StopAllCoroutines cancels pending portrait downloads and any profile
	/// request coroutine started on this object.
	/// </summary>
	public void OnFriendListTabClick()
	{
		if (!FriendListTab.isOn)
		{
			StopAllCoroutines();
			ShowFriendListWindow(true);
		}
	}

	public void OnFriendRequestTabClick()
	{
		if (!FriendRequestTab.isOn)
		{
			StopAllCoroutines();
			ShowFriendRequestWindow(true);
		}
	}

	public void OnInviteFriendTabClick()
	{
		if (!InviteFriendTab.isOn)
		{
			StopAllCoroutines();
			ShowInviteWindow(true);
		}
	}

	/// <summary>
	/// Same panel switch as ShowSearchPlayerWindow, but it also stops this object's coroutines
	/// first.
	/// </summary>
	public void OnSearchPlayerTabClick()
	{
		Debug.Log("OnSearchPlayerTabClick");
		if (!SearchPlayerTab.isOn)
		{
			StopAllCoroutines();
			LoadingCircle.SetActive(false);

			SoundManager.instance.PlayButtonSound();

			friendsWindow.Hide();
			FriendRequest.SetActive(false);
			SearchFriend.SetActive(true);
			inviteWindow.Hide();
			SignUpWindow.SetActive(false);
			SearchPlayerField.text = string.Empty;
			SetInactive();
			SearchBtnText.color = Color.yellow;
			SearchFriendStatus.gameObject.SetActive(false);
			SearchErrorMessage.gameObject.SetActive(true);
			SearchErrorMessage.text = SEARCH_FRIENDS_MESSAGE;
		}
	}

	/// <summary>
	/// forceRefresh reloads the friend list even when its tab is already on; otherwise it reloads
	/// only when switching in from another tab.
	/// </summary>
	public void OnFriendListTab(bool on, bool forceRefresh = false)
	{
		Debug.Log(on);
		Debug.Log(FriendListTab.isOn);
		if (forceRefresh || (on && !FriendListTab.isOn))
		{
			ShowFriendListWindow(true);
		}
	}

	/// <summary>
	/// Parameterless overload, so a UI event without arguments can open the friend list tab.
	/// </summary>
	public void OnFriendListTab()
	{
		OnFriendListTab(true, false);
	}

	public void OnFriendRequestTab(bool on)
	{
		if (on && !FriendRequestTab.isOn)
		{
			ShowFriendRequestWindow(true);
		}
	}

	public void OnInviteFriendTab(bool on)
	{
		if (on && !InviteFriendTab.isOn)
		{
			ShowInviteWindow(true);
		}
	}

	public void OnSearchPlayerTab(bool on)
	{
		Debug.Log("OnSearchPlayerTab " + on);
		if (on && !SearchPlayerTab.isOn)
		{
			ShowSearchPlayerWindow();
		}
	}

	/// <summary>
	/// Reloads the player's own Facebook data when authorized, then calls OnRetryFinish in either
	/// case. Assigning onLoadMyFacebookInfo with = replaces any callback already set on it.
	/// </summary>
	public void OnRetry()
	{
		Debug.Log("OnRetry");

		GetFBListError.gameObject.SetActive(false);
		LoadingCircle.SetActive(true);

		if (FacebookManager.instance.IsAuth)
		{
			FacebookManager.instance.onLoadMyFacebookInfo = OnRetryFinish;
			FacebookManager.instance.LoadMyFacebookData(false);
		}
		else
		{
			OnRetryFinish();
		}
	}

	public void OnRetryFinish()
	{
		LoadingCircle.SetActive(false);

		friendsWindow.OnFBFriendsClick();
	}

	/// <summary>
	/// Sends an "AcceptAllFriendRequest" extension request with an empty payload.
	/// OnFriendRequestTab(true) reloads the request list only if the request tab is not already on.
	/// </summary>
	public void AcceptAll_Click()
	{
		ISFSObject objOut = new SFSObject();
		ExtensionRequest extReq = new ExtensionRequest("AcceptAllFriendRequest", objOut);
		ServerManager.Instance.MasterServer.Send(extReq);

		OnFriendRequestTab(true);
	}

	public void SignUpButton_Click()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("SignUpPopup");
	}

	public void Message_Click()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("MessagePopup");
	}

	public void Settings_Click()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("SettingsPopup");
	}

	public void OnCopyReferralCodeToClipboard()
	{
		// Copies the referral code and shows a fade message for 2 seconds.
		CapsaUtilities.clipboard = CapsaUtilities.playerReferralCode;
		PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("OTHER", "COPY_REFERRAL_CODE"), CapsaUtilities.MakeColor(124, 239, 255), 2f);
	}

	//  Invite friends
    public void OnInviteFromFacebook()
    {
        // An authorized player goes straight to the invite popup; otherwise the sign-in popup
        // opens, and FacebookLoginSuccessAction opens the invite popup after a successful login.
        SoundManager.instance.PlayButtonSound();

        if (FacebookManager.instance.IsAuth)
        {
			NewFaceBookInvitePopup popup = PopupManager.Instance.ShowPopup("NewFaceBookInvitePopup") as NewFaceBookInvitePopup;
			NewFaceBookInviteData data = new NewFaceBookInviteData();
			popup.CloseAction = null;
			popup.SetData(data);
        }
        else
        {
            NeedFacebookSignInPopup popup = PopupManager.Instance.ShowPopup("NeedFacebookSignInPopup") as NeedFacebookSignInPopup;
            popup.FacebookLoginSuccessAction = FacebookLoginSuccessAction;
        }
    }

    public void FacebookLoginSuccessAction()
    {
        NewFaceBookInvitePopup popup = PopupManager.Instance.ShowPopup("NewFaceBookInvitePopup") as NewFaceBookInvitePopup;
        NewFaceBookInviteData data = new NewFaceBookInviteData();
        popup.CloseAction = null;
        popup.SetData(data);
    }

    /// <summary>
    /// Starts a three-step chain: Facebook login, then onAuthResult loads the player's Facebook
    /// data, then OnGetFacebookUserData signs in to the game server. Each step removes its own
    /// callback before moving on, so repeated logins do not stack handlers.
    /// </summary>
    public void OnFacebookLogin()
    {
        FacebookManager fb = FacebookManager.instance;
        fb.onAuthResult += OnFacebookLoginResult;
        fb.Login();        
    }

    private void OnFacebookLoginResult()
    {
        FacebookManager fb = FacebookManager.instance;
        fb.onAuthResult -= OnFacebookLoginResult;
        fb.onLoadMyFacebookInfo += OnGetFacebookUserData;
        fb.LoadMyFacebookData(false);
    }

    private void OnGetFacebookUserData()
    {
        FacebookManager fb = FacebookManager.instance;
        fb.onLoadMyFacebookInfo -= OnGetFacebookUserData;
        FacebookUserInfo fui = FacebookManager.instance.myFacebookInfo;

        // The server sign-in is sent only when the Facebook user info actually loaded; otherwise
        // the chain ends silently.
        if (fb.IsLoadedUserInfo)
        {
			// FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
			// ignored) always finds a GenderType name.
			GenderType gender = (GenderType)System.Enum.Parse(typeof(GenderType), fui.gender, true);
            ServerManager.Instance.LoginToServerWithFacebook(fui.id, fui.first_name, fui.last_name, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, fui.token_for_business, gender, fui.email);
        }
    }

    /// <summary>
    /// Go to prev scene
    /// </summary>
    public void BackFunc()
    {
        // Called from Update every frame. The back key first closes any open popups, and it leaves
        // for the main menu only when none are showing.
        if (AndroidKeyFunction.isBackButton())
        {
            if (PopupManager.Instance.IsShowCheckForAllPopups())
            {
                PopupManager.Instance.HideAllPopups(string.Empty);
            }
            else
            {
                SoundManager.instance.PlayButtonSound();
                GoToMainMenuScene();
            }
        }
    }

	private void HandleOnGetPlayerData(string JsonData)
	{
	}

	/// <summary>
	/// One-shot handler for the friend list reply: it removes itself, stores the entries, and then
	/// either shows the empty state or asks for the profiles of every listed player ID.
	/// </summary>
	private void HandleOnGetFriendList(string JsonData)
	{
		Debug.Log("HandleOnGetFriendList : " + JsonData);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		// A reply can arrive while the search tab is open; the friend list toggle is turned on and
		// the search panel is hidden before the list is handled.
		if (SearchPlayerTab.isOn)
		{
			Debug.Log("SearchPlayerTab.isOn");
			FriendListTab.isOn = true;
			SearchFriend.SetActive(false);
		}

		ServerManager.Instance.OnGetFriendList -= HandleOnGetFriendList;

		friendStatusDatas = JsonConvert.DeserializeObject<List<FriendStatusData>>(JsonData);

		GetFBListError.gameObject.SetActive(false);

		// A null or empty reply shows the empty message, a count of 0 and the invite button, and
		// requests no profiles.
		if (friendStatusDatas == null || friendStatusDatas.Count <= 0)
		{
			Debug.Log("hide loading circle");
			LoadingCircle.SetActive(false);

			FriendListScroll.gameObject.SetActive(false);
			FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), 0);
			EmptyFriendList.gameObject.SetActive(true);
			EmptyFriendList.text = EMPTY_FRIENDS_LIST_MESSAGE;
			InviteButton.SetActive(true);
		}
		else
		{
			RemoveOnGetPlayerProfileArray();

			ServerManager.Instance.OnGetPlayerProfileArray += OnGetPlayerProfileArray;
			ServerManager.Instance.OnGetPlayerProfileArrayFail += OnGetPlayerProfileArrayFail;

			// The IDs are requested in list order, which is what lets OnGetPlayerProfileArray pair
			// profile i with friendStatusDatas[i].
			List<int> playerIDList = new List<int>();
			foreach (var friendStatusData in friendStatusDatas)
			{
				playerIDList.Add(friendStatusData.PlayerID);
			}

			StartCoroutine(ServerManager.Instance.GetPlayerProfileArray(playerIDList));
		}
	}

	/// <summary>
	/// One-shot handler for the friend request reply: it records the request count for the special
	/// event data and refreshes counts before choosing between the empty state and a profile
	/// request.
	/// </summary>
	private void HandleOnGetFriendRequest(string JsonData)
	{
		Debug.Log("HandleOnGetFriendRequest : " + JsonData);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		ServerManager.Instance.OnGetFriendRequestList -= HandleOnGetFriendRequest;

		friendRequestResponses = JsonConvert.DeserializeObject<List<FriendRequestResponse>>(JsonData);

		// A null reply counts as 0 requests, so the special-event total is always set, even when
		// nothing arrived.
		SpecialEventController.Instance.specialEventData.TotalFriendRequest = friendRequestResponses == null ? 0 : friendRequestResponses.Count;
		UpdateMessageAndFriendCount();

		if (friendRequestResponses == null || friendRequestResponses.Count <= 0)
		{
			Debug.Log("hide loading circle");
			LoadingCircle.SetActive(false);

			FriendRequestScroll.gameObject.SetActive(false);
			EmptyFriendRequest.gameObject.SetActive(true);
			AcceptAllButton.gameObject.SetActive(false);
			// Here the count is passed as the string "0" into the FRIEND_REQUEST_FOUND format.
			FriendRequestCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIEND_REQUEST_FOUND"), "0");
		}
		else
		{
			AcceptAllButton.gameObject.SetActive(true);

			RemoveOnGetPlayerProfileArray();

			ServerManager.Instance.OnGetPlayerProfileArray += OnGetPlayerProfileArrayRequest;
			ServerManager.Instance.OnGetPlayerProfileArrayFail += OnGetPlayerProfileArrayRequestFail;

			List<int> playerIDList = new List<int>();
			foreach (var friendRequestResponse in friendRequestResponses)
			{
				playerIDList.Add(friendRequestResponse.PlayerID);
			}

			StartCoroutine(ServerManager.Instance.GetPlayerProfileArray(playerIDList));
		}
	}

	/// <summary>
	/// Handles a search result. A PlayerID of -1 means no player matched; otherwise the row shows
	/// the basic data at once and a profile request for that single ID fills in the rest.
	/// </summary>
	private void HandleSearchPlayer(string JsonData)
	{
		Debug.Log("HandleSearchPlayer : " + JsonData);

		if (this == null)
		{
			Debug.Log("this is null");
			return;
		}

		FriendStatusData friendStatusData = JsonConvert.DeserializeObject<FriendStatusData>(JsonData);

		Debug.Log("hide loading circle");
		LoadingCircle.SetActive(false);

		if (friendStatusData.PlayerID != -1)
		{
			SearchFriendStatus.gameObject.SetActive(true);
			SearchErrorMessage.gameObject.SetActive(false);

			SearchFriendStatus.SetData(friendStatusData);

			RemoveOnGetPlayerProfileArray();

			ServerManager.Instance.OnGetPlayerProfileArray += OnGetPlayerProfileArraySearch;
			ServerManager.Instance.OnGetPlayerProfileArrayFail += OnGetPlayerProfileArrayFailSearch;

			List<int> playerIDList = new List<int>();
			playerIDList.Add(friendStatusData.PlayerID);

			StartCoroutine(ServerManager.Instance.GetPlayerProfileArray(playerIDList));
		}
		else
		{
			SearchFriendStatus.gameObject.SetActive(false);
			SearchErrorMessage.gameObject.SetActive(true);
			SearchErrorMessage.text = SEARCH_FALSE_MESSAGE;
		}
	}

	/// <summary>
	/// Switches to the friend list panel and clears its old rows. The count label shows 0 until a
	/// list reply rewrites it.
	/// </summary>
	public void ShowFriendListWindow(bool playSFX)
	{
		Debug.Log("ShowFriendListWindow");

		if (playSFX) SoundManager.instance.PlayButtonSound();

		EmptyGrid(FriendListGrid);

		friendsWindow.Show();
		FriendRequest.SetActive(false);
		SearchFriend.SetActive(false);
		inviteWindow.Hide();
		SignUpWindow.SetActive(false);

		FriendListTab.isOn = true;
		FriendCount.text = string.Format(StringDataManager.GetString("NOTIFICATION", "FRIENDS_AMOUNT"), 0);
		SetInactive();
		FriendListBtnText.color = Color.yellow;
	}

	/// <summary>
	/// Waits frame by frame until Facebook is initialized, then either continues as logged in or
	/// starts a login. A successful login continues in OnFacebookLoginSuccess, and a cancelled one
	/// goes to OnFacebookLoginFinish.
	/// </summary>
	private IEnumerator FacebookLoginCoroutine()
	{
		LoadingCircle.SetActive(true);

		FacebookManager manager = FacebookManager.instance;
		while (!manager.IsInit)
		{
			Debug.Log("Waiting init...");
			yield return null;
		}

		if (manager.IsAuth)
		{
			OnFacebookLoginSuccess();
		}
		else
		{
			// Plain assignment replaces any callbacks already set on onAuthResult and
			// onAuthCancel.
			manager.onAuthResult = OnFacebookLoginSuccess;
			manager.onAuthCancel = OnFacebookLoginFinish;
			manager.Login();
		}
	}

	/// <summary>
	/// Authorization is checked again, because this method also runs as the auth result callback; a
	/// failed result ends the chain and opens the screen without signing in.
	/// </summary>
	private void OnFacebookLoginSuccess()
	{
		Debug.Log("OnFacebookLoginSuccess");

		if (FacebookManager.instance.IsAuth)
		{
			FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
			FacebookManager.instance.LoadMyFacebookData(false);
		}
		else
		{
			OnFacebookLoginFinish();
		}
	}

	private void OnFacebookLoginFinish()
	{
		Debug.Log("OnFacebookLoginFinish");
		LoadingCircle.SetActive(false);
		Init();
	}

	/// <summary>
	/// With the player's Facebook info loaded, it signs in to the game server and waits for
	/// ServerLoginAction; without it, the screen opens at once.
	/// </summary>
	private void OnGetFacebookDataSuccess()
	{
		if (FacebookManager.instance.IsLoadedUserInfo)
		{
			FacebookUserInfo fui = FacebookManager.instance.myFacebookInfo;
			GenderType gender = (GenderType)System.Enum.Parse(typeof(GenderType), fui.gender, true);

			// The subscription is made before the login call, so a sign-in reply cannot arrive
			// before OnSignInSuccess is attached.
			ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
			ServerManager.Instance.LoginToServerWithFacebook(fui.id, fui.first_name, fui.last_name, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, fui.token_for_business, gender, fui.email);
		}
		else
		{
			OnFacebookLoginFinish();
		}
	}

	/// <summary>
	/// Removes itself from ServerLoginAction, then opens the screen after a 0.5 second delay.
	/// </summary>
	public void OnSignInSuccess(string json)
	{
		Debug.Log("OnSignInSuccess : " + json);
		ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;

		StartCoroutine(StartOnFacebookLoginFinish());
	}

	IEnumerator StartOnFacebookLoginFinish()
	{
		yield return new WaitForSeconds(0.5f);

		OnFacebookLoginFinish();
	}

	/// <summary>
	/// Switches to the request panel, shows the loading circle, and asks the server for incoming
	/// requests. HandleOnGetFriendRequest removes its own subscription, so each call adds one
	/// handler for one reply.
	/// </summary>
	public void ShowFriendRequestWindow(bool playSFX)
	{
		Debug.Log("ShowFriendRequestWindow");

		if (playSFX) SoundManager.instance.PlayButtonSound();

		ServerManager sm = ServerManager.Instance;
		EmptyGrid(FriendRequestListGrid);

		friendsWindow.Hide();
		FriendRequest.SetActive(true);
		SearchFriend.SetActive(false);
		inviteWindow.Hide();
		SignUpWindow.SetActive(false);

		FriendRequestTab.isOn = true;

		Debug.Log("show loading circle");
		LoadingCircle.SetActive(true);

		ServerManager.Instance.OnGetFriendRequestList += HandleOnGetFriendRequest;
		sm.GetUserFriendRequest();

		SetInactive();
		FriendRequestBtnText.color = Color.yellow;
	}

	/// <summary>
	/// Only sends the request for the invite data; no panel changes here. OnGetInviteInfo hides the
	/// other panels and shows the invite window with a json string.
	/// </summary>
	public void ShowInviteWindow(bool playSFX)
	{
		if (playSFX) SoundManager.instance.PlayButtonSound();

		ServerManager.Instance.SendProtocol( new GetFacebookFriendsInfo() );
	}

	public void OnGetInviteInfo(string json)
	{
		LoadingCircle.SetActive(false);

		friendsWindow.Hide();
		FriendRequest.SetActive(false);
		SearchFriend.SetActive(false);
		inviteWindow.Show( json );
		SignUpWindow.SetActive(false);

		SetInactive();
		InviteFriendTab.isOn = true;
		InviteBtnText.color = Color.yellow;
	}

	/// <summary>
	/// Shows the empty search panel with the search prompt and clears the input field.
	/// </summary>
	private void ShowSearchPlayerWindow()
	{
		Debug.Log("hide loading circle");
		LoadingCircle.SetActive(false);

		SoundManager.instance.PlayButtonSound();

		friendsWindow.Hide();
		FriendRequest.SetActive(false);
		SearchFriend.SetActive(true);
		inviteWindow.Hide();
		SignUpWindow.SetActive(false);
		SearchPlayerField.text = string.Empty;
		SetInactive();
		SearchBtnText.color = Color.yellow;
		SearchFriendStatus.gameObject.SetActive(false);
		SearchErrorMessage.gameObject.SetActive(true);
		SearchErrorMessage.text = SEARCH_FRIENDS_MESSAGE;
	}

	private int _storedInviteFriendsCount;

	/// <summary>
	/// Plays the button sound and opens the settings popup; Settings_Click does the same.
	/// </summary>
	public void ShowSettingPopup()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("SettingsPopup");
	}
}
