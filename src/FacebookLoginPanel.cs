/*
 * Runs a Facebook sign-in chain from a popup: it starts the SDK, activates the app, logs in, loads
 * the user's profile, and then logs in to the game server with that profile and the current access
 * token. Each step continues in a callback set on FacebookManager or ServerManager. The panel
 * deactivates itself once the server login reports back. Its other buttons deactivate it and open
 * the email sign-up or sign-in popup.
 */
using UnityEngine;
using UnityEngine.UI;

using Facebook.Unity;

public class FacebookLoginPanel : Popup
{
	public Text rewardText;

	public override void Show ()
	{
		base.Show ();
	}

	public override void Hide ()
	{
		base.Hide ();
	}

	public void SetSignUpRewardText()
	{
		// Shows the Facebook sign-up gold reward, formatted by
		// CapsaUtilities.ConvertDisplayNumber.
		rewardText.text = CapsaUtilities.ConvertDisplayNumber(SignupEvtData.facebookGold);

	}

	public void OnFacebookLogin()
	{
        FB.Init (CallbackInit, CallbackHideUnity);
	}

	void CallbackInit ()
	{
		FB.ActivateApp ();

        // Assigned with = rather than +=, so this replaces any auth handler set earlier on the
        // manager.
        FacebookManager.instance.onAuthResult = OnFacebookLoginResult;
        FacebookManager.instance.Login();
	}

	void CallbackHideUnity (bool isGameShown)
	{
	}

    void OnFacebookLoginResult() {

        FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookUserData;
        FacebookManager.instance.LoadMyFacebookData();
    }

    void OnGetFacebookUserData () {

        var manager = FacebookManager.instance;
        var userInfo = manager.myFacebookInfo;

        if (manager.IsLoadedUserInfo == true) {

            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            var genderData = (GenderType) System.Enum.Parse (typeof (GenderType), userInfo.gender, true);
            // Subscribed before the login call so the reply reaches OnSignInSuccess, which removes
            // the subscription again.
            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.LoginToServerWithFacebook (userInfo.id, userInfo.first_name, userInfo.last_name, AccessToken.CurrentAccessToken.TokenString, userInfo.token_for_business, genderData, userInfo.email);
        }

    }

    public void OnSignInSuccess (string json) {
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;
        this.gameObject.SetActive (false);
    }

    public void OnConnectSuccess (string json) {
        this.gameObject.SetActive (false);
    }

    public void OnCloseClick ()
	{
		this.gameObject.SetActive (false);
	}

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
