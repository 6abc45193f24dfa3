/*
 * Popup asking the player to sign in, with localized texts set on every Show. The sign-up and
 * sign-in buttons open other popups by name and close this one. The Facebook path is a chain of
 * one-shot callbacks: authenticate, load the profile, log in to the game server, then request user
 * data and close. Each handler first removes itself from its event. A failed authentication or
 * profile load only hides the loading circle.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class NeedSignInPanel : Popup
{
    public Sprite SignInResEN;
    public Sprite SignInResCN;
    public Image SignInImage;

    public Text title;
    public Text benefitsContent;
    public Text description;
    public Text SignInText;
    public Text SignUpText;
    public Text SignInWithEmailText;
    public Text SignUpHereText;

    public GameObject LoadingCircle;
    /// <summary>
    /// Strings are re-read on each Show, so a language change made while the popup was hidden
    /// appears the next time it opens.
    /// </summary>
    public override void Show()
    {
        base.Show();
        Debug.Log("NeedSignInPanel");
        SetupString();
    }

    private void SetupString()
    {
        title.text = StringDataManager.GetString("POPUPS", "NEED_SIGNIN_TITLE");
        benefitsContent.text = StringDataManager.GetString("POPUPS", "NEED_SIGNIN_BENEFITS");
        description.text = StringDataManager.GetString("POPUPS", "NEED_SIGNIN_DESCRIPTION");
        SignInText.text = StringDataManager.GetString("POPUPS", "NEED_SIGNIN_EMAIL_SIGNIN");
        SignUpText.text = StringDataManager.GetString("POPUPS", "NEED_SIGNIN_SIGNUP");
        SignInWithEmailText.text = StringDataManager.GetString("POPUPS", "SIGN_IN_WITH_EMAIL");
        SignUpHereText.text = StringDataManager.GetString("POPUPS", "SIGN_UP_HERE");

        // The sprite is set in both branches, so the image follows the current language every
        // time.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            SignInImage.sprite = SignInResCN;
        }
        else
        {
            SignInImage.sprite = SignInResEN;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void OnClose()
    {
        Hide();
    }

    public void OnSignUp()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("FacebookSignUpPopup");
        Hide();
    }

    public void OnSignIn()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SignInPopup");
        Hide();
    }



    public void OnFacebookLogin()
    {
        LoadingCircle.gameObject.SetActive(true);

        SoundManager.instance.PlayButtonSound();
        StartCoroutine(FacebookLoginCoroutine());
    }

    /// <summary>
    /// Waits 0.1 s before starting the login. The handler is attached before Login is called, so a
    /// result raised during Login still reaches it.
    /// </summary>
    System.Collections.IEnumerator FacebookLoginCoroutine()
    {
        FacebookManager manager = FacebookManager.instance;

        yield return new WaitForSeconds(0.1f);

        manager.onAuthResult += OnFacebookLoginResult;
        manager.Login();

    }

    void OnFacebookLoginResult()
    {
        var ins = FacebookManager.instance;
        ins.onAuthResult -= OnFacebookLoginResult;
        if (FacebookManager.instance.IsAuth == false)
        {
            LoadingCircle.SetActive(false);
            return;
        }

        FacebookManager.instance.onLoadMyFacebookInfo += OnGetFacebookUserData;
        FacebookManager.instance.LoadMyFacebookData(false);
    }

    void OnGetFacebookUserData()
    {
        FacebookManager.instance.onLoadMyFacebookInfo -= OnGetFacebookUserData;
        
        FacebookUserInfo info = FacebookManager.instance.myFacebookInfo;

        // When the profile did not load, only the loading circle is hidden and the popup stays
        // open.
        if (FacebookManager.instance.IsLoadedUserInfo)
        {
            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            GenderType genderType = (GenderType)System.Enum.Parse(typeof(GenderType), info.gender, true);
            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.LoginToServerWithFacebook(info.id, info.first_name, info.last_name, 
                                                             AccessToken.CurrentAccessToken.TokenString, info.token_for_business,
                                                             genderType, info.email);
        }
        else
        {
            LoadingCircle.SetActive(false);
        }
    }

    /// <summary>
    /// Refreshes the current scene only when it is a StoreScene. GetUserData is requested before
    /// the popup hides.
    /// </summary>
    public void OnSignInSuccess(string json)
    {
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;
        LoadingCircle.gameObject.SetActive(false);
        if (SceneManager.CurrentScene is StoreScene)
        {
            StoreScene store = SceneManager.CurrentScene as StoreScene;
            store.Refresh();
        }

        ServerManager.Instance.GetUserData();

        Hide();
    }
}
