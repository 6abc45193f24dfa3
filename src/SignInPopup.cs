/*
 * Email sign-in popup that validates the ID and password fields, shows a loading overlay and asks
 * ServerManager to log in; it can instead run a Facebook login chain that ends in a
 * Facebook-backed server login. Show subscribes to the server's login and error events and Hide
 * unsubscribes them, so each Show must be paired with a Hide or the handlers fire twice. A
 * successful login hides the overlay, refreshes the current scene or fetches user data for it,
 * then closes the popup; an error puts a localised message in the error text. The edit handlers
 * keep a cached copy of each field so that an emptied field can be refilled when editing ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SignInPopup : Popup
{
    public const string REMEMBER_ACOUNT_STATE_KEY = "REMEMBER_ACOUNT";
    public const string REMEMBERED_ID_KEY = "REMEMBER_ID";
    public const string REMEMBERED_PW_KEY = "REMEMBER_PW";

    [SerializeField] private Text _description;
    [SerializeField] private Text _errorMessage;
    [SerializeField] private Text _signUpMessage;

    [SerializeField] private InputField _ID;
    [SerializeField] private InputField _password;
    [SerializeField] private Toggle _rememberAcountToggle;

    [SerializeField] private GameObject _loading;

    [SerializeField] private Color _loadingBackgroundColor;
    [SerializeField] private Color _loadingBackgroundColorForSocial;
    
    [SerializeField] private Text _title;
    [SerializeField] private Text _warningForStandalone;
    [SerializeField] private Text _warningMessageForStandalone;
    [SerializeField] private Text _rememberAccountForStandalone;

    /// <summary>
    /// Set when editing of a field ends; it lets the next change that empties the field through, so
    /// the field can be cleared on purpose.
    /// </summary>
    private bool idInputEnd = false;
    private bool pwdInputEnd = false;

    public Text _IDText;
    public Text _passwordText;
    public Text _signInText;
    public Text _signUpText;
    public Image _facebookImage;

    public Sprite _sprFacebook;
    public Sprite _sprFacebook_cn;
    
    /// <summary>
    /// Cached field text that survives the field being emptied mid-edit; OnEditIDEnd and
    /// OnEditPwdEnd write these back into the fields.
    /// </summary>
    string userID = string.Empty;
    string userPwd = string.Empty;


    private void SetupString()
    {
        _title.text = StringDataManager.GetString("POPUPS", "SIGNIN_TITLE");
        _IDText.text = StringDataManager.GetString("POPUPS", "ID");
        _passwordText.text = StringDataManager.GetString("POPUPS", "PASSWORD");
        _signInText.text = StringDataManager.GetString("POPUPS", "SIGNIN_TITLE");
        _signUpText.text = StringDataManager.GetString("POPUPS", "SIGNUP_TITLE");

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            _facebookImage.sprite = _sprFacebook_cn;
        }
        else
        {
            _facebookImage.sprite = _sprFacebook;
        }

        _description.text = StringDataManager.GetString("POPUPS", "SIGNIN_DESCRIPTION");
        _signUpMessage.text = StringDataManager.GetString("POPUPS", "SIGNIN_SIGNUP");
    }

    public override void Show()
    {
        base.Show();

        SetupString();

        // The fields and the error text are cleared on each Show, but the userID and userPwd
        // caches are not reset here.
        ID = string.Empty;
        password = string.Empty;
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

    public void OnSignIn()
    {
        SoundManager.instance.PlayButtonSound();

        // CheckFields returns an empty string when both fields are filled, otherwise the first
        // localised complaint, which is shown at once and stops the request.
        errorMessage = CheckFields();
        if (!string.IsNullOrEmpty(errorMessage))
        {
            return;
        }

        ActiveLoadingBackground(_loadingBackgroundColor);

		// Sends the field text rather than the cached copies, with the login kind "Email"; the
		// outcome comes back through OnServerLogin or OnServerError.
		ServerManager.Instance.LoginToServer(ID, password, "Email");
	}

    public void OnSignUp()
    {
        SoundManager.instance.PlayButtonSound();

        Hide();

        PopupManager.Instance.ShowPopup(nameof(SignUpPopup));
    }

    public void OnClose()
    {
        // With no current scene, the popup stays open and an exit prompt is shown over it instead.
        if (SceneManager.CurrentScene == null)
        {
            PopupManager.Instance.ShowPopup(nameof(ExitPopup));
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// ID is checked before password, so with both empty only the ID message is returned.
    /// </summary>
    string CheckFields()
    {
        if (string.IsNullOrEmpty(ID))
        {
            return StringDataManager.GetString("NOTIFICATION", "ID_EMPTY");
        }
        if (string.IsNullOrEmpty(password))
        {
            return StringDataManager.GetString("NOTIFICATION", "PASSWORD_EMPTY");
        }
        
        return string.Empty;
    }

    void ActiveLoadingBackground(Color color)
    {
        _loading.SetActive(true);
        // The overlay's Image is recoloured so that email and social logins can show different
        // backgrounds.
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

    public void OnEditIDChange(string value)
    {
        // Skips a change that leaves the field empty while the cache holds two or more characters
        // and editing has not just ended, so the cache keeps its text. For example, a cache of
        // "abc" with an emptied field leaves userID as "abc", but a cache of "a" lets the empty
        // value through. The field is read through ID and value is ignored.
        if (ID.Length == 0 && userID.Length > 1 && !idInputEnd)
        {
			return;
        }

        idInputEnd = false;

        userID = ID;
    }
    public void OnEditPwdChange(string value)
    {
        if (password.Length == 0 && userPwd.Length > 1 && !pwdInputEnd)
        {
			return;
        }

        pwdInputEnd = false;


        userPwd = password;
    }

    /// <summary>
    /// Marks editing as ended and writes the cache back into the field, restoring text the change
    /// handler refused to drop.
    /// </summary>
    public void OnEditIDEnd(string value)
    {
        idInputEnd = true;
        ID = userID;
    }
    public void OnEditPwdEnd(string value)
    {
        pwdInputEnd = true;
        password = userPwd;
    }

    #region Server Actions

    void OnServerLogin(string jsonString)
    {
        // With a scene open, the overlay is hidden here and a store scene refreshes its contents;
        // with no scene, the overlay is left as it is.
        if (SceneManager.CurrentScene != null)
        {
            _loading.SetActive(false);

            if (SceneManager.CurrentScene is StoreScene)
            {
                StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
                storeScene.Refresh();
            }   
        }

          // Scene types are compared exactly, so subclasses of these scenes do not match. The
          // OnGetUserData subscription outlives Hide below and removes itself when it fires.
          if(SceneManager.CurrentScene == null || (SceneManager.CurrentScene.GetType() == typeof(FriendsScene) || SceneManager.CurrentScene.GetType() == typeof(MainMenuScene) || SceneManager.CurrentScene.GetType() == typeof(ProfileScene)))
            {
	            ServerManager.Instance.OnGetUserData += OnGetUserData;
	            ServerManager.Instance.GetUserData();
            }
        
        Hide();
    }

	void OnGetUserData()
	{
		// Unsubscribes first so that this handler runs once per request.
		ServerManager.Instance.OnGetUserData -= OnGetUserData;

		if (SceneManager.CurrentScene == null)
		{
		}
		else if (SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
		{
			FriendsScene scene = (SceneManager.CurrentScene as FriendsScene);
			scene.OnFriendListTab(true, false);
		}
		else if (SceneManager.CurrentScene is StoreScene)
		{
			StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
			storeScene.DisplayDiamond();
		}
	}
	
    void OnServerError(string jsonString)
    {
        _loading.SetActive(false);
        
        ErrorReport errorReport = Newtonsoft.Json.JsonConvert.DeserializeObject<ErrorReport>(jsonString);

        // The active language's enum value indexes ErrorMessage, but code E001 always uses index
        // 0; for example, a language value of 2 with E001 still reads ErrorMessage[0].
        int language = (int)(StringDataManager.ActiveLanguages); 
                
        if(errorReport.ErrorCode == "E001")
        {
            language = 0;
        }
        errorMessage = errorReport.ErrorMessage[language];
    }
    #endregion

    #region Facebook

    public void FacebookLogin()
    {
        SoundManager.instance.PlayButtonSound();

        ActiveLoadingBackground(_loadingBackgroundColorForSocial);

        StartCoroutine(OnSignInFacebook());
    }

    /// <summary>
    /// Waits 0.1 seconds, then subscribes before calling Login so that the auth result reaches
    /// OnFacebookLoginResult.
    /// </summary>
    private IEnumerator OnSignInFacebook()
    {
        FacebookManager manager = FacebookManager.instance;

        yield return new WaitForSeconds(0.1f);

        manager.onAuthResult += OnFacebookLoginResult;
        manager.Login();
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

        // The server login is sent, with the current access token, only when the user info has
        // loaded; otherwise the overlay is hidden and nothing is sent.
        if (manager.IsLoadedUserInfo)
        {
            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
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
