/*
 * Drives the main menu's extra-options dropdown. Start fills each label with a localized string
 * and hides the list, and every menu button hides the list again and plays the click sound before
 * opening its popup or scene. The gift button has the longest path. For a Facebook player who is
 * not yet authorized, it shows a loading overlay and runs a coroutine that waits for the SDK to
 * initialize. The chain then logs in to Facebook, loads the profile and logs in to the game
 * server, and only then opens the gift popup. Any failure along the way falls back to the
 * sign-in-needed popup.
 */
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ETCMenuListView : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public Text _newsEventText;
    public Text _InviteText;
    public Text _facebookGiftText;
    public Text _profileText;
    public Text _missionText;
    public Text _settingText;
    public Text _tutorialText;
    public Text _contactText;
    public Text _couponText;
    public Text _referralCodeText;

    private void Start()
    {
        _newsEventText.text = StringDataManager.GetString("SCENES", "MAIN_NEWS_EVENT");
        _InviteText.text = StringDataManager.GetString("SCENES", "MAIN_FACEBOOK_INVITE");
        _facebookGiftText.text = StringDataManager.GetString("SCENES", "MAIN_FACEBOOK_GIFT");
        _profileText.text = StringDataManager.GetString("SCENES", "MAIN_PROFILE");
        _missionText.text = StringDataManager.GetString("SCENES", "MAIN_MISSION");
        _settingText.text = StringDataManager.GetString("SCENES", "MAIN_SETTING");
        _tutorialText.text = StringDataManager.GetString("SCENES", "MAIN_TUTORIAL");
        // Only the contact, coupon and referral labels are upper-cased; the other labels keep the
        // casing of their localized strings.
        _contactText.text = StringDataManager.GetString("POPUPS", "CONTACT US").ToUpper();
        _couponText.text = StringDataManager.GetString("POPUPS", "COUPON").ToUpper();
        _referralCodeText.text = StringDataManager.GetString("SCENES", "REFERRAL_CODE").ToUpper();

        InitList();
    }

    private void InitList()
    {
        // Hiding means both zeroing alpha and deactivating the object, so the list starts hidden
        // and can be hidden from any state.
        canvasGroup.alpha = 0;
        canvasGroup.gameObject.SetActive(false);
    }

    public void OnListButtonClick()
    {
        // The same button toggles the list, and activeSelf decides which way it goes.
        if (canvasGroup.gameObject.activeSelf)
            InitList();
        else
        {
            canvasGroup.alpha = 0;
            canvasGroup.gameObject.SetActive(true);
        }
    }

    public void OnListCloseButtonClick()
    {
        InitList();
    }

    public void OnNewsButtonClick()
    {
        Debug.Log("OnNewsButtonClick");
        this.InitList();
        SoundManager.instance.PlayButtonSound();

        // The two mobile players and the macOS and Windows editors use the in-app NewWebViewPopup,
        // choosing the test or live news page from IsTestServer; every other platform falls back
        // to WebViewPopup.OpenNewsPopup.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
        {
            NewWebViewPopup popup = PopupManager.Instance.ShowPopup("NewWebViewPopup") as NewWebViewPopup;
            if (ServerManager.Instance.IsTestServer())
                popup.LoadURL("https://testweb.cardnews.example/susun/news/gonews.php", false, false);
            else
                popup.LoadURL("https://www.cardnews.example/susun/news/gonews.php", false, false);
        }
        else
            WebViewPopup.OpenNewsPopup();
    }

    public void OnInviteButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();

        // The tab choice is stored globally before the scene load, so it is in place when
        // FriendsScene starts.
        GlobalVariables.selectedFriendsTab = FriendsTab.InviteFacebookFriends;
        SceneManager.LoadScene("FriendsScene");
    }

    public void OnInvitePopup()
    {
        PopupManager.Instance.ShowPopup("FaceBookInvitePopup");
    }

    public void OnGiftButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();

        // Equals here is an ordinal, case-sensitive match on the login type string.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Facebook"))
        {
            if (FacebookManager.instance.IsAuth)
                PopupManager.Instance.ShowPopup("SendMysteriousBoxPopup");
            else
            {
                Debug.Log("facebook login silently");
                // The overlay stays up until OnSignInSuccess or OnFacebookLoginCancel hides it.
                MainMenuScene.Instance._loading.SetActive(true);
                StartCoroutine(FacebookLoginCoroutine());
            }
        }
        else
        {
            NeedFacebookSignInPopup popup = PopupManager.Instance.ShowPopup("NeedFacebookSignInPopup") as NeedFacebookSignInPopup;
            // If the player signs in through this popup, the callback opens the gift popup
            // directly.
            popup.FacebookLoginSuccessAction = OnMysteriousBoxPopup;
        }
    }

    private IEnumerator FacebookLoginCoroutine()
    {
        FacebookManager manager = FacebookManager.instance;

        // Polls once per frame until the Facebook manager reports it is initialized; until then,
        // login cannot be attempted.
        while (!manager.IsInit)
        {
            Debug.Log("Waiting init...");
            yield return null;
        }

        // Already authorized by the time init finishes, so the interactive login is skipped.
        if (manager.IsAuth)
            OnFacebookLoginSuccess();
        else
        {
            yield return new WaitForSeconds(0.1f);

            // Both callbacks are wired before Login is called so that either result reaches this
            // view.
            manager.onAuthResult = OnFacebookLoginSuccess;
            manager.onAuthCancel = OnFacebookLoginCancel;
            manager.Login();
        }
    }

    private void OnFacebookLoginSuccess()
    {
        Debug.Log("OnFacebookLoginSuccess");
        // The auth result callback can arrive without an authorized session, so IsAuth is checked
        // again and a false value is treated as a cancel.
        if (FacebookManager.instance.IsAuth)
        {
            // The handler is assigned before the load starts, so the load's completion is routed
            // back here.
            FacebookManager.instance.onLoadMyFacebookInfo = OnGetFacebookDataSuccess;
            FacebookManager.instance.LoadMyFacebookData(false);
        }
        else
            OnFacebookLoginCancel();
    }

    private void OnFacebookLoginCancel()
    {
        Debug.Log("OnFacebookLoginCancel");
        NeedFacebookSignInPopup popup = PopupManager.Instance.ShowPopup("NeedFacebookSignInPopup") as NeedFacebookSignInPopup;
        popup.FacebookLoginSuccessAction = OnMysteriousBoxPopup;
        // Hiding the overlay here ends the loading state on every failed branch of the gift login
        // chain.
        MainMenuScene.Instance._loading.SetActive(false);
    }

    private void OnGetFacebookDataSuccess()
    {
        if (FacebookManager.instance.IsLoadedUserInfo)
        {
            FacebookUserInfo userInfo = FacebookManager.instance.myFacebookInfo;

            // FacebookManager gives "Other" for a missing or unknown gender, so this parse (case
            // ignored) always finds a GenderType name.
            GenderType gender = (GenderType)System.Enum.Parse(typeof(GenderType), userInfo.gender, true);

            // The handler is added just before the server login, and OnSignInSuccess removes it
            // first thing, so it reacts to this one login response.
            ServerManager.Instance.ServerLoginAction += OnSignInSuccess;
            ServerManager.Instance.LoginToServerWithFacebook(userInfo.id, userInfo.first_name, userInfo.last_name, AccessToken.CurrentAccessToken.TokenString,
                userInfo.token_for_business, gender, userInfo.email);
        }
        else
            OnFacebookLoginCancel();
    }

    /// <summary>
    /// Final step of the gift login chain: it detaches from ServerLoginAction, opens the gift popup
    /// and hides the loading overlay; the json payload is not read.
    /// </summary>
    public void OnSignInSuccess(string json)
    {
        ServerManager.Instance.ServerLoginAction -= OnSignInSuccess;

        OnMysteriousBoxPopup();
        MainMenuScene.Instance._loading.SetActive(false);
    }

    public void OnMysteriousBoxPopup()
    {
        PopupManager.Instance.ShowPopup("SendMysteriousBoxPopup");
    }

    public void OnProfileButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene("ProfileScene");
    }

    public void OnMissionButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();

        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
        else
        {
            // The popup is shown before the request is sent, so OnGetDailyMission can later fetch
            // the already-open instance with GetPopup.
            PopupManager.Instance.ShowPopup("DailyMissionPopup");

            ServerManager.Instance.GetDailyMission(OnGetDailyMission);
        }
    }

    public void OnGetDailyMission(string json)
    {
        // Expects a JSON array of mission objects with the keys "MissonID", "Status", "Target",
        // "Current", "RewardType" and "RewardValue", each read as long. For example, three
        // elements fill slots 0, 1 and 2 in array order, and showSlot runs once after all of them
        // are set.
        JArray jsonArray = JArray.Parse(json);
        DailyMissionPopup popup = PopupManager.Instance.GetPopup("DailyMissionPopup") as DailyMissionPopup;

        for (int i = 0; i < jsonArray.Count; i++)
        {
            popup.initData(i, (long)jsonArray[i]["MissonID"], (long)jsonArray[i]["Status"], (long)jsonArray[i]["Target"], (long)jsonArray[i]["Current"], (long)jsonArray[i]["RewardType"], (long)jsonArray[i]["RewardValue"]);
        }
        popup.showSlot();
    }

    public void OnDailyLoginButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();

        // As in the mission button, a Guest login type gets the sign-in prompt instead of the
        // feature.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
        else
        {
            ServerManager.Instance.GetDailyLoginCount();
            PopupManager.Instance.ShowPopup("DailyLoginRewardPopup");
        }
    }

    public void OnSettingButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("SettingsPopup");
    }

    public void OnTutorialButtonClick()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene("TutorialScene");
    }

    public void OnContactUs()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("ContactUsPopup");
    }

    public void OnCoupon()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("CouponPopup");
    }

    public void OnReferralCode()
    {
        this.InitList();
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("RedeemCodePopup");
    }
}
