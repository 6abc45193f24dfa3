/*
 * Asks the player to sign in with Facebook, then logs into the game server with that account. A
 * click starts a chain of one-shot handlers: Facebook auth, then loading the Facebook profile,
 * then server login, each handler unsubscribing itself as it runs. A failure at the auth or
 * profile step only hides the loading circle. On success it runs FacebookLoginSuccessAction,
 * reopens GiftBoxPopup when callType asks for it, refreshes user data and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Facebook.Unity;
using DrasariaUtil;

public class NeedFacebookSignInPopup : Popup
{
	public enum CallType
	{
		Normal,
		GiftBoxPopup,
	};
	public CallType callType = CallType.Normal;

	/// <summary>
	/// Optional callback run after a successful server login; null is allowed.
	/// </summary>
	public System.Action FacebookLoginSuccessAction;

	public Sprite SignInRes;
	public Sprite SignInResCN;
	public Image SignInImage;
	public Text title;
	public Text contentText;
	public Text warningText;


	public GameObject loadingCircle;
	public override void Show()
	{
		base.Show();
		SetupString();
	}
	public override void Hide()
	{
		base.Hide();
	}

	private void SetupString()
	{
		title.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.NEED_FB_SIGNIN);
		contentText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.FB_SIGNIN_CONTENT);
		warningText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.FB_SIGNIN_WARNING);

		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			SignInImage.sprite = SignInResCN;
		}
		else
		{
			SignInImage.sprite = SignInRes;
		}
	}
	public void OnFacebookLoginButtonClick()
	{
		loadingCircle.SetActive(true);
		StartCoroutine(FacebookLoginCoroutine());
	}

	IEnumerator FacebookLoginCoroutine()
	{
		var manager = FacebookManager.instance;

		yield return new WaitForSeconds(0.1f);
		// The handler is attached before Login so the auth result is not missed.
		manager.onAuthResult += OnFacebookLoginSuccess;
		manager.Login();
	}

	void OnFacebookLoginSuccess()
	{
		var manager = FacebookManager.instance;
		manager.onAuthResult -= OnFacebookLoginSuccess;

		// A failed auth ends the chain here with the circle hidden.
		if (!FacebookManager.instance.IsAuth)
		{
			loadingCircle.SetActive(false);
			return;
		}
		FacebookManager.instance.onLoadMyFacebookInfo += OnGetFacebookDataSuccess;
		FacebookManager.instance.LoadMyFacebookData(false);
	}

	void OnGetFacebookDataSuccess()
	{
		FacebookManager.instance.onLoadMyFacebookInfo -= OnGetFacebookDataSuccess;

		SendLoginWithFacebook();

	}

	private void SendLoginWithFacebook()
	{
		// Without loaded profile data the server login is not attempted and the circle is hidden.
		if (FacebookManager.instance.IsLoadedUserInfo)
		{
			FacebookUserInfo info = FacebookManager.instance.myFacebookInfo;
			// FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
			// ignored) always finds a GenderType name.
			GenderType gender = (GenderType)System.Enum.Parse(typeof(GenderType), info.gender, true);
			ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
			ServerManager.Instance.LoginToServerWithFacebook(info.id, info.first_name, info.last_name, AccessToken.CurrentAccessToken.TokenString, info.token_for_business, gender, info.email);
		}
		else
		{
			loadingCircle.SetActive(false);
		}
	}

	public void OnSignInSuccess(string josn)
	{
		ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;

		if (FacebookLoginSuccessAction != null)
		{
			FacebookLoginSuccessAction();
		}
		// GiftBoxPopup is shown again after sign-in when callType is GiftBoxPopup.
		if (callType == CallType.GiftBoxPopup)
		{
			PopupManager.Instance.ShowPopup("GiftBoxPopup");
		}
		ServerManager.Instance.GetUserData();
		loadingCircle.SetActive(false);
		Hide();
	}

	public void OnCloseButtonClick()
	{
		Hide();
	}
}
