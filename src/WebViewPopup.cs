/*
 * Shows a web page inside a UniWebView, framed by a full-screen background and a close button
 * drawn with IMGUI. The static Open methods set the shared _curWebviewType and _webURL, then ask
 * PopupManager for this popup; its Show calls SetWeb to attach handlers and compute the frame. For
 * the payment type, SetWeb first fetches an offer token through getInAppToken, and the reply
 * reaches CallOfferHtml, which only then starts LoadURL. Other types load straight away. LoadURL
 * fills an HTML template with the URL, OnLoadComplete passes player details to payment pages
 * through JavaScript, and OnReceivedMessage carries out commands the page sends back.
 */
using System;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class WebViewPopup : Popup {
    [HideInInspector]
    public System.Action<string> OnGetInAppToken;

    public Text noNEWS;
    public Text BtnText;
    public Texture2D backimg;
    public GameObject circleObj;
    private UniWebView _webView;
    private GUIStyle xBtnStyle = new GUIStyle();
    /// <summary>
    /// These initialisers read the screen size when the component is created, scaling from an 800
    /// by 480 layout. On a 1600 by 960 screen, sideGabX and sideGabY are both 20 and the close
    /// button is 70 by 70.
    /// </summary>
    int sideGabX = (int)getScaleWidth(10);
    int sideGabY = (int)getScaleHeight(10);

    int xGab;
    int yGab;
    int widthGab;
    int heightGab;
    float xBtnW = getScaleWidth(35);
    float xBtnH = getScaleHeight(35);
    float xBtnPosX;
    float xBtnPosY;

    public Texture2D _sprNewsBlackBG;
    public Texture2D _sprNewsBlackClose;

    public static WebviewType _curWebviewType;
    public static string _webURL;

    string offerToken = string.Empty;

    /// <summary>
    /// Runs on every Show. Hide destroys the web view, so a fresh one is added here each time and
    /// all four handlers are attached again.
    /// </summary>
    private void SetWeb()
    {
        BtnText.text = StringDataManager.GetString("POPUPS", "WEBVIEW_TODAY_VIEW_BTN");
        noNEWS.text = StringDataManager.GetString("POPUPS", "WEBVIEW_NO_NEWS");
        noNEWS.gameObject.SetActive(false);
        _webView = GetComponent<UniWebView>();
        if (_webView == null)
        {
            _webView = gameObject.AddComponent<UniWebView>();
        }

        _webView.OnReceivedMessage += OnReceivedMessage;
        _webView.OnLoadComplete += OnLoadComplete;
        _webView.OnWebViewShouldClose += OnWebViewShouldClose;
        _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;

        // 가운데 위치 하기 위해서 수치 조정
        int halfWidth = Screen.width / 2;
        int halfHeight = Screen.height / 2;

        Debug.Log("testserver ? " + ServerManager.Instance.IsTestServer());

        int xGabTemp = (int)getScaleWidth(370);
        int yGabTemp = (int)getScaleHeight(215);
        // Worked numbers for a 1600 by 960 screen: the halves are 800 and 480, and the area is
        // 1480 by 860. xGab and widthGab are 60, yGab and heightGab are 50, and the close button
        // sits at (1520, 70).
        xGab = halfWidth - xGabTemp;
        yGab = halfHeight - yGabTemp;

        int xGabMax = halfWidth + xGabTemp;
        int yGabMax = halfHeight + yGabTemp;
        widthGab = Screen.width - xGabMax;
        heightGab = Screen.height - yGabMax;
        xBtnPosX = xGabMax - sideGabX;
        xBtnPosY = yGab + sideGabY;

        backimg = _sprNewsBlackBG;
        GUIStyleState state = xBtnStyle.normal;
        xBtnStyle.active.background = _sprNewsBlackClose;
        xBtnStyle.hover.background = _sprNewsBlackClose;
        state.background = _sprNewsBlackClose;
        // The token request runs on ServerManager's coroutine host, so StopAllCoroutines in Hide
        // does not stop it. CallOfferHtml is subscribed first so that the reply can start loading.
        if (_curWebviewType == WebviewType.PAYMENT)
        {
            OnGetInAppToken += CallOfferHtml;
            ServerManager.Instance.StartCoroutine(getInAppToken());
        }
        else
        {
            StartCoroutine("LoadURL");
        }
    }

    /// <summary>
    /// Loads url.html from streaming assets, replaces {URL} with _webURL, and hands the result to
    /// the web view as an HTML string.
    /// </summary>
    private IEnumerator LoadURL()
    {
        Debug.Log("LoadURL");
        string htmltext = string.Empty;
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, "url.html");
        Debug.Log("path : " + path);
        if (path.Contains("://"))
        {
            Debug.Log("android load");
            WWW www = new WWW(path);
            yield return www;
            htmltext = www.text;
        }
        else
        {
            Debug.Log("file load");
            htmltext = System.IO.File.ReadAllText(path);
        }

        htmltext = htmltext.Replace("{URL}", _webURL);
        Debug.Log(path);
        Debug.Log(htmltext);
        Debug.Log("webview URL load start");
        _webView.SetShowSpinnerWhenLoading(true);
        _webView.CleanCache();
        _webView.LoadHTMLString(htmltext, string.Empty);
    }

    public void showWeb()
    {
        _webView.Show();
    }

    public void hideWeb()
    {
        _webView.Hide();
    }

    public override void Show()
    {
        base.Show();
        SetWeb();
    }

    /// <summary>
    /// StopAllCoroutines stops a pending LoadURL. The handlers are detached before the component is
    /// destroyed, and the null field lets the next SetWeb create a new one.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        StopAllCoroutines();
        if (_webView != null)
        {
            _webView.OnReceivedMessage -= OnReceivedMessage;
            _webView.OnLoadComplete -= OnLoadComplete;
            _webView.OnWebViewShouldClose -= OnWebViewShouldClose;
            _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
            _webView.Hide();
            Destroy(_webView);
            _webView = null;
        }
    }

    /// <summary>
    /// Runs on every GUI pass: backimg covers the whole screen, and the label-less close button
    /// uses the textures that SetWeb assigned to xBtnStyle.
    /// </summary>
    public void OnGUI()
    {
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), backimg);
        if (GUI.Button(new Rect(xBtnPosX, xBtnPosY, xBtnW, xBtnH), string.Empty, xBtnStyle))
        {
            SoundManager.instance.PlayButtonSound();
            OnClose();

        }
    }

    public void OnClose()
    {
        Hide();
    }

    public void OnDontShow()
    {
        SoundManager.instance.PlayButtonSound();
        System.DateTime time = System.DateTime.Now;
        int month = time.Month;
        int day = time.Day;

        // Stores month and day as one number; for example, month 3 and day 7 give 307. The year is
        // not kept.
        int monthDay = month * 100 + day;

        PlayerPrefs.SetInt("WEBVIEWSHOW", monthDay);

        OnClose();
    }

    /// <summary>
    /// Scales a value given in 800-wide units to the screen; for example, 35 on a 1280-wide screen
    /// gives 56.
    /// </summary>
    public static float getScaleWidth(float width)
    {
        return width / 800 * Screen.width;
    }
    public static float getScaleHeight(float height)
    {
        return height / 480 * Screen.height;
    }

    private void OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        Debug.Log("OnLoadComplete : " + webView.currentUrl.ToString());
        // Detaching here as well means a later token reply cannot restart loading once any page
        // has finished.
        OnGetInAppToken -= CallOfferHtml;
        if (success == true)
        {
            webView.Show();
            Uri pageUri;
            Uri homeUri;
            // Player details are sent only when both URLs parse as absolute and the page is either
            // payments.html on the same host as _webURL or on a host containing ".nif.". Other
            // pages are just shown.
            bool isPaymentPage = Uri.TryCreate(webView.currentUrl.ToString(), UriKind.Absolute, out pageUri)
                && Uri.TryCreate(_webURL, UriKind.Absolute, out homeUri)
                && ((pageUri.Host == homeUri.Host && pageUri.AbsolutePath.EndsWith("payments.html"))
                    || pageUri.Host.Contains(".nif."));
            if (isPaymentPage == false) {
                Debug.Log("don't need OnLoadComplete action");
                return;
            }

            string language = StringDataManager.ActiveLanguages.ToString();
            UserProfileData data = ServerManager.Instance.PlayerData;
            string userLevel = CapsaUtilities.GetLevel(data.PlayerEXP).ToString();
            DateTime dTime = DateTime.Now;
            // The parts are joined without padding, so month 3, day 7 at 9:05:02 adds 37952 after
            // the year. The same string goes into both the hash and the payload.
            string date = dTime.Year.ToString() + dTime.Month.ToString() + dTime.Day.ToString() + dTime.Hour.ToString() + dTime.Minute.ToString() + dTime.Second.ToString();
            string mdKey = data.LoginID + date + data.InHandMoney.ToString() + "Capsa_Susun" + userLevel + data.PlayerID;
            byte[] byKey = Encoding.Default.GetBytes(mdKey);
            MD5 md5 = new MD5CryptoServiceProvider();
            // The MD5 digest is written as 32 lowercase hex digits, two per byte.
            byte[] hashKey = md5.ComputeHash(byKey);
            StringBuilder sBuilder = new StringBuilder();
            for (int i = 0; i < hashKey.Length; i++)
            {
                sBuilder.Append(hashKey[i].ToString("x2"));
            }

            string separator = "||";
            // Fourteen fields are joined by "||" in a fixed order. The last two are the Facebook
            // business token, which is empty without Facebook info, and the offer token set by
            // CallOfferHtml, which is empty until then.
            string value = language + separator + data.LoginID + separator + userLevel + separator + data.Nickname + separator + data.PlayerID + separator + data.InHandMoney.ToString() + separator + data.TotalFriend.ToString() + separator
                            + SystemInfo.deviceUniqueIdentifier
                            + separator
                            + ServerManager.Instance.loginOS
                            + separator
                            + date
                            + separator
                            + sBuilder.ToString()
                            + separator
                            + ServerManager.Instance.PlayerData.LoginType
                            + separator
                            + ( FacebookManager.instance.myFacebookInfo == null ? string.Empty : FacebookManager.instance.myFacebookInfo.token_for_business )
                            + separator
                            + offerToken;

            Debug.Log("value length : " + value.Length);
            // Backslashes are doubled before quotes are escaped, so the backslashes added for
            // quotes are not doubled again. For example, it's becomes it\'s, and the value stays
            // inside the single-quoted JavaScript argument.
            string escapedValue = value.Replace("\\", "\\\\").Replace("'", "\\'");
            _webView.EvaluatingJavaScript("getplayerinfo('" + escapedValue + "')");
        }
    }

    /// <summary>
    /// Paths are matched exactly, and unknown paths are ignored.
    /// </summary>
    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        if (string.Equals(message.path, "close"))
        {
            SoundManager.instance.PlayButtonSound();
            OnClose();
        }
        else if (string.Equals(message.path, "todayshow"))
        {
            Debug.Log("receive todayshow");
            SoundManager.instance.PlayButtonSound();
            OnDontShow();
        }
        else if (string.Equals(message.path, "inviteview"))
        {
            PlayerPrefs.SetInt("isInvite", 1);
            SceneManager.LoadScene("FriendsScene");
        }
        else if (string.Equals(message.path, "openbrowser"))
        {
            string url = message.args["url"];
            Application.OpenURL("http://" + url);
        }
        else if (string.Equals(message.path, "openbrowserssl"))
        {
            string url = message.args["url"];
            Application.OpenURL("https://" + url);
            return;
        }
        else if (string.Equals(message.path, "updatediamond"))
        {
            if (SceneManager.CurrentScene is StoreScene)
            {
                StoreScene scene = SceneManager.CurrentScene as StoreScene;
                scene.DisplayDiamond();
            }
            OnClose();
        }
        else if (string.Equals(message.path, "tournament"))
        {
            Debug.Log("receive tournament");
            SoundManager.instance.PlayButtonSound();
            // If the master server is disconnected, it is restarted instead of opening the
            // tournament scene. The popup closes either way.
            if (ServerManager.Instance.MasterServer.IsConnected == false)
            {
                CrashlyticsLog.SetKeyValue("RestartMasterServer", "WebView MasterServer not connected");
                CrashlyticsLog.RecordCustomException("NETWORK_ERROR", "WebViewPopup", Environment.StackTrace);
                ServerManager.Instance.RestartMasterServer();
            }
            else
            {
                SceneManager.LoadScene("TournamentScene");
            }
			OnClose();
        }
		else if (string.Equals(message.path, "store"))
		{
			Debug.Log("receive store");
			SoundManager.instance.PlayButtonSound();
			{
				SceneManager.LoadScene("StoreScene");
			}
			OnClose();
		}
    }

    private void OnEvalJavaScriptFinished(UniWebView webView, string result)
    {
    }

    private bool OnWebViewShouldClose(UniWebView webView)
    {
        // Returns true only for this popup's own web view, after closing the popup.
        if (webView == _webView)
        {
            OnClose();
            // Return true to allow webview close.
            return true;
        }
        return false;
    }

    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        // Each edge inset is the margin outside the centred area plus the side gap. In the 1600 by
        // 960 example, the vertical insets are 70 and the horizontal insets are 80.
        return new UniWebViewEdgeInsets(yGab + sideGabY, xGab + sideGabX, heightGab + sideGabY, widthGab + sideGabX);
    }

    /// <summary>
    /// Receives the token text and unsubscribes itself, so one reply triggers one load, then starts
    /// LoadURL.
    /// </summary>
    private void CallOfferHtml(string result)
    {
        Debug.Log("CallOfferHtml");
        OnGetInAppToken -= CallOfferHtml;
        Debug.Log("webview load start");
        offerToken = result;
        StartCoroutine("LoadURL");
    }


    /// <summary>
    /// Builds the same hash as OnLoadComplete and the first eleven payload fields. The nickname is
    /// escaped for a URL and the separator is passed through Uri.EscapeUriString. It then requests
    /// _3rdPartyPaymentUrl followed by that value.
    /// </summary>
    private IEnumerator getInAppToken()
    {
        string language = StringDataManager.ActiveLanguages.ToString();
        UserProfileData data = ServerManager.Instance.PlayerData;
        string userLevel = CapsaUtilities.GetLevel(data.PlayerEXP).ToString();
        DateTime dTime = DateTime.Now;
        string date = dTime.Year.ToString() + dTime.Month.ToString() + dTime.Day.ToString() + dTime.Hour.ToString() + dTime.Minute.ToString() + dTime.Second.ToString();
        string mdKey = data.LoginID + date + data.InHandMoney.ToString() + "Capsa_Susun" + userLevel + data.PlayerID;
        byte[] byKey = Encoding.Default.GetBytes(mdKey);
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] hashKey = md5.ComputeHash(byKey);
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < hashKey.Length; i++)
        {
            sBuilder.Append(hashKey[i].ToString("x2"));
        }

        string urlEncode = System.Uri.EscapeUriString("||");
        string value = language + urlEncode + data.LoginID + urlEncode + userLevel + urlEncode + System.Uri.EscapeDataString(data.Nickname ?? string.Empty) + urlEncode + data.PlayerID + urlEncode + data.InHandMoney.ToString() + urlEncode + data.TotalFriend.ToString() + urlEncode + SystemInfo.deviceUniqueIdentifier + urlEncode + ServerManager.Instance.loginOS + urlEncode + date + urlEncode + sBuilder.ToString();
        WWW WebServer = new WWW(ServerManager.Instance._3rdPartyPaymentUrl + value);
        Debug.Log(ServerManager.Instance._3rdPartyPaymentUrl);
        Debug.Log("value length: " + value.Length);
        yield return WebServer;
        // On a request error OnGetInAppToken is not raised, so no page loads.
        if (string.IsNullOrEmpty(WebServer.error))
        {
            if(OnGetInAppToken != null)
                OnGetInAppToken(WebServer.text);
        }
    }

    public static void OpenNewsPopup()
    {
        // The type and URL are static, so SetWeb reads them in whichever instance PopupManager
        // shows. The test server selects a separate host.
        _curWebviewType = WebviewType.NEWS;

        if (ServerManager.Instance.IsTestServer())
        {
            _webURL = "https://testweb.cyrotec.example/susun/news/gonews.php";
        }
        else
        {
            _webURL = "https://www.cyrotec.example/susun/news/gonews.php";
        }

        PopupManager.Instance.ShowPopup("WebViewPopup");
    }


    public static void OpenPaymentPopup()
    {
        _curWebviewType = WebviewType.PAYMENT;

        if (ServerManager.Instance.IsTestServer())
        {
            _webURL = "http://testweb.cyrotec.example/store/3rdparty/payments.html";
        }
        else
        {
            _webURL = "https://www.cyrotec.example/store/3rdparty/payments.html";
        }

        PopupManager.Instance.ShowPopup("WebViewPopup");
    }

    /// <summary>
    /// URL-type pages load through the same template as news pages.
    /// </summary>
    public static void OpenURL(string url)
    {
        _curWebviewType = WebviewType.URL;

        _webURL = url;

        PopupManager.Instance.ShowPopup("WebViewPopup");
    }
}
