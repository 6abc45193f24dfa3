/*
 * Shows the end-of-season result: final rank and rule text, then one of three panels chosen by
 * status code, with before and after league icons and a localized message naming the league. After
 * filling the popup, SetData asks the server for fresh league info, and the reply is stored on
 * ServerManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeagueResultPopup : Popup
{
    public GameObject maintained;
    public GameObject promoted;
    public GameObject relegated;

    public Text Title;
    public Text Info;
    public Text Noti;
    public Text finalRank;
    public Text rankValue;
    public Text continueText;

    public Image maintainedIcon;

    public Image beforIconPromoted;
    public Image currentIconPromoted;

    public Image beforIconRelegated;
    public Image currentIconRelegated;

    public Sprite unrankIcon;

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void SetData(SpecialEventData.PopupData.League.SeasonResult data)
    {
        rankValue.text = CapsaUtilities.GetRankNumberText(data.rank);
        finalRank.text = StringDataManager.GetString("LEAGUE", "FINAL RANK");
        Noti.text = StringDataManager.GetString("LEAGUE", "RULE");
        continueText.text = StringDataManager.GetString("POPUPS", "RESTRICT_OK");

        Debug.Log(data.status);
        // Only these two status strings select promoted or relegated; any other value, including
        // null, falls through to the maintained panel.
        if (data.status == "PRST0010")
        {
            // Promoted = PRST0010
            maintained.SetActive(false);
            promoted.SetActive(true);
            relegated.SetActive(false);

            int index = 0;
            // grade is the league before the change and changedGrade the league after. Each maps
            // to an icon slot as code / 10 - 1, so 40 gives slot 3, and zero or less uses the
            // unranked icon.
            if (data.grade > 0)
            {
                index = data.grade / 10 - 1;
                Debug.Log("index" + index);
                beforIconPromoted.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            }
            else
            {
                beforIconPromoted.sprite = unrankIcon;
            }

            if (data.changedGrade > 0)
            {
                index = data.changedGrade / 10 - 1;
                Debug.Log("index" + index);
                currentIconPromoted.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            }
            else
            {
                currentIconPromoted.sprite = unrankIcon;
            }

            // The message names the league moved to, using the LeagueGrade enum name of
            // changedGrade.
            string grade = ((LeagueGrade)data.changedGrade).ToString();
            Title.text = StringDataManager.GetString("LEAGUE", "CONGRATULATIONS");
            string str = StringDataManager.GetString("LEAGUE", "ADVANCED LEAGUE");
            Info.text = string.Format(str, grade);
        }
        else if (data.status == "PRST0030")
        {
            // Relegated = PRST0030
            maintained.SetActive(false);
            promoted.SetActive(false);
            relegated.SetActive(true);

            int index = 0;
            if (data.grade > 0)
            {
                index = data.grade / 10 - 1;
                beforIconRelegated.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            }
            else
            {
                beforIconRelegated.sprite = unrankIcon;
            }

            if (data.changedGrade > 0)
            {
                index = data.changedGrade / 10 - 1;
                currentIconRelegated.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            }
            else
            {
                currentIconRelegated.sprite = unrankIcon;
            }

            string grade = ((LeagueGrade)data.changedGrade).ToString();
            Title.text = StringDataManager.GetString("LEAGUE", "SORRY");
            string str = StringDataManager.GetString("LEAGUE", "RELEGATED LEAGUE");
            Info.text = string.Format(str, grade);
        }
        else
        {
            // The maintained panel has a single icon and names grade, not changedGrade.
            maintained.SetActive(true);
            promoted.SetActive(false);
            relegated.SetActive(false);

            int index = 0;
            if (data.grade > 0)
            {
                index = data.grade / 10 - 1;
                maintainedIcon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            }
            else
            {
                maintainedIcon.sprite = unrankIcon;
            }

            string grade = ((LeagueGrade)data.grade).ToString();
            Title.text = StringDataManager.GetString("LEAGUE", "CONGRATULATIONS");
            string str = StringDataManager.GetString("LEAGUE", "MAINTAINED LEAGUE");
            Info.text = string.Format(str, grade);
        }

        // The request is sent each time SetData runs, with OnGetMyLeagueInfo as the callback.
        ServerManager.Instance.SendProtocol(new GetMyLeagueInfo(OnGetMyLeagueInfo));
    }

    /// <summary>
    /// Replaces the cached league data on ServerManager with the server's reply; this popup does
    /// not read it afterwards.
    /// </summary>
    public void OnGetMyLeagueInfo(GetMyLeagueInfoData data)
    {
        ServerManager.Instance.myLeaguerData = data;
    }

    public void Close()
    {
        Hide();
    }

    /// <summary>
    /// Plays the click sound, then hides through Close.
    /// </summary>
    public void OnContinue()
    {
        SoundManager.instance.PlayButtonSound();
        Close();
    }
}
