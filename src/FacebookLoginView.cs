/*
 * Runs a popup's sign-in chain. A button click shows the spinner, and a coroutine hands the auth
 * callbacks to FacebookManager and logs in. A successful login loads the profile, whose gender is
 * parsed before a game-server login. Server success runs LoginSuccessAction, hides the popup,
 * requests user data and refreshes the main-menu profile. Each failure branch hides loadingCircle.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class FacebookLoginView : MonoBehaviour {

    public Action LoginSuccessAction;
    public GameObject loadingCircle;
    public Text contentText;
    public Text warningText;

	public void Show() {
		gameObject.SetActive(true);
		SetupString();
		// FacebookManager also initialises the SDK in Awake. This runs only when that has not
		// completed, and both callbacks are empty.
		if (!FB.IsInitialized) {
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	void SetupString() {
		contentText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_CONTENT");
		warningText.text = StringDataManager.GetString("POPUPS", "FB_SIGNIN_WARNING");
	}

	private void OnInitComplete() {
	}

	private void OnHideUnity(bool isGameShown) {
	}

	public void OnFacebookLoginButtonClick() {
		loadingCircle.SetActive(true);
		StartCoroutine(OnSignInFacebook());
	}

	IEnumerator OnSignInFacebook() {
		FacebookManager manager = FacebookManager.instance;
		yield return new WaitForSeconds(0.1f);
		// These are plain fields, so assigning them replaces any handler set before.
		manager.onAuthResult = OnFacebookLoginSuccess;
        manager.onAuthCancel = OnFacebookCancel;
		manager.Login();
	}

	void OnFacebookLoginSuccess() {
		FacebookManager manager = FacebookManager.instance;
		// onAuthResult fires on errors and cancels too, so IsAuth decides whether to continue.
		if (manager.IsAuth) {
			FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
			FacebookManager.instance.LoadMyFacebookData();
		} else {
			loadingCircle.SetActive(false);
		}
	}

    void OnFacebookCancel() {
        loadingCircle.SetActive(false);
    }

	void OnGetFacebookDataSuccess() {
		if (FacebookManager.instance.IsLoadedUserInfo) {
			FacebookUserInfo userData = FacebookManager.instance.myFacebookInfo;
			// FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
			// ignored) always finds a GenderType name.
			GenderType myGender = (GenderType) Enum.Parse(typeof(GenderType), userData.gender, true);
			// Removed again in OnSignInSuccess, so the handler runs once per successful sign-in.
			ServerManager.Instance.ServerLoginAction += OnSignInSuccess;

			ServerManager.Instance.LoginToServerWithFacebook(userData.id, userData.first_name, userData.last_name, AccessToken.CurrentAccessToken.TokenString, userData.token_for_business, myGender, userData.email);

		} else {
			loadingCircle.SetActive(false);
		}
	}

	public void OnSignInSuccess(string json) {
		ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;
		loadingCircle.SetActive(false);
		if(LoginSuccessAction != null) {
			LoginSuccessAction();
		}
        gameObject.SetActive(false);
        // Also one-shot: OnProfilePictureUpdate unsubscribes itself when it fires.
        ServerManager.Instance.OnProfilePictureUpdate += OnProfilePictureUpdate;
        ServerManager.Instance.GetUserData ();
	}

    public void OnProfilePictureUpdate(string json) {
        loadingCircle.SetActive(false);
        ServerManager.Instance.OnProfilePictureUpdate -= OnProfilePictureUpdate;

        // The profile view is refreshed only when the main menu is the current scene.
        if (SceneManager.CurrentScene is MainMenuScene) {
            MainMenuScene curScene = SceneManager.CurrentScene as MainMenuScene;
            curScene.PlayerProfile.UpdateUserProfile();
        }
    }
}
