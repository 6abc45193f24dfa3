/*
 * Shows the current league standings. Show resets the list's scroll position, turns on the loading
 * circle and sends a GetMyLeagueRankList request. OnGetMyLeagueRankList then activates the panel
 * and clears the old rows. It fills in the player's own rank, points, frame, league name and
 * photo, then instantiates one LeagueRankingItem per league entry and sizes the content to fit
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyLeaguePanel : MonoBehaviour
{
    public GameObject myRankBG;
    public Text myLeagueText;
    public Image frame;
    public RawImage profile;
    public GameObject rankListContent;
    public GameObject leagueRankingItem;
    public Sprite _iconNo1;
    public Sprite _iconNo2;
    public Sprite _iconNo3;
    public GameObject loadingCircle;
    public GameObject _RankingPopup;

    public void Show()
    {
        // Moves the content back to y 0, taking x from this panel's own local position.
        rankListContent.GetComponent<RectTransform>().localPosition = new Vector3(GetComponent<RectTransform>().localPosition.x, 0);

        loadingCircle.SetActive(true);

        ServerManager.Instance.SendProtocol(new GetMyLeagueRankList(OnGetMyLeagueRankList));
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnGetMyLeagueRankList(GetMyLeagueRankListData data)
    {
        Debug.Log("OnGetCurrentRankList");

        gameObject.SetActive(true);

        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop walks the children by index.
        for (int i = 0; i < rankListContent.transform.childCount; i++)
        {
            Destroy(rankListContent.transform.GetChild(i).gameObject);
        }

        // Ordinal suffix for the rank, e.g. rank 1234 gives "1,234th" and rank 2 gives "2nd".
        string str = "th";

        if (data.myRank.rank == 1)
        {
            str = "st";
        }
        else if (data.myRank.rank == 2)
        {
            str = "nd";
        }
        else if (data.myRank.rank == 3)
        {
            str = "rd";
        }

        string rnakText = string.Format("{0:N0}", data.myRank.rank);
        str = rnakText + str;

        if (rnakText == "0")
        {
            str = string.Empty;
        }

        string pointText = string.Format("{0:N0}", data.myRank.point) + " PTS";
        if (pointText == "0")
        {
            pointText = string.Empty;
        }

        // An unranked player (rank 0) shows "-" in place of the empty text set above.
        if (data.myRank.rank == 0)
        {
            str = "-";
        }

        // Relies on the order of Text components under myRankBG: the second one gets the rank and
        // the third gets the points.
        myRankBG.GetComponentsInChildren<Text>()[1].text = str;
        myRankBG.GetComponentsInChildren<Text>()[2].text = pointText;

        if (data.myRank.grade.code == 0)
        {
            frame.enabled = false;
            myLeagueText.text = string.Empty;
        }
        else
        {
            frame.enabled = true;
            int index = CapsaUtilities.GetLeagueFrameIndex(data.myRank.grade.code, data.myRank.division);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];
            // The grade code is cast to the LeagueGrade enum, and its name is shown in capitals
            // followed by " LEAGUE".
            myLeagueText.text = ((LeagueGrade)data.myRank.grade.code).ToString().ToUpper() + " LEAGUE";
        }

        // Without a photo, the previous texture stays.
        if (ServerManager.Instance.PlayerPhoto != null)
        {
            profile.texture = ServerManager.Instance.PlayerPhoto;
        }

        for (int i = 0; i < data.myLeague.Count; i++)
        {
            GameObject Item = Instantiate(leagueRankingItem);
            LeagueRankingItem rankingItem = Item.GetComponent<LeagueRankingItem>();
            rankingItem.SetData(data.myLeague[i]);
            Item.name = string.Empty + (i + 1);
            Item.transform.SetParent(rankListContent.transform);
            // SetParent keeps the world transform by default, so the local scale is reset to 1
            // after parenting.
            Item.transform.localScale = new Vector3(1f, 1f, 1f);
            Item.SetActive(true);
        }

        // Each row is given 38 units of height, e.g. 10 entries make the content 380 tall.
        float width = rankListContent.GetComponent<RectTransform>().sizeDelta.x;
        int height = 38;
        float conHeight = height * data.myLeague.Count;
        rankListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, conHeight);

        loadingCircle.SetActive(false);
    }

    public void MakeLeagueList(GetMyLeagueRankListData data, bool isCurrent)
    {

    }

    public void OnClickMe()
    {
        SoundManager.instance.PlayButtonSound();
        _RankingPopup.SetActive(false);

        PopupManager.Instance.ShowPlayerProfilePopup(ServerManager.Instance.PlayerID, null, () =>
        {
            _RankingPopup.SetActive(true);
        });
    }
}
