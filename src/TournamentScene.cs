/*
 * Runs the tournament lobby screen. Start subscribes to the user-data event, requests user data
 * and calls Init. Init loads localized text and sprites, shows a loading circle and starts a
 * coroutine whose callback, OnGetCurrentTournametInfo, fills either the open layout or the closed
 * layout, plus the rank labels. In the open layout it also starts a once-a-second title refresh
 * through Invoke. Each entry button checks for a guest login and compares the balance with that
 * grade's base bet before sending a JoinTournament extension request. A four-page help overlay
 * shares curHelpPage with the Next and page buttons, and Update routes the back key.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System;
using UnityEngine.UI;
using System.Globalization;

/// <summary>
/// Low, mid and high grades from the server map in that order to array indexes 0, 1 and 2 and to
/// the First, Second and Third buttons and info panels.
/// </summary>
public class TournamentScene : Scene {
    public static TournamentScene Instance = null;

    public Text FindFailedText;
    public GameObject LoadingCircle;
    public Text _myCoinText;

    public Text _tournamentTitleText;
    public string _title;
    public DateTime _startTime;
    public DateTime _endTime;
    /// <summary>
    /// Set by DateTime.TryParseExact, which leaves DateTime.MinValue here when the server string
    /// does not match the expected pattern.
    /// </summary>
    public DateTime _nextTime;
    /// <summary>
    /// Remaining seconds. It is reduced by one per UpdateTitle call only once it is at or below one
    /// day (86400).
    /// </summary>
    public int _timeLeft;
    public Text[] _baseBetText;
    public Text[] _baseMoneyText;
    public Text[] _preparingText;
    public Text[] _maxwinText;
    public Text[] _playerName;
    /// <summary>
    /// A value of zero or less hides the matching info panel in OnGetCurrentTournametInfo, and
    /// clicking that panel's icon opens this player's profile.
    /// </summary>
    public int _firstPlayerID;
    public int _secondPlayerID;
    public int _thirdPlayerID;
    public Button _firstButton;
    public Button _secondButton;
    public Button _thirdButton;
    public Text _myRankText;
    public Text _myRankPointText;
    public Text _closedNextText;
    public Text _currentClosedText;

    public GameObject _firstInfo;
    public GameObject _secondInfo;
    public GameObject _thirdInfo;

    /// <summary>
    /// Filled by the ServerManager coroutine and handed to OnGetCurrentTournametInfo. Only the
    /// status value "On" selects the open layout. Start and end use the "yyyy-MM-dd HH:mm:ss"
    /// pattern, and timeleft is in seconds.
    /// </summary>
    public class TournamentInfo {
        public string tournamentStatus;
        public string nextTournamentStartTime;
        public string tournamentTitle;
        public string tournamentdesc;
        public string start;
        public string end;
        public int timeleft;

        public int lowGradeBaseBet;
        public int midGradeBaseBet;
        public int highGradeBaseBet;

        public int myRank;
        public int myRankPoint;

        public int lowGradeHighWinPlayerID;
        public string lowGradeHighWinNickname;
        public long lowGradeHighWinCoin;

        public int midGradeHighWinPlayerID;
        public string midGradeHighWinNickname;
        public long midGradeHighWinCoin;

        public int highGradeHighWinPlayerID;
        public string highGradeHighWinNickname;
        public long highGradeHighWinCoin;
    }

    /// <summary>
    /// Base bet per grade, copied from the server only when the tournament is open.
    /// OnClickEnterRoom requires at least this balance and prompts below twenty times it.
    /// </summary>
    private int _needMoney1;
    private int _needMoney2;
    private int _needMoney3;

    public GameObject _tournamentHelp;
    public GameObject _helpExitButton;
    public GameObject _helpNextButton;
    public GameObject[] _helpPageButton;
    public Text _helpTitleText;
    public Text _helpSubText;
    public Text _helpText;

    public Animation _anim;

    public GameObject _finger1_1;
    public GameObject _finger1_2;
    public GameObject _finger1_3;

    public GameObject _finger2;
    public GameObject _finger3;

    public GameObject _baseButton1;
    public GameObject _baseButton2;
    public GameObject _baseButton3;

    public GameObject _sampleImage;
    public GameObject _myRankImage;

    public GameObject _textBG;

    public Image _titleImage;
    public Image[] _maxWinIcon;
    public Image _rankingRewardButton;
    public Image _backButtonImage;
    public Button _backButtonButton;
    public Image _resultSample;
    public Image _myRankSample;

    public Sprite _sprTitle;
    public Sprite _sprMaxWin;
    public Sprite _sprRankReward;
    public Sprite _sprBack_00;
    public Sprite _sprBack_01;
    public Sprite _sprResultSample;
    public Sprite _sprMyRankSample;

    public Sprite _sprTitle_cn;
    public Sprite _sprMaxWin_cn;
    public Sprite _sprRankReward_cn;
    public Sprite _sprBack_00_cn;
    public Sprite _sprBack_01_cn;
    public Sprite _sprResultSample_cn;
    public Sprite _sprMyRankSample_cn;

    public Text _textMyCoin;
    public Text[] _textBaseBet;
    public Text _textHelp;

    /// <summary>
    /// Filled by SetupString from the "TOR" string table, and read by UpdateTitle,
    /// CloseTournamentButtons and the help pages.
    /// </summary>
    public string strHH;
    public string strMM;
    public string strSS;
    public string strBalance;
    public string strNext;
    public string strNextTime;
    public string strGMT;
    public string strMyRank;

    public string strHelpTitle;
    public string strHelp1Sub;
    public string strHelp1Text;
    public string strHelp2Sub;
    public string strHelp2Text;
    public string strHelp3Sub;
    public string strHelp3Text;
    public string strHelp4Sub;
    public string strHelp4Text;

    /// <summary>
    /// Zero-based page index on entry to ShowTournamentHelp, which then increments it. After a page
    /// is shown it holds the zero-based index of the following page, so OnClickHelpNextButton can
    /// pass it straight back.
    /// </summary>
    private int curHelpPage;

    /// <summary>
    /// Init runs here and again when user data arrives, so the info request and coin label can run
    /// twice. The second run refreshes the balance shown.
    /// </summary>
    void Start() {
        ServerManager.Instance.OnGetUserData += OnGetUserData;
        ServerManager.Instance.GetUserData();
        Init();
    }

    /// <summary>
    /// Re-running Init rebuilds the whole screen, including a new info request, rather than only
    /// updating the coin label.
    /// </summary>
    public void OnGetUserData() {
        Init();
    }

    // Scene Call This
    public override void OnLeaveScene() {
        base.OnLeaveScene();
        // Unsubscribing stops ServerManager from calling into this scene after it has been left.
        ServerManager.Instance.OnGetUserData -= OnGetUserData;
        // If a help clip is still running, the help elements it may have switched on are hidden
        // before the clip is stopped.
        if (_anim.isPlaying) {
            HideAllHelpButtons();
            _anim.Stop();
        }
    }

    public void Init() {
        // The winner panels start hidden and are shown again only by the open branch of the info
        // callback.
        _firstInfo.SetActive(false);
        _secondInfo.SetActive(false);
        _thirdInfo.SetActive(false);

        SetupString();

        // The loading circle stays up until OnGetCurrentTournametInfo hides it at its end, which
        // both branches reach.
        LoadingCircle.SetActive(true);
        StartCoroutine(ServerManager.Instance.GetCurrentTournametInfoCoroutine(OnGetCurrentTournametInfo));

        // Reads InHandMoney at call time, so it shows whatever PlayerData holds before the
        // user-data request completes.
        SetCoinText();

    }

    private void SetCoinText() {
        Debug.Log("SetCoinText");

        _myCoinText.text = CapsaUtilities.ConvertDisplayNumber(ServerManager.Instance.PlayerData.InHandMoney);
    }

    public void CenterOnItem() {
    }

    /// <summary>
    /// Both the cached strings and the language-dependent sprites are refreshed on every Init call.
    /// </summary>
    private void SetupString() {
        strHH = StringDataManager.GetString("TOR", "HH");
        strMM = StringDataManager.GetString("TOR", "MM");
        strSS = StringDataManager.GetString("TOR", "SS");
        strBalance = StringDataManager.GetString("TOR", "TOR_BALANCE");
        strNext = StringDataManager.GetString("TOR", "TOR_NEXT");
        strNextTime = StringDataManager.GetString("TOR", "TOR_NEXTTIME");
        strGMT = StringDataManager.GetString("TOR", "TOR_GMT");
        strMyRank = StringDataManager.GetString("TOR", "TOR_MY_RANK");

        strHelpTitle = StringDataManager.GetString("TOR", "TOR_HELP_TITLE");
        strHelp1Sub = StringDataManager.GetString("TOR", "TOR_HELP_1_SUB");
        strHelp1Text = StringDataManager.GetString("TOR", "TOR_HELP_1_TEXT");
        strHelp2Sub = StringDataManager.GetString("TOR", "TOR_HELP_2_SUB");
        strHelp2Text = StringDataManager.GetString("TOR", "TOR_HELP_2_TEXT");
        strHelp3Sub = StringDataManager.GetString("TOR", "TOR_HELP_3_SUB");
        strHelp3Text = StringDataManager.GetString("TOR", "TOR_HELP_3_TEXT");
        strHelp4Sub = StringDataManager.GetString("TOR", "TOR_HELP_4_SUB");
        strHelp4Text = StringDataManager.GetString("TOR", "TOR_HELP_4_TEXT");

        // Only Chinese switches to the _cn sprite set. Every other language uses the default set.
        if (StringDataManager.ActiveLanguages == Languages.CN) {
            _titleImage.sprite = _sprTitle_cn;
            _rankingRewardButton.sprite = _sprRankReward_cn;
            _backButtonImage.sprite = _sprBack_01_cn;
            // A new SpriteState replaces the button's whole state, so only the pressed sprite is
            // set and the other states keep struct defaults.
            SpriteState pressedSprite = new SpriteState();
            pressedSprite.pressedSprite = _sprBack_00_cn;
            _backButtonButton.spriteState = pressedSprite;
            _resultSample.sprite = _sprResultSample_cn;
            _myRankSample.sprite = _sprMyRankSample_cn;

            for (int i = 0; i < _maxWinIcon.Length; i++) {
                _maxWinIcon[i].sprite = _sprMaxWin_cn;
            }
        }
        else {
            _titleImage.sprite = _sprTitle;
            _rankingRewardButton.sprite = _sprRankReward;
            _backButtonImage.sprite = _sprBack_01;
            SpriteState pressedSprite = new SpriteState();
            pressedSprite.pressedSprite = _sprBack_00;
            _backButtonButton.spriteState = pressedSprite;
            _resultSample.sprite = _sprResultSample;
            _myRankSample.sprite = _sprMyRankSample;

            for (int i = 0; i < _maxWinIcon.Length; i++) {
                _maxWinIcon[i].sprite = _sprMaxWin;
            }
        }

        // Resizing to native size lets the image rectangles follow the sprite size of each
        // language set. The two sample images are not resized here.
        _titleImage.SetNativeSize();
        _rankingRewardButton.SetNativeSize();
        _backButtonImage.SetNativeSize();
        for (int i = 0; i < _maxWinIcon.Length; i++) {
            _maxWinIcon[i].SetNativeSize();
        }


        // These labels are set directly from the string table rather than through the cached str
        // fields.
        _textMyCoin.text = StringDataManager.GetString("TOR", "TOR_MY_COIN");
        string baseBet = StringDataManager.GetString("TOR", "TOR_BASE_BET");
        for (int i = 0; i < _textBaseBet.Length; i++) {
            _textBaseBet[i].text = baseBet;
        }
        _textHelp.text = StringDataManager.GetString("TOR", "TOR_HELP");
    }

    void Update() {
        BackFunc();
    }

    /// <summary>
    /// Priority on the back key: open popups are closed first, then the help overlay, and only when
    /// neither is showing does the scene go back to the main menu.
    /// </summary>
    public void BackFunc() {
        if (AndroidKeyFunction.isBackButton()) {
            if (PopupManager.Instance.IsShowCheckForAllPopups()) {
                PopupManager.Instance.HideAllPopups(string.Empty);
            }
            else {
                if (_tournamentHelp.activeInHierarchy) {
                    OnClickHelpExitButton();
                }
                else {
                    GoToMainMenuScene();
                }
            }
        }
    }

    public void GoToMainMenuScene() {
        // Cancels the pending InvokeTitleText call so the title timer does not keep rescheduling
        // while the scene changes.
        CancelInvoke();
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene("MainMenuScene");
    }

    public void OnShowRanking() {
        Debug.Log("OnShowRanking");
        PopupManager.Instance.ShowPopup("RankingPopup");
    }

    /// <summary>
    /// needSound is false when the help opens by itself on the first visit, so no button click
    /// sound plays.
    /// </summary>
    public void OnShowTournamentRules(bool needSound = true) {
        Debug.Log("OnShowTournamentRules");
        if (needSound)
            SoundManager.instance.PlayButtonSound();
        curHelpPage = 0;

        _tournamentHelp.SetActive(true);
        ShowTournamentHelp(curHelpPage);
    }

    public void OnGetCurrentTournametInfo(TournamentInfo info) {
        Debug.Log("OnGetCurrentTournametInfo");
        // Any status other than exactly "On", including null, takes the closed layout.
        if (info.tournamentStatus != "On") {
            string format = "yyyy-MM-dd HH:mm:ss";
            // The null format provider means the current culture. If parsing fails, _nextTime
            // becomes DateTime.MinValue, whose year is 1 and not 9999, so the blank-text case does
            // not apply.
            DateTime.TryParseExact(info.nextTournamentStartTime, format, null, DateTimeStyles.None, out _nextTime);

            // Close Tournament Buttons;
            CloseTournamentButtons(_nextTime);
        }
        else {
            // Open Tournament Buttons;
            _firstButton.enabled = true;
            _secondButton.enabled = true;
            _thirdButton.enabled = true;

            _firstInfo.SetActive(true);
            _secondInfo.SetActive(true);
            _thirdInfo.SetActive(true);

            _closedNextText.gameObject.SetActive(false);
            _currentClosedText.gameObject.SetActive(false);

            _title = info.tournamentTitle;

            string format = "yyyy-MM-dd HH:mm:ss";
            DateTime.TryParseExact(info.start, format, null, DateTimeStyles.None, out _startTime);
            DateTime.TryParseExact(info.end, format, null, DateTimeStyles.None, out _endTime);
            // Server-supplied seconds remaining. InvokeTitleText starts the once-a-second
            // countdown display from this value.
            _timeLeft = info.timeleft;

            InvokeTitleText();

            _baseBetText[0].gameObject.SetActive(true);
            _baseBetText[1].gameObject.SetActive(true);
            _baseBetText[2].gameObject.SetActive(true);
            _baseMoneyText[0].gameObject.SetActive(true);
            _baseMoneyText[1].gameObject.SetActive(true);
            _baseMoneyText[2].gameObject.SetActive(true);
            _preparingText[0].gameObject.SetActive(false);
            _preparingText[1].gameObject.SetActive(false);
            _preparingText[2].gameObject.SetActive(false);
            _baseMoneyText[0].text = CapsaUtilities.ConvertDisplayNumber(info.lowGradeBaseBet);
            _baseMoneyText[1].text = CapsaUtilities.ConvertDisplayNumber(info.midGradeBaseBet);
            _baseMoneyText[2].text = CapsaUtilities.ConvertDisplayNumber(info.highGradeBaseBet);
            // Stored for the balance checks in OnClickEnterRoom. In the closed branch these keep
            // whatever values they last had.
            _needMoney1 = info.lowGradeBaseBet;
            _needMoney2 = info.midGradeBaseBet;
            _needMoney3 = info.highGradeBaseBet;
            _maxwinText[0].text = CapsaUtilities.ConvertDisplayNumber(info.lowGradeHighWinCoin);
            _maxwinText[1].text = CapsaUtilities.ConvertDisplayNumber(info.midGradeHighWinCoin);
            _maxwinText[2].text = CapsaUtilities.ConvertDisplayNumber(info.highGradeHighWinCoin);
            _playerName[0].text = info.lowGradeHighWinNickname;
            _playerName[1].text = info.midGradeHighWinNickname;
            _playerName[2].text = info.highGradeHighWinNickname;
            _firstPlayerID = info.lowGradeHighWinPlayerID;
            _secondPlayerID = info.midGradeHighWinPlayerID;
            _thirdPlayerID = info.highGradeHighWinPlayerID;

            // An ID of zero or less means no high-win player is shown for that grade, so the panel
            // that the open branch just enabled is hidden again.
            if (_firstPlayerID <= 0) {
                _firstInfo.SetActive(false);
            }
            if (_secondPlayerID <= 0) {
                _secondInfo.SetActive(false);
            }
            if (_thirdPlayerID <= 0) {
                _thirdInfo.SetActive(false);
            }
        }

        // Suffix by exact rank only. For example, 1 gives "st", 2 gives "nd", 3 gives "rd", and
        // 11, 21 or 22 all give "th".
        string myRank = "th";
        if (info.myRank == 1) myRank = "st";
        if (info.myRank == 2) myRank = "nd";
        if (info.myRank == 3) myRank = "rd";
        // N0 adds the current culture's group separator, so rank 1234 becomes "1,234" in an
        // English culture and then "1,234th".
        string myRankPointValue = string.Format("{0:N0}", info.myRank);
        myRank = myRankPointValue + myRank;
        // A rank of zero formats as "0" and is replaced by a dash placeholder, so unranked players
        // see no "0th".
        if (myRankPointValue == "0")
            myRank = "   -";
        string myRankPoin = string.Format("{0:N0}", info.myRankPoint);
        // Zero points likewise show the dash placeholder instead of "0".
        if (myRankPoin == "0")
            myRankPoin = "   -";

        _myRankText.text = strMyRank + " " + myRank;
        _myRankPointText.text = myRankPoin;

        // PlayerPrefs flag: the help opens by itself until this key has been set to 1, which
        // happens right after the first automatic showing.
        if (PlayerPrefs.GetInt("TournamentHelpShow", 0) != 1) {
            OnShowTournamentRules(false);
            PlayerPrefs.SetInt("TournamentHelpShow", 1);
        }

        LoadingCircle.SetActive(false);

    }

    public void OnOpenStore() {
        Debug.Log("OnOpenStore");
        var sceneName = "StoreScene";
        // Pressing the store button while already in the store does nothing, not even the click
        // sound.
        if (SceneManager.CurrentSceneName == sceneName)
            return;
        SoundManager.instance.PlayButtonSound();
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Disabling the Button components stops clicks but does not change their interactable state.
    /// The preparing labels replace the bet labels in each grade slot.
    /// </summary>
    public void CloseTournamentButtons(DateTime nextTime) {
        Debug.Log("CloseTournamentButtons");
        _firstButton.enabled = false;
        _secondButton.enabled = false;
        _thirdButton.enabled = false;

        _firstInfo.SetActive(false);
        _secondInfo.SetActive(false);
        _thirdInfo.SetActive(false);

        _baseBetText[0].gameObject.SetActive(false);
        _baseBetText[1].gameObject.SetActive(false);
        _baseBetText[2].gameObject.SetActive(false);
        _baseMoneyText[0].gameObject.SetActive(false);
        _baseMoneyText[1].gameObject.SetActive(false);
        _baseMoneyText[2].gameObject.SetActive(false);
        _preparingText[0].gameObject.SetActive(true);
        _preparingText[1].gameObject.SetActive(true);
        _preparingText[2].gameObject.SetActive(true);
        _closedNextText.gameObject.SetActive(true);
        _currentClosedText.gameObject.SetActive(true);

        // The pattern gives a 24-hour time followed by an AM/PM designator, then day, abbreviated
        // month and year, using the current culture.
        string nextSTR = nextTime.ToString("HH:mmtt dd.MMM.yyyy");

        Debug.Log("nextTime.Year : " + nextTime.Year);
        // A year of 9999 leaves the next-start line empty, while the "next" heading below is still
        // shown.
        if (nextTime.Year == 9999) {
            _closedNextText.text = "";
        }
        else {
            _closedNextText.text = strNextTime + " " + nextSTR + " " + strGMT;
        }

        _currentClosedText.text = strNext;
    }

    public void UpdateTitle() {
        // Above one day (86400 s) the title shows the start-to-end date range, and _timeLeft is
        // not decremented in this branch.
        if (_timeLeft > 24 * 60 * 60) {
            _tournamentTitleText.text = _title + " " + _startTime.ToString("yyyy dd.MMM") + "~" + _endTime.ToString("dd.MMM");
        }
        else {
            // The count drops before it is displayed, so the first tick after a fetch shows the
            // server value minus one.
            _timeLeft -= 1;
            // On reaching below zero the value is clamped to 0, and from then on only the bare
            // title is shown.
            if (_timeLeft < 0) {
                _timeLeft = 0;
                _tournamentTitleText.text = _title;
            }
            else {
                // ~ 24
                int h = (_timeLeft / (60 * 60));
                // Worked example: _timeLeft 3725 becomes 3724, giving h = 1, hf = 124, m = 2, s =
                // 4, so the title shows "1 HH 02 MM 04 SS" using the localized unit strings.
                int hf = (_timeLeft - h * 60 * 60);
                int m = hf / 60;
                int s = hf - m * 60;

                string hs = h.ToString();
                string ms = m.ToString("00");
                string ss = s.ToString("00");

                _tournamentTitleText.text = _title + " ";
                // Hours appear only when nonzero. Minutes appear when hours are nonzero or minutes
                // are nonzero, so "00 MM" can appear next to hours, and under a minute only
                // seconds remain.
                if (hs != "0") _tournamentTitleText.text += hs + " " + strHH + " ";
                if (hs != "0" || ms != "00") _tournamentTitleText.text += ms + " " + strMM + " ";
                _tournamentTitleText.text += ss + " " + strSS;
            }
        }
    }

    /// <summary>
    /// Each call updates the title and schedules itself one second later. CancelInvoke first keeps
    /// at most one pending call, even when Init runs again.
    /// </summary>
    public void InvokeTitleText() {
        // Once this component is inactive or disabled, the chain cancels its pending calls and
        // stops rescheduling.
        if (!isActiveAndEnabled) {
            CancelInvoke();
            return;
        }
        UpdateTitle();
        // CancelInvoke with no arguments cancels every pending Invoke on this component, not only
        // this method.
        CancelInvoke();
        Invoke("InvokeTitleText", 1.0f);
    }

    public void OnClickInfoIcon(GameObject obj) {
        Debug.Log("OnClickInfoIcon : " + obj.name);

        // Any object name other than the second and third icon names falls back to the first
        // player's ID.
        int playerID = _firstPlayerID;
        if (obj.name == "SecondInfoIcon")
            playerID = _secondPlayerID;
        else if (obj.name == "ThirdInfoIcon")
            playerID = _thirdPlayerID;

        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPlayerProfilePopup(playerID, null, null);
    }

    public void OnClickEnterRoom(GameObject obj) {
        Debug.Log("OnClickEnterRoom : " + obj.name);
        SoundManager.instance.PlayButtonSound();



        // Guest logins are sent to the sign-in panel before any grade is chosen or any balance is
        // checked.
        if (ServerManager.Instance.PlayerData != null && ServerManager.Instance.PlayerData.LoginType.Equals("Guest")) {
            //need logged-in
            PopupManager.Instance.ShowPopup("NeedSignInPanel");
            return;
        }


        if (obj.name == "FirstButton") {
            // The grade is set before the balance checks, so the popup's enter callback and the
            // direct entry below both send this grade.
            GlobalVariables.tournamentGrade = 1;
            Debug.Log("first room selected");
            // Worked example: with a base bet of 1000, a balance of 500 gets the notification,
            // 15000 gets the store-or-enter popup because it is under 20000, and 20000 or more
            // enters directly.
            if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney1) {
                Debug.Log("need money");
                PopupManager.Instance.ShowNotificationPopup(strBalance);
                return;
            }
            else if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney1 * 20) {
                Debug.Log("need 20x money");
                PopupManager.Instance.ShowTorBalancePopup(
                        StringDataManager.GetString("TOR", "TOR_BALANCE_POPUP"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_STORE"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_ENTER"),
                        null,
                        () => {
                            SceneManager.LoadScene("StoreScene");
                        },
                        () => {
                            EnterTournament();
                        }
                );
                return;
            }
        }
        else if (obj.name == "SecondButton") {
            GlobalVariables.tournamentGrade = 2;
            Debug.Log("second room selected");
            if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney2) {
                Debug.Log("need money");
                PopupManager.Instance.ShowNotificationPopup(strBalance);
                return;
            }
            else if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney2 * 20) {
                Debug.Log("need 20x money");
                PopupManager.Instance.ShowTorBalancePopup(
                        StringDataManager.GetString("TOR", "TOR_BALANCE_POPUP"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_STORE"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_ENTER"),
                        null,
                        () => {
                            SceneManager.LoadScene("StoreScene");
                        },
                        () => {
                            EnterTournament();
                        }
                );
                return;
            }
        }
        else if (obj.name == "ThirdButton") {
            GlobalVariables.tournamentGrade = 3;
            Debug.Log("third room selected");
            if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney3) {
                Debug.Log("need money");
                PopupManager.Instance.ShowNotificationPopup(strBalance);
                return;
            }
            else if (ServerManager.Instance.PlayerData.InHandMoney < _needMoney3 * 20) {
                Debug.Log("need 20x money");
                PopupManager.Instance.ShowTorBalancePopup(
                        StringDataManager.GetString("TOR", "TOR_BALANCE_POPUP"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_STORE"),
                        StringDataManager.GetString("TOR", "TOR_BALANCE_ENTER"),
                        null,
                        () => {
                            SceneManager.LoadScene("StoreScene");
                        },
                        () => {
                            EnterTournament();
                        }
                );
                return;
            }
        }

        // Reached when the balance is at least twenty times the base bet. It is also reached for
        // an unrecognized button name, which keeps the previously set grade.
        EnterTournament();
    }

    /// <summary>
    /// Sends only the grade number, taken from GlobalVariables. Nothing in this class waits for the
    /// reply.
    /// </summary>
    public void EnterTournament() {
        Debug.Log("EnterTournament : " + GlobalVariables.tournamentGrade);
        SFSObject dummy = new SFSObject();
        dummy.PutInt("TournamentGrade", GlobalVariables.tournamentGrade);
        ServerManager.Instance.MasterServer.Send(new Sfs2X.Requests.ExtensionRequest("JoinTournament", dummy));
    }

    /// <summary>
    /// Expects a zero-based page index from 0 to 3. After the highlight is drawn, the index is
    /// incremented to select the one-based case below.
    /// </summary>
    public void ShowTournamentHelp(int index) {
        Debug.Log("ShowTournamentHelp : " + index);
        if (_anim.isPlaying) {
            _anim.Stop();
        }

        curHelpPage = index;

        // 174/255 is about 0.68 and 245/255 about 0.96. The current page button uses the darker
        // grey at rest with white text, and the others the lighter grey with black text.
        float normal = 174f / 255f;
        float highlight = 245f / 255f;
        // A new ColorBlock starts from struct defaults, so fields not set here, such as the
        // disabled color and fade duration, are zero.
        ColorBlock colorBlockCurrent = new ColorBlock();
        ColorBlock colorBlockNormal = new ColorBlock();
        colorBlockCurrent.normalColor = new Color(normal, normal, normal, 1f);
        colorBlockCurrent.highlightedColor = new Color(highlight, highlight, highlight, 0.5f);
        colorBlockCurrent.pressedColor = new Color(highlight, highlight, highlight, 0.5f);
        colorBlockCurrent.colorMultiplier = 1f;
        colorBlockNormal.normalColor = new Color(highlight, highlight, highlight, 1f);
        colorBlockNormal.pressedColor = new Color(normal, normal, normal, 1f);
        colorBlockNormal.highlightedColor = new Color(normal, normal, normal, 1f);
        colorBlockNormal.colorMultiplier = 1f;
        // All four buttons are reset to the normal look first, so only the current page keeps the
        // highlight.
        _helpPageButton[0].GetComponentInChildren<Button>().colors = colorBlockNormal;
        _helpPageButton[0].GetComponentInChildren<Text>().color = Color.black;
        _helpPageButton[1].GetComponentInChildren<Button>().colors = colorBlockNormal;
        _helpPageButton[1].GetComponentInChildren<Text>().color = Color.black;
        _helpPageButton[2].GetComponentInChildren<Button>().colors = colorBlockNormal;
        _helpPageButton[2].GetComponentInChildren<Text>().color = Color.black;
        _helpPageButton[3].GetComponentInChildren<Button>().colors = colorBlockNormal;
        _helpPageButton[3].GetComponentInChildren<Text>().color = Color.black;
        _helpPageButton[curHelpPage].GetComponentInChildren<Button>().colors = colorBlockCurrent;
        _helpPageButton[curHelpPage].GetComponentInChildren<Text>().color = Color.white;

        // Clears the Next button, finger pointers, sample images and text background before the
        // new clip plays, so nothing from the previous page stays visible.
        HideAllHelpButtons();
        curHelpPage += 1;
        switch (curHelpPage) {
            case 1:
                _helpTitleText.text = strHelpTitle;
                _helpSubText.text = strHelp1Sub;
                _helpText.text = strHelp1Text;
                // PlayMode.StopAll stops any other clip on this Animation before the page's clip
                // starts.
                _anim.Play("TournamentHelp1", PlayMode.StopAll);
                break;
            case 2:
                _helpTitleText.text = strHelpTitle;
                _helpSubText.text = strHelp2Sub;
                _helpText.text = strHelp2Text;
                _anim.Play("TournamentHelp2", PlayMode.StopAll);
                break;
            case 3:
                _helpTitleText.text = strHelpTitle;
                _helpSubText.text = strHelp3Sub;
                _helpText.text = strHelp3Text;
                _anim.Play("TournamentHelp3", PlayMode.StopAll);
                break;
            case 4:
                _helpTitleText.text = strHelpTitle;
                _helpSubText.text = strHelp4Sub;
                _helpText.text = strHelp4Text;
                _anim.Play("TournamentHelp4", PlayMode.StopAll);
                break;
        }
    }

    public void OnClickHelpNextButton() {
        Debug.Log("OnClickHelpNextButton");
        SoundManager.instance.PlayButtonSound();
        // curHelpPage already holds the zero-based index of the page after the one shown, so this
        // advances one page.
        ShowTournamentHelp(curHelpPage);
    }

    public void OnClickHelpExitButton() {
        Debug.Log("OnClickHelpExitButton");
        SoundManager.instance.PlayButtonSound();
        // The help elements are hidden only when a clip was still playing at the moment of exit.
        if (_anim.isPlaying) {
            _anim.Stop();
            HideAllHelpButtons();
        }
        _tournamentHelp.SetActive(false);
    }

    public void OnClickHelpPageButton(GameObject obj) {
        Debug.Log("OnClickHelpPageButton : " + obj.name);
        SoundManager.instance.PlayButtonSound();
        // Any name not in the list falls back to the first page.
        int idx = 0;
        if (obj.name.Equals("Button1")) {
            idx = 0;
        }
        else if (obj.name.Equals("Button2")) {
            idx = 1;
        }
        else if (obj.name.Equals("Button3")) {
            idx = 2;
        }
        else if (obj.name.Equals("Button4")) {
            idx = 3;
        }

        ShowTournamentHelp(idx);
    }

    /// <summary>
    /// Also called from OnLeaveScene and on help exit, so every element a help clip can reveal must
    /// be listed here to be cleared.
    /// </summary>
    public void HideAllHelpButtons() {
        _helpNextButton.SetActive(false);
        _finger1_1.SetActive(false);
        _finger1_2.SetActive(false);
        _finger1_3.SetActive(false);

        _finger2.SetActive(false);
        _finger3.SetActive(false);

        _baseButton1.SetActive(false);
        _baseButton2.SetActive(false);
        _baseButton3.SetActive(false);

        _sampleImage.SetActive(false);
        _myRankImage.SetActive(false);

        _textBG.SetActive(false);
    }
}
