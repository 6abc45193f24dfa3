/*
 * Drives a Facebook sign-up popup. Show fills its texts from the POPUPS string table and picks the
 * Chinese or the default Facebook sprite by active language. The login button shows a loading
 * circle and, after a short coroutine delay, chains FacebookManager login, profile loading and the
 * game server's Facebook login. Each handler subscribes the next with += and removes itself when
 * called. Failure paths hide the loading circle. Success also refreshes a current store scene,
 * requests user data and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.Unity;

public class FacebookSignUpPopup : Popup
{
    public Text title;
    public Text benefits;
    public Text benefitsContent;
	public Text descriptionContent;
	public Text tipContent;
	public Text emailSignUpText;
	public Text signInText;
	public Text singUpWithEmailText;
	public Text singInHereText;
	public Text rewardText;

    public GameObject loadingCircle;

	public Image _facebookImage;

	public Sprite _sprFacebook;
	public Sprite _sprFacebook_cn;

    public override void Show ()
	{
		base.Show ();

        SetupString();
    }

    void SetupString()
    {
        title.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_TITLE");
        benefits.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_BENEFITS");
        benefitsContent.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_BENEFITS_CONTENT");
		descriptionContent.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_DESCRIPTION");
		tipContent.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_TIP");
		emailSignUpText.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_EMAIL_SIGNUP");
		signInText.text = StringDataManager.GetString("POPUPS", "SIGNUP_NOW_SIGNIN");
		singUpWithEmailText.text = StringDataManager.GetString("POPUPS", "SIGN_UP_WITH_EMAIL");
		singInHereText.text = StringDataManager.GetString("POPUPS", "SIGN_IN_HERE");

		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			_facebookImage.sprite = _sprFacebook_cn ;
		}
		else
		{
			_facebookImage.sprite = _sprFacebook ;
		}
    }

    /// <summary>
    /// Hiding always turns the loading circle off, so closing mid-login does not leave it shown.
    /// </summary>
    public override void Hide () {
        loadingCircle.SetActive (false);
        base.Hide ();
    }

    public void SetSignUpRewardText()
	{
	}

	public void OnFacebookLogin () {
        loadingCircle.SetActive (true);
        StartCoroutine (OnSignInFacebook ());
	}

    /// <summary>
    /// Runs as a coroutine so that login starts 0.1 s after the loading circle is turned on.
    /// </summary>
    IEnumerator OnSignInFacebook(){

        var manager = FacebookManager.instance;
        yield return new WaitForSeconds (0.1f);
        manager.onAuthResult += OnFacebookLoginResult;
        manager.Login();
    }

    void OnFacebookLoginResult() {
        
        var manager = FacebookManager.instance;
        // Unsubscribes first so that this handler runs once per login. A failed auth hides the
        // loading circle and ends the chain.
        manager.onAuthResult -= OnFacebookLoginResult;

        if (manager.IsAuth == false) {
            loadingCircle.SetActive (false);
            return;
        }

        FacebookManager.instance.onLoadMyFacebookInfo += OnGetFacebookUserData;
        FacebookManager.instance.LoadMyFacebookData ();
    }

    void OnGetFacebookUserData () {

        Debug.Log ("OnGetFacebookUserData");

        FacebookManager.instance.onLoadMyFacebookInfo -= OnGetFacebookUserData;

        var userInfo = FacebookManager.instance.myFacebookInfo;

        // A loaded profile continues to the server login. Otherwise the loading circle is hidden
        // and nothing else happens.
        if (FacebookManager.instance.IsLoadedUserInfo == true) {
            
            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            var genderData = (GenderType) Enum.Parse (typeof (GenderType), userInfo.gender, true);

            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.LoginToServerWithFacebook (userInfo.id, userInfo.first_name, userInfo.last_name, AccessToken.CurrentAccessToken.TokenString, userInfo.token_for_business, genderData, userInfo.email);
        
        } else if (FacebookManager.instance.IsLoadedUserInfo == false || userInfo == null) {
            loadingCircle.SetActive (false);
        }
    }

    /// <summary>
    /// Removes its server-login subscription first, so a later login reply does not run this again.
    /// It then refreshes a current StoreScene and asks the server for user data before hiding.
    /// </summary>
    public void OnSignInSuccess (string json) {

        Debug.Log ("OnSignInSuccess: " + json);
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;

        if (SceneManager.CurrentScene is StoreScene){
            var storeScene = SceneManager.CurrentScene as StoreScene;
            storeScene.Refresh ();
        }

        ServerManager.Instance.GetUserData ();

        loadingCircle.SetActive (false);
        this.Hide ();
    }

    public void OnCloseClick () {
        this.Hide ();
    }

	/// <summary>
	/// Deactivates the object directly instead of calling Hide, so the loading circle's state is
	/// left as it is.
	/// </summary>
	public void OnSighUpEmailButtonClick()
	{
		SoundManager.instance.PlayButtonSound ();
		this.gameObject.SetActive (false);
		PopupManager.Instance.ShowPopup("SignUpPopup");
	}

	public void OnSignInHereButtonClick()
	{
		SoundManager.instance.PlayButtonSound ();
		this.gameObject.SetActive (false);
		PopupManager.Instance.ShowPopup("SignInPopup");
	}

}
