/*
 * Shows the daily login reward stamps. Show calls Init, which turns on the loading indicator, sets
 * language-specific sprites, hides every stamp with its animation off, fills the localized labels
 * and clears the static dailyCount flag. Setting dailyCount to true signals that login data is
 * ready. Update polls the flag each frame, consumes it, hides the loading indicator and stamps the
 * days up to DailyLoginGiftDay, animating only the latest one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Namespaces
using Sfs2X.Requests;
public class DailyLoginRewardPopup : Popup {
    #region Define
    public Sprite titleRes;
    public Sprite titleResCN;
    public Image titleImage;
    public Sprite stampRes;
    public Sprite stampResCN;

    [SerializeField] private List<GameObject> dlyStamp;
    [SerializeField] private List<Animator> dlyStampAni;

    //Text
    [SerializeField] private List<Text> dlyProfertyText;
    [SerializeField] private Text notiInfoText;
    [SerializeField] private GameObject loadingCycle;
    /// <summary>
    /// Static and shared by every instance; Update resets it after one use, so each signal fills
    /// the stamps once.
    /// </summary>
    public static bool dailyCount = false;
    #endregion

    #region Life cycle
    public override void Show()
    {
        base.Show();
        Init();
    }

    private void Init()
    {
        loadingCycle.SetActive(true);
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            titleImage.sprite = titleResCN;
        }
        else
        {
            titleImage.sprite = titleRes;
        }

        // dlyStampAni is indexed in parallel with dlyStamp, so it needs at least as many entries.
        for (int i = 0; i < dlyStamp.Count; i++)
        {
            if (StringDataManager.ActiveLanguages == Languages.CN)
            {
                dlyStamp[i].GetComponent<Image>().sprite = stampResCN;
            }
            else
            {
                dlyStamp[i].GetComponent<Image>().sprite = stampRes;
            }
            dlyStampAni[i].enabled = false; ;
            dlyStamp[i].SetActive(false);
        }

        for (int i = 0; i < dlyProfertyText.Count; i++)
        {
            dlyProfertyText[i].text = StringDataManager.GetString("DAILYPOPUPS", "DAILY_POPUP_PROFERTY_" + i);
        }

        notiInfoText.text = StringDataManager.GetString("POPUPS", "DAILY_POPUP_NOTI");

        // Drops any signal raised before this Show, so only a later signal fills the stamps.
        dailyCount = false;
    }

    private void Update()
    {
        if (dailyCount)
        {            
            dailyCount = false;
            loadingCycle.SetActive(false);
            // With DailyLoginGiftDay 3, lastDailyCount is 2, so stamps 0 and 1 show without
            // animation and stamp 2 animates; a value of 0 or less leaves every stamp hidden.
            int lastDailyCount = ServerManager.Instance.PlayerData.DailyLoginGiftDay - 1;
            for (int i = 0; i <= lastDailyCount; i++)
            {
                if (lastDailyCount > i)
                {
                    dlyStamp[i].SetActive(true);
                    dlyStampAni[i].enabled = false;
                }
                else if(lastDailyCount == i)
                {
                    dlyStamp[i].SetActive(true);
                    dlyStampAni[i].enabled = true;
                }
            }            
        }
    }
    #endregion

    public void OnClose()
    {
        Hide();
    }
}
