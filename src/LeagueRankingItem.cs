/*
 * One row of a ranking list. Each SetData overload takes a different server record but fills the
 * row the same way. It keeps the player ID, highlights the row when it belongs to the local
 * player, and sets the rank, name, points and a trophy for the top three. Clicking the row hides
 * the ranking popup and opens that player's profile, then shows the ranking popup again when the
 * profile closes.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LeagueRankingItem : MonoBehaviour
{
    /// <summary>
    /// Kept from SetData so that OnClickRankingItem can open this player's profile.
    /// </summary>
    public int playerID;
    public GameObject _RankingPopup;
    public Image bg;
    public Sprite bgRes;
    public Sprite mybgRes;
    public GameObject myArrow;
    public Text rankText;
    public Image trophyIcon;
    public Text nickName;
    public Text point;
    public Sprite _iconNo1;
    public Sprite _iconNo2;
    public Sprite _iconNo3;

    public void SetData(GetMyLeagueRankListData.MyLeague data)
    {
        playerID = data.playerID;
        if (data.playerID == ServerManager.Instance.PlayerID)
        {
            bg.sprite = mybgRes;
            myArrow.SetActive(true);
        }
        else
        {
            bg.sprite = bgRes;
            myArrow.SetActive(false);
        }

        rankText.text = data.rank.ToString();
        nickName.text = data.nickName;
        // N0 adds group separators and no decimals, e.g. 12345 becomes "12,345 PTS" under an
        // English culture.
        point.text = string.Format("{0:N0}", data.point) + " PTS";
        if (data.rank == 1)
        {
            trophyIcon.sprite = _iconNo1;
        }
        else if (data.rank == 2)
        {
            trophyIcon.sprite = _iconNo2;
        }
        else if (data.rank == 3)
        {
            trophyIcon.sprite = _iconNo3;
        }
        else
        {
            // Ranks other than one to three hide the trophy image instead of changing its sprite.
            trophyIcon.enabled = false;
        }
    }

    public void SetData(GetTopPlayerRankListData data)
    {
        playerID = data.playerID;
        if (data.playerID == ServerManager.Instance.PlayerID)
        {
            bg.sprite = mybgRes;
            myArrow.SetActive(true);
        }
        else
        {
            bg.sprite = bgRes;
            myArrow.SetActive(false);
        }

        rankText.text = data.rank.ToString();
        nickName.text = data.nickName;
        point.text = string.Format("{0:N0}", data.point) + " PTS";
        if (data.rank == 1)
        {
            trophyIcon.sprite = _iconNo1;
        }
        else if (data.rank == 2)
        {
            trophyIcon.sprite = _iconNo2;
        }
        else if (data.rank == 3)
        {
            trophyIcon.sprite = _iconNo3;
        }
        else
        {
            trophyIcon.enabled = false;
        }
    }

    public void OnClickRankingItem(GameObject obj)
    {
        Debug.Log("OnClickRankingItem : " + obj.name);
        SoundManager.instance.PlayButtonSound();
        _RankingPopup.SetActive(false);

        // The callback restores the ranking popup hidden just above.
        PopupManager.Instance.ShowPlayerProfilePopup(playerID, null, () =>
        {
            _RankingPopup.SetActive(true);
        });
    }
}
