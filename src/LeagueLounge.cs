/*
 * Shows league season info. Show only requests the data, and OnGetLeagueLounge opens the popup
 * when the reply arrives. UpdateTime shows the status and the time left, waits one second,
 * decrements leftSec on the shared data object and restarts itself until the time runs out. Hide
 * stops all coroutines, which ends the countdown.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class LeagueLounge : Popup
{
    public Text week;
    public Text days;
    public Text status;

    public Text leftTime;

    public List<Text> bonusTextList;
    public List<Text> rewardTextList;

    public List<RectTransform> profileList;

    public LeagueProfile profile;

    public Text notiText;

    /// <summary>
    /// base.Show is not called here. The popup becomes visible only in OnGetLeagueLounge, after the
    /// server answers.
    /// </summary>
    public override void Show()
    {  
         ServerManager.Instance.SendProtocol(new GetLeagueLounge(OnGetLeagueLounge));
    }

    public override void Hide()
    {
        this.StopAllCoroutines();
        base.Hide();
    }

    public void OnGetLeagueLounge(GetLeagueLoungeData data)
    {
        base.Show();

        notiText.text = StringDataManager.GetString("LEAGUE", "LOUNGE_INFO");

        week.text = data.season.title;

        StopCoroutine(UpdateTime(data));
        StartCoroutine(UpdateTime(data));

        if (data.myRank.grade.code > 0)
        {
            profile.Show(data.myRank);
            // The grade code is divided by 10 and 1 is subtracted to pick a slot in profileList.
            // Codes 10 to 19 map to slot 0, and 30 maps to slot 2.
            this.profile.GetComponent<RectTransform>().localPosition = this.profileList[data.myRank.grade.code / 10 - 1].localPosition;
        }
        else
        {
            profile.Hide();
        }

        // The loop runs once per league entry, so bonusTextList and rewardTextList need at least
        // data.leagueInfos.Count items each.
        for (int i = 0; i < data.leagueInfos.Count; i++)
        {
            bonusTextList[i].text = StringDataManager.GetString("OTHER", "STORE_BONUS").ToUpper();
            rewardTextList[i].text = data.leagueInfos[i].rewardRatio + "%";
        }
    }

    IEnumerator UpdateTime(GetLeagueLoungeData data)
    {
        // A status of "LSTS0010" uses the "ends in" wording, and any other status uses "starts
        // in".
        if (data.season.status == "LSTS0010")
        {
            string statusTXT = StringDataManager.GetString("LEAGUE", "LEAGUE") + " " + StringDataManager.GetString("LEAGUE", "ENDS IN");
            status.text = statusTXT;
        }
        else
        {
            string statusTXT = StringDataManager.GetString("LEAGUE", "LEAGUE") + " " + StringDataManager.GetString("LEAGUE", "STARTS IN");
            status.text = statusTXT;
        }

        leftTime.text = CapsaUtilities.TimeLeftToString(data.season.leftSec);

        yield return new WaitForSeconds(1.0f);

        // leftSec is decremented on the data object itself, so each restarted UpdateTime continues
        // from the reduced value.
        data.season.leftSec--;

        if (data.season.leftSec > 0)
        {
            StopCoroutine(UpdateTime(data));
            StartCoroutine(UpdateTime(data));
        }
        else
        {
            // When the time reaches 0, the final wording for the same status replaces the
            // countdown and the time text is cleared.
            if (data.season.status == "LSTS0010")
            {
                string statusTXT = StringDataManager.GetString("LEAGUE", "LEAGUE") + " " + StringDataManager.GetString("LEAGUE", "HAS ENDED.");
                status.text = statusTXT;

            }
            else
            {
                string statusTXT = StringDataManager.GetString("LEAGUE", "LEAGUE") + " " + StringDataManager.GetString("LEAGUE", "STARTED NOW!");
                status.text = statusTXT;
            }

            leftTime.text = string.Empty;
        }
    }

    public void OnClose()
    {
        SoundManager.instance.PlayButtonSound();

        Hide();
    }

    public void OnPlayNow()
    {
        SoundManager.instance.PlayButtonSound();

        SceneManager.LoadScene("FindRoomScene");
    }

    public void OnHelp()
    {
        SoundManager.instance.PlayButtonSound();

        PopupManager.Instance.ShowPopup("LeagueSystemPopup");
    }

    public void OnRank()
    {
        PopupManager.Instance.ShowPopup("LeagueRankingPopup");
    }
}
