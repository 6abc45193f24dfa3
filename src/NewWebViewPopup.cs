/*
 * Shows web content in a full-screen in-app web view and turns messages sent from the page into
 * game navigation, purchases and a per-day "don't show" setting. LoadURL creates the web view,
 * registering OnJavaScript, OnError and OnLoaded as callbacks, and appends a query string of
 * player data from GetPlayerInfo to the address. When a page from a matching host finishes
 * loading, OnLoaded pushes the same player data into the page through a script call. A "buy_"
 * message goes through OnBuyClick, which may stop for guest accounts, and then BuyPurchase, which
 * opens the third-party payment list. Hide destroys the web view.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

public class NewWebViewPopup : Popup 
{
	public string Url;
	/// <summary>
	/// Created anew on every LoadURL call and destroyed in Hide, so each load gets its own web view
	/// GameObject.
	/// </summary>
	private WebViewObject webViewObject;
	private string offerToken = string.Empty;
	/// <summary>
	/// Holds the last "buy_" message so BuyPurchase can still read it when it runs later as a
	/// GuestAccountPopup continuation.
	/// </summary>
	public string buyStr = string.Empty;
	public NewWebViewPopup() {
	}

	public override void Show()
	{
		base.Show();
	}

	public override void Hide()
	{
		Debug.Log( "Hide" );
		if (webViewObject != null) {
			// Destroying the GameObject removes the native web view along with the component.
			GameObject.Destroy(webViewObject.gameObject);
		}
		base.Hide();
	}

	public void LoadURL(string url,bool showTodayToggle,bool isThirdParty = false)
    {
        Url = url;
		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		// OnJavaScript, OnError and OnLoaded become the callbacks for page messages, load errors
		// and finished loads; the localized text is the label for the today toggle.
		webViewObject.Init(OnJavaScript, false, StringDataManager.GetString("POPUPS","WEBVIEW_TODAY_VIEW_BTN"), OnError, OnLoaded, true);
		webViewObject.SetMargins(0, 0, 0, 0);
		webViewObject.SetVisibility(true);

		webViewObject.ShowTodayToggle(showTodayToggle);
		// Only spaces are percent-encoded here, and the player query string is appended after
		// that. Example: "a b" becomes "a%20b?lang=...".
		webViewObject.LoadURL(Url.Replace(" ", "%20") + GetPlayerInfo(isThirdParty));

		// The log omits the player query string.
		Debug.Log("LoadURL: " + Url.Replace(" ", "%20"));
	}

    public void OnClose(string msg)
    {
        Hide();
    }


	public void OnJavaScript(string msg)
	{
        Debug.Log(string.Format("CallOnJS[{0}]", msg));
        // Stores a marker for this URL and today's date and returns without hiding, so the page
        // stays open.
        if (msg.Equals("dontshowtoday")) {
            // Each entry is the URL, "///", the date as yyyyMMdd, then "???". All entries are
            // concatenated into one PlayerPrefs string.
            string data = Url + "///" + DateTime.Today.ToString("yyyyMMdd") + "???";
            string save = PlayerPrefs.GetString ("SuggestPopup", string.Empty);

            Debug.Log ("dontshowtoday: " + save);
            
            // The Contains check keeps repeated taps on the same day from appending duplicate
            // entries.
            if(!save.Contains(data))
            {
                save += data;
                PlayerPrefs.SetString ("SuggestPopup", save);
                PlayerPrefs.Save ();

            }
            return;
        }
        if (msg.Equals("store"))
        {
            MainMenuScene.Instance.GoToStoreScene();
        }
        else if (msg.Equals("tournament"))
        {
            MainMenuScene.Instance.GoToTournamentScene();
        }
        else if (msg.Equals("findroom"))
        {
            MainMenuScene.Instance.GoToFindRoomScene();
        }
        else if (msg.Equals("giftbox"))
        {
            MainMenuScene.Instance.Gift_Click();
        }
        else if (msg.Equals("msgbox"))
        {
            MainMenuScene.Instance.Message_Click();
        }
        else if (msg.Equals("friend_invite"))
        {
            MainMenuScene.Instance.GoToFriendsScene(FriendsTab.InviteFacebookFriends);
        }
        else if (msg.Equals("dailyspin"))
        {
            MainMenuScene.Instance.DailySpin_Click();
        }
        else if (msg.Equals("vip"))
        {
            MainMenuScene.Instance.OnVIPLoungeClick();
        }
        else if (msg.Equals("mainmenu"))
        {
            SceneManager.LoadScene("MainMenuScene");
        }
        else if (msg.Equals("freegift"))
        {
            SpecialEventController.Instance.view.OnFreeCoinClick();
        }
        else if (msg.Equals("profile"))
        {
            SceneManager.LoadScene("ProfileScene");
        }
        else if (msg.Equals("ayambank"))
        {
            PopupManager.Instance.ShowPopup("AyamBankPopup");
        }
        else if (msg.Equals("league"))
        {
            MainMenuScene.Instance.OnLeagueLounge();
        }
        else if (msg.Equals("friend"))
        {
            MainMenuScene.Instance.GoToFriendsScene(FriendsTab.MyFriends);
        }
        else if(msg.Contains("buy_"))
        {
            OnBuyClick(msg);
        }
        else if(msg.Equals("cardpack"))
        {
            MainMenuScene.Instance.OnClickCardPack();
        }
        else if(msg.Contains("url_"))
        {
            // Every "url_" in the message is removed, not just a leading one. The rest is opened
            // as an external URL.
            string str = msg.Replace("url_",string.Empty);
            Debug.Log("url : " + str);
            Application.OpenURL(str);
        }
        else if (msg.Equals("close"))
        {

        }
        else
            return;

        // Every recognized navigation or action message other than "dontshowtoday" closes the
        // popup.
        Hide();
	}

	public void OnError(string msg)
	{
        Debug.Log(string.Format("CallOnError[{0}]", msg));
	}

	public void OnLoaded(string msg)
	{
		Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
		Uri loaded;
		// Player data goes only to absolute URLs whose host contains ".nif.". Any other page that
		// finishes loading gets nothing.
		if (Uri.TryCreate(msg, UriKind.Absolute, out loaded) && loaded.Host.Contains(".nif.")) 
		{
			string language = StringDataManager.ActiveLanguages.ToString ();
			UserProfileData playerData = ServerManager.Instance.PlayerData;
			string playerLevel = CapsaUtilities.GetLevel (playerData.PlayerEXP).ToString ();
			DateTime now = System.DateTime.Now;
			// The date and time fields are not zero-padded. Month 3 adds "3" while month 11 adds
			// "11", so the string has no fixed width.
			string date = now.Year.ToString() + now.Month.ToString () + now.Day.ToString () + now.Hour.ToString () + now.Minute.ToString () + now.Second.ToString ();
			// The hash input joins LoginID, the date string, in-hand money, a fixed literal, the
			// level and PlayerID, in that order. The receiver must rebuild the same order to
			// compare the digest.
			string str = playerData.LoginID + date + playerData.InHandMoney.ToString () + "Capsa_Susun" + playerLevel + playerData.PlayerID;
			byte[] bytes = Encoding.Default.GetBytes (str);
			MD5CryptoServiceProvider pro = new MD5CryptoServiceProvider ();
			byte[] buf = pro.ComputeHash (bytes);
			StringBuilder sBuilder = new StringBuilder();
			for (int i = 0; i < buf.Length; i++)
			{
				// "x2" writes each MD5 byte as two lowercase hex digits, giving a 32-character
				// string.
				sBuilder.Append(buf[i].ToString("x2"));
			}


			string playerInfo = language + "||" + playerData.LoginID + "||" + playerLevel + "||" + playerData.Nickname + "||" + playerData.PlayerID + "||" + playerData.InHandMoney.ToString() + "||" + playerData.TotalFriend.ToString() + "||" + SystemInfo.deviceUniqueIdentifier + "||" + ServerManager.Instance.loginOS + "||" + date + "||" + sBuilder.ToString() + "||" + ServerManager.Instance.PlayerData.LoginType + "||" + (FacebookManager.instance.myFacebookInfo == null ? string.Empty : FacebookManager.instance.myFacebookInfo.token_for_business) + "||" + offerToken;
			// Backslashes are escaped before single quotes. Reversing the order would double the
			// backslash added in front of each quote and break the JS string literal.
			webViewObject.EvaluateJS( "getplayerinfo('" + playerInfo.Replace("\\", "\\\\").Replace("'", "\\'") + "')");
			Debug.Log("EvaluateJS: getplayerinfo");
		}
	}

    public void OnBuyClick(string str)
    {
        // Kept in a field because BuyPurchase may run later as a callback rather than right away.
        buyStr = str;
        SoundManager.instance.PlayButtonSound();
        // When the store is not fully open, guests are sent to sign in and the purchase stops.
        // When it is open, guests see GuestAccountPopup, which gets BuyPurchase to run if they
        // continue.
        if(!SpecialEventController.Instance.specialEventData.StoreAllOpen)
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                PopupManager.Instance.ShowPopup("NeedSignInPanel");
                return;
            }
        }
        else
        {
            if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            {
                GuestAccountPopup popup = (PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup);
                popup.continueAction = BuyPurchase;

                return;
            }
        }

        BuyPurchase();

    }

    private void BuyPurchase()
    {
        if (buyStr == null || buyStr.Length == 0)
        {
            return;
        }

        // The message must have at least four '_'-separated parts. Example: "buy_P01_12_Gold"
        // gives productCode "P01", productKey 12 and productName "Gold". Any parts after the
        // fourth are ignored.
        string[] strs = buyStr.Split(new char[] {'_'});
        if(strs == null || strs.Length < 4)
        {
            return;
        }

        string productCode = strs[1];
        string productKey = strs[2];
        string productName = strs[3];

        PurchaseData data = new PurchaseData();
        data.productCode = productCode;
        // int.Parse throws if the third part is not an integer.
        data.productKey = int.Parse(productKey);
        data.promotionKey = 0;
        data.productName = productName;

        // The parent of the third-party list is shown before GetPayMethodList is sent with that
        // list view; OnThirdPartyListClose hides it again.
        MainMenuScene.Instance.thirdPartyListView.transform.parent.gameObject.SetActive(true);
        ServerManager.Instance.SendProtocol(new GetPayMethodList(data, MainMenuScene.Instance.thirdPartyListView));
    }

    public void OnThirdPartyListClose()
    {
        Debug.Log("OnThirdPartyListClose");
        MainMenuScene.Instance.thirdPartyListView.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the query string that LoadURL appends. It carries the same fields and MD5 digest as
    /// OnLoaded's "||" payload, in URL form.
    /// </summary>
    public string GetPlayerInfo(bool isThirdParty = false)
    {
        string language = StringDataManager.ActiveLanguages.ToString();
        UserProfileData playerData = ServerManager.Instance.PlayerData;
        string playerLevel = CapsaUtilities.GetLevel(playerData.PlayerEXP).ToString();
        DateTime now = System.DateTime.Now;
        string date = now.Year.ToString() + now.Month.ToString() + now.Day.ToString() + now.Hour.ToString() + now.Minute.ToString() + now.Second.ToString();
        string str = playerData.LoginID + date + playerData.InHandMoney.ToString() + "Capsa_Susun" + playerLevel + playerData.PlayerID;
        byte[] bytes = Encoding.Default.GetBytes(str);
        MD5CryptoServiceProvider pro = new MD5CryptoServiceProvider();
        byte[] buf = pro.ComputeHash(bytes);
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < buf.Length; i++)
        {
            sBuilder.Append(buf[i].ToString("x2"));
        }

        // "?" starts a new query. Third-party URLs get "&" because their address is expected to
        // already contain a query.
        string connectCheck = "?";
        if(isThirdParty)
        {
            connectCheck = "&";
        }


        // Only Nickname is URL-escaped; the other values are inserted as they are. "r" is a random
        // int from 0 to 99998 formatted to five digits, so 42 becomes "00042".
        string playerInfo = connectCheck + "lang=" + language + "&LoginID=" + playerData.LoginID + "&userLevel=" + playerLevel + "&Nickname=" + Uri.EscapeDataString(playerData.Nickname ?? string.Empty) + "&PlayerID=" + playerData.PlayerID + "&InHandMoney=" + playerData.InHandMoney.ToString() + "&TotalFriend=" + playerData.TotalFriend.ToString() + "&did=" + SystemInfo.deviceUniqueIdentifier + "&loginOS=" + ServerManager.Instance.loginOS + "&date=" + date + "&sBuilder=" + sBuilder.ToString() + "&LoginType=" + ServerManager.Instance.PlayerData.LoginType + "&token=" + (FacebookManager.instance.myFacebookInfo == null ? string.Empty : FacebookManager.instance.myFacebookInfo.token_for_business) + "&offerToken=" + offerToken + "&atoken=" + PlayerPrefs.GetString("CapsaSaveData") + "&r=" + string.Format("{0:00000}",UnityEngine.Random.Range(0,99999));

        Debug.Log("GetPlayerInfo");

        return playerInfo;
    }
}
