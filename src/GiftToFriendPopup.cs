/*
 * Shows a property as a gift offer and a list of the player's friends, and lets the player either
 * buy the property for a friend or give away one they already own. Show fills the item panel, then
 * subscribes GenerateFriendsToGift to the friend-list event before asking the server, so the reply
 * builds friend entries over several frames through CreateFriendObjects. Update tracks whether the
 * friend list is still moving, and nowScrolling and IsVisible expose that state and a visible area
 * to the entries. The selected friend is read from currentTargetID, where -1 means no friend is
 * chosen, and both send paths check it before doing anything.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

//	Defines a popoup window that can gift item to other player
public class GiftToFriendPopup : Popup {
	/*--------------------------------------------------
	// Constants
	--------------------------------------------------*/
	private const float STOP_CHECK_TIME_SEC 			= 0.1f;
	/// <summary>
	/// CreateFriendObjects yields once its counter passes this value: the first batch is 8 entries,
	/// and each later batch is 7.
	/// </summary>
	private const int	MAX_GENERATE_FRIEND_OBJECT_PER_FRAME 	= 6;

	/*--------------------------------------------------
	// Properties
	/*------------------------------------------------*/
	public int 			ID;
	public Image 		propertyImage;
	public Text 		txtName;
	public Text 		txtPriceRp;
	public Text 		txtBonus;
	public GameObject 	bonusObject;
	public RectTransform	friendsScrollArea;
	public GameObject		friendToGiftObject;

	public Text description;

	// Loading Knob
	public GameObject LoadingCircle;

	//send gift to friend ( store scene ) 
	public int currentTargetID;

	//buy button
	public GameObject GiftButton;
	public GameObject GiftOwnedButton;

	//multilanguage label
	public List<Text> GiftToFriendLabels;
	public Text NoFriendText;

	[SerializeField] private InputField 	_nickname;
	public RectTransform	friendsScroller;
	public GameObject		FriendsPrefab;
	[SerializeField] private ScrollRect 	_friendScrollRect;
	[SerializeField] private RectTransform 	_friendViewMaskRectTransform;
	[SerializeField] private RectTransform 	_friendScrollAreaRectTransform;

	private Rect	_visibleRect 					= new Rect();
	private string 	nickText 						= string.Empty;
	private List<GiftFriendObject> _friendsTogiftObjects 		= new List<GiftFriendObject>();
	private int				_loadedFriendObjectCount 	= 0;
	private Vector3 		_storedFriendScrollAreaPosition = Vector3.zero;
	/// <summary>
	/// Counts down from STOP_CHECK_TIME_SEC once the scroll area stops moving; a value above zero
	/// means the list still counts as scrolling.
	/// </summary>
	private float 			_remainFriendScrollStopCheckTimeSec = 0f;

	/// <summary>
	/// Set by OnSearchEnd so that the next change to the search field is applied even if the field
	/// is empty.
	/// </summary>
	private bool nickInputEnd	= false;

	/*--------------------------------------------------
	// Methods
	/*------------------------------------------------*/
	//同步语言
	private void SetupString() {
		foreach (Text text in GiftToFriendLabels) {
			text.text = StringDataManager.GetString (StringDataManager.Category.POPUPS, "GTF_GIFTTOFRIEND");
		}
		NoFriendText.text = StringDataManager.GetString (StringDataManager.Category.POPUPS, "GTF_NOFRIEND");
	}

	private void Update() {
		// If the position changed since the last frame, the timer restarts; otherwise it runs
		// down, so nowScrolling turns false only after 0.1 seconds without movement.
		if (_storedFriendScrollAreaPosition != _friendScrollAreaRectTransform.position) {
			_remainFriendScrollStopCheckTimeSec = STOP_CHECK_TIME_SEC;
		} else if (_remainFriendScrollStopCheckTimeSec > 0f) {
			_remainFriendScrollStopCheckTimeSec -= Time.deltaTime;
		}
		
		_storedFriendScrollAreaPosition = _friendScrollAreaRectTransform.position;
	}
	/*--------------------------------------------------
	// Methods
	/*------------------------------------------------*/
	public void Show(int propertyID, bool inStore) {
		// Clear any earlier selection so a send attempt before a new pick shows the "select a
		// friend" notice.
		currentTargetID = -1;
		SetupString();
		_nickname.text = string.Empty;
		ID = propertyID;
		propertyImage.sprite = Resources.Load("Images/Property Icons/prop" + PropertyDataManager.Data[propertyID].ImageCode, typeof(Sprite)) as Sprite;
		propertyImage.SetNativeSize ();
		txtName.text 		= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + ID + "_NAME");

		if(PropertyDataManager.Data[propertyID].BonusCoin > 0) {
			bonusObject.SetActive(true);
			txtBonus.text 	= CapsaUtilities.ConvertDisplayNumber(PropertyDataManager.Data[propertyID].BonusCoin) + " " + StringDataManager.GetString(StringDataManager.Category.OTHER, "COINS");
		}
		else {
			bonusObject.SetActive(false);
		}

		// In the store the gift is bought, so the price shows only for cash-priced items; for an
		// owned item the give button shows and both price and bonus are hidden.
		if (inStore) {
			GiftButton.SetActive (true);
			GiftOwnedButton.SetActive (false);

			if(PropertyDataManager.Data[propertyID].PriceType == PriceTagType.Cash) {
				txtPriceRp.gameObject.SetActive (true);
				txtPriceRp.text		= MoneyTranslator.translatedComma(PropertyDataManager.Data[propertyID].Price); 
			} else {
				txtPriceRp.gameObject.SetActive (false);
			}
		} else {
			GiftButton.SetActive (false);
			GiftOwnedButton.SetActive (true);
			bonusObject.SetActive (false);
			txtPriceRp.gameObject.SetActive (false);
		}

		_friendScrollAreaRectTransform.anchoredPosition = new Vector2(0, _friendScrollAreaRectTransform.anchoredPosition.y);

		_loadedFriendObjectCount = 0;
		// The visible area is the mask's position plus and minus 0.8 of its size, so it spans 1.6
		// times the mask size; for example, center (0,0) and size (400,300) give min (-320,-240)
		// and max (320,240).
		Vector2 center = _friendViewMaskRectTransform.position;
		Vector2 extents = _friendViewMaskRectTransform.sizeDelta * 0.8f;
		_visibleRect.min = new Vector2(center.x - extents.x, center.y - extents.y);
		_visibleRect.max = new Vector2(center.x + extents.x, center.y + extents.y);

		// Old entries are destroyed before the loading circle shows and the new list is requested.
		ClearFriendObject();
		LoadingCircle.SetActive(true);

		// The handler must be attached before the request; GenerateFriendsToGift detaches itself,
		// so each Show handles one reply.
		ServerManager.Instance.OnListAllMyFriends += GenerateFriendsToGift;
		ServerManager.Instance.ListAllMyFriends();
	}

	public override void Hide(){
		ClearFriendObject();
		base.Hide();
	}

	public void ClearSelectedFriend() {
		for (int i = 0, count = _friendsTogiftObjects.Count; i < count; ++i) {
			_friendsTogiftObjects[i].giftCheckMark.isOn = false;
		}
	}

	public void ClearFriendObject() {
		// Destroys entries from last to first and then empties the list, so no destroyed entry
		// stays referenced.
		for(int i = _friendsTogiftObjects.Count - 1; i >= 0; --i) {
			Destroy(_friendsTogiftObjects[i].gameObject);
		}

		_friendsTogiftObjects.Clear();
	}

	public void GenerateFriendsToGift(string jsonData) {
		// Detach at once so later friend-list replies meant for other listeners do not rebuild
		// this list.
		ServerManager.Instance.OnListAllMyFriends -= GenerateFriendsToGift;

		JObject o = JObject.Parse(jsonData);

		int totalFriend = (int)o["TotalFriend"];

		// With no friends, the description text shows and the loading circle is turned off here,
		// because no entries will be built.
		if(totalFriend > 0) {
			description.gameObject.SetActive(false);

			// The "Data" array must hold at least TotalFriend entries, since CreateFriendObjects
			// indexes it from 0 to TotalFriend - 1.
			StartCoroutine(CreateFriendObjects(JArray.Parse(o["Data"].ToString()), totalFriend));
		}
		else {
			description.gameObject.SetActive(true);
			LoadingCircle.SetActive(false);
		}
	}

	/*************** CALLBACK ***************/
	public void BuyToFriend_Click(){
		SoundManager.instance.PlayButtonSound();
		// With no friend chosen only a notice shows; otherwise a confirm dialog calls
		// buyGiftFriend if the player accepts.
		if(currentTargetID == -1)
			PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, "SELECT_FRIEND_TO_GIVE"));
		else
			PopupManager.Instance.ShowQuestionPopup(StringDataManager.GetString(StringDataManager.Category.POPUPS, "STORE_BUY_MSS"),StringDataManager.GetString(StringDataManager.Category.OTHER, "BUY"),StringDataManager.GetString(StringDataManager.Category.OTHER, "CANCEL"),this ,()=>{buyGiftFriend();});
	}

	public void buyGiftFriend() {
		Hide();
		int propID = ID;
		List<int> targetIds = new List<int>();
		targetIds.Add (currentTargetID);
		// The purchase takes a list of recipients; here it always holds just the one selected
		// friend.
		ServerManager.Instance.BuyPropertyUseDiamond (propID , targetIds, OnBuyProperty);
	}

	public void OnBuyProperty() {
		// Only the store scene shows a diamond balance, so other scenes are left unchanged.
		if(SceneManager.CurrentScene as StoreScene) {
			StoreScene _store = SceneManager.CurrentScene as StoreScene;
			_store.DisplayDiamond();
		}
	}



	/*************** CALLBACK ***************/
	public void GiveToFriend_Click(){
		SoundManager.instance.PlayButtonSound();
		if(currentTargetID == -1)
			PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, "SELECT_FRIEND_TO_GIVE"));
		else {
			PopupManager.Instance.ShowPopup("LoadingTransactionPopup");

			// The handler is attached before the send and the popup hides right away;
			// HandleSendGiftToFriend finishes the flow when the server replies.
			ServerManager.Instance.OnCompleteSendGift += HandleSendGiftToFriend;
			ServerManager.Instance.SendGiftToFriend(currentTargetID, GiftType.Property, ID);
			Hide();
		}
	}

	public void OnSearchChange(string value) {
		// An empty field is ignored while the last filter had two or more characters and input has
		// not ended, so the list keeps that filter; after OnSearchEnd an empty value is applied.
		if (_nickname.text.Length == 0 && nickText.Length > 1 && !nickInputEnd)
			return;

		nickInputEnd = false;
		nickText = _nickname.text;

		for (int i = 0, count = _friendsTogiftObjects.Count; i < count; ++i) {
			GiftFriendObject friend = _friendsTogiftObjects [i];
			// Case-insensitive substring match; an empty filter matches every name, so all entries
			// show.
			if (friend.friendsName.text.ToLower().Contains(nickText.ToLower())) {
				friend.gameObject.SetActive (true);
			} else {
				friend.gameObject.SetActive (false);
			}
		}
	}

	public void OnSearchEnd(string value) {
		nickInputEnd = true;
		// Writes the last applied filter back into the field, so text ignored by OnSearchChange is
		// put back.
		_nickname.text = nickText;
	}

	public void HandleSendGiftToFriend(string jsonData)
	{
		PopupManager.Instance.HidePopups(new string[] {"LoadingTransactionPopup"});

		ServerManager.Instance.OnCompleteSendGift -= HandleSendGiftToFriend;

		// The result is used right away, so this reply is expected while a ProfileScene is the
		// current scene; the gifted item's count goes down by one there.
		ProfileScene profileScene = SceneManager.CurrentScene as ProfileScene;

		profileScene.CurrentItem.DecreaseItem();

		PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString (StringDataManager.Category.NOTIFICATION, "SENT_PROPERTY_SUCCESS"), new Color(0.4862745f, 0.9372549f, 1), 2);
	}

	public bool nowScrolling {
		get {
			return _remainFriendScrollStopCheckTimeSec > 0f;
		}
	}

	public bool IsVisible(Rect rect) {
		// True only when both corners of the rect lie inside the visible area, so a partly visible
		// rect counts as hidden.
		return _visibleRect.Contains(rect.min) && _visibleRect.Contains(rect.max);
	}

	public int loadedFriendObjectCount {
		get {
			return _loadedFriendObjectCount;
		}
		// The setter also keeps the loading circle in step: on while the count is above zero, off
		// at zero or below, and only when its state changes.
		set {
			_loadedFriendObjectCount = value;
			if (_loadedFriendObjectCount > 0 && !LoadingCircle.activeSelf) {
				LoadingCircle.SetActive(true);
			}
			else if (_loadedFriendObjectCount <= 0 && LoadingCircle.activeSelf) {
				LoadingCircle.SetActive(false);
			}
		}
	}
	private IEnumerator CreateFriendObjects(JArray friendDatas, int totalFriend) {
		int j = 0;
		for(int i = 0; i < totalFriend; ++i)
		{
			GameObject 	GO 			= (GameObject)Instantiate(FriendsPrefab);
			RectTransform rectTransform = GO.GetComponent<RectTransform>();

			rectTransform.SetParent (friendsScroller);
			// Entries are scaled to 0.9 after parenting to the scroll content.
			rectTransform.localScale 	= new Vector3(0.9f,0.9f,0.9f);		
			GiftFriendObject tempFriendObject		= GO.GetComponent<GiftFriendObject>();
			int playerID 				= (int)friendDatas[i]["PlayerID"];
			string nickname 			= friendDatas[i]["Nickname"].ToString();
			GenderType gender			= (GenderType)(int)friendDatas[i]["Gender"];

			// Passing this popup lets each entry reach its selection, scroll and visibility
			// members.
			tempFriendObject.Activate(playerID, nickname, gender, this);
			_friendsTogiftObjects.Add(tempFriendObject);

			// Yielding at end of frame spreads building a long list over several frames.
			if(j > MAX_GENERATE_FRIEND_OBJECT_PER_FRAME)
			{
				j = 0;

				yield return new WaitForEndOfFrame();
			}

			++j;
		}
	}
}
