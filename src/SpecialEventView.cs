/*
 * Drives the lobby's event badges, countdowns and queued popups from one SpecialEventData
 * snapshot. Start registers this view with SpecialEventController, picks language-specific offer
 * art and requests the data. SetEventData then hands the snapshot to the Set methods. Three
 * countdown mechanisms run: Update ticks the free-coin, limited-offer and VIP payback counters
 * once a second, the UpdateTime coroutine runs the league timer, and an Invoke chain runs the
 * superball timer. SetPopup keeps pending popup flags in PlayerPrefs across calls and shows at
 * most one popup per call.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

public class SpecialEventView : MonoBehaviour {
	/// <summary>
	/// Each badge root is paired with a count label; the Set methods hide the root when there is
	/// nothing to show.
	/// </summary>
	public GameObject dailySpinCountBG;
	public Text dailySpinCountText;
	public GameObject giftCountBG;
	public Text giftCountText;
	public GameObject friendRequestCountBG;
	public Text friendRequestCountText;
	public GameObject messageCountBG;
	public Text messageCountText;
	public Image profileVipGrade;
	public GameObject openNowBox;
	public GameObject openInBox;
	public Text openInTimeText;
	public Image vipMedal;
	public Text vipGrade;
	public GameObject nonVipImage;
	public Image leagueButtonImage;
	/// <summary>
	/// Used on the league button when the player has no league grade; lobbyBG is used once a grade
	/// exists.
	/// </summary>
	public Sprite leagueOpenNowRes;
	public Sprite lobbyBG;
	public GameObject buttonRoot;
	public Text leagueLeftTime;
	public Image leagueIcon;
	public Text leagueRank;
	public ProfileObject PlayerProfile;
	public GameObject ETCCountBG;
	public GameObject missionCountBG;
	// coupon
	public GameObject couponObj;
	// limitedOffer
	public GameObject limitedOfferButtonRoot;
	public GameObject limitedOfferButton;
	public GameObject limitedOfferButtonCN;
	public  Text limitedOfferTimeText;
	// freeCoin
	public GameObject newFreeCoinIcon;
	public GameObject freeCoinTimeBG;
	public Text leftTimeText;
	public GameObject shopEvent;
	public Sprite SpecialOfferResCN;
	public Image SpecialOfferImage;
	
	// ayam
	public GameObject ayamIcon;
	public GameObject ayamEvent;
	public GameObject ayamReset;
	public Text ayamCoinText;
	
	// superball
	public GameObject superball;
	public Text superballText;
	public Text nameText;
	public RawImage eventIcon;
	/// <summary>
	/// Link opened by ClickSuper. Only SetSuperball sets it, so it stays empty until an event with
	/// has equal to Y arrives.
	/// </summary>
	private string _superballURL = string.Empty;
	
	public Image cardPackIcon;
	/// <summary>
	/// Indexed 0 to 4 by SetCardPack, so it needs at least five sprites.
	/// </summary>
	public List<Sprite> cardPackIconList;
	
	// refer a friend
	public GameObject referralCodeButton;
	
	[HideInInspector]
	public string _strDays;
	[HideInInspector]
	public string _strLeft;
	
	public class ShowPopupData
	{
		public string key;
		public string value;
	}

	/// <summary>
	/// Turns true when the league countdown starts and is cleared only in Start, so later
	/// SetLeagueButton calls don't start a second countdown.
	/// </summary>
	public bool updateLeagueTime = false;
	void Start () {
		// The controller holds this view before GetSpecialEventData is called.
		SpecialEventController.Instance.view = this;
		updateLeagueTime = false;

		if(StringDataManager.ActiveLanguages == Languages.CN)
		{
			SpecialOfferImage.sprite = SpecialOfferResCN;
			limitedOfferButton.SetActive(false);
			limitedOfferButtonCN.SetActive(true);
		}
		else
		{
			limitedOfferButton.SetActive(true);
			limitedOfferButtonCN.SetActive(false);
		}
	
		_strDays = StringDataManager.GetString("SCENES", "LDAY");
		_strLeft = StringDataManager.GetString("SCENES", "LLEFT");
		
		SpecialEventController.Instance.GetSpecialEventData();
		superball.SetActive(false);
	}

	public void SetEventData(SpecialEventData data)
	{
		// Order matters for limitedOfferButtonRoot. SetSpinData and SetGiftData hide it when hand
		// money is above 5000. SetLimitedOfferButton runs later and can show it again for a
		// bankrupt non-guest.
		SetSpinData(data, ServerManager.Instance.PlayerData.InHandMoney);
		SetGiftData(data.TotalGift, ServerManager.Instance.PlayerData.InHandMoney);
		SetFriendRequestData(data.TotalFriendRequest);
		SetMessageData(data.TotalNewMessage);

		SetETCButton(data);
		SetMissionData(data.mission.IsMission);
		SetVIPData(data);
		SetFreeCoin(data);
		SetPopup(data);
		SetLimitedOfferButton(data);
		SetSuperball(data.special_event);
		SetAyam(data);
		SetVipPayback(data);
		SetCardPack(data.ActiveCardPack);
		couponObj.SetActive(data.DisplayCoupon);
		SetLeagueButton(data.season);

		// Only the exact string Y enables the referral button; any other value, including
		// lowercase y, hides it.
		referralCodeButton.SetActive(data.inviteFriendEnable == "Y");
	}

	public void SetLeagueButton(SpecialEventData.Season data)
	{
		if(data.leftSec > 0)
		{
			// Guard keeps a repeat call from starting a parallel countdown while one is running.
			if(!updateLeagueTime)
			{
				StopCoroutine("UpdateTime");
				StartCoroutine(UpdateTime(data));
			}
		}
		else
		{
			leagueLeftTime.text = string.Empty;
		}

		if(data.userGrade > 0)
		{
			// Grades are read in steps of ten: grade 10 gives index 0, grade 30 gives index 2.
			int index = (data.userGrade / 10) - 1;
			leagueIcon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
			leagueButtonImage.sprite = lobbyBG;
			buttonRoot.SetActive(true);
		}
		else
		{
			leagueButtonImage.sprite = leagueOpenNowRes;
			buttonRoot.SetActive(false);
		}

		// Rank comes from the server manager's cached league data, not from the season passed in.
		if(ServerManager.Instance.myLeaguerData.rank > 0)
		{
			leagueRank.text = CapsaUtilities.GetRankNumberText(ServerManager.Instance.myLeaguerData.rank);
		}
		else
		{
			leagueRank.text = string.Empty;
		}

		PlayerProfile.SetLeagueData(ServerManager.Instance.myLeaguerData);
	}


	/// <summary>
	/// Shows the remaining time at once, waits one second, lowers leftSec, then starts a fresh copy
	/// of itself for the next second. When leftSec reaches zero it shows a final message instead.
	/// Status LSTS0010 selects the ends wording and any other status selects the starts wording.
	/// </summary>
	IEnumerator UpdateTime(SpecialEventData.Season data)
	{
		updateLeagueTime = true;

		string timeText = string.Empty;

		// show instantly
		if(data.status == "LSTS0010")
		{
			timeText = StringDataManager.GetString("LEAGUE", "ENDS IN") + "\n" + CapsaUtilities.TimeLeftToString(data.leftSec);
		}
		else
		{
			timeText = StringDataManager.GetString("LEAGUE", "STARTS IN") + "\n" + CapsaUtilities.TimeLeftToString(data.leftSec);
		}
		leagueLeftTime.text = timeText;

		yield return new WaitForSeconds(1);

		data.leftSec -= 1;
	
		if(data.leftSec > 0)
		{
			// Each second is a new coroutine rather than a loop in this one.
			StopCoroutine("UpdateTime");
			StartCoroutine(UpdateTime(data));
		}
		else
		{
			if(data.status == "LSTS0010")
			{
				timeText = StringDataManager.GetString("LEAGUE", "HAS ENDED.");
			}
			else
			{
				timeText = StringDataManager.GetString("LEAGUE", "STARTED NOW!");
			}
			leagueLeftTime.text = timeText;
		}
	}

	/// <summary>
	/// Maps pack ids to icon slots: 0 to 0, 236 to 1, 237 to 2, 238 to 3, and any other id to 4.
	/// </summary>
	public void SetCardPack(int ActiveCardPack)
	{
		int index = 0;
		if(ActiveCardPack == 0)
		{ // no event
			index = 0;
		}
		else if(ActiveCardPack == 236)
		{ // card pack type 1
			index = 1;
		}
		else if(ActiveCardPack == 237)
		{// card pack type 2
			index = 2;
		}
		else if(ActiveCardPack == 238)
		{// card pack type 3
			index = 3;
		}
		else
		{// etc future event
			index = 4;
		}
		
		cardPackIcon.sprite = cardPackIconList[index];
		
		// An id with no CardPackType member turns into its digits; for example 999 gives the text
		// 999.
		GlobalVariables.cardImageName = ((CardPackType)ActiveCardPack).ToString();
	}
	
	void SetFreeCoin(SpecialEventData eventData)
	{
		if(eventData.Freecoin.isAvailable == "Y")
		{
			newFreeCoinIcon.SetActive(true);
		}
		else
		{
			newFreeCoinIcon.SetActive(false);
		}
		
		// Seeds freeCoinLeftTime, which Update counts down while it refreshes leftTimeText.
		if(eventData.Freecoin.leftSec > 0)
		{
			freeCoinLeftTime = eventData.Freecoin.leftSec;
			leftTimeText.text = CapsaUtilities.TimeLeftToString(freeCoinLeftTime);
			freeCoinTimeBG.SetActive(true);
		}
		else
		{
			freeCoinTimeBG.SetActive(false);
		}
	}
	
	void SetVIPData(SpecialEventData eventData)
	{
		if(eventData.vip.info.grade > 0)
		{
			// Grade is scaled by a tenth and truncated: grade 20 gives 2, then index 1.
			int gradeIndex = (int)(eventData.vip.info.grade * 0.1f) - 1;
			profileVipGrade.sprite = SpriteResourceManager.Instance.vipMedalList[gradeIndex];
			profileVipGrade.gameObject.SetActive(true);
			vipGrade.text = eventData.vip.info.title;
			nonVipImage.SetActive(false);
			
			// Payback has three states: ready to open now, counting down (Update takes over the
			// timer), or neither, which shows the medal instead.
			if(eventData.vip.payBack.canTake == 1)
			{
				openNowBox.SetActive(true);
				openInBox.SetActive(false);
				vipMedal.gameObject.SetActive(false);
			}
			else if(eventData.vip.payBack.leftSec > 0)
			{
				openNowBox.SetActive(false);
				openInBox.SetActive(true);
				openInTimeText.text = CapsaUtilities.TimeLeftToString(eventData.vip.payBack.leftSec);
				// When Update takes this counter to zero, it swaps openInBox for openNowBox.
				paybackLeftTime = eventData.vip.payBack.leftSec;
				vipMedal.gameObject.SetActive(false);
			}
			else
			{
				openNowBox.SetActive(false);
				vipMedal.gameObject.SetActive(true);
				vipMedal.sprite = SpriteResourceManager.Instance.vipMedalList[gradeIndex];
			}
		}
		else
		{
			profileVipGrade.gameObject.SetActive(false);
			vipMedal.gameObject.SetActive(false);
			vipGrade.text = "BENEFITS";
			nonVipImage.SetActive(true);
		}
	}
	
	void SetAyam(SpecialEventData eventData)
	{
		ayamEvent.SetActive(eventData.ayam.aevent == "Y");
		ayamReset.SetActive(eventData.ayam.canReset == "Y");
		
		// A full balance gets a Full prefix before the formatted number.
		if(eventData.ayam.isFull == "Y")
		{
			ayamCoinText.text = "Full " + CapsaUtilities.ConvertDisplayNumber(eventData.ayam.balance);
		}
		else
		{
			ayamCoinText.text = CapsaUtilities.ConvertDisplayNumber(eventData.ayam.balance);
		}
	}
	
	// freeCoin
	float updateTime = 1;
	long paybackLeftTime = 0; // vip payback
	long freeCoinLeftTime = 0;
	long limitedOfferLeftTime = 0;
	long leagueTime = 0;
	
	/// <summary>
	/// Hides the free-coin timer only; freeCoinLeftTime keeps its value and Update keeps ticking
	/// it.
	/// </summary>
	public void OnTimeOut()
	{
		freeCoinTimeBG.SetActive(false);
	}
	
	/// <summary>
	/// Merges this snapshot's popup flags into a Y/N map saved in PlayerPrefs under
	/// CachedPopupList. Each flagged popup's payload is saved as JSON under its own key. The method
	/// then shows at most one queued popup, sets that flag back to N and saves the map. Flags left
	/// at Y are shown one by one on later calls.
	/// </summary>
	void SetPopup(SpecialEventData eventData)
	{
		Dictionary<string, string> cachedPopupList;
		
		string cachedListJson = PlayerPrefs.GetString("CachedPopupList", string.Empty);
		
		// First run seeds all five keys with N; the index reads further down need these keys.
		if(cachedListJson == string.Empty)
		{
			cachedPopupList = new Dictionary<string, string>();
			cachedPopupList.Add("welcomeback", "N");
			cachedPopupList.Add("leagueResult", "N");
			cachedPopupList.Add("vipLevelUp", "N");
			cachedPopupList.Add("leaguePromote", "N");
			cachedPopupList.Add("levelup", "N");
		}
		else
		{
			// Keys come from whatever map was saved last time.
			cachedPopupList = JsonConvert.DeserializeObject<Dictionary<string, string>>(cachedListJson);
		}
		
		if(eventData.popup.welcomeback.available == "Y")
		{
			cachedPopupList["welcomeback"] = "Y";
		}

		if(eventData.popup.league.seasonResult.has == "Y")
		{
			// seasonResult
			cachedPopupList["leagueResult"] = "Y";
			// The payload is saved now and read back only when its flag is shown, which may be a
			// later call.
			string resultData = JsonConvert.SerializeObject(eventData.popup.league.seasonResult);
			PlayerPrefs.SetString("resultJson", resultData);
		}

		if(eventData.popup.vip == "Y")
		{
			cachedPopupList["vipLevelUp"] = "Y";
			string vipData = JsonConvert.SerializeObject(eventData.vip.info);
			PlayerPrefs.SetString("vipLevelUpData", vipData);
		}
		
		if(eventData.popup.league.promote.has == "Y")
		{
			cachedPopupList["leaguePromote"] = "Y";
			string promoteJson = JsonConvert.SerializeObject(eventData.popup.league.promote);
			PlayerPrefs.SetString("promoteJson", promoteJson);
		}
		
		if(eventData.popup.levelup.status == "Y")
		{
			cachedPopupList["levelup"] = "Y";
			string data = JsonConvert.SerializeObject(eventData.popup.levelup.info);
			PlayerPrefs.SetString("LevelUpData", data);
		}
		
		if(eventData.popup.suggest.has == "Y")
		{
			// suggestion update check
			string suggestPopup = PlayerPrefs.GetString("SuggestPopup", string.Empty);
			Debug.Log("suggestPopup : "+suggestPopup);
			string[] suggestPopups = suggestPopup.Split(new string[]{"???"}, System.StringSplitOptions.None);
			string strUpdated = string.Empty;
			Debug.Log("url : "+eventData.popup.suggest.url);
			bool alreadyPopuped = false;
			for(int i = 0; i < suggestPopups.Length; i++)
			{
				if(suggestPopups[i].Length > 0)
				{
					string[] separate = suggestPopups[i].Split(new string[]{"///"}, System.StringSplitOptions.None);
					string url = separate[0];
					// Each non-empty entry must contain ///, or this index throws.
					string date = separate[1];
					string today = System.DateTime.Today.ToString("yyyyMMdd");
					
					if(url.Equals(eventData.popup.suggest.url) && date.Equals(today))
					{
						alreadyPopuped = true;
						strUpdated += suggestPopups[i] + "???";
					}
					else if(date.Equals(today))
					{
						strUpdated += suggestPopups[i] + "???";
					}
				}
			}
			
			
			Debug.Log ("strUpdated : "+strUpdated);
			// Only today's kept entries are written back; the URL about to be shown is not added
			// here.
			PlayerPrefs.SetString("SuggestPopup", strUpdated);

			if(!alreadyPopuped)
			{
				NewWebViewPopup popup = PopupManager.Instance.ShowPopup("NewWebViewPopup") as NewWebViewPopup;
				if(ServerManager.Instance.IsTestServer())
				{
					popup.LoadURL (eventData.popup.suggest.url, true, false);
				}
				else
				{
					popup.LoadURL (eventData.popup.suggest.url, true, false);
				}
			}
		}

		PlayerPrefs.Save();

		// While the suggest web view is open, every other popup waits for a later call. Otherwise
		// the first match wins in this order: welcome back, guest sign-up, limited-offer request,
		// VIP level-up, league promote, league result, level-up.
		if(!PopupManager.Instance.IsShowPopups("NewWebViewPopup"))
		{
			if(cachedPopupList["welcomeback"] == "Y")
			{
				cachedPopupList["welcomeback"] = "N";
				WelcomeBackBonus popup = PopupManager.Instance.ShowPopup("WelcomeBackBonus") as WelcomeBackBonus;
				popup.SetData(eventData.popup.welcomeback.reward);
			}
			else if(eventData.Bankrupt && ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
			{
				PopupManager.Instance.ShowPopup("FacebookSignUpPopup");
			}
			else if(eventData.Bankrupt && eventData.BankruptOfferTimeleft > 0)
			{
				// Requests offer details instead of showing a popup here; OnGetLimitedOfferInfo
				// builds LimitedOfferPopup from such a reply.
				ServerManager.Instance.SendProtocol(new GetLimitedOfferInfo());
			}
			else if(cachedPopupList["vipLevelUp"] == "Y")
			{
				cachedPopupList["vipLevelUp"] = "N";
				// The payload is read from PlayerPrefs rather than this snapshot, so a flag saved
				// in an earlier call still shows that call's data.
				string vipData = PlayerPrefs.GetString("vipLevelUpData");
				eventData.vip.info = JsonConvert.DeserializeObject<SpecialEventData.Vip.Info>(vipData);
				VIPLevelUpPopup popup = PopupManager.Instance.ShowPopup("VIPLevelUpPopup") as VIPLevelUpPopup;
				popup.SetData(eventData.vip.info);
			}
			else if(cachedPopupList["leaguePromote"] == "Y")
			{
				cachedPopupList["leaguePromote"] = "N";
				string promoteJson = PlayerPrefs.GetString("promoteJson");
				eventData.popup.league.promote = JsonConvert.DeserializeObject<SpecialEventData.PopupData.League.Promote>(promoteJson);
				LeaguePromotePopup popup = PopupManager.Instance.ShowPopup("LeaguePromotePopup") as LeaguePromotePopup;
				popup.SetData(eventData.popup.league.promote);
			}
			else if(cachedPopupList["leagueResult"] == "Y")
			{
				cachedPopupList["leagueResult"] = "N";
				string resultData = PlayerPrefs.GetString("resultJson");
				eventData.popup.league.seasonResult = JsonConvert.DeserializeObject<SpecialEventData.PopupData.League.SeasonResult>(resultData);
				LeagueResultPopup popup = PopupManager.Instance.ShowPopup("LeagueResultPopup") as LeagueResultPopup;
				popup.SetData(eventData.popup.league.seasonResult);
			}
			else if(cachedPopupList["levelup"] == "Y")
			{
				cachedPopupList["levelup"] = "N";
				string data = PlayerPrefs.GetString("LevelUpData");
				Debug.Log(data);
				eventData.popup.levelup.info = JsonConvert.DeserializeObject<SpecialEventData.PopupData.LevelUPInfo.Info>(data);
				LevelUpPopup popup = PopupManager.Instance.ShowPopup("LevelUpPopup") as LevelUpPopup;
				popup.SetData(eventData.popup.levelup.info);
			}
		}



		// Saved after the chain so the shown popup's flag, now N, is kept.
		cachedListJson = JsonConvert.SerializeObject(cachedPopupList);
		PlayerPrefs.SetString("CachedPopupList", cachedListJson);

		PlayerPrefs.Save();
	}
	
	public void SetLimitedOfferButton(SpecialEventData eventData)
	{
		// Guests get no change here; the root keeps whatever state it already had.
		if(!ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
		{
			if(eventData.Bankrupt)
			{
				if(eventData.BankruptOfferTimeleft > 0)
				{
					limitedOfferButtonRoot.SetActive(true);
					// Seeds the counter that Update ticks down; at zero Update hides the root.
					limitedOfferLeftTime = eventData.BankruptOfferTimeleft;
					limitedOfferTimeText.text = CapsaUtilities.TimeLeftToString(limitedOfferLeftTime);
				}
				else
				{
					limitedOfferButtonRoot.SetActive(false);
				}
			}
			else
			{
				limitedOfferButtonRoot.SetActive(false);
			}
		}
	}
	
	public void OnGetLimitedOfferInfo(string json)
	{
		Debug.Log(json);
		
		GetLimitedOfferInfoData Data = JsonConvert.DeserializeObject<GetLimitedOfferInfoData>(json);
		LimitedOfferPopup popup = PopupManager.Instance.ShowPopup("LimitedOfferPopup") as LimitedOfferPopup;
		popup.SetData(Data);
	}

	public void SetSpinData(SpecialEventData specialEventData, long handMoney)
	{
		// Badge shows for either flag. The label is E when an event exists, otherwise N, which
		// covers the free-spin-only case.
		dailySpinCountBG.SetActive(specialEventData.DailySpin.hasEvent || specialEventData.DailySpin.hasFreeSpin);
	
		if(specialEventData.DailySpin.hasEvent)
		{
			dailySpinCountText.text = "E";
		}
		else
		{
			dailySpinCountText.text = "N";
		}

		// Hand money above 5000 hides the limited offer; SetGiftData repeats the same check.
		if(handMoney > 5000)
		{
			limitedOfferButtonRoot.SetActive(false);
		}
	}

	public void SetGiftData(int count, long handMoney)
	{
		// Zero or negative counts hide the badge; positive counts are shown as-is.
		if(count <= 0) 
		{
			giftCountBG.SetActive(false); 
		}
		else
		{
			giftCountBG.SetActive(true);
			giftCountText.text = count.ToString();
		}

		if(handMoney > 5000)
		{
			limitedOfferButtonRoot.SetActive(false);
		}
	}

	public void SetMessageData(int count) 
	{
		if(count <= 0)		
		{
			messageCountBG.SetActive(false); 
		}
		else
		{
			messageCountBG.SetActive(true); 
			messageCountText.text = count.ToString();
		}
	}

	public void SetFriendRequestData(int count) 
	{
		if(count <= 0)	
		{
			friendRequestCountBG.SetActive(false); 
		}
		else
		{
			friendRequestCountBG.SetActive(true); 
			friendRequestCountText.text = count.ToString();
		}
	}
	
	public void SetETCButton(SpecialEventData eventData)
	{
		// Driven by the same mission flag as missionCountBG.
		if(eventData.mission.IsMission)
		{
			ETCCountBG.SetActive(true);
		}
		else
		{
			ETCCountBG.SetActive(false);
		}
	}
	
	public void SetMissionData(bool on)
	{
		missionCountBG.SetActive(on);
	}
	
	public void SetDailyLoginData(bool on)
	{
	}
	
	/// <summary>
	/// Opens the superball link in the in-app web view on Android, iOS and the macOS editor. On any
	/// other platform it uses WebViewPopup.OpenURL.
	/// </summary>
	public void ClickSuper()
	{
		SoundManager.instance.PlayButtonSound();
		Debug.Log("ClickSuper : " + _superballURL);
		
		if(Application.platform == RuntimePlatform.Android 
		   || Application.platform == RuntimePlatform.IPhonePlayer
		   || Application.platform == RuntimePlatform.OSXEditor)
		{
			NewWebViewPopup popup = PopupManager.Instance.ShowPopup("NewWebViewPopup") as NewWebViewPopup;
			if(ServerManager.Instance.IsTestServer())
			{
				popup.LoadURL (_superballURL, false, false);
			}
			else
			{
				popup.LoadURL (_superballURL, false, false);
			}
		}
		else
		{
			WebViewPopup.OpenURL(_superballURL);
		}
	}
	
	public void SetSuperball(SpecialEventData.SpecialEvent data)
	{
		// Any value other than Y hides the banner but doesn't cancel an Invoke chain that is
		// already running.
		if(data.has == "Y")
		{
			superball.SetActive(true);
			_superballTime = data.leftSec;
			_superballURL = data.path;
			
			nameText.text = data.name;
			
			// With no icon URL the image is just enabled with whatever texture it already has.
			if(data.icon != string.Empty)
				StartCoroutine (DownloadIcon (data.icon));
			else
				eventIcon.enabled = true;
			
			UpdateTimer ();
			// Any pending InvokeTimer chain is cancelled first, so only one chain decrements the
			// counter.
			CancelInvoke ("InvokeTimer");
			Invoke ("InvokeTimer", 1f);
		}
		else
		{
			superball.SetActive(false);
		}
	}
	
	/// <summary>
	/// Fetches the icon, re-encodes it to PNG and loads it into a new texture, then sizes the
	/// RawImage to it. The icon ends up enabled even after an error.
	/// </summary>
	IEnumerator DownloadIcon(string url)
	{		
		WWW www = new WWW (url);
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			if (www.texture != null)
			{
				// A 1×1 placeholder; LoadImage resizes it to the decoded image.
				Texture2D texture = new Texture2D (1, 1, TextureFormat.ARGB32, false);
				texture.LoadImage (www.texture.EncodeToPNG ());
				
				eventIcon.texture = texture;
				
				eventIcon.SetNativeSize ();
				
				eventIcon.enabled = true;
			} else {
				Debug.Log ("Texture is null");
			}
		} else {
			Debug.Log ("DownloadIcon error : " + www.error);
		}
		eventIcon.enabled = true;
	}
	
	/// <summary>
	/// Seconds left on the superball event. SetSuperball seeds it and InvokeTimer lowers it.
	/// </summary>
	long _superballTime = 0;
	public void UpdateTimer()
	{
		// A day or more shows whole days by integer division: 200000 seconds gives 2, followed by
		// the days and left labels.
		if(_superballTime >= 86400)
		{
			string leftText = (_superballTime / 86400).ToString() + " " + _strDays;
			superballText.text = leftText + " " + _strLeft;
		}
		else if(_superballTime <= 0)
		{
			// At zero the banner hides and any scheduled tick is cancelled.
			Debug.Log("superball event finish");
			superball.SetActive(false);
			CancelInvoke("InvokeTimer");
		}
		else
		{
			superballText.text = CapsaUtilities.TimeLeftToString(_superballTime);
		}
	}
	
	/// <summary>
	/// Lowers the time, refreshes the label and schedules itself again while time remains, giving
	/// one tick per second until zero.
	/// </summary>
	public void InvokeTimer()
	{
		_superballTime--;
		UpdateTimer();
		if(_superballTime > 0)
			Invoke ("InvokeTimer", 1f);
	}
	
	public void OnFreeCoinClick()
	{
		SoundManager.instance.PlayButtonSound();
		// Update keeps counting, but only SetFreeCoin shows this timer again.
		freeCoinTimeBG.SetActive(false);
		PopupManager.Instance.ShowPopup("FreeCoinsPopup");
	}

	void Update()
	{
		updateTime -= Time.deltaTime;

		// Each counter stops at zero because of its greater-than-zero guard, so its end state runs
		// once.
		if(updateTime < 0)
		{
			updateTime = 1;
			if(freeCoinLeftTime > 0)
			{
				freeCoinLeftTime --;
				if(freeCoinLeftTime <= 0)
				{
					freeCoinTimeBG.SetActive(false);
				}
				else
				{
					leftTimeText.text = CapsaUtilities.TimeLeftToString(freeCoinLeftTime);
				}
			}
			
			if(limitedOfferLeftTime > 0)
			{
				limitedOfferLeftTime --;
				if(limitedOfferLeftTime <= 0)
				{
					limitedOfferButtonRoot.SetActive(false);
				}
				else
				{
					limitedOfferTimeText.text = CapsaUtilities.TimeLeftToString(limitedOfferLeftTime);
				}
			}
			
			if(paybackLeftTime > 0)
			{
				paybackLeftTime --;
				if(paybackLeftTime <= 0)
				{
					openInBox.SetActive(false);
					openNowBox.SetActive(true);
				}
				else
				{
					openInTimeText.text = CapsaUtilities.TimeLeftToString(paybackLeftTime);
				}
			}
		}
	}

	/// <summary>
	/// Schedules a local notification through CapsaUtilities, passing the payback seconds still
	/// left, only when the snapshot has a payback entry with time left.
	/// </summary>
	public void SetVipPayback(SpecialEventData data)
	{
		if(data != null && data.vip != null && data.vip.payBack != null)
		{
			// The long value is narrowed to int before it is passed on.
			int leftSec = (int)data.vip.payBack.leftSec;
			
			if(leftSec > 0)
			{
				Debug.Log("leftsec : " + leftSec);
				CapsaUtilities.SetLocalPush(1, StringDataManager.GetString("POPUPS","VIP_PAYBACK_TITLE"), StringDataManager.GetString("POPUPS","VIP_PAYBACK_MESSAGE"), leftSec);
			}
		}
	}
}
