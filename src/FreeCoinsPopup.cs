/*
 * Asks the server for free-coin info on Show and, when OnGetFreeCoinInfo answers, redraws three
 * sections from it: a rewarded video offer, a friend-invite offer and bankrupt coin recovery. A
 * section's button is dimmed to half alpha and made non-interactive when its offer is unavailable.
 * Update counts the video and recovery waits down once a second and requests fresh info when one
 * reaches zero. Claiming recovery coins or reopening the popup also requests it again.
 * OnGetCoinButtonClick runs the server's recovery coroutine and passes its result to
 * GetFreeCoinPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using UnityEngine.Advertisements;
using com.vitiglobal.cashtree.sdk;

/// <summary>
/// The free-coins panel: rewarded videos, friend invites, and bankruptcy recovery. All state comes
/// from GetFreeCoinInfo. Until it answers, freeCoinData is null and Update skips its timer tick.
/// </summary>
public class FreeCoinsPopup : Popup
{
    /// <summary>
    /// Holds the last info answer; Update lowers its leftSec counters in place.
    /// </summary>
    private GetFreeCoinInfoData freeCoinData;

    public Text notiText;

    public Text videoContentText;
    public Text videoRewardText;
    public Button videoButton;
    public Image videoButtonImage;
    public Text videoButtonText;
    public Text videoLeft;

    public Text inviteContentText;
    public Text inviteTotalRewardText;
    public Text inviteEachRewardText;
    public Button inviteButton;
    public Image inviteButtonImage;
    public Text inviteButtonText;

    public Text bankruptContentText;
    public GameObject bankruptVipTag;
    public Text bankruptBonusText;
    public Text bankruptRewardText;
    public Button bankruptButton;
    public Image bankruptButtonImage;
    public Text bankruptButtonText;
    public Text bankruptLeft;
    public GameObject leagueVipTag;
    public Text leagueBonusText;

    public GameObject _loading;

    /// <summary>
    /// Seconds until the next one-second tick in Update. It keeps falling while no data is held, so
    /// the first tick fires right after data arrives.
    /// </summary>
    float updateTime = 1;

    /// <summary>
    /// Only the fixed button labels are set here; the section contents are filled by Init when the
    /// answer arrives.
    /// </summary>
    public override void Show()
    {
        base.Show();

        //texts
        videoButtonText.text = StringDataManager.GetString("POPUPS", "FREECOINS_WATCHBUTTON");
        inviteButtonText.text = StringDataManager.GetString("POPUPS", "FREECOINS_INVITEBUTTON");
        bankruptButtonText.text = StringDataManager.GetString("POPUPS", "FREECOINS_GETCOINSBUTTON");

        notiText.text = StringDataManager.GetString("POPUPS", "FREECOIN INFO");

        ServerManager.Instance.SendProtocol(new GetFreeCoinInfo(OnGetFreeCoinInfo));
    }

    /// <summary>
    /// Redraws every section from freeCoinData, so it must only run after OnGetFreeCoinInfo has
    /// stored a result.
    /// </summary>
    private void Init()
    {
        //videos
        string viewString = StringDataManager.GetString("POPUPS", "FREECOINS_VIDEOINFO");
        videoContentText.text = string.Format(viewString, CapsaUtilities.ConvertDisplayNumber(freeCoinData.unityAd.maxReward));
        string viewString2 = StringDataManager.GetString("POPUPS", "FREECOINS_VIDEOREWARD");
        videoRewardText.text = string.Format(viewString2, CapsaUtilities.ConvertDisplayNumber(freeCoinData.unityAd.maxReward));




        // When the video offer is shown, the button is fully opaque and the remaining view count
        // is listed. Otherwise the image and label drop to alpha 0.5, clicks are blocked, and
        // videoLeft keeps whatever text it had.
        if (freeCoinData.unityAd.display)
        {
            Color newColor = videoButtonImage.color;
            newColor.a = 1;
            videoButtonImage.color = newColor;

            newColor = videoButtonText.color;
            newColor.a = 1;
            videoButtonText.color = newColor;

            videoLeft.text = "LEFT " + freeCoinData.unityAd.viewCount;
            videoButton.interactable = true;
        }
        else
        {
            Color newColor = videoButtonImage.color;
            newColor.a = 0.5f;
            videoButtonImage.color = newColor;

            newColor = videoButtonText.color;
            newColor.a = 0.5f;
            videoButtonText.color = newColor;

            videoButton.interactable = false;
        }

        //invites
        inviteContentText.text = StringDataManager.GetString("POPUPS", "FREECOINS_INVITEINFO");
        inviteTotalRewardText.text = CapsaUtilities.ConvertDisplayNumberForComma(freeCoinData.referralCodeReward);
        inviteEachRewardText.text = CapsaUtilities.ConvertDisplayNumber(freeCoinData.fbDailyMission.rewardInfo.each) + " " + StringDataManager.GetString("POPUPS", "FREECOINS_INVITEEACHREWARD");
        // Invites stay available while the mission's invite count is below its maximum: 3 of 5
        // enables the button and 5 of 5 dims it.
        if (freeCoinData.fbDailyMission.invite < freeCoinData.fbDailyMission.max)
        {
            Color newColor = inviteButtonImage.color;
            newColor.a = 1;
            inviteButtonImage.color = newColor;

            newColor = inviteButtonText.color;
            newColor.a = 1;
            inviteButtonText.color = newColor;

            inviteButton.interactable = true;
        }
        else
        {
            Color newColor = inviteButtonImage.color;
            newColor.a = 0.5f;
            inviteButtonImage.color = newColor;

            newColor = inviteButtonText.color;
            newColor.a = 0.5f;
            inviteButtonText.color = newColor;

            inviteButton.interactable = false;
        }

        //bankrupt
        string viewString3 = StringDataManager.GetString("POPUPS", "FREECOINS_BANKRUPTINFO");
        bankruptContentText.text = CapsaUtilities.ConvertDisplayNumberForComma(freeCoinData.bankruptHelper.recoveryCoin.amount) + " "+ StringDataManager.GetString("OTHER", "COIN");
        // The VIP tag shows the server's bonus rate text only for players whose VIP grade is above
        // zero.
        if (ServerManager.Instance.PlayerData.vipGrade > 0)
        {
            bankruptVipTag.SetActive(true);
            bankruptBonusText.text = "+" + freeCoinData.bankruptHelper.recoveryCoin.vipBonusRate;
        }
        else
        {
            bankruptVipTag.SetActive(false);
        }

        // The league tag is hidden when the rate text is empty or "0%".
        if (freeCoinData.bankruptHelper.recoveryCoin.leagueBonusRate != string.Empty && freeCoinData.bankruptHelper.recoveryCoin.leagueBonusRate != "0%")
        {
            leagueVipTag.SetActive(true);
            leagueBonusText.text = "+" + freeCoinData.bankruptHelper.recoveryCoin.leagueBonusRate;
        }
        else
        {
            leagueVipTag.SetActive(false);
        }

        // The shown reward adds the base amount and both bonuses; for example 10000 + 2000 VIP +
        // 500 league gives 12500.
        long bankruptRewardValue = freeCoinData.bankruptHelper.recoveryCoin.amount + freeCoinData.bankruptHelper.recoveryCoin.vipBonus + freeCoinData.bankruptHelper.recoveryCoin.leagueBonus;
        bankruptRewardText.text = CapsaUtilities.ConvertDisplayNumberForComma(bankruptRewardValue);


        // A running wait shows its time left; with no wait the remaining help count is listed
        // instead.
        if (freeCoinData.bankruptHelper.leftSec > 0)
        {
            bankruptLeft.text = CapsaUtilities.TimeLeftToString(freeCoinData.bankruptHelper.leftSec);
        }
        else
        {
            bankruptLeft.text = "LEFT " + freeCoinData.bankruptHelper.recoveryCoin.leftHelpCount;
        }

        // Only status decides whether recovery can be claimed, whatever leftSec holds.
        if (freeCoinData.bankruptHelper.status)
        { 
            Color newColor = bankruptButtonImage.color;
            newColor.a = 1;
            bankruptButtonImage.color = newColor;

            newColor = bankruptButtonText.color;
            newColor.a = 1;
            bankruptButtonText.color = newColor;

            bankruptButton.interactable = true;
        }
        else
        {
            Color newColor = bankruptButtonImage.color;
            newColor.a = 0.5f;
            bankruptButtonImage.color = newColor;

            newColor = bankruptButtonText.color;
            newColor.a = 0.5f;
            bankruptButtonText.color = newColor;

            bankruptButton.interactable = false;
        }
    }

    public override void Hide()
    {
        base.Hide();
    }

    /// <summary>
    /// Asks for fresh special-event and user data before hiding, and clears both countdown labels
    /// so that a reopened popup does not show old times.
    /// </summary>
    public void OnClose()
    {
        SpecialEventController.Instance.GetSpecialEventData();
        ServerManager.Instance.GetUserData();

        videoLeft.text = string.Empty;
        bankruptLeft.text = string.Empty;
        Hide();
    }

    public void OnVideoButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        // Guest players are sent to the sign-in panel and this popup closes.
        if (ServerManager.Instance.PlayerData.LoginType.Equals("Guest"))
        {
            SoundManager.instance.PlayButtonSound();
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
            OnClose();
            return;
        }

        // With views left, the video popup opens only if Unity Ads is initialized and the
        // rewardedVideo placement is ready. If it is not ready, or no views remain, a two-second
        // fade message is shown instead.
        if (freeCoinData.unityAd.viewCount > 0)
        {
            if (!Advertisement.isInitialized || Advertisement.IsReady("rewardedVideo") == false)
            {
                string notiTxt = StringDataManager.GetString("STORE", "STORE_NO_VIDEO");
                Debug.Log("message : " + notiTxt);

                PopupManager.Instance.ShowFadeMessagePopup(notiTxt, new Color(1, 1, 1), 2);
            }
            else
            {
                PopupManager.Instance.ShowVideoPopup(freeCoinData.unityAd.maxReward);
            }
        }
        else
        {
            string notiTxt = StringDataManager.GetString("STORE", "STORE_REACH_LIMIT");
            Debug.Log("message : " + notiTxt);

            PopupManager.Instance.ShowFadeMessagePopup(notiTxt, new Color(1, 1, 1), 2);
        }

    }

    /// <summary>
    /// Opens the friends scene on its Facebook invite tab instead of inviting from here.
    /// </summary>
    public void OnInviteButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        GlobalVariables.selectedFriendsTab = FriendsTab.InviteFacebookFriends;
        SceneManager.LoadScene("FriendsScene");
    }

    /// <summary>
    /// Going through Show again also sends a new info request.
    /// </summary>
    public void GetFreeCoinInfo()
    {
        Show();
    }

    public void OnGetFreeCoinInfo(GetFreeCoinInfoData data)
    {
        freeCoinData = data;
        Init();
    }

    /// <summary>
    /// Both result handlers are subscribed before the server coroutine starts; whichever handler
    /// runs removes both.
    /// </summary>
    public void OnGetCoinButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        ServerManager.Instance.OnGetBankruptRecoveryCoin += this.OnGetBankruptRecoveryCoin;
        ServerManager.Instance.OnGetBankruptRecoveryCoinFail += this.OnGetBankruptRecoveryCoinFail;
        StartCoroutine(ServerManager.Instance.GetBankruptRecoveryCoin());
    }

    /// <summary>
    /// Shows the result in GetFreeCoinPopup, writes the new in-hand money into the main menu
    /// profile, requests fresh info and sends a tracking event with the total amount.
    /// </summary>
    public void OnGetBankruptRecoveryCoin(string JsonString)
    {
        Debug.Log("OnGetBankruptRecoveryCoin : " + JsonString);
        ServerManager.Instance.OnGetBankruptRecoveryCoin -= this.OnGetBankruptRecoveryCoin;
        ServerManager.Instance.OnGetBankruptRecoveryCoinFail -= this.OnGetBankruptRecoveryCoinFail;
        BankruptRecoveryCoinData resultData = JsonConvert.DeserializeObject<BankruptRecoveryCoinData>(JsonString);

        GetFreeCoinPopup popup = PopupManager.Instance.ShowPopup("GetFreeCoinPopup") as GetFreeCoinPopup;
        popup.SetData(resultData);
        MainMenuScene.Instance.PlayerProfile.InHandMoney.text = CapsaUtilities.ConvertDisplayNumberForComma(resultData.InHandMoney);

        //refresh data
        ServerManager.Instance.SendProtocol(new GetFreeCoinInfo(OnGetFreeCoinInfo));

        string[] param = { resultData.TotalAmount.ToString(), "bankrupt", "store" };
        Cashtree.TrackEventCustom("GotFreeCoin", param);
    }

    public void OnGetBankruptRecoveryCoinFail(string JsonString)
    {
        Debug.Log("OnGetBankruptRecoveryCoinFail : " + JsonString);
        ServerManager.Instance.OnGetBankruptRecoveryCoin -= this.OnGetBankruptRecoveryCoin;
        ServerManager.Instance.OnGetBankruptRecoveryCoinFail -= this.OnGetBankruptRecoveryCoinFail;
    }

    /// <summary>
    /// Ticks once per second of summed frame time. On each tick a running countdown drops by one,
    /// and at zero it requests fresh info instead of drawing the label. For example, leftSec 2
    /// shows one time string on the first tick and requests data on the second.
    /// </summary>
    private void Update()
    {
        updateTime -= Time.deltaTime;

        if (updateTime < 0 && freeCoinData != null)
        {
            updateTime = 1;

            if (freeCoinData.unityAd.leftSec > 0)
            {
                freeCoinData.unityAd.leftSec -= 1;

                if (freeCoinData.unityAd.leftSec <= 0)
                {
                    ServerManager.Instance.SendProtocol(new GetFreeCoinInfo(OnGetFreeCoinInfo));
                }
                else
                {
                    videoLeft.text = CapsaUtilities.TimeLeftToString(freeCoinData.unityAd.leftSec);
                }
            }

            if (freeCoinData.bankruptHelper.leftSec > 0)
            {
                freeCoinData.bankruptHelper.leftSec -= 1;

                if (freeCoinData.bankruptHelper.leftSec <= 0)
                {
                    ServerManager.Instance.SendProtocol(new GetFreeCoinInfo(OnGetFreeCoinInfo));
                }
                else
                {
                    bankruptLeft.text = CapsaUtilities.TimeLeftToString(freeCoinData.bankruptHelper.leftSec);
                }
            }
        }
    }

    /// <summary>
    /// Result of a recovery claim, filled by Json.NET from the server reply by member name.
    /// </summary>
    public class BankruptRecoveryCoinData
    {
        public int PlayerID;
        public long InHandMoney;

        public long BaseHelp;
        public long VipBonus;
        public long LeagueBonus;

        public long TotalAmount;
    }
}
