/*
 * Runs the in-room table for four seats. It sets the room's timer length and labels, counts the
 * arrange-cards round down each fixed step, and handles the round's end by either timing the
 * player out or showing a wait panel. It also sends leave, resort and ready requests to the game
 * server's last joined room, animates decoration gifts between seats, shows chat bubbles and the
 * mission panel, and reloads through LoadingScene when focus returns without a connection. Awake
 * publishes the instance through Instance, OnEnable clears the seats, and Start builds the
 * compare-card views. SetRoomInfo sets maxTime, GameStart seeds remainPlayTime and displayTime,
 * and FixedUpdate consumes them.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using Sfs2X.Requests;
using DG.Tweening;
using DG.Tweening.Core;

public class RoomScene : MonoBehaviour
{
    /// <summary>
    /// One bubble text per seat; ShowChatBubble shows only the one at the given index.
    /// </summary>
    [SerializeField]
    private Text[] DummyChatText;

    /// <summary>
    /// Pool of sprites flown from the sender to each receiver; the nth matched receiver uses entry
    /// n.
    /// </summary>
    [SerializeField]
    private Image[] DecorationAnimationObject;

    public RoundCountAnimation roundCountAni;
    public HotTimeEventView hotTimeEventView;
    public InRoomConnectingView inRoomConnectingView;
    public GameObject logo;

    public Sprite tournamentLogoResCN;

    public GameObject[] tournamentLogo;
    public GameObject roomInfo;
    public TournamentInfo tournamentInfo;
    public PotCoinView potCoinView;
    public TournamentWinPopup winPopup;
    public LeaveNoticePopup leavePopup;
    public TimeOutPopup timeOutPopup;

    /// <summary>
    /// Seat views indexed by seat number; loops in this class read entries 0 to 3, so at least four
    /// are expected. Seat 0's waiting, done, name and invite state drive the timer branch,
    /// RetryDone and Invite_Click.
    /// </summary>
    public PlayerObject[] Players;
    /// <summary>
    /// Parallel to Players; InitCompareCard parents each seat's compare-card view under the first
    /// child of the matching entry.
    /// </summary>
    public GameObject[] PlayerObjects;

    public GameObject countdown;
    public Timer timer;
    public Text timerText;

    public GameObject waitPanel;
    public Text waitText;

    public Image lockIcon;
    public Image speedIcon;
    public Image missionIcon;
    public Text roomBetText;
    public Text speedText;
    public Text missionText;
    public GameObject exitButton;

    public GameObject vipBG;

    [HideInInspector]
    public bool arrangeDone;

    [HideInInspector]
    public bool onResult;
    public ArrangeCard arrangeCard;

    [HideInInspector]
    public bool canInvite = true;

    public CardManager cardManager;

    [HideInInspector]
    public long baseBet;

    public RoomAnimation roomAnimation;

    public Sprite decorationTitleRes;
    public Sprite decorationTitleResCN;

    public Sprite inviteTitleRes;
    public Sprite inviteTitleResCN;

    public bool hasMission;
    public bool isVipRoom;
    public bool isFastRoom;

    public bool InitializationFinish;

    public int DragonModifier;

    public int ServerSeat;

    public bool _isPlaying;

    public bool isBankrupt;

    public bool isLeave;

    public GameObject[] inviteObjs;

    public Text reSortText;
    public GameObject reSortBtn;

    public Text reserveText;

    public Sprite waitRes;
    public Sprite playingRes;
    public Sprite doneRes;

    public Sprite betRes;
    public Sprite callRes;
    public Sprite foldRes;

    public ResultSusunPopup resultPopup;

    private static RoomScene m_instance;
    /// <summary>
    /// Last RoomScene to run Awake; there is no lazy creation, so this is null before that.
    /// </summary>
    public static RoomScene Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Gates the FixedUpdate countdown and is cleared when remainPlayTime runs out, unlike
    /// _isPlaying, which GameStart also sets but this class never clears.
    /// </summary>
    public bool isPlaying;

    public long shuffleServerTime;
    public long shuffleClientTime;

    public int curRound = 1;
    [HideInInspector]
    public long curBet = -1;
    [HideInInspector]
    public string[] comboSoundName = new string[3];

    /// <summary>
    /// Handle of the running hide timer, so a new bubble can cancel the old one and get its full
    /// five seconds.
    /// </summary>
    private Coroutine chatBubbleRoutine;

    private void Awake()
    {
        // RoomScene is not a Scene, so clearing this stops SceneManager.LoadScene from calling
        // OnLeaveScene on the previous scene when this room is left.
        SceneManager.CurrentScene = null;
        m_instance = this;

        cardManager = new CardManager();

        // Keeps the screen on and the game ticking in the background during a round.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Application.runInBackground = true;

        ChatPopup chatPopup = PopupManager.Instance.GetPopup("ChatPopup") as ChatPopup;

        if (chatPopup != null)
        {
            chatPopup.ClearMessages();
        }

        missionData = new MissionInfoData(0, 2);
    }

    private void OnEnable()
    {
        // Runs before Start, so every seat is marked empty and unassigned (PlayerID -1) before
        // InitCompareCard and any server data fill them.
        for (int i = 0; i < 4; i++)
        {
            Players[i].PlayerID = -1;
            Players[i].PlayerNumber = i;
            Players[i].IsEmpty = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (PopupManager.Instance.IsShowPopups("LoadingPopup"))
        {
            PopupManager.Instance.HideAllPopups(string.Empty);
            PopupManager.Instance.HideAllPopups("ReferralPopup(Clone)");
        }

        SetupRoomLocalization();
        InitCompareCard();

        // The message box is shown only when both the play-now and room-not-like-request flags are
        // set; both are then cleared so the next room entry starts fresh.
        if (GlobalVariables.RoomNotLikeRequest && GlobalVariables.isPlayNow)
            this.inRoomMessageBox.Show();

        GlobalVariables.isPlayNow = false;
        GlobalVariables.RoomNotLikeRequest = false;

        // Chinese builds swap all four tournament logos to the CN sprite and resize each one to
        // its native size.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            for (int i = 0; i < 4; i++)
            {
                var image = tournamentLogo[i].GetComponent<Image>();
                image.sprite = tournamentLogoResCN;
                image.SetNativeSize();
            }
        }

        reSortText.text = StringDataManager.GetString("INROOM", "RE-SORT");
        reserveText.text = StringDataManager.GetString("INROOM", "RESERVE");
    }

    /// <summary>
    /// Stores the flag and shows or hides every invite object to match it.
    /// </summary>
    public void SetupInviteButton(bool can)
    {
        canInvite = can;

        if (canInvite)
        {
            for(int i = 0; i < inviteObjs.Length; i++)
            {
                inviteObjs[i].SetActive(true);
            }
        }
        else
        {
            for(int i = 0; i < inviteObjs.Length; i++)
            {
                inviteObjs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Counts seats that are occupied (PlayerID not -1) and not waiting, returned as text; for
    /// example, three seated players with one waiting gives "2". TotalPlayer counts by IsEmpty
    /// instead.
    /// </summary>
    public string getPlayUserCount()
    {
        int playerCount = 0;

        for (int i = 0; i < 4; i++)
        {
            if (Players[i].PlayerID == -1)
            {
                continue;
            }

            if (Players[i].IsWaiting)
            {
                continue;
            }

            playerCount++;
        }

        return playerCount.ToString();
    }

    public int maxTime = 60;
    /// <summary>
    /// Starts the round clock. For example, remainTime 59.7 gives displayTime (int)58.7 = 58, and
    /// countTimer 1 makes the first tick come a second later. The table timer and the arrange-card
    /// timer are both drawn at once.
    /// </summary>
    public void GameStart(double remainTime, int max)
    {
        maxTime = max;

        remainPlayTime = remainTime;
        displayTime = (int)(remainTime - 1);
        countTimer = 1f;
        isPlaying = true;
        _isPlaying = true;

        SetTimerAlpha(displayTime, maxTime);
        SetTimerAlpha(arrangeCard._timer, displayTime, maxTime);
    }

    public double remainPlayTime = 60;
    public int displayTime = 60;
    public float countTimer = 1;

    /// <summary>
    /// The countdown and the wait panel are exclusive: showing one hides the other, while hiding
    /// one leaves the other as it was.
    /// </summary>
    public void SetActiveCountdown(bool show)
    {
        countdown.SetActive(show);

        if (show)
        {
            waitPanel.SetActive(false);
        }
    }

    public void SetActiveWaitPanel(bool show)
    {
        waitPanel.SetActive(show);

        if (show)
        {
            countdown.SetActive(false);
        }
    }

    /// <summary>
    /// Two clocks run while isPlaying: remainPlayTime ends the round, and countTimer ticks
    /// displayTime down once a second and redraws whichever timer fits the current state.
    /// </summary>
    void FixedUpdate()
    {
        if (isPlaying)
        {
            remainPlayTime -= Time.deltaTime;
            // At the end the clock is reset to 60 and stopped. A player who has not arranged yet
            // is timed out by ArrangeCard; otherwise a wait message is shown, worded for
            // tournament or normal play.
            if (remainPlayTime < 0)
            {
                remainPlayTime = 60;
                isPlaying = false;
                

                if (!arrangeDone)
                {
                    arrangeCard.TimeOverPlayer();
                }
                else
                {
                    SetActiveCountdown(false);
                    SetActiveWaitPanel(true);

                    if (GlobalVariables.isTournament)
                    {
                        waitText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_BET");
                    }
                    else
                    {
                        waitText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_FINISH");
                    }
                }
            }

            // This tick block still runs in the frame where the round ended, since isPlaying was
            // checked on entry.
            countTimer -= Time.deltaTime;
            if (countTimer < 0)
            {
                countTimer = 1;

                this.displayTime--;

                // Ticks sound at 4, 3, 2 and 1 and reveal the done button's highlight, and 0 plays
                // the last tick. displayTime is then held at 0 so the timer never shows a negative
                // value.
                if (this.displayTime <= 4 && this.displayTime > 0)
                {
                    SoundManager.instance.Play(SoundManager.Channel.SFX2, "Tick_13db");
                    arrangeCard.doneButtonOnImage.gameObject.SetActive(true);
                }
                else if (this.displayTime == 0)
                {
                    SoundManager.instance.Play(SoundManager.Channel.SFX2, "TickLast_13db");
                }

                if (this.displayTime < 0)
                    this.displayTime = 0;

                // Which timer is redrawn depends on state. After arranging, the table timer is
                // drawn, with the re-sort button shown only above 5 seconds. While arranging, the
                // arrange-card timer is drawn. While seat 0 waits out the round, the table timer
                // is drawn with the countdown and the waiting text.
                if (arrangeDone)
                {
                    SetTimerAlpha(this.displayTime, maxTime);

                    if (this.displayTime <= 5)
                    {
                        reSortBtn.SetActive(false);
                    }
                    else
                    {
                        reSortBtn.SetActive(true);
                    }
                }
                else if (roomAnimation.arrangeCard)
                {
                    SetTimerAlpha(arrangeCard._timer, this.displayTime, maxTime);
                }
                else if (Players[0].IsWaiting)
                {
                    SetTimerAlpha(this.displayTime, maxTime);

                    reSortBtn.SetActive(false);
                    SetActiveWaitPanel(false);
                    SetActiveCountdown(true);

                    timerText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_FINISH");
                }

                // Tournament rooms hide the exit button on every tick.
                if (GlobalVariables.isTournament)
                {
                    exitButton.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Replaces the four compare-card views. Old ones are removed at once with DestroyImmediate,
    /// then new ones are loaded from Prefabs/CompareCard0 to CompareCard3, parented under each seat
    /// and stored in roomAnimation._player.
    /// </summary>
    public void InitCompareCard()
    {
        for (int i = 0; i < 4; i++)
        {
            if (this.roomAnimation._player[i] != null)
            {
                DestroyImmediate(this.roomAnimation._player[i].gameObject);
            }
        }

        for (int i = 0; i < 4; i++)
        {
            var CompareCard = Instantiate(Resources.Load(string.Concat("Prefabs/CompareCard", i)));
            CompareCard.name = "CompareCard";

            var proj = (CompareCard as GameObject);
            proj.transform.SetParent(this.PlayerObjects[i].transform.GetChild(0), false);

            this.roomAnimation._player[i] = proj.transform;
        }
    }

    /// <summary>
    /// Draws the table timer; under 3 seconds the message box is hidden at once.
    /// </summary>
    public void SetTimerAlpha(int val, int max)
    {
        if (val < 3)
        {
            inRoomMessageBox.HideNow();
        }


        timer.SetTime(val, max, false);
    }

    /// <summary>
    /// Same as the overload above but for a given timer, passing true rather than false as
    /// SetTime's third argument.
    /// </summary>
    public void SetTimerAlpha(Timer watce, int val, int max)
    {
        if (val < 3)
        {
            inRoomMessageBox.HideNow();
        }

        watce.SetTime(val, max, true);
    }

    /// <summary>
    /// Sends RequestLeaveRoom to the last joined game room only if the exit marker is already
    /// active.
    /// </summary>
    public void CheckExitRoom()
    {
        if (_exitActive.activeSelf)
        {

                var request = new ExtensionRequest("RequestLeaveRoom", new SFSObject(), ServerManager.Instance.GameServer.LastJoinedRoom);
                ServerManager.Instance.SendGameRequest(request);

            
            _exitActive.SetActive(true);
        }
    }

    /// <summary>
    /// Toggles the exit marker: if it is active, it is cleared with no request; otherwise
    /// RequestLeaveRoom goes to the last joined room and the marker is set.
    /// </summary>
    public void OnExitRoomButtonClick()
    {
        SoundManager.instance.PlayButtonSound();

        if (_exitActive.activeSelf)
        {
            _exitActive.SetActive(false);
        }
        else
        {

                var request = new ExtensionRequest("RequestLeaveRoom", new SFSObject(), ServerManager.Instance.GameServer.LastJoinedRoom);
                ServerManager.Instance.SendGameRequest(request);

            _exitActive.SetActive(true);
        }
    }
    /// <summary>
    /// Exit marker shared by CheckExitRoom, OnExitRoomButtonClick and CountdownBankruptLeave.
    /// </summary>
    public GameObject _exitActive;

    /// <summary>
    /// Tournament rooms return to TournamentScene; all others return to MainMenuScene.
    /// </summary>
    public void GoBackToLobby()
    {
        if (GlobalVariables.isTournament)
        {
                SceneManager.LoadScene("TournamentScene");
        }
        else
        {
            SceneManager.LoadScene("MainMenuScene");
        }
    }

    /// <summary>
    /// Stops this object's coroutines, including RetryDone and the chat timer, drops the game
    /// server connection and its listeners, then leaves after the countdown.
    /// </summary>
    public void BankruptLeave(float time)
    {
        this.StopAllCoroutines();

        if (ServerManager.Instance.GameServer != null)
        {
            ServerManager.Instance.GameServer.RemoveAllEventListeners();
            ServerManager.Instance.GameServer.Disconnect();
        }

        StartCoroutine(CountdownBankruptLeave(time));
    }

    /// <summary>
    /// Waits in whole seconds while the counter stays above zero: for example, time 2.5 loops at
    /// 2.5, 1.5 and 0.5, so about three seconds pass. It then clears popups, stops the room
    /// animation and returns to the lobby.
    /// </summary>
    public IEnumerator CountdownBankruptLeave(float time)
    {
        float timer = time;

        while(timer > 0)
        {
            timer--;
            yield return new WaitForSeconds(1);
        }

        PopupManager.Instance.HideAllPopups(string.Empty);
        this.roomAnimation.StopAllCoroutines();

        _exitActive.SetActive(false);
        GoBackToLobby();
    }

    public void Resort()
    {
        SoundManager.instance.PlayButtonSound();

        SFSObject sendObj = new SFSObject();
	// Asks the server to re-sort the deck; the request carries an empty object.
	ServerManager.Instance.SendGameRequest(new ExtensionRequest("ResortDeck", sendObj, ServerManager.Instance.GameServer.LastJoinedRoom));
    }

    /// <summary>
    /// Started by name so that StopRetryDone can stop it with StopCoroutine using the same name.
    /// </summary>
    public void StartRetryDone(SFSObject doneParam)
    {
        StartCoroutine("RetryDone", doneParam);
    }

    public void StopRetryDone()
    {
        StopCoroutine("RetryDone");
    }
    /// <summary>
    /// Makes five tries one second apart. Each try resends GameReady with the same parameters while
    /// seat 0 is not yet marked done; once it is, the remaining tries send nothing.
    /// </summary>
    IEnumerator RetryDone(SFSObject doneParam)
    {
        for(int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(1);
            if (!Players[0].IsDone)
            {
	        Debug.Log("RetryDone");

	        ServerManager.Instance.SendGameRequest(new ExtensionRequest("GameReady", doneParam, ServerManager.Instance.GameServer.LastJoinedRoom));
            }
        }
    }

    public bool ResultActive()
    {
        return roomAnimation.enabled;
    }

    public void Chat_Click()
    {
        SoundManager.instance.PlayButtonSound();

        PopupManager.Instance.ShowPopup("ChatPopup");
    }

    /// <summary>
    /// Shows one seat's bubble, wrapping the text every 18 characters: a 40-character message
    /// becomes 18, newline, 18, newline, 4. A message whose length is an exact multiple of 18 ends
    /// with a newline, and one shorter than 18 is used as is.
    /// </summary>
    public void ShowChatBubble(int index, string message)
    {
        // Cancels the previous hide timer so it cannot clear this new bubble early.
        if (chatBubbleRoutine != null)
            StopCoroutine(chatBubbleRoutine);

        for (int i = 0; i < DummyChatText.Length; i++)
        {
            DummyChatText[i].gameObject.SetActive(false);
        }

        DummyChatText[index].gameObject.SetActive(true);

        string newstr = "";
        int j = message.Length / 18;
        for (int i = 0; i < j; i++)
        {
            newstr += message.Substring(i * 18, 18) + "\n";
        }

        if (j == 0)
        {
            newstr = message;
        }
        else if (message.Length % 18 != 0)
        {
            newstr += message.Substring(j * 18);
        }

        DummyChatText[index].text = newstr;

        chatBubbleRoutine = StartCoroutine(ChatBubbleTimer());
    }

    /// <summary>
    /// Hides every bubble five seconds after the last one was shown.
    /// </summary>
    IEnumerator ChatBubbleTimer()
    {
        yield return new WaitForSeconds(5);

        for (int i = 0; i < DummyChatText.Length; i++)
        {
            DummyChatText[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing until seat 0 has a name. It then opens InvitePopup when seat 0 may invite or
    /// the room is a tournament, and otherwise shows a short fade message.
    /// </summary>
    public void Invite_Click()
    {
        if (!string.IsNullOrEmpty(Players[0].NameLabel.text))
        {
            SoundManager.instance.PlayButtonSound();

            if (Players[0].canInvite || GlobalVariables.isTournament)
            {
                PopupManager.Instance.ShowPopup("InvitePopup");
            }
            else
            {
                PopupManager.Instance.ShowFadeMessagePopup("Can not invite", Color.white, 2);
            }
        }
    }

    /// <summary>
    /// Animates a decoration gift. Outside tournaments, the sender's coin label and in-hand money
    /// are updated first. Every pooled sprite is reset to the sender's decoration position with the
    /// gift's first frame at 0.8 scale. One sprite per matched receiver is then shown, flown to
    /// that receiver over two seconds and replaced by the receiver's own decoration.
    /// </summary>
    public void GiveDecorationItem(int senderID, int[] receiverID, long coins, int decoID)
    {
        // Stays 0 if the sender is not seated, so the animation then starts from seat 0.
        int senderSeatIndex = 0;
        for (int i = 0; i < 4; i++)
        {
            if (Players[i].PlayerID == senderID)
            {
                if (!GlobalVariables.isTournament)
                {
                    Players[i].CoinLabel.text = CapsaUtilities.ConvertDisplayNumber(coins);
                    ServerManager.Instance.PlayerData.InHandMoney = coins;
                }
                senderSeatIndex = i;
                break;
            }
        }

        for (int j = 0; j < DecorationAnimationObject.Length; j++)
        {
            DecorationAnimationObject[j].gameObject.SetActive(false);
            DecorationAnimationObject[j].transform.position = Players[senderSeatIndex].Decoration.transform.position;
            // Looked up by decoID; the sprite path is Images/Decoration/File/File_1 built from the
            // entry's File.
            DecorationData data = DecorationDataManager.Data[decoID];
            DecorationAnimationObject[j].sprite = Resources.Load<Sprite>("Images/Decoration/" + data.File + "/" + data.File + "_1");
            DecorationAnimationObject[j].SetNativeSize();
            DecorationAnimationObject[j].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        }

        List<int> seatIndex = new List<int>();
        List<Vector3> position = new List<Vector3>();
        int index = -1;
        // For each receiver found in a seat, its decoration is hidden and its seat and position
        // are recorded as the next pooled sprite is enabled, so list entry n matches sprite n.
        for (int i = 0; i < receiverID.Length; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                if (receiverID[i] == Players[j].PlayerID)
                {
                    var spriteRenderer = Players[j].Decoration;
                    spriteRenderer.enabled = false;
                    seatIndex.Add(j);
                    position.Add(spriteRenderer.transform.position);
                    index++;
                    DecorationAnimationObject[index].gameObject.SetActive(true);
                    break;
                }
            }
        }

        float moveTime = 2f;
        var sequence = DOTween.Sequence();

        // All moves start together, the interval waits their full two seconds, and the second
        // callback then sets each receiver's decoration and hides its sprite.
        sequence.AppendCallback(delegate ()
        {
            for (int i = 0; i < receiverID.Length; i++)
            {
                var obj = DecorationAnimationObject[i].gameObject;
                obj.transform.DOMove(position[i], moveTime);
            }
        });
        sequence.AppendInterval(moveTime);
        sequence.AppendCallback(delegate ()
        {
            for (int i = 0; i < receiverID.Length; i++)
            {
                Players[seatIndex[i]].SetDecoration(decoID);
                DecorationAnimationObject[i].gameObject.SetActive(false);
            }
        });
        sequence.Play();
    }

    /// <summary>
    /// Linear search over the seats; returns null when no seat has that ID.
    /// </summary>
    public PlayerObject GetPlayerInRoom(int playerID)
    {
        foreach (var p in Players)
        {
            if (p.PlayerID == playerID)
                return p;
        }

        return null;
    }

    public void DeactiveChat()
    {
    }

    /// <summary>
    /// Stores the room rules and fills the labels; fast rooms get a 30-second maxTime and others
    /// get 60. A VIP room shows its background and hides the logo, but a non-VIP call does not
    /// restore them, while the lock icon follows isVip both ways.
    /// </summary>
    public void SetRoomInfo(long bet, bool fastGame, bool mission, bool isVip, int missionID)
    {
        baseBet = bet;
        hasMission = mission;
        isVipRoom = isVip;
        isFastRoom = fastGame;

        roomBetText.text = CapsaUtilities.ConvertDisplayNumber(bet);

        if (fastGame)
        {
            maxTime = 30;
            speedText.text = StringDataManager.GetString("OTHER", "FAST");
            speedIcon.sprite = SpriteResourceManager.Instance.fastIconRes;
        }
        else
        {
            maxTime = 60;
            speedText.text = StringDataManager.GetString("OTHER", "REGULAR");
            speedIcon.sprite = SpriteResourceManager.Instance.normalIconRes;
        }

        if (hasMission)
        {
            missionText.text = StringDataManager.GetString("OTHER", "MISSION");
            missionIcon.sprite = SpriteResourceManager.Instance.missionIconRes;
        }
        else
        {
            missionText.text = StringDataManager.GetString("OTHER", "NORMAL");
            missionIcon.sprite = SpriteResourceManager.Instance.noneMissionIconRes;
        }

        if(isVipRoom)
        {
            vipBG.SetActive(true);
            logo.SetActive(false);
        }

        lockIcon.gameObject.SetActive(isVipRoom);
    }

    /// <summary>
    /// Counts seats not marked empty, regardless of waiting state.
    /// </summary>
    public int TotalPlayer()
    {
        int playerCount = 0;

        for (int i = 0; i < 4; i++)
        {
            if (!Players[i].IsEmpty)
            {
                playerCount++;
            }
        }

        return playerCount;
    }

    private void SetupRoomLocalization()
    {
        timerText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_FINISH");
    }

    /// <summary>
    /// Hides the arrange view, mission panel, countdown, result parent, re-sort button and every
    /// seat's waiting marker.
    /// </summary>
    public void ClearRoom()
    {
        if (roomAnimation.arrangeCard != null)
            roomAnimation.arrangeCard.Hide();

        ToogleMission(false);
        SetActiveCountdown(false);


        roomAnimation.getParentTrns().gameObject.SetActive(false);

        reSortBtn.SetActive(false);

        for(int i = 0; i < 4; i++)
        {
            Players[i].waitingObj.SetActive(false);
        }
    }

    public MissionInfoData missionData;
    public List<Sprite> missionInfoIconResList;

    [SerializeField]
    public Transform _missionPanel;

    [SerializeField]
    private Image missionInfoIcon;
    [SerializeField]
    private Text _missionName;
    [SerializeField]
    private Text _missionHand;
    [SerializeField]
    private Text _multiplier;

    /// <summary>
    /// Builds mission data from the id and obtained value, which is also shown as the multiplier (3
    /// shows "x3"); the icon comes from missionInfoIconResList at the index the data picks.
    /// </summary>
    public void SetMission(int missionId, int MissionObtain)
    {
        missionData = new MissionInfoData(missionId, MissionObtain);
        missionData.multiplier = MissionObtain;

        _missionName.text = missionData.name;
        _multiplier.text = "x" + missionData.multiplier;
        _missionHand.text = missionData.hand + ": ";

        missionInfoIcon.sprite = missionInfoIconResList[missionData.GetMissionResourceIndex()];
        missionInfoIcon.SetNativeSize();

        ToogleMission(true);
    }

    /// <summary>
    /// Hiding also puts the panel back at anchored position (140, 55), so the next show starts from
    /// there.
    /// </summary>
    public void ToogleMission(bool isActive)
    {
        _missionPanel.gameObject.SetActive(isActive);

        if (!isActive)
        {
            _missionPanel.GetComponent<RectTransform>().anchoredPosition = new Vector2(140f, 55f);
        }
    }

    public Image backBG;

    public InRoomMessageBox inRoomMessageBox;

    /// <summary>
    /// Going to the background logs a custom Crashlytics entry with the stack trace and disconnects
    /// every server.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            CrashlyticsLog.SetKeyValue("DisconnectAllServer", "RoomScene OnApplicationPause");
            CrashlyticsLog.RecordCustomException("DisconnectAllServer", "RoomScene OnApplicationPause", System.Environment.StackTrace);
            ServerManager.Instance.DisconnectAllServer();
        }
    }
    /// <summary>
    /// On return, a connected game server gets a keep-alive. If it is neither connected nor
    /// connecting, popups are cleared and the game restarts through LoadingScene with nowLauncher
    /// set.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            if (ServerManager.Instance.GameServer.IsConnected)
            {
                ServerManager.Instance.KeepGameServerAlive(0);
            }
            else if (!ServerManager.Instance.GameServer.IsConnecting)
            {
                PopupManager.Instance.HideAllPopups(string.Empty);
                ServerManager.nowLauncher = true;
                ServerManager.RemoveGameObject();
                SceneManager.LoadScene("LoadingScene");
            }
        }
    }
}
