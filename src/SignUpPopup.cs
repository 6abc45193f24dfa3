/*
 * Sign-up popup that checks ID, password and email against fixed length rules, then asks
 * ServerManager to register. It can instead sign up through Facebook, reusing an existing Facebook
 * session when there is one. As in sign-in, Show subscribes to the server's login and error events
 * and Hide removes them, and the edit handlers cache each field so an emptied field is refilled
 * when editing ends. A successful login closes this popup, updates the current scene and bumps a
 * PlayerPrefs counter capped at 5; only errors whose code contains E2 or E901 are shown.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SignUpPopup : Popup
{
	/// <summary>
	/// Lengths are inclusive: an ID of 6 to 12 characters passes, so "abc12" (5 characters) is too
	/// short and a 13-character ID is too long. The password limits work the same way.
	/// </summary>
	private const int MIN_ID_LENGTH = 6;
	private const int MAX_ID_LENGTH = 12;
	
	private const int MIN_PW_LENGTH = 6;
	private const int MAX_PW_LENGTH = 12;
	
	[SerializeField] private Text _description;
    [SerializeField] private Text _errorMessage;
    
    [SerializeField] private InputField _ID;
    [SerializeField] private InputField _password;
    [SerializeField] private InputField _email;
    [SerializeField] private Toggle _male;
    [SerializeField] private Toggle _female;
    [SerializeField] private Toggle _rememberAcountToggle;

    [SerializeField] private GameObject _loading;

	[SerializeField] private Color _loadingBackgroundColor;
	[SerializeField] private Color _loadingBackgroudnColorForSocial;

	bool _rememberAcount = false;

	
    [SerializeField] private Text _title;

    [SerializeField] private Text _warningForStandalone;
    [SerializeField] private Text _warningMessageForStandalone;
    [SerializeField] private Text _rememberAccountForStandalone;

    private bool idInputEnd = false;
    private bool pwdInputEnd = false;
    /// <summary>
    /// Set when editing a field ends; it lets the next change that empties that field through.
    /// </summary>
    private bool emailInputEnd = false;

    public Text _IDText;
    public Text _passwordText;
    public Text _emailText;    
    public Text _signUpText;
    public Image _facebookImage;

    public Sprite _sprFacebook;
    public Sprite _sprFacebook_cn;

    /// <summary>
    /// Cached copies of the field text, kept when a field is emptied mid-edit and sent to the
    /// server by OnSignUp.
    /// </summary>
    string userID = string.Empty;
    string userPwd = string.Empty;
    string userEmail = string.Empty;
    
    private void SetupString()
	{
		_title.text = StringDataManager.GetString("POPUPS", "SIGNUP_TITLE");

        _IDText.text = StringDataManager.GetString("POPUPS", "ID");
        _passwordText.text = StringDataManager.GetString("POPUPS", "PASSWORD");
        _emailText.text = StringDataManager.GetString("POPUPS", "EMAIL");
        _signUpText.text = StringDataManager.GetString("POPUPS", "SIGNUP_TITLE");

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            _facebookImage.sprite = _sprFacebook_cn;
        }
        else
        {
            _facebookImage.sprite = _sprFacebook;
        }

        _description.text = StringDataManager.GetString("POPUPS", "SIGNUP_DESCRIPTION");
	}

    public override void Show()
    {
        base.Show();

        SetupString();

        ID = string.Empty;
        password = string.Empty;
        email = string.Empty;
        // Each Show resets the form to empty fields, male gender and remember off; the user caches
        // are not cleared.
        gender = GenderType.Male;
		rememberAcount = false;
        errorMessage = string.Empty;

        _loading.SetActive(false);

        ServerManager.Instance.ServerLoginAction += OnServerLogin;
        ServerManager.Instance.OnServerError += OnServerError;
    }

    public override void Hide()
    {
        ServerManager.Instance.ServerLoginAction -= OnServerLogin;
        ServerManager.Instance.OnServerError -= OnServerError;

        base.Hide();
    }

    public void OnSignUp()
    {
		Debug.Log("OnSignUp");
        SoundManager.instance.PlayButtonSound();

        errorMessage = CheckFields();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            return;
        }

		ActiveLoadingBackground(_loadingBackgroundColor);
		
        // Sends the cached userID, userPwd and userEmail rather than the field text that
        // CheckFields read.
        ServerManager.Instance.RegisterToServer(userID, userPwd,  gender, userEmail);
    }

	/// <summary>
	/// Checks run in order: the three emptiness checks, then ID length, then password length, and
	/// the first failure's message is returned. For example, an empty email together with a short
	/// ID yields MUST_ENTER_EMAIL. Email is only checked for being non-empty.
	/// </summary>
	string CheckFields()
	{
		if (string.IsNullOrEmpty(ID))
		{
			return StringDataManager.GetString("NOTIFICATION", "MUST_ENTER_ID");
		}
		if (string.IsNullOrEmpty(password))
		{
			return StringDataManager.GetString("NOTIFICATION", "MUST_ENTER_PASS");
		}
		if (string.IsNullOrEmpty(email))
		{
			return StringDataManager.GetString("NOTIFICATION", "MUST_ENTER_EMAIL");
		}

		int idLength = ID.Length;
		if (idLength < MIN_ID_LENGTH)
		{
			return StringDataManager.GetString("NOTIFICATION", "ID_TOO_SHORT");
		}
		
		if (idLength > MAX_ID_LENGTH)
		{
			return StringDataManager.GetString("NOTIFICATION", "ID_TOO_LONG");
		}
		
		int pwLength = password.Length;
		if (pwLength < MIN_PW_LENGTH)
		{
			return StringDataManager.GetString("NOTIFICATION", "PASS_TOO_SHORT");
		}
		
		if (pwLength > MAX_PW_LENGTH)
		{
			return StringDataManager.GetString("NOTIFICATION", "PASS_TOO_LONG");
		}

		return string.Empty;
	}


	void ActiveLoadingBackground(Color color)
	{
		_loading.SetActive(true);
		Image loadingImage = _loading.GetComponent<Image>();
		loadingImage.color = color;
	}
	
	#region Properties
	string ID
	{
		get
		{
			return _ID.text;
		}
		set
		{
			_ID.text = value;
		}
	}

	string password
	{
		get
		{
			return _password.text;
		}
		set
		{
			_password.text = value;
		}
	}

	string email
	{
		get
		{
			return _email.text;
		}
		set
		{
			_email.text = value;
		}
	}

	GenderType gender
	{
		get
		{
			// Reads only the male toggle, so with both toggles off the gender is Female.
			return _male.isOn ? GenderType.Male : GenderType.Female;
		}
		set
		{
			// Setting the value keeps the two toggles opposite, one on and one off.
			_male.isOn = (value == GenderType.Male);
			_female.isOn = !_male.isOn;
		}
	}

    bool rememberAcount
    {
        get
        {
			return _rememberAcountToggle.isOn;
		}
        set
        {
            _rememberAcountToggle.isOn = value;
        }
    }
    
    	string errorMessage
	{
		get
		{
			return _errorMessage.text;
		}
		set
		{
			_errorMessage.text = value;
		}
	}
	
	#endregion
	
	public void OnEditUserIDChange(string value)
    {

        // Ignores a change that empties the field while the cache holds two or more characters and
        // editing has not just ended. For example, a cache of "user01" with an emptied field keeps
        // "user01", while a one-character cache is cleared. value is unused.
        if (ID.Length == 0 && userID.Length > 1 && !idInputEnd)
        {            
            return;
        }

        idInputEnd = false;
		
        userID = ID;
    }

    public void OnEditUserPwdChange(string value)
    {

        if (password.Length == 0 && userPwd.Length > 1 && !pwdInputEnd)
        {
            return;
        }

        pwdInputEnd = false;

        userPwd = password;
    }

	public void OnEditUserEmailChange(string value)
    {
        // Same rule as the ID and password handlers, applied to the email cache.
        if (email.Length == 0 && userEmail.Length > 1 && !emailInputEnd)
        {
            return;
        }

        emailInputEnd = false;

        userEmail = email;
    }
    
     #region Server Actions

    public void OnEditIDEnd(string value)
    {
        // Ending an edit writes the cache back into the field, restoring text the change handler
        // refused to drop.
        idInputEnd = true;
        ID = userID;
    }
    public void OnEditPwdEnd(string value)
    {
        pwdInputEnd = true;
        password = userPwd;
    }
    
    public void OnEditEmailEnd(string value)
    {
        emailInputEnd = true;
        email = userEmail;
    }

    void OnServerLogin(string jsonString)
    {
        // Hide runs first, so the login and error handlers are detached before the scene is
        // updated.
        _loading.SetActive(false);

		Hide();
		
        // With no scene open, the sign-in popup underneath is closed too. The main menu and
        // friends scenes refetch user data, and only the friends scene waits for the result to
        // rebuild its friend list.
        if (SceneManager.CurrentScene == null)
        {
            PopupManager.Instance.HidePopups(nameof(SignInPopup));
        }
        else if (SceneManager.CurrentScene.GetType() == typeof(MainMenuScene))
        {
            ServerManager.Instance.GetUserData();
        }
        else if (SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
        {
            ServerManager.Instance.GetUserData();
            ServerManager.Instance.OnGetUserData += HandleOnGetUserData;
        }
        else if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
			storeScene.Refresh();
		}
		
		// Counts up once per login until it reaches 5: 0 becomes 1 and so on, and a stored 5 stays
		// 5 without a write.
		int nCount = PlayerPrefs.GetInt("ReferralInputCount", 0);
		if(nCount < 5)
		{
			nCount++;
			PlayerPrefs.SetInt("ReferralInputCount", nCount);
			PlayerPrefs.Save();
		}
	}

	void HandleOnGetUserData()
	{
		// Detaches itself so that it runs once per request.
		ServerManager.Instance.OnGetUserData -= HandleOnGetUserData;

		if (SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
		{
			FriendsScene scene = (SceneManager.CurrentScene as FriendsScene);
			scene.OnFriendListTab(true, false);
		}
	}

	void OnServerError(string jsonString)
    {
        _loading.SetActive(false);
        ErrorReport errorReport = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorReport>(jsonString);

        // Codes are matched by substring, so E201 or E901 show the message from the active
        // language's slot. E001 only hides the overlay and leaves the error text as it was.
        if(errorReport.ErrorCode.Contains("E2") || errorReport.ErrorCode.Contains("E901"))
        {
            errorMessage = errorReport.ErrorMessage[(int)StringDataManager.ActiveLanguages];
        }
    }
    #endregion

    #region Facebook

    public void RegisterWithFacebook()
	{
		Debug.Log("RegisterWithFacebook");
		SoundManager.instance.PlayButtonSound();

		ActiveLoadingBackground(_loadingBackgroudnColorForSocial);

		StartCoroutine(OnSignUpFacebook());
	}

	/// <summary>
	/// Waits 0.1 seconds before checking the Facebook session state.
	/// </summary>
	private IEnumerator OnSignUpFacebook()
	{
		FacebookManager manager = FacebookManager.instance;

		yield return new WaitForSeconds(0.1f);

		// If already signed in to Facebook with info loaded, the login goes straight to the
		// server; if info is not loaded, it is loaded first.
		if (manager.IsAuth)
		{
			if (manager.IsLoadedUserInfo)
			{
				FacebookUserInfo userInfo = FacebookManager.instance.myFacebookInfo;
				GenderType gender = (GenderType)Enum.Parse(typeof(GenderType), userInfo.gender, true);

				ServerManager.Instance.LoginToServerWithFacebook(userInfo.id, userInfo.first_name, userInfo.last_name, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, userInfo.token_for_business, gender, userInfo.email);
			}
			else
			{
				manager.onLoadMyFacebookInfo += OnGetFacebookUserData;
				manager.LoadMyFacebookData();
			}
		}
		else
		{
			// With no session, the chain goes through OnFacebookLoginResult and then
			// OnGetFacebookUserData.
			manager.onAuthResult += OnFacebookLoginResult;
			manager.Login();
		}
	}

	void OnFacebookLoginResult()
	{
		FacebookManager manager = FacebookManager.instance;
		// One-shot handler that detaches itself; a failed auth only hides the overlay.
		manager.onAuthResult -= OnFacebookLoginResult;

		if (!manager.IsAuth)
		{
			_loading.SetActive(false);
			return;
		}

		manager.onLoadMyFacebookInfo += OnGetFacebookUserData;
		manager.LoadMyFacebookData();
	}

	void OnGetFacebookUserData()
	{
		FacebookManager manager = FacebookManager.instance;
		manager.onLoadMyFacebookInfo -= OnGetFacebookUserData;

		FacebookUserInfo userInfo = FacebookManager.instance.myFacebookInfo;
	
		// The server login is sent only when the user info has loaded; otherwise the overlay is
		// hidden.
		if (manager.IsLoadedUserInfo)
		{
			GenderType gender = (GenderType)Enum.Parse(typeof(GenderType), userInfo.gender, true);

			ServerManager.Instance.LoginToServerWithFacebook(userInfo.id, userInfo.first_name, userInfo.last_name, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString, userInfo.token_for_business, gender, userInfo.email);
		}
		else
		{
			if (!manager.IsLoadedUserInfo || userInfo == null)
			{
				_loading.SetActive(false);
			}
		}
	}
    #endregion
}
