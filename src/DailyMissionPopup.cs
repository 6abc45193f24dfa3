/*
 * Lists daily missions with claimable rewards. Show hides every slot, button, completion marker
 * and received label, shows the loading indicator and clears the reward note. initData fills one
 * slot per call from the mission id, status, progress and reward, and showSlot then hides the
 * loading indicator and reveals every slot, so slots are filled before they are shown.
 * clickRecieveBtn sends a claim for a one-based slot number. OnClaimDailyMission then marks that
 * slot received, takes the coin total from the response and clears the matching CanClaim flag in
 * the shared special-event mission data.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Namespaces
using Sfs2X.Requests;
using com.vitiglobal.cashtree.sdk;

public class DailyMissionPopup : Popup {
    #region Define
    public Sprite titleRes;
    public Sprite titleResCN;
    public Image titleImage;
    [SerializeField] private List<GameObject> slotObj;
    //Slot
    [SerializeField] private List<GameObject> slotCompleteObj;
    [SerializeField] private List<GameObject> slotCompleteObjCN;
    [SerializeField] private List<GameObject> slotRewardCoin;
    [SerializeField] private List<GameObject> slotRewardDia;
    //Btn
    [SerializeField] private List<GameObject> slotBtn;
    [SerializeField] private List<GameObject> slotBtnRewardCoin;
    [SerializeField] private List<GameObject> slotBtnRewardDia;

    //Text
    [SerializeField] private List<Text> slotInfoText;
    [SerializeField] private List<Text> slotResultText;
    [SerializeField] private List<Text> slotRewardText;
    [SerializeField] private List<Text> slotRewardValueText;
    [SerializeField] private List<Text> slotBtnRewardText;
    [SerializeField] private List<Text> slotBtnRewardValueText;
    [SerializeField] private List<Text> slotRecviedText;
    [SerializeField] private Text rewNotiText;
    [SerializeField] private GameObject loadingObj;
    private int clickSlotIndex;
    #endregion

    #region Life cycle
    public override void Show()
    {
        base.Show();
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            titleImage.sprite = titleResCN;
        }
        else
        {
            titleImage.sprite = titleRes;
        }

        loadingObj.SetActive(true);        
        rewNotiText.text = string.Empty;
        // These loops bound the parallel lists by slotObj.Count, so slotBtn, slotCompleteObj and
        // slotCompleteObjCN need at least that many entries.
        for (int i = 0; i < slotObj.Count; i++)
        {
            slotObj[i].SetActive(false);
        }
        for (int i = 0; i < slotObj.Count; i++)
        {
            slotBtn[i].SetActive(false);
        }
        for (int i = 0; i < slotObj.Count; i++)
        {
            // Both branches hide both completion markers; the language choice matters only in
            // initData.
            if (StringDataManager.ActiveLanguages == Languages.CN)
            {
                slotCompleteObj[i].SetActive(false);
                slotCompleteObjCN[i].SetActive(false);
            }
            else
            {
                slotCompleteObj[i].SetActive(false);
                slotCompleteObjCN[i].SetActive(false);
            }
        }

        for (int i = 0; i < slotRecviedText.Count; i++)
        {
            slotRecviedText[i].gameObject.SetActive(false);
        }

        clickSlotIndex = 0;
    }
    #endregion

    public void OnClose()
    {
        Hide();
    }

    public void initData(int idx, long mId, long statue, long target, long current, long rewardType, long rewardValue)
    {
        // The text key is built from the mission id, so mId 11 reads DAILY_MISSION_TYPE_11, with
        // the target filling its {0}.
        slotInfoText[idx].text = string.Format(StringDataManager.GetString("DAILYPOPUPS", "DAILY_MISSION_TYPE_" + mId), target);
        slotRewardText[idx].text = StringDataManager.GetString("OTHER", "REWARDS");
        if (current < target)
        {
            slotRewardText[idx].gameObject.SetActive(true);
            if (mId == 11) {
                // For mission 11 the progress is shown with separators and a coins label, so a
                // current value of 1500 displays as "1,500" under the current culture, followed by
                // the converted target.
                slotResultText[idx].text = string.Format("<color=#{2}>{0:N0}</color>/{1} {3}", current, CapsaUtilities.ConvertDisplayNumber(target), "FFFFFFFF", StringDataManager.GetString("OTHER", "COINS"));
            } else {
                slotResultText[idx].text = string.Format("<color=#{2}>{0}</color>/{1}", current, target, "FFFFFFFF");
            }
        }
        else
        {
            slotRewardText[idx].gameObject.SetActive(false);
            if (mId == 11) {
                slotResultText[idx].text = string.Format("{0}/{1} {2}", CapsaUtilities.ConvertDisplayNumber(target), CapsaUtilities.ConvertDisplayNumber(target), StringDataManager.GetString("OTHER", "COINS"));
            } else {
                slotResultText[idx].text = string.Format("{0}/{1}", target, target);
            }
            // Status 0 means complete but unclaimed, which shows the claim button and the reward
            // note; status 1 means already claimed, which dims the slot and shows the received
            // label.
            if (statue == 0)
            {
                rewNotiText.text = StringDataManager.GetString("DAILYPOPUPS", "DAILY_MISSION_REWARD_NOTI");
                slotBtn[idx].SetActive(true);
                // Reward type 0 means coins and 4 means diamonds; any other value leaves both
                // button icons as they were.
                if (rewardType == 0)
                {
                    slotBtnRewardCoin[idx].SetActive(true);
                    slotBtnRewardDia[idx].SetActive(false);
                }
                else if (rewardType == 4)
                {
                    slotBtnRewardCoin[idx].SetActive(false);
                    slotBtnRewardDia[idx].SetActive(true);
                }
                slotBtnRewardText[idx].text = StringDataManager.GetString("OTHER", "RECEIVE");

                if(mId == 11){
                    slotBtnRewardValueText[idx].text = string.Format("{0}", CapsaUtilities.ConvertDisplayNumber(rewardValue));
                }else{
                    slotBtnRewardValueText[idx].text = string.Format("{0}", CapsaUtilities.ConvertDisplayNumber(rewardValue));
                }
            }
            else if (statue == 1)
            {
                Text numText = slotInfoText[idx];
                Color disableColor = new Color(1, 1, 1, 0.5f);
                slotResultText[idx].color = disableColor;
                numText.color = disableColor;

                slotRecviedText[idx].gameObject.SetActive(true);
                slotRecviedText[idx].text = StringDataManager.GetString("OTHER", "DAILY_MISSION_RECEIVED");
            }

            if (StringDataManager.ActiveLanguages == Languages.CN)
            {
                slotCompleteObj[idx].SetActive(false);
                slotCompleteObjCN[idx].SetActive(true);
            }
            else
            {
                slotCompleteObj[idx].SetActive(true);
                slotCompleteObjCN[idx].SetActive(false);
            }
        }

        // The coin amount goes through ConvertDisplayNumber, while the diamond amount is shown as
        // a plain number.
        if (rewardType == 0)
        {
            slotRewardCoin[idx].SetActive(true);
            slotRewardDia[idx].SetActive(false);
            slotRewardValueText[idx].text = CapsaUtilities.ConvertDisplayNumber(rewardValue);
        } else if (rewardType == 4)
        {
            slotRewardCoin[idx].SetActive(false);
            slotRewardDia[idx].SetActive(true);
            slotRewardValueText[idx].text = rewardValue.ToString();
        }
    }

    public void showSlot()
    {
        loadingObj.SetActive(false);
        for (int i = 0; i < slotObj.Count; i++)
        {
            slotObj[i].SetActive(true);
        }
    }

    /// <summary>
    /// slotNum is one-based, so slot 2 maps to index 1. The button is hidden at once, which keeps
    /// it from being pressed again while the claim is pending.
    /// </summary>
    public void clickRecieveBtn(int slotNum) {
        clickSlotIndex = slotNum - 1;
        ServerManager.Instance.ClaimDailyMission(slotNum, OnClaimDailyMission);
        slotBtn[clickSlotIndex].SetActive(false);
    }

    /// <summary>
    /// Which slot to update comes from clickSlotIndex, stored at click time, not from the response.
    /// </summary>
    public void OnClaimDailyMission(string json)
    {
        Newtonsoft.Json.Linq.JObject data = Newtonsoft.Json.Linq.JObject.Parse(json);

        slotBtn[clickSlotIndex].SetActive(false);
        slotRecviedText[clickSlotIndex].gameObject.SetActive(true);
        slotRecviedText[clickSlotIndex].text = StringDataManager.GetString("OTHER", "DAILY_MISSION_RECEIVED");

        // Replaces the local coin total with the server's value instead of adding the reward.
        ServerManager.Instance.PlayerData.InHandMoney = (long)data["InHandMoney"];

        PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("DAILYPOPUPS", "DAILY_MISSION_RECIEVIED"), new Color(124f / 255f, 239f / 255f, 1), 2.0f);

        //Update Claim
        if (clickSlotIndex == 0)
        {
            SpecialEventController.Instance.specialEventData.mission.CanClaim1 = false;
        } else if(clickSlotIndex == 1)
        {
            SpecialEventController.Instance.specialEventData.mission.CanClaim2 = false;
        } else
        {
            SpecialEventController.Instance.specialEventData.mission.CanClaim3 = false;
        }
        SpecialEventController.Instance.SetMissionData(SpecialEventController.Instance.specialEventData.mission);

        // Reports the one-based slot number, matching the number sent with the claim.
        Cashtree.TrackEventCustom("DailyMission", new string[] { (clickSlotIndex + 1).ToString() });
    }
}
