/*
 * Drives a tournament ranking popup with three tabs: current ranking, rewards and previous
 * ranking. Each tab click marks the tab as current, dims the other tabs, hides every content
 * panel, shows a loading circle and starts a ServerManager coroutine. That coroutine calls back
 * into an OnGet handler, which rebuilds the list rows from prefabs and fills the shared title
 * fields. The title fields (_strTitle, _startTime, _endTime, _timeLeft) belong to whichever list
 * arrived last. For current data, InvokeTitleText then reschedules itself every second to redraw a
 * countdown until the popup is hidden or the next response cancels it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class RankingPopup : Popup
{
    /// <summary>
    /// Tracks which tab was last clicked; the image download checks it so a late result for an old
    /// tab is dropped.
    /// </summary>
    public enum RankingStatus
    {
        RANK_TAB = 0,
        REWARDS_TAB = 1,
        PREVIOUS_TAB = 2,
    }
    public RankingStatus currentStatus;

    public GameObject _rankTab;
    public GameObject _rewardsTab;
    public GameObject _previousTab;

    public GameObject _rankingListContent;
    public GameObject _rewardsList;

    public GameObject _rankContent;
    public GameObject _myRankBG;
    public GameObject _rewardsContent;
    public GameObject _specialRewardsContent;
    public GameObject _loadingCircle;
    public GameObject _coinIcon;

    public Text _tournamentText;
    public Text _bottomText;

    public Text _rankText;
    public Text _rewardsText;
    public Text _previousText;
    public Text _myRankText;

    public Image _titleImage;

    public string _strTitle;
    public string _strDiamond;
    public string _strCoin;

    public System.DateTime _startTime;
    public System.DateTime _endTime;

    /// <summary>
    /// Seconds remaining, as received from the server; UpdateTitle decrements it once per call
    /// while it is one day or less.
    /// </summary>
    public int _timeLeft;

    public Sprite _iconDiamond;
    public Sprite _iconNo1;
    public Sprite _iconNo2;
    public Sprite _iconNo3;
    public Sprite _iconMyRankLineBG;

    public Sprite _sprTitle;
    public Sprite _sprTitle_cn;

    /// <summary>
    /// Localized unit labels for hours, minutes and seconds in the countdown title.
    /// </summary>
    public string strHH;
    public string strMM;
    public string strSS;

    /// <summary>
    /// Loads every localized label, so it must run before any list is built; strHH/strMM/strSS and
    /// the reward type words are read later by UpdateTitle and MakeRewardsList.
    /// </summary>
    private void SetupString()
    {       
        strHH = StringDataManager.GetString("TOR", "HH");
        strMM = StringDataManager.GetString("TOR", "MM");
        strSS = StringDataManager.GetString("TOR", "SS");

        _strDiamond = StringDataManager.GetString("TOR", "TOR_DIAMOND");
        _strCoin = StringDataManager.GetString("TOR", "TOR_COIN");

        _rankText.text = StringDataManager.GetString("TOR", "TOR_RANK");
        _rewardsText.text = StringDataManager.GetString("TOR", "TOR_REWARDS");
        _previousText.text = StringDataManager.GetString("TOR", "TOR_PREVIOUS");

        _myRankText.text = StringDataManager.GetString("TOR", "TOR_MY_RANK");

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            _titleImage.sprite = _sprTitle_cn;
        }
        else
        {
            _titleImage.sprite = _sprTitle;
        }
        // Resizes the title image to the chosen sprite's pixel size, since the Chinese and default
        // title sprites may differ in size.
        _titleImage.SetNativeSize();
    }

    public override void Show()
    {
        base.Show();

        SetupString();

        // Opening the popup always lands on the rank tab and starts its first request.
        OnClickRankTab();
    }

    public void MakeRankList(RankingList rankingList, bool isCurrent)
    {
        // Destroy is deferred to the end of the frame, so childCount stays the same during this
        // loop and every old row is removed.
        for (int i = 0; i < _rankingListContent.transform.childCount; i++)
        {
            GameObject.Destroy(_rankingListContent.transform.GetChild(i).gameObject);
        }
		_strTitle = rankingList.tournamentTitle;
        string format = "yyyy-MM-dd HH:mm:ss";
        // The provider is null, so the current culture is used; if the string does not match the
        // format, the out field becomes DateTime.MinValue.
        DateTime.TryParseExact(rankingList.tournamentStart, format, null, System.Globalization.DateTimeStyles.None, out _startTime);
        DateTime.TryParseExact(rankingList.tournamentEnd, format, null, System.Globalization.DateTimeStyles.None, out _endTime);
        _timeLeft = rankingList.timeLeft;

        // Current data starts the one-second countdown; previous data gets a fixed date-range
        // title once.
        if (isCurrent)
        {
            InvokeTitleText();
        }
        else
        {
            UpdateTitle(false);
        }
        _bottomText.text = rankingList.tournamentTip;

        // Only ranks exactly 1, 2 and 3 get "st", "nd" and "rd"; every other value keeps "th".
        string rankWithSuffix = "th";
        if (rankingList.myRank == 1)
        {
            rankWithSuffix = "st";
        }
        else if (rankingList.myRank == 2)
        {
            rankWithSuffix = "nd";
        }
        else if (rankingList.myRank == 3)
        {
            rankWithSuffix = "rd";
        }

        // N0 adds culture group separators with no decimals, e.g. 1234 becomes "1,234", giving
        // "1,234th".
        var rankPos = string.Format("{0:N0}", rankingList.myRank);
        rankWithSuffix = rankPos + rankWithSuffix;

        if (rankingList.myRankTierDisplayYN == "Y")
        {
            rankWithSuffix = rankWithSuffix + " (top " + rankingList.myRankTier.ToString() + "%)";
        }

        // A rank of 0 means no rank, so the text is blanked, including any "(top n%)" part
        // appended above.
        if (rankPos == "0")
        {
            rankWithSuffix = string.Empty;
        }

        // A point total of 0 leaves the points text empty and hides the coin icon beside it.
        string rankPoint = string.Format("{0:N0}", rankingList.myRankPoint);
        if (rankPoint == "0")
        {
            rankPoint = string.Empty;
            _coinIcon.SetActive(false);
        }
        else
        {
            _coinIcon.SetActive(true);
        }

        // The Text indexes follow the order of the components in the _myRankBG hierarchy, so
        // reordering its children changes which label gets the rank and which gets the points.
        _myRankBG.GetComponentsInChildren<Text>()[1].text = rankWithSuffix;
        _myRankBG.GetComponentsInChildren<Text>()[2].text = rankPoint;

        int rankCount = rankingList.items.Count;

        for (int i = 0; i < rankCount; i++)
        {
            // Each row is named with its 1-based position, and that name is also the displayed
            // rank number and the key for the medal icon.
            GameObject rankItem = GameObject.Instantiate(Resources.Load("Prefabs/Rank/RankingItemPrefab")) as GameObject;
            rankItem.name = string.Empty + (i+1);
            rankItem.transform.SetParent(_rankingListContent.transform);
            rankItem.transform.localScale = new Vector3(1, 1, 1f);
            rankItem.GetComponent<RankingItemPrefab>()._RankingPopup = this.gameObject;
            Text[] texts = rankItem.GetComponentsInChildren<Text>();

            texts[0].text = rankItem.name;
            texts[1].text = rankingList.items[i].nickName;
            texts[2].text = string.Format("{0:N0}", rankingList.items[i].rankPoint);
            if (rankItem.name == "1")
            {
                rankItem.GetComponentsInChildren<Image>()[1].sprite = _iconNo1;
            }
            else if (rankItem.name == "2")
            {
                rankItem.GetComponentsInChildren<Image>()[1].sprite = _iconNo2;
            }
            else if (rankItem.name == "3")
            {
                rankItem.GetComponentsInChildren<Image>()[1].sprite = _iconNo3;
            }
            else
            {
                // Rows below third have no medal, so the icon is disabled and the nickname moves
                // 20 units left to fill its space.
                rankItem.GetComponentsInChildren<Image>()[1].enabled = false;
                texts[1].gameObject.GetComponent<RectTransform>().localPosition = new Vector3(texts[1].gameObject.GetComponent<RectTransform>().localPosition.x - 20f, texts[1].gameObject.GetComponent<RectTransform>().localPosition.y, texts[1].gameObject.GetComponent<RectTransform>().localPosition.z);
            }

            // Highlights the player's own row only when their rank falls within the returned
            // items; a rank outside the list highlights nothing.
            if (rankingList.myRank == i + 1)
            {
                rankItem.GetComponent<Image>().sprite = _iconMyRankLineBG;
                rankItem.GetComponentsInChildren<Image>()[3].enabled = true;
            }
            else
            {
                rankItem.GetComponentsInChildren<Image>()[3].enabled = false;
            }

            // Stores the player id on the row's RankingItemPrefab, which also keeps a reference
            // back to this popup.
            rankItem.GetComponent<RankingItemPrefab>()._playerID = rankingList.items[i].playerID;

        }
        // Sizes the scroll content to fit the rows at 38 units each, e.g. 50 items give a height
        // of 1900, keeping the current width.
        float _width = _rankingListContent.GetComponent<RectTransform>().sizeDelta.x;
        const int rankItemHeight = 38;
        float _height = rankItemHeight * rankCount;
        _rankingListContent.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
    }

    public void MakeRewardsList(RewardsList rewardsList)
    {
        // Both branches clear the old rows and refresh the shared title fields; only the layout
        // differs.
        if (rewardsList.isSpecialTournament == "Y")
        {
            // clear rewards list
            for (int i = 0; i < _rewardsList.transform.childCount; i++)
            {
                GameObject.Destroy(_rewardsList.transform.GetChild(i).gameObject);
            }

            // The special branch shows no rows; its content is a single image fetched from imgurl.
            _strTitle = rewardsList.tournamentTitle;
            string format = "yyyy-MM-dd HH:mm:ss";
            DateTime.TryParseExact(rewardsList.tournamentStart, format, null, System.Globalization.DateTimeStyles.None, out _startTime);
            DateTime.TryParseExact(rewardsList.tournamentEnd, format, null, System.Globalization.DateTimeStyles.None, out _endTime);
            _timeLeft = rewardsList.timeLeft;
            InvokeTitleText();
            _bottomText.text = rewardsList.tournamentTip;

            // specialRewards list
            _rewardsContent.SetActive(false);
            _specialRewardsContent.SetActive(false);
            // This coroutine is not stopped when the user switches tabs; it checks the current tab
            // when the download ends and leaves the panel hidden if the tab has changed.
            StartCoroutine(GetSpecialRewardsImage(rewardsList.imgurl));
        }
        else 
        {
            // The regular branch builds one row per reward tier.
            _rewardsContent.SetActive(true);
            _specialRewardsContent.SetActive(false);
            // clear rewards list
            for (int i = 0; i < _rewardsList.transform.childCount; i++)
            {
                GameObject.Destroy(_rewardsList.transform.GetChild(i).gameObject);
            }

            _strTitle = rewardsList.tournamentTitle;
            string format = "yyyy-MM-dd HH:mm:ss";
            DateTime.TryParseExact(rewardsList.tournamentStart, format, null, System.Globalization.DateTimeStyles.None, out _startTime);
            DateTime.TryParseExact(rewardsList.tournamentEnd, format, null, System.Globalization.DateTimeStyles.None, out _endTime);
            _timeLeft = rewardsList.timeLeft;
            InvokeTitleText();
            _bottomText.text = rewardsList.tournamentTip;

            int rewardsCount = rewardsList.items.Count;
        
            for (int i = 0; i < rewardsCount; i++)
            {
                GameObject rewardsItem = GameObject.Instantiate(Resources.Load("Prefabs/Rank/RewardsItemPrefab")) as GameObject;
                rewardsItem.name = string.Empty + (i+1);
                rewardsItem.transform.SetParent(_rewardsList.transform);
                rewardsItem.transform.localScale = new Vector3(1, 1, 1f);
                Text[] texts = rewardsItem.GetComponentsInChildren<Text>();
                texts[0].text = rewardsList.items[i].tierName;
                // Medal icons are matched by the server's tier name text, so only the exact
                // strings "1st", "2nd" and "3rd" get one; others lose the icon and shift left 20
                // units.
                if (rewardsList.items[i].tierName == "1st")
                {
                    rewardsItem.GetComponentsInChildren<Image>()[0].sprite = _iconNo1;
                }
                else if (rewardsList.items[i].tierName == "2nd")
                {
                    rewardsItem.GetComponentsInChildren<Image>()[0].sprite = _iconNo2;
                }
                else if (rewardsList.items[i].tierName == "3rd")
                {
                    rewardsItem.GetComponentsInChildren<Image>()[0].sprite = _iconNo3;
                }
                else
                {
                    rewardsItem.GetComponentsInChildren<Image>()[0].enabled = false;
                    texts[0].gameObject.GetComponent<RectTransform>().localPosition = new Vector3(texts[0].gameObject.GetComponent<RectTransform>().localPosition.x - 20f, texts[0].gameObject.GetComponent<RectTransform>().localPosition.y, texts[0].gameObject.GetComponent<RectTransform>().localPosition.z);
                }

                // Stays empty for unknown reward types, so the amount is shown with a trailing
                // space and no unit.
                string rewardsType = string.Empty;
                if (rewardsList.items[i].tierRewardType == "Diamond")
                {
                    rewardsItem.GetComponentsInChildren<Image>()[1].sprite = _iconDiamond;
                    rewardsType = _strDiamond;
                }
                else if (rewardsList.items[i].tierRewardType == "Coin")
                {
                    rewardsItem.GetComponentsInChildren<Image>()[1].sprite = Resources.Load<Sprite>("Images/Common/coin_symbol");
                    rewardsType = _strCoin;
                }
                else
                {
                    rewardsItem.GetComponentsInChildren<Image>()[1].enabled = false;
                }

                texts[1].text = rewardsList.items[i].tierRewardAmount.ToString() + " " + rewardsType;
            }

            // Pads with blank rows up to ten; e.g. 4 tiers add 6 empty rows, while ten or more
            // tiers add none.
            for (int i = rewardsCount; i < 10; i++)
            {
                GameObject rewardsItem = GameObject.Instantiate(Resources.Load("Prefabs/Rank/RewardsItemPrefab")) as GameObject;
                rewardsItem.name = string.Empty + (i+1);
                rewardsItem.transform.SetParent(_rewardsList.transform);
                rewardsItem.transform.localScale = new Vector3(1, 1, 1f);
                Text[] texts = rewardsItem.GetComponentsInChildren<Text>();
                texts[0].text = string.Empty;
                texts[1].text = string.Empty;
                rewardsItem.GetComponentsInChildren<Image>()[0].enabled = false;
                rewardsItem.GetComponentsInChildren<Image>()[1].enabled = false;
            }
        }
    }

    /// <summary>
    /// CancelInvoke stops the title countdown before hiding.
    /// </summary>
    public void OnExitRanking()
    {
        Debug.Log("OnExitRanking");
        _loadingCircle.SetActive(false);
        SoundManager.instance.PlayButtonSound();
        CancelInvoke();
        Hide();
    }

    public void OnClickRankTab()
    {
        Debug.Log("OnClickRankTab");
        // The loading circle stays up until the matching OnGet handler runs.
        _loadingCircle.SetActive(true);
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.RANK_TAB;
        _rankTab.GetComponent<CanvasGroup>().alpha = 1f;
        _rewardsTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _previousTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _rankContent.SetActive(false);
        _rewardsContent.SetActive(false);
        _specialRewardsContent.SetActive(false);
        // Moves the list content back to y = 0 so a new list starts at the top, using the rank
        // panel's x position.
        _rankingListContent.GetComponent<RectTransform>().localPosition = new Vector3(_rankContent.GetComponent<RectTransform>().localPosition.x, 0f, 0f);
        // The true flag requests the current tournament; OnGetCurrentRankList handles the result.
        StartCoroutine(ServerManager.Instance.GetRankListCoroutine(OnGetCurrentRankList, true));
    }

    public void OnClickRewardsTab()
    {
        Debug.Log("OnClickRewardsTab");
        _loadingCircle.SetActive(true);
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.REWARDS_TAB;
        _rankTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _rewardsTab.GetComponent<CanvasGroup>().alpha = 1f;
        _previousTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _rankContent.SetActive(false);
        _rewardsContent.SetActive(false);
        _specialRewardsContent.SetActive(false);
        // The rewards handler does not turn on _rankContent; MakeRewardsList decides which rewards
        // panel to show.
        StartCoroutine(ServerManager.Instance.GetRewardsListCoroutine(OnGetRewardsList));
    }

    public void OnClickPreviousTab()
    {
        Debug.Log("OnClickPreviousTab");
        _loadingCircle.SetActive(true);
        SoundManager.instance.PlayButtonSound();
        currentStatus = RankingStatus.PREVIOUS_TAB;
        _rankTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _rewardsTab.GetComponent<CanvasGroup>().alpha = 0.4f;
        _previousTab.GetComponent<CanvasGroup>().alpha = 1f;
        _rankContent.SetActive(false);
        _rewardsContent.SetActive(false);
        _specialRewardsContent.SetActive(false);
        _rankingListContent.GetComponent<RectTransform>().localPosition = new Vector3(_rankContent.GetComponent<RectTransform>().localPosition.x, 0f, 0f);
        // The false flag requests the previous tournament, handled by OnGetPreviousRankList.
        StartCoroutine(ServerManager.Instance.GetRankListCoroutine(OnGetPreviousRankList, false));
    }

    public void OnGetCurrentRankList(RankingList rankingList)
    {
        Debug.Log("OnGetCurrentRankList");
        // Each handler cancels pending invokes before rebuilding, because UpdateTitle decrements
        // _timeLeft on every call; two scheduled chains would make the countdown drop two seconds
        // per second.
        CancelInvoke();
        _rankContent.SetActive(true);
        MakeRankList(rankingList, true);
        _loadingCircle.SetActive(false);
    }

    public void OnGetPreviousRankList(RankingList rankingList)
    {
        Debug.Log("OnGetPreviousRankList");
        CancelInvoke();
        _rankContent.SetActive(true);
        MakeRankList(rankingList, false);
        _loadingCircle.SetActive(false);
    }

    public void OnGetRewardsList(RewardsList rewardsList)
    {
        Debug.Log("OnGetRewardsList");
        CancelInvoke();
        MakeRewardsList(rewardsList);
        _loadingCircle.SetActive(false);
    }


    /// <summary>
    /// Downloads the special rewards banner and shows it in _specialRewardsContent if the rewards
    /// tab is still selected.
    /// </summary>
    public IEnumerator GetSpecialRewardsImage(string imgurl)
    {
        WWW www = new WWW(imgurl);
        Debug.Log("GetSpecialRewardsImage : " + imgurl);
        yield return www;

        if (currentStatus != RankingStatus.REWARDS_TAB)
        {
            yield break;
        }

        // An empty error counts as success; the whole texture becomes a sprite with a centered
        // pivot.
        if (string.IsNullOrEmpty(www.error))
        {
            _specialRewardsContent.SetActive(true);
            Texture2D texture2D = www.texture;
            _specialRewardsContent.GetComponentInChildren<Image>().sprite = Sprite.Create(texture2D, new Rect(0f, 0f, texture2D.width, texture2D.height), new Vector2(0.5f, 0.5f));
        }
        else
        {
            Debug.Log("GetSpecialRewardsImage error : " + www.error);
            // Any download error shows the not-connected notification popup and leaves the panel
            // hidden.
            PopupManager.Instance.ShowNotificationStorePopup(StringDataManager.GetString("NOTIFICATION", "NOT_CONNECTED_INTERNET"));
        }
    }

    /// <summary>
    /// Builds the title text. Current data above one day shows a date range and does not count
    /// down; at one day or less it shows a countdown that ticks once per call.
    /// </summary>
    public void UpdateTitle(bool isCurrent)
    {
        if (isCurrent)
        {
            // 24 * 3600 is one day in seconds (86400).
            if (_timeLeft > 24 * 3600)
            {
                _tournamentText.text = _strTitle + " " + _startTime.ToString("yyyy dd.MMM") + "~" + _endTime.ToString("dd.MMM");
            }
            else
            {
                _timeLeft--;
                // The countdown stops at zero and then shows only the title.
                if(_timeLeft < 0)
                {
                    _timeLeft = 0;
                    _tournamentText.text = _strTitle;
                }
                else
                {
                	// Example: 3725 becomes 3724 after the decrement, giving hour "1", min "02",
                	// sec "04", shown as "title 1 HH 02 MM 04 SS" with the localized unit strings.
                	string hour = (_timeLeft / 3600).ToString();
                    string min = ((_timeLeft % 3600) / 60).ToString("00");
                    string sec = ((_timeLeft % 3600) % 60).ToString("00");
                        
                    _tournamentText.text = _strTitle +" ";
                    if(hour != "0")
                    {
                    	_tournamentText.text += hour + " " + strHH +" ";
                    }
                    // Minutes appear whenever hours do, even at "00"; below one hour they are left
                    // out only when they are also zero, so the last minute shows just seconds.
                    if(hour != "0" || min != "00")
                    {
                    	_tournamentText.text += min + " " + strMM +" ";
                    }
                    _tournamentText.text += sec+ " " + strSS;
                }
            }
        }
        else
        {
           // Past tournaments always show the fixed range, formatted as year, day and abbreviated
           // month, then the end day and month.
           _tournamentText.text = _strTitle + " " + _startTime.ToString("yyyy dd.MMM") + "~" + _endTime.ToString("dd.MMM");
        }
    }

    /// <summary>
    /// Redraws the title and reschedules itself one second later while the popup is shown; once
    /// hidden it cancels itself and the chain ends.
    /// </summary>
    public void InvokeTitleText()
    {

        if (!IsShow)
        {
            CancelInvoke();
        }
        else
        {
            UpdateTitle(true);
            Invoke("InvokeTitleText", 1f);
        }
    }

    /// <summary>
    /// Polls the Android back button every frame so it closes the popup like the exit button.
    /// </summary>
    void Update()
    {
        BackFunc();
    }

    public void BackFunc()
    {
        if(AndroidKeyFunction.isBackButton())
        {
            OnExitRanking();
        }
    }

    /// <summary>
    /// Ranking response data. myRankTierDisplayYN is compared with "Y" to decide whether the
    /// top-percent tier is shown, and timeLeft is in seconds.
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

    /// <summary>
    /// Rewards response data; isSpecialTournament equal to "Y" selects the image layout instead of
    /// the tier rows.
    /// </summary>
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

    /// <summary>
    /// tierName doubles as the medal key, and tierRewardType selects the icon ("Diamond", "Coin" or
    /// none).
    /// </summary>
    public class RewardsListItem
    {
        public string tierName;
        public string tierRewardType;
        public int tierRewardAmount;
    }
}
