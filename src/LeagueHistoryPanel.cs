/*
 * Shows the player's league history in five slots: the highest result and each of the last four
 * weeks. Show turns on the loading circle and sends a GetMyLeagueHistory request. The server's
 * reply arrives in OnGetMyLeagueHistory, which activates the panel, fills every slot through
 * SetWeek, sets the slot titles and hides the loading circle. The panel itself only becomes
 * visible once that reply arrives.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LeagueHistoryPanel : MonoBehaviour
{
    /// <summary>
    /// One slot's UI references, serializable so they can be assigned in the Inspector.
    /// </summary>
    [Serializable]
    public class Item
    {
        public GameObject root;
        public Image leagueIcon;
        public Text titleText;
        public Text rankText;
        public Text weekText;
        public Image rankUpDown;
        public Text emptyHistory;
    }

    public Item highest;
    public Item week1;
    public Item week2;
    public Item week3;
    public Item week4;

    public Sprite promoteSprite;
    public Sprite relegateSprite;

    public GameObject loadingCircle;

    public void Show()
    {
        loadingCircle.SetActive(true);

        ServerManager.Instance.SendProtocol(new GetMyLeagueHistory(OnGetMyLeagueHistory));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnGetMyLeagueHistory(GetMyLeagueHistoryData data)
    {
        gameObject.SetActive(true);
        // Cancels any pending Invoke calls on this component before the panel is refilled.
        CancelInvoke();

        SetWeek(data.highest, highest);
        SetWeek(data.lastWeek, week1);
        SetWeek(data.twoWeeksAgo, week2);
        SetWeek(data.treeWeeksAgo, week3);
        SetWeek(data.fourWeeksAgo, week4);

        highest.titleText.text = StringDataManager.GetString("LEAGUE", "RANK_HISTORY_HIGHEST");
        week1.titleText.text = StringDataManager.GetString("LEAGUE", "RANK_HISTORY_LASTWEEK");
        // Weeks two to four share one localized string, each prefixed with its count, e.g. "3 "
        // plus that string for week3.
        string week = StringDataManager.GetString("LEAGUE", "RANK_HISTORY_WEEKAGO");
        week2.titleText.text = "2 " + week;
        week3.titleText.text = "3 " + week;
        week4.titleText.text = "4 " + week;
        
        loadingCircle.SetActive(false);
    }

    /// <summary>
    /// Fills one slot from one week's data. A null week hides the slot's root; otherwise every
    /// field is set, so nothing from an earlier fill is left over.
    /// </summary>
    private void SetWeek(GetMyLeagueHistoryData.Week data, Item item)
    {
        if (data != null)
        {
            item.root.SetActive(true);

            if (data.grade != 0)
            {
                item.leagueIcon.enabled = true;
                // Grade codes map to icon indexes in steps of ten, e.g. grade 30 gives index 2.
                int index = (data.grade / 10) - 1;
                item.leagueIcon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
                item.emptyHistory.gameObject.SetActive(false);
            }
            else
            {
                item.leagueIcon.enabled = false;
                item.emptyHistory.gameObject.SetActive(true);
                item.emptyHistory.text = StringDataManager.GetString("LEAGUE", "RANK_EMPTYHISTORY");
            }

            if (data.rank != 0)
            {
                item.rankText.text = CapsaUtilities.GetRankNumberText(data.rank);
            }
            else
            {
                item.rankText.text = string.Empty;
            }

            if (data.seq != 0)
            {
                item.weekText.text = data.seqText;
            }
            else
            {
                item.weekText.text = string.Empty;
            }

            // Cleared first so that only the two matched status codes turn the arrow on.
            item.rankUpDown.enabled = false;

            if (data.status != null)
            {
                if (data.status == "PRST0010")
                {
                    item.rankUpDown.enabled = true;
                    item.rankUpDown.sprite = promoteSprite;
                }
                else if (data.status == "PRST0030")
                {
                    item.rankUpDown.enabled = true;
                    item.rankUpDown.sprite = relegateSprite;
                }
                else
                {
                    item.rankUpDown.enabled = false;
                }
            }
            else
            {
                item.rankUpDown.enabled = false;
            }
        }
        else
        {
            item.root.SetActive(false);
        }
    }
}
