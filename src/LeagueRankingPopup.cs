/*
 * Drives a three-tab league ranking popup: Show loads localized labels, then opens the My League
 * tab. Each tab handler dims the other two tab buttons to 0.4 alpha and shows only its own panel.
 * The title shows the season date range or, in the final day, a countdown that InvokeTitleText
 * refreshes once a second until the popup is hidden; exiting cancels that chain. It can also
 * download an image into the special rewards area, and the nested classes at the end only hold
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class LeagueRankingPopup : Popup
{
    public enum RankingStatus
    {
        MyLeague,
        TopPlayers,
        History
    }

    public RankingStatus currentStatus = RankingStatus.MyLeague;
    public GameObject myLeagueTab;
    public GameObject topPlayersTab;
    public GameObject historyTab;
    public MyLeaguePanel myLeaguePanel;
    public TopPlayersPanel topPlayersPanel;
    public LeagueHistoryPanel historyPanel;

    public GameObject _specialRewardsContent;
    public GameObject _loadingCircle;
    public Text leaguetText;
    public Text _bottomText;
    public Text myLeagueText;
    public Text TopPlayersText;
    public Text HistoryText;
    public Text _myRankText;

    public Image _titleImage;

    public string _strTitle;
    public string _strDiamond;
    public string _strCoin;
    public DateTime _startTime;
    public DateTime _endTime;
    public int _timeLeft;
    public Sprite _iconDiamond;
    public Sprite _iconNo1;
    public Sprite _iconNo2;
    public Sprite _iconNo3;
    public Sprite _iconMyRankLineBG;
    public Sprite _sprTitle;
    public Sprite _sprTitle_cn;

	public GameObject leagueRankingItem;
    public string strHH;
    public string strMM;
    public string strSS;

    /// <summary>
    /// Caches the hour, minute and second unit labels that UpdateTitle appends to the countdown. It
    /// also picks the title sprite by active language and resizes the image to the sprite's native
    /// size.
    /// </summary>
    private void SetupString()
    {
        strHH = StringDataManager.GetString("TOR", "HH");
        strMM = StringDataManager.GetString("TOR", "MM");
        strSS = StringDataManager.GetString("TOR", "SS");

        _strDiamond = StringDataManager.GetString("TOR", "TOR_DIAMOND");
        _strCoin = StringDataManager.GetString("TOR", "TOR_COIN");

        myLeagueText.text = StringDataManager.GetString("LEAGUE", "RANK_MYLEAGUETAB");
        TopPlayersText.text = StringDataManager.GetString("LEAGUE", "RANK_TOPPLAYERSTAB");       
        HistoryText.text = StringDataManager.GetString("LEAGUE", "RANK_HISTORYTAB");

        _myRankText.text = StringDataManager.GetString("TOR", "TOR_MY_RANK");

        if(StringDataManager.ActiveLanguages == Languages.CN)
        {
            _titleImage.sprite = _sprTitle_cn;
        }
        else
        {
            _titleImage.sprite = _sprTitle;
        }
        _titleImage.SetNativeSize();
    }

    public override void Show()
    {
        base.Show();
        SetupString();

        // This goes through the tab handler, so opening the popup also plays the button sound.
        OnClickMyLeagueTab();
    }
    
    public void OnExitRanking()
    {
        Debug.Log("OnExitRanking");
        _loadingCircle.SetActive(false);
        SoundManager.instance.PlayButtonSound();
        // Stops a pending InvokeTitleText call; otherwise the one-second title loop would keep
        // rescheduling itself until it saw IsShow false.
        CancelInvoke();
        Hide();
    }

    public void OnClickMyLeagueTab()
    {
        Debug.Log("OnClickMyLeagueTab");
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.MyLeague;
        myLeagueTab.GetComponent<CanvasGroup>().alpha = 1;
        topPlayersTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        historyTab.GetComponent<CanvasGroup>().alpha = 0.4f;

        myLeaguePanel.Show();
        topPlayersPanel.Hide();
        historyPanel.Hide();
    }

    public void OnClickTopPlayersTab()
    {
        Debug.Log("OnClickTopPlayersTab");
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.TopPlayers;
        myLeagueTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        topPlayersTab.GetComponent<CanvasGroup>().alpha = 1;
        historyTab.GetComponent<CanvasGroup>().alpha = 0.4f;

        myLeaguePanel.Hide();
        topPlayersPanel.Show();
        historyPanel.Hide();
    }

    public void OnClickHistoryTab()
    {
        Debug.Log("OnClickHistoryTab");
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.History;
        myLeagueTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        topPlayersTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        historyTab.GetComponent<CanvasGroup>().alpha = 1;

        myLeaguePanel.Hide();
        topPlayersPanel.Hide();
        historyPanel.Show();
    }

    public void OnGetMyLeagueHistory(GetMyLeagueHistoryData data)
    {
        Debug.Log("OnGetRewardsList");
        // Cancels every Invoke pending on this component, including the title countdown, and hides
        // the loading circle.
        CancelInvoke();
        _loadingCircle.SetActive(false);
    }

    /// <summary>
    /// Coroutine that yields until the WWW request finishes. On success it shows the special
    /// rewards area and builds a sprite from the whole texture with a centred pivot, placed on the
    /// first Image found under that area. On any error it logs and shows a not-connected
    /// notification instead.
    /// </summary>
    public IEnumerator GetSpecialRewardsImage(string imgurl)
    {
        WWW www = new WWW(imgurl);
        Debug.Log("GetSpecialRewardsImage : " + imgurl);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            _specialRewardsContent.SetActive(true);

            Texture2D texture = www.texture;
            _specialRewardsContent.GetComponentInChildren<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Debug.Log("GetSpecialRewardsImage error : " + www.error);
            PopupManager.Instance.ShowNotificationStorePopup(StringDataManager.GetString("NOTIFICATION", "NOT_CONNECTED_INTERNET"));
        }
    }

    public void UpdateTitle(bool isCurrent)
    {
        if(isCurrent == true)
        {
            // Above 86400 seconds, one day, the title shows the start and end dates and _timeLeft
            // is left alone; at or below that, the value counts down by one per call.
            if (_timeLeft > 86400)
            {
                leaguetText.text = _strTitle + " " + _startTime.ToString("yyyy dd.MMM") +"~"+ _endTime.ToString("dd.MMM");
            }
            else
            {
                // The decrement comes before formatting, so each call shows one second less; once
                // below zero the value is held at 0 and only the title is shown.
                _timeLeft--;
                if (_timeLeft < 0)
                {
                    _timeLeft = 0;
                    leaguetText.text = _strTitle;
                }
                else
                {
                    // Example: 3724 seconds gives hh 1, mm 02 and ss 04, so all three parts
                    // appear; 58 gives hh 0 and mm 00, so only seconds appear. Minutes always show
                    // when hours do, even at 00.
                    string hh = (_timeLeft / 3600).ToString();
                    string mm = ((_timeLeft % 3600) / 60).ToString("00");
                    string ss = ((_timeLeft % 3600) % 60).ToString("00");
                    leaguetText.text = _strTitle + " ";
                    if (hh != "0")
                        leaguetText.text += hh + " " + strHH + " ";
                    if (hh != "0" || mm != "00")
                        leaguetText.text += mm + " " + strMM + " ";
                    leaguetText.text += ss + " " + strSS;
                }
            }
        }
        else
        {
            leaguetText.text = _strTitle + " " + _startTime.ToString("yyyy dd.MMM") + "~" + _endTime.ToString("dd.MMM");
        }
        
    }

    /// <summary>
    /// Self-rescheduling loop: each run updates the title and queues another run one second later,
    /// and it ends only when the popup is no longer shown or CancelInvoke is called.
    /// </summary>
    public void InvokeTitleText()
    {
        if (IsShow == false)
        {
            CancelInvoke();
            return;
		}

        UpdateTitle(true);
        Invoke(nameof(InvokeTitleText), 1f);
	}

    /// <summary>
    /// Polls the back button every frame while the component is enabled; a press exits the same way
    /// as the close button.
    /// </summary>
    private void Update()
    {
        BackFunc();
    }

    public void BackFunc()
    {
        if (AndroidKeyFunction.isBackButton())
        {
            OnExitRanking();
        }
    }

    #region RankingParsingData Class

    /// <summary>
    /// Plain field holders with no behaviour; dates and flags are kept as strings rather than
    /// parsed types.
    /// </summary>
    public class RankingList
    {
        public string tournamentStart;
        public string tournamentEnd;
        public string tournamentTitle;
        public string tournamentdesc;
        public int timeLeft;
        public string tournamentTip;
        public int myRank;
        public int myRankTier;
        public int myRankPoint;
        public List<RankingListItem> items;
        public string myRankTierDisplayYN;
    }

    public class RankingListItem
    {
        public int playerID;
        public string nickName;
        public int rankPoint;
    }

    public class RewardsList
    {
        public string isSpecialTournament;

        public string imgurl;

        public string tournamentStart;
        public string tournamentEnd;
        public string tournamentTitle;
        public string tournamentdesc;
        public int timeLeft;
        public string tournamentTip;
        public List<RewardsListItem> items;
    }

    public class RewardsListItem
    {
        public string tierName;
        public string tierRewardType;
        public int tierRewardAmount;
    }

    #endregion
}
