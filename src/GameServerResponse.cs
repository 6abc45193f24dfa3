/*
 * Turns game-server extension responses for a four-seat card room into updates of the room scene,
 * its players and its popups. OnGameServerResponse reads the command name and the SFSObject
 * payload from each event. It handles a few commands directly: timestamps, ping ticks, join
 * errors, room info, and current room and game info. Every event then also goes either into the
 * shared static eventList or straight to RunEvent, which dispatches to the static handlers below.
 * RoomInfo caches its payload and loads RoomScene asynchronously before asking for
 * CurrentRoomInfo, and the reply applies the cached payload and replays the queued events. Result
 * handlers split colon-separated strings by field position and fill the result popup's parallel
 * per-slot arrays.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// MonoBehaviour host so LoadRoomSceneAsync can run as a coroutine. Nearly all handlers are static
/// and reach scene state through RoomScene.Instance, ServerManager.Instance and
/// PopupManager.Instance.
/// </summary>
public class GameServerResponse : MonoBehaviour {

	public static bool IsWaitingForServerResponse = false; 

	private static GameServerResponse instance;

	/// <summary>
	/// Lazily creates a GameObject carrying this component the first time it is read while the
	/// field is null. DontDestroyOnLoad keeps the object, and any coroutine it runs, alive across
	/// the RoomScene load that this class starts.
	/// </summary>
	public static GameServerResponse Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject("GameServerResponse");
				instance = go.AddComponent<GameServerResponse>();

				DontDestroyOnLoad(go);
			}

			return instance;
		}
	}

	/// <summary>
	/// Counts TestTick commands. Starting at 3 means the first tick makes it 4, resets it to 0 and
	/// restores the connecting view at once. After that, the view is restored on every third tick
	/// (counts 1, 2, 3).
	/// </summary>
	private static int aniCount = 3;
	/// <summary>
	/// Holds the RoomInfo payload between the RoomInfo command and the CurrentRoomInfo reply. The
	/// reply's own payload is not applied; this cached object is.
	/// </summary>
	private static SFSObject cachedRoomInfo = null;
    /// <summary>
    /// Gate for event queuing: while false, OnGameServerResponse stores each event in eventList
    /// instead of running it. It is set true once the cached room info has been applied, and
    /// nothing in this class sets it back to false.
    /// </summary>
    public static bool isGetCurrentRoomInfo = false;
    /// <summary>
    /// Events received before room info is applied, kept in arrival order and replayed through
    /// RunEvent once CurrentRoomInfo is handled.
    /// </summary>
    public static List<BaseEvent> eventList = new List<BaseEvent>();
    /// <summary>
    /// Reset to false by CountDownStartGame and set to true by ShuffleCard and TestShuffleCard, so
    /// it tells whether cards were dealt since the last start-countdown tick.
    /// </summary>
    public static bool isGetShuffle = false;

	/// <summary>
	/// Loads RoomScene, and only once loading has finished sends the CurrentRoomInfo request to the
	/// last joined room. Because the reply arrives after the load, RoomScene.Instance exists when
	/// CurrentRoomInfo builds the seats.
	/// </summary>
	private IEnumerator LoadRoomSceneAsync()
	{
		Debug.Log("Load Room Scene: " + DateTime.Now);
		AsyncOperation async = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("RoomScene");

		// Yielding an AsyncOperation resumes the coroutine after the load finishes, so the isDone
		// check below passes on that resume.
		yield return async;

		if (async.isDone)
		{
			Debug.Log("Load RoomScene Done: " + DateTime.Now);
			Debug.Log("Send CURRENT_ROOM_INFO: " + DateTime.Now);
			ServerManager.Instance.SendGameRequest(new ExtensionRequest ("CurrentRoomInfo", new SFSObject (), ServerManager.Instance.GameServer.LastJoinedRoom));
		}
	}

	/// <summary>
	/// Entry point for game-server extension responses. The first switch handles commands that must
	/// run at once. The tail then either queues the event or hands it to RunEvent, so every command
	/// passes through both stages.
	/// </summary>
	public void OnGameServerResponse (BaseEvent evt)
	{
		// The payload under "params" is cast to SFSObject, and every handler reads fields from it
		// by key.
		string cmd = (string)evt.Params ["cmd"];
		SFSObject dataObj = (SFSObject)evt.Params ["params"];

		switch (cmd) {
		case "GetTimeStamp":
			long Id = dataObj.GetLong ("Id");
              long Time = dataObj.GetLong("Time");
			ServerManager.Instance.OnGetTimestamp(Id,Time);
			break;
		case "TestTick":
			// Each TestTick sets the ServerManager ping counter back to 15.
			ServerManager.Instance.checkPing = 15;

			aniCount += 1;

			if (aniCount >= 3) {
				aniCount = 0;

				// The connecting view exists only in RoomScene, so the reset is skipped in any
				// other scene.
				if (IsRoomScene ()) {
					RoomScene.Instance.inRoomConnectingView.SetState (InRoomConnectingView.State.Normal);
				}
			}

			break;
		case "JoinRoom":
			joinRoom (dataObj);
			break;
		case "RoomInfo":
			Debug.Log ("ROOM_INFORMATION");
			Debug.Log (dataObj.ToJson());

			// Stores the room info for later, then starts the scene load. The CurrentRoomInfo
			// request is only sent at the end of that load.
			cachedRoomInfo = dataObj;

			StartCoroutine(LoadRoomSceneAsync());

			break;
		case "CurrentRoomInfo":

			// Applies the cached RoomInfo payload first, so players sit in their slots before
			// queued joins, leaves or results are replayed against them.
			CurrentRoomInfo (cachedRoomInfo);
            // The flag is set before the replay loop. Events that arrive after this point skip the
            // queue and run directly.
            isGetCurrentRoomInfo = true;
            for (var i = 0; i < eventList.Count; i++)
            {
                string cmd1 = (string)eventList[i].Params["cmd"];
                SFSObject dataObj1 = (SFSObject)eventList[i].Params["params"];
                RunEvent(cmd1, dataObj1);
            }
            // The queue is emptied only after every queued event has run, in the order it was
            // received.
            eventList.Clear();
			break;
		case "CurrentGameInfo":
			CurrentGameInfo (dataObj);
			break;
		}
        // This runs for every command, including those handled in the switch above. Those commands
        // have no case in RunEvent, so running them there does nothing. A GetTimeStamp that
        // arrives before room info is queued, then replayed and ignored. The CurrentRoomInfo event
        // itself reaches here with the flag already true and goes to RunEvent without effect.
        if (!isGetCurrentRoomInfo)
        {
            eventList.Add(evt);
        }
        else
        {
            RunEvent(cmd, dataObj);
        }



    }


    /// <summary>
    /// Second-stage dispatch for commands that need the room to be built. A command with no
    /// matching case, including the ones handled in OnGameServerResponse, falls through without
    /// effect.
    /// </summary>
    private static void RunEvent(string cmd, SFSObject dataObj)
    {
        switch (cmd)
        {
            case "UserEnterRoom":
                EnterUserRoom(dataObj);
                break;
            case "WaitForOtherUser":
                Debug.Log("WAIT_FOR_OTHER_USER");
                WaitForOtherUser();
                break;
            // CreateRoom is accepted here and performs no action.
            case "CreateRoom":

                break;
            case "TournamentCountdownBet":
                BettingCountDown(dataObj);
                break;
            case "TournamentDisplayBet":
                TournamentDisplayBetting(dataObj);
                break;
            case "TournamentResultBet":
                TournamentResultBetting(dataObj);
                break;

            case "WaitForNextRound":
                WAIT_FOR_NEXT_ROUND(dataObj);
                break;

            case "TournamentWin":
                TournamentWin(dataObj);
                break;

            case "TournamentTotalWin":
                TournamentTotalWin(dataObj);
                break;
            case "UserLeaveRoom":
                userLeaveRoom(dataObj);
                break;
            case "TournamentFailLeave":
                TOURNAMENT_FAIL_LEAVE(dataObj);
                break;
            case "CountdownStartGame":
                CountDownStartGame(dataObj);
                break;
            case "CountdownPlayGame":

                Debug.Log("GameStart: " + DateTime.Now);
                GameStart(dataObj);
                break;
            case "CountdownPlayGameWeb":
                countDownPlayGameWait(dataObj);
                break;
            case "ShuffleCard":
                ShuffleCard(dataObj);
                break;
            case "GameHotTime":
                GetHotTimeEvent(dataObj);
                break;
            case "ResortCard":
                ReSortCard(dataObj);
                break;
            case "GameResult":
                GameResult(dataObj);
                break;
            case "DragonResult":
                DragonResult(dataObj);
                break;
            case "InstanWinResult":
                InstantWinResult(dataObj);
                break;
            case "ReadyInfo":
                Debug.Log("READY_INFO");
                ReadyPlayerInfo(dataObj);
                break;
            case "BankruptLeave":
                BankruptLeave();
                break;
            case "Mission":
                Mission(dataObj);
                break;
            case "BuyDeco":
                buyDeco(dataObj);
                break;
            case "GetDeco":
                getDeco(dataObj);
                break;
            //CHAT
            case "GetRoomMessage":
                getRoomMessage(dataObj);
                break;
            case "GetRoomExpresion":
                getRoomExpresion(dataObj);
                break;
        
            case "InviteGetUsers":
                Debug.Log("INVITE_GET_USERS");
                GetUser(dataObj);
                break;
            case "InviteToGame":
                Debug.Log("INVITE_TO_GAME");
                InviteToGame(dataObj);
                break;
            case "AcceptResultDone":
                Debug.Log("ACCEPT_RESULT_DONE");
                // Show result here
                SendingPopup popup = PopupManager.Instance.GetPopup("SendingPopup") as SendingPopup;
                popup.Successful();
                break;
            case "LateResultWarn":
                Debug.Log("LATE_RESULT_WARNING");
                // Show fail
                SendingPopup popup1 = PopupManager.Instance.GetPopup("SendingPopup") as SendingPopup;
                popup1.Failed();
                break;
            case "RequestLeaveRoom":
                Debug.Log("REQUEST_LEAVE_ROOM");
                // When RequestResult is true, the room is left for the lobby; otherwise only the
                // result is logged.
                bool result = dataObj.GetBool("RequestResult");

                if (result)
                {
                    RoomScene.Instance.GoBackToLobby();
                }

                Debug.Log("RequestResult: " + result);
                break;
           
        }
    }

	/// <summary>
	/// Hides the sending popup by name through PopupManager.
	/// </summary>
	public void HideSendingPopup(){
		PopupManager.Instance.HidePopups(new string[]{"SendingPopup"});
	}

	/// <summary>
	/// True only when the active Unity scene is named RoomScene. Handlers use this before touching
	/// RoomScene.Instance.
	/// </summary>
	private static bool IsRoomScene ()
	{
		return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "RoomScene";
	}

	/// <summary>
	/// Seats a newly joined remote player. Slot 0 is filled by CurrentRoomInfo with the local
	/// player, so this scans slots 1 to 3 and takes the first empty one. If slots 1 and 3 hold
	/// players and slot 2 is empty, the player goes to slot 2. If none is empty, seat keeps its
	/// start value of 1.
	/// </summary>
	public static void EnterUserRoom (SFSObject dataObject)
	{
		ISFSObject userData = dataObject.GetSFSObject ("UserData");
		int Id = userData.GetInt ("user_id") ;
		long Coins = userData.GetLong ("Coins") ;
		string nick = userData.GetUtfString ("nick");
		int Gender = userData.GetInt ("Gender");
		int Lvl = userData.GetInt ("Lvl");
		int DecoID = userData.GetInt ("DecoID");
		// SeatIndex is the server's seat number and is stored as playerNumber. The local display
		// slot chosen below is stored separately as seat.
		int seatIndex = dataObject.GetInt ("SeatIndex");
		bool isWaitNextGame = dataObject.GetBool ("isWaitNextGame");
		bool isTournament = dataObject.GetBool ("IsTournament");
		bool canInvite = dataObject.GetBool ("CanInvitePlayer");

		//finds first empty seat
		int seat = 1;
		for (int i = 1; i < 4; ++i) {
			if (RoomScene.Instance.Players [i].IsEmpty) {
				seat = i;
				break;
			}
		}

		PlayerObject.PlayerData newPlayer = new PlayerObject.PlayerData () {
			playerID = Id, playerNumber = seatIndex, isWaiting = isWaitNextGame, level = Lvl, coins = Coins, nickname = nick, gender = Gender, seat = seat, decoID = DecoID, canInvite = canInvite
		};

		// In tournaments, the displayed coins are replaced by the player's TableCoins from
		// UserData.
		if (isTournament) {
			long talbe_coins = userData.GetLong ("TableCoins") ;
			newPlayer.coins = talbe_coins;
		}

		Debug.Log (isWaitNextGame);
		RoomScene.Instance.Players [seat].Activate (newPlayer);

		// Requests league data for only the new player. OnGetLeagueInfos applies the reply to
		// whichever slot holds that ID.
		List<int> ids = new List<int> ();
		ids.Add (Id);
		ServerManager.Instance.SendProtocol (new GetLeagueInfos (OnGetLeagueInfos, ids));

		SoundManager.instance.Play(SoundManager.Channel.SFX, "Hint Button (1)");

	}

	/// <summary>
	/// Callback for league data. Each returned entry is matched by PlayerID against all four slots,
	/// and entries that match no slot are ignored.
	/// </summary>
	public static void OnGetLeagueInfos (GetLeagueInfosData data)
	{
		for (int j = 0; j < data.info.Count; j++) {
			for (int i = 0; i < 4; i++) {
				if (data.info [j].playerID == RoomScene.Instance.Players [i].PlayerID) {
                    RoomScene.Instance.Players[i].UpdateLeagueInfo(data.info[j]);
				}
			}
		}
	}

	/// <summary>
	/// Sends the same league request as EnterUserRoom, but with a callback that also tracks the
	/// local player's league standing.
	/// </summary>
	public static void GetLeagueInfos(List<int> ids) {
		ServerManager.Instance.SendProtocol(new GetLeagueInfos(GetLeagueInfosDataAndMyLeague, ids));
	}

	/// <summary>
	/// Applies league data to the seated players and builds a GetMyLeagueInfoData for the local
	/// player in slot 0. If slot 0's ID is not in the reply, myInfo stays a freshly constructed
	/// Info.
	/// </summary>
	public static void GetLeagueInfosDataAndMyLeague(GetLeagueInfosData data) {
		Debug.Log ("GetLeagueInfosDataAndMyLeague");
		GetLeagueInfosData.Info myInfo = new GetLeagueInfosData.Info ();
		for (int j = 0; j < data.info.Count; j++) {
			for (int i = 0; i < 4; i++) {
				if (data.info [j].playerID == RoomScene.Instance.Players [i].PlayerID) {
					RoomScene.Instance.Players [i].UpdateLeagueInfo (data.info [j]);
				}
				if (data.info [j].playerID == RoomScene.Instance.Players [0].PlayerID) {
					myInfo = data.info[j];
				}
			}
		}

		GetMyLeagueInfoData myLeagueInfo = new GetMyLeagueInfoData (myInfo, data.season);

		// The change popup needs earlier stored league data and a login type other than "Guest".
		// It opens when the grade code differs or, failing that, when the rank differs.
		if (ServerManager.Instance.myLeaguerData != null && !ServerManager.Instance.PlayerData.LoginType.Equals("Guest")) {
			Debug.Log (ServerManager.Instance.myLeaguerData.grade.code);
			Debug.Log (myInfo.grade.code);
			Debug.Log (ServerManager.Instance.myLeaguerData.rank);
			Debug.Log (myInfo.rank);
			if (ServerManager.Instance.myLeaguerData.grade.code != myInfo.grade.code) {
				LeagueNoticePopup leaguePopup = PopupManager.Instance.ShowPopup ("LeagueNoticePopup") as LeagueNoticePopup;
				leaguePopup.SetData (ServerManager.Instance.myLeaguerData, myLeagueInfo);
			} else if (ServerManager.Instance.myLeaguerData.rank != myLeagueInfo.rank) {
				LeagueNoticePopup leaguePopup = PopupManager.Instance.ShowPopup ("LeagueNoticePopup") as LeagueNoticePopup;
				leaguePopup.SetData (ServerManager.Instance.myLeaguerData, myLeagueInfo);
			}
		}

		// The result popup's frames are refreshed from the full reply, not only from the local
		// player's entry.
		RoomScene.Instance.resultPopup.UpdateFrame (data);

		// The new standing is stored only after the comparison, so the next call compares against
		// this round's values.
		ServerManager.Instance.myLeaguerData = myLeagueInfo;
	}

	/// <summary>
	/// Switches the room to the waiting-for-players look: countdown off, wait panel on with the
	/// waiting text, card animation parent hidden. A DOTween sequence then closes the result popup
	/// after a 2 second interval, leaving it visible briefly first.
	/// </summary>
	public static void WaitForOtherUser ()
	{
		RoomScene.Instance.SetActiveCountdown (false);
		RoomScene.Instance.SetActiveWaitPanel (true);
		RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS");

		RoomScene.Instance.roomAnimation.getParentTrns ().gameObject.SetActive (false);

		Sequence mySequence = DOTween.Sequence ();
		mySequence.AppendInterval (2f);
		mySequence.AppendCallback (delegate {
			RoomScene.Instance.resultPopup.Hide ();
		});
		mySequence.Play ();
	}

	/// <summary>
	/// Passes the betting countdown's Time value to the result popup counter.
	/// </summary>
	public static void BettingCountDown(SFSObject dataObject)
	{
		RoomScene.Instance.resultPopup.SetCount (dataObject.GetInt ("Time"));
	}

	/// <summary>
	/// Marks the room as being left and shows the win popup with the tournament's total win and
	/// rank points.
	/// </summary>
	public static void TournamentWin(SFSObject dataObject)
	{
        Debug.Log("TournamentWin");
		RoomScene.Instance.isLeave = true;

		long TournamentTotalWin = dataObject.GetLong ("TournamentTotalWin");
		long TournamentRankPoint = dataObject.GetLong ("TournamentRankPoint");

		RoomScene.Instance.winPopup.SetWinPopup (TournamentTotalWin, TournamentRankPoint);


	}

	/// <summary>
	/// Only logs that the command arrived.
	/// </summary>
	public static void TournamentTotalWin(SFSObject dataObject)
	{
		Debug.Log ("TournamentTotalWin");
	}

	/// <summary>
	/// Stores the round number that CountDownStartGame later passes to the round animation, and
	/// refreshes the tournament info bar and pot display.
	/// </summary>
	public static void WAIT_FOR_NEXT_ROUND(SFSObject dataObject)
	{
        Debug.Log("WAIT_FOR_NEXT_ROUND");
		int TournamentCurrentRound = dataObject.GetInt ("TournamentCurrentRound");
		long TournamentCurrentBaseBet = dataObject.GetLong ("TournamentCurrentBaseBet");
		long TournamentCurrentCardValue = dataObject.GetLong ("TournamentCurrentCardValue");
		long PotCoins = dataObject.GetLong ("PotCoins");

		RoomScene.Instance.curRound = TournamentCurrentRound;

		RoomScene.Instance.tournamentInfo.SetTournamentInfo (TournamentCurrentRound, TournamentCurrentBaseBet, TournamentCurrentCardValue);
		RoomScene.Instance.potCoinView.SetPotCoinText (PotCoins);
	}

	/// <summary>
	/// Shows each player's tournament betting decision. The payload holds one object per server
	/// seat under the keys "0" to "3". Each object is matched to a local slot by user_id, and empty
	/// slots are skipped.
	/// </summary>
	public static void TournamentResultBetting(SFSObject dataObject)
	{
		for (int i = 0; i < 4; i++) {
			ISFSObject seat = dataObject.GetSFSObject (i.ToString());
			int user_id = seat.GetInt ("user_id") ;
			long TableCoins = seat.GetLong ("TableCoins") ;
			bool continueFee = seat.GetBool ("TournamentContinueUseDia");

			for (int j = 0; j < 4; j++) {
				if (RoomScene.Instance.Players [j].IsEmpty == false && RoomScene.Instance.Players [j].PlayerID == user_id) {
					RoomScene.Instance.Players [j].CoinLabel.text = CapsaUtilities.ConvertDisplayNumber (TableCoins);

					int TournamentBetStatus = seat.GetInt ("TournamentBetStatus");

					// The diamond icon is hidden first, so it stays visible only for a call that
					// used the diamond continue fee.
					RoomScene.Instance.Players [j].statusDia.gameObject.SetActive (false);

					string bettingStr = string.Empty;

					// Status -1 leaves the status text and waiting object untouched. 0 shows
					// betting, 1 shows call, and any other value shows fold.
					if (TournamentBetStatus == -1) {
						bettingStr = string.Empty;
					} else if (TournamentBetStatus == 0) {
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.betRes;
						bettingStr = StringDataManager.GetString ("INROOM", "BETTING");
					} else if (TournamentBetStatus == 1) {
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.callRes;
						bettingStr = StringDataManager.GetString ("INROOM", "CALL");
						if (continueFee == true) {
							RoomScene.Instance.Players [j].statusDia.gameObject.SetActive (true);
						}
					} else {
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.foldRes;
						bettingStr = StringDataManager.GetString ("INROOM", "FOLD");
					}

					if (TournamentBetStatus != -1) {
						RoomScene.Instance.Players [j]._textStatus.text = bettingStr;
						RoomScene.Instance.Players [j].waitingObj.SetActive (true);

					}

					RoomScene.Instance.Players [j].CoinLabel.text = CapsaUtilities.ConvertDisplayNumber (TableCoins);
				}
			}
		}
	}

	/// <summary>
	/// Copies the tournament round summary into a TournamentDisplayData for the next-round panel.
	/// Coins and the countdown come from the "Coins" and "Time" keys here, while
	/// SetCurrentTournamentInfo reads "MyCoins" and "ServerTime" for the same panel.
	/// </summary>
	public static void TournamentDisplayBetting (SFSObject dataObject)
	{
        Debug.Log(dataObject.ToJson());

		TournamentDisplayData data = new TournamentDisplayData ();

		data.lastRound = dataObject.GetInt ("TournamentLastRound");
		data.lastBaseBet = dataObject.GetLong ("TournamentLastBaseBet");
		data.lastRoundStatus = dataObject.GetInt ("TournamentLastRoundStatus");
		data.bankruptCoinStatus = dataObject.GetInt ("TournamentBankruptCoin");
		data.bankruptDiaStatus = dataObject.GetInt ("TournamentBankruptDia");

		data.currentRound = dataObject.GetInt ("TournamentCurrentRound");
		data.currentBaseBet = dataObject.GetLong ("TournamentCurrentBaseBet");
		data.currentCardValue = dataObject.GetLong ("TournamentCurrentCardValue");

		data.nextRound = dataObject.GetInt ("TournamentNextRound");
		data.nextBaseBet = dataObject.GetLong ("TournamentNextBaseBet");

		data.talbeCoins = dataObject.GetLong ("TableCoins");
		data.talbeDia = dataObject.GetInt ("TotalDiamond");

		data.coins = dataObject.GetLong ("Coins");

		data.continueCoinFEE = dataObject.GetLong ("TournamentContinueCoin");
		data.countiueDiaFEE = dataObject.GetInt ("TournamentContinueDia");

        data.time = dataObject.GetInt("Time");
        data.isTournament = dataObject.GetBool("IsTournament");

		// curBet, together with curRound, is what the round animation shows when the start
		// countdown reaches 0 in a tournament.
		RoomScene.Instance.curBet = data.currentBaseBet;
		RoomScene.Instance.resultPopup.SetNextRoundInfo (data);

        Debug.Log("TournamentDisplayBetting");

	}

	/// <summary>
	/// Builds the room from a room-info payload. It sets room and tournament chrome, reads four
	/// server seats, puts the local player in slot 0 and other players in slots 1 to 3, picks the
	/// wait text from the playing status, and requests league data for everyone. On a reconnect
	/// during play it also requests CurrentGameInfo.
	/// </summary>
	public static void CurrentRoomInfo(SFSObject dataObject)
	{
		Debug.Log("CurrentRoomInfo: " + DateTime.Now);

		Debug.Log (dataObject.ToJson ());

		// Open popups are closed unless the loading popup is showing, in which case all of them
		// are left as they are.
		if (!PopupManager.Instance.IsShowPopups ("LoadingPopup"))
		{
			PopupManager.Instance.HideAllPopups (string.Empty);
		}

		RoomScene.Instance.SetActiveWaitPanel(false);
		// Per-server-seat buffers indexed 0 to 3. A player ID of -1 marks an empty seat in the
		// checks below.
		bool[] isWaitNextGame= new bool[4] {false, false, false, false};
		int[] playersId = new int[4] {-1, -1, -1, -1};
		long[] Coins= new long[4] {-1, -1, -1, -1};
		string[] NickName= new string[4] {"", "", "", ""};
		int[] Gender= new int[4] {-1, -1, -1, -1};
		int[] Level= new int[4] {0,0,0,0};
		long[] Exp= new long[4];
		int[] DecoNo= new int[4] {-1, -1, -1, -1};
		bool[] canInvite= new bool[4] {false, false, false, false};
		int[] vipGrade = new int[4] {-1, -1, -1, -1};

		// The status is cast from an int. The reconnect check further down compares it with >=, so
		// it relies on the numeric order of PlayingStatus values.
		PlayingStatus roomStatus = (PlayingStatus)dataObject.GetInt ("PlayingStatus");

		bool IsReconnect = dataObject.GetBool("IsReconnect");

		long RoomBaseBet = dataObject.GetLong ("BaseBet");

		bool vipRoom = dataObject.GetBool ("IsVip");
		bool fastRoom = dataObject.GetBool ("FastRoom");
		bool hasMission = dataObject.GetBool ("HasMission");

		bool isTournament = dataObject.GetBool ("IsTournament");

		RoomScene.Instance.SetRoomInfo (RoomBaseBet, fastRoom, hasMission, vipRoom, 1);

		// Kept globally so joinRoom can resend JoinTournament for the same grade when a join
		// fails.
		GlobalVariables.tournamentGrade = dataObject.GetInt ("TournamentGrade");

		if (isTournament) {

			long PotCoins = dataObject.GetLong("PotCoins");
			int TournamentCurrentRound = dataObject.GetInt ("TournamentCurrentRound");
			long TournamentCurrentCardValue = dataObject.GetLong ("TournamentCurrentCardValue");

			// A curBet of -1 is treated as unset. It is filled from the room base bet only when no
			// TournamentDisplayBet has set it already.
			if (RoomScene.Instance.curBet == -1) {
				RoomScene.Instance.curBet = RoomBaseBet;
			}
			RoomScene.Instance.curRound = TournamentCurrentRound;

			RoomScene.Instance.potCoinView.SetPotCoinText (PotCoins);
			RoomScene.Instance.tournamentInfo.SetTournamentInfo (TournamentCurrentRound, RoomBaseBet, TournamentCurrentCardValue);


			// Tournament rooms hide the regular background, room info, hot-time view and logo, and
			// show the tournament logo on all four seats. Regular rooms do the reverse.
			RoomScene.Instance.backBG.gameObject.SetActive (false);
			RoomScene.Instance.roomInfo.SetActive (false);
			RoomScene.Instance.hotTimeEventView.gameObject.SetActive (false);
			RoomScene.Instance.logo.SetActive (false);

			for (int i = 0; i < 4; i++) {
				RoomScene.Instance.tournamentLogo [i].SetActive (true);
			}
		} else {
			RoomScene.Instance.roomInfo.SetActive (true);
			RoomScene.Instance.hotTimeEventView.gameObject.SetActive (true);
			RoomScene.Instance.tournamentInfo.gameObject.SetActive (false);
			RoomScene.Instance.potCoinView.gameObject.SetActive (false);

			for (int i = 0; i < 4; i++) {
				RoomScene.Instance.tournamentLogo [i].SetActive (false);
			}
		}

		for (int i = 0; i < 4; i++) {
			ISFSObject seat = dataObject.GetSFSObject (i.ToString());

			playersId [i] = seat.GetInt ("user_id") ;
			isWaitNextGame [i] = seat.GetBool ("isWaitNextGame");

			// In tournaments the seat's TableCoins value is what ends up in Coins, instead of the
			// account Coins.
			if (isTournament) {
				Coins [i] = RoomBaseBet;
				Coins [i] = seat.GetLong ("TableCoins") ;
			} else {
				Coins [i] = seat.GetLong ("Coins") ;
			}

			NickName [i] = seat.GetUtfString ("nick");
			Gender [i] = seat.GetInt ("Gender");
			Level [i] = seat.GetInt ("Lvl");
			Exp [i] = seat.GetLong ("Exp");
			DecoNo [i] = seat.GetInt ("DecoID");
			canInvite [i] = seat.GetBool ("CanInvitePlayer");

			vipGrade [i] = seat.GetInt ("VipGrade");
		}

		// Finds the server seat holding the local player, records it as ServerSeat and activates
		// that player in display slot 0 with seat 0. The loop stops at the first match.
		for (int i = 0; i < 4; i++) {

			if (playersId [i] == ServerManager.Instance.PlayerID) {
				RoomScene.Instance.ServerSeat = i;
				PlayerObject.PlayerData mePlayer = new PlayerObject.PlayerData () {
					playerID = playersId [i], playerNumber = i, isWaiting = isWaitNextGame [i], level = Level [i], coins = Coins [i], nickname = NickName [i], gender = Gender [i], seat = 0, decoID = DecoNo [i], canInvite = canInvite [i]
				};
				Debug.Log (isWaitNextGame [i]);
				RoomScene.Instance.Players [0].Activate (mePlayer);

				// The invite button is set up only outside tournaments.
				if (!isTournament) {
					RoomScene.Instance.SetupInviteButton (mePlayer.canInvite);
				}

				break;
			}
		}

		RoomScene.Instance.roomAnimation.arrangeCard.Hide ();
		RoomScene.Instance.SetActiveWaitPanel(true);

		// Tournaments always show the waiting text. Otherwise, WAIT_START_GAME waits for others,
		// IDLE and RESULT wait for the result, and the three in-play statuses hide the wait panel.
		// Any other status hides both the panel and the countdown.
		if (isTournament) {
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS");
		}else if (roomStatus == PlayingStatus.WAIT_START_GAME) {
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS");
		} else if (roomStatus == PlayingStatus.IDLE || roomStatus == PlayingStatus.RESULT) {
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
		} else if(roomStatus == PlayingStatus.GAME_PLAY || roomStatus == PlayingStatus.COUNTDOWN_PLAY_GAME || roomStatus == PlayingStatus.SHUFFLE_CARD) { // playing

			RoomScene.Instance.SetActiveWaitPanel(false);
			// A fresh join during play shows the countdown. A reconnect leaves it off because
			// CurrentGameInfo restores it.
			if(!IsReconnect)
			{
				RoomScene.Instance.SetActiveCountdown(true);
			}
			RoomScene.Instance.timerText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS_FINISH");

		} else{
			RoomScene.Instance.SetActiveCountdown (false);
			RoomScene.Instance.SetActiveWaitPanel (false);
		}


		List<int> pIDs= new List<int>();

		// Seats each other player. Slots 1 to 3 are scanned in order, and the first slot that
		// already holds this player ID or is empty is used, with slot 1 as the fallback. If slot 1
		// is empty and the player already sits in slot 2, slot 1 is chosen.
		for (int i = 0; i < 4; ++i) {
			if (playersId [i] != -1 && playersId [i] != ServerManager.Instance.PlayerID) {

				int freeSeat = 1;
				for (int j = 1; j < 4; j++) {
					if (playersId [i] == RoomScene.Instance.Players [j].PlayerID) {
						freeSeat = j;
						break;
					}
					if (RoomScene.Instance.Players [j].IsEmpty) {
						freeSeat = j;
						break;
					}
				}

				PlayerObject.PlayerData newPlayer = new PlayerObject.PlayerData () {
					playerID = playersId [i], playerNumber = i, isWaiting = isWaitNextGame [i], level = Level [i], coins = Coins [i], nickname = NickName [i], gender = Gender [i], seat = freeSeat, decoID = DecoNo [i], canInvite = canInvite [i]
				};
				Debug.Log (isWaitNextGame [i]);
				RoomScene.Instance.Players [freeSeat].Activate (newPlayer);
			}

			// The ID list includes the local player, so the league refresh covers every occupied
			// seat.
			if (playersId [i] != -1) {
				pIDs.Add (playersId [i]);
			}
		}

		ServerManager.Instance.SendProtocol (new GetLeagueInfos (OnGetLeagueInfos, pIDs));

		Debug.Log ("roomStatus: " + roomStatus);

		// Only a reconnect into a game at GAME_PLAY or later asks for CurrentGameInfo. The room is
		// then flagged as playing so the restored round is handled as live.
		if(IsReconnect && roomStatus >= PlayingStatus.GAME_PLAY ) {
			ServerManager.Instance.SendGameRequest(new ExtensionRequest ("CurrentGameInfo", new SFSObject (), ServerManager.Instance.GameServer.LastJoinedRoom));
			RoomScene.Instance._isPlaying = true;
		}

		IsReconnect = false;

		// A local player who joined mid-game and waits for the next one gets the player-group
		// setup and the random-move animation.
		if (RoomScene.Instance.Players [0].IsWaiting) {
			RoomScene.Instance.roomAnimation.Makeplayergroup ();
			RoomScene.Instance.roomAnimation.StartRandomMove ();
		}
	}

	/// <summary>
	/// Restores a running game after a reconnect. It syncs the game timer, rebuilds the last result
	/// popup by result type, sets the countdown from whether the local arrangement is done, and
	/// applies the mission. It then either deals the hand without animation or passes the rest to
	/// SetCurrentTournamentInfo.
	/// </summary>
	public static void CurrentGameInfo (SFSObject dataObject)
	{
        Debug.Log("currentGameInfo");
		Debug.Log(dataObject.ToJson());
		int i = dataObject.GetInt("MySeat");
		// A true IsPlayingGame is handled as the local player having finished arranging: the
		// countdown shows the waiting-for-others text and arrangeDone is set.
		bool is_done = dataObject.GetBool("IsPlayingGame") ;
		string[] cards = dataObject.GetUtfStringArray("MyCards") ;

		//Mission
		bool hasMission = dataObject.GetBool("HasMission") ;
		int missionId= dataObject.GetInt("CurrMission");
		int missionMulti= dataObject.GetInt("MissionObtain");

		string[] totalResult = dataObject.GetUtfStringArray("LastTotalResult");
		GlobalVariables.isTournament = dataObject.GetBool ("IsTournament");

		long serverTime = dataObject.GetLong("ServerTime");
		int timeRemaning = dataObject.GetInt("Time");
		Debug.Log ("is_done: " + is_done);

		ServerManager.Instance.OnGameStart (serverTime, timeRemaning);

		// Counts occupied slots. SetNormalGameResult shows "x4" bonus text only when this count is
		// 4.
		int totalPlayer = 0;
		foreach(PlayerObject player in RoomScene.Instance.Players)
		{
			if (!player.IsEmpty) {
				totalPlayer++;
			}
		}

		RoomScene.Instance.resultPopup.Show ();

		//Last Game Result
		GameResultType resultType = (GameResultType)dataObject.GetInt ("LastResultID");
		// Normal results are rebuilt in every room. Dragon and instant-win result cards are
		// refilled only in tournaments, although the result type is recorded in either case.
		if (resultType == GameResultType.Normal) {
			GlobalVariables.curResultType = GameResultType.Normal;
			SetNormalGameResult (totalResult, totalPlayer);
		} else if (resultType == GameResultType.Dragon) {
			GlobalVariables.curResultType = GameResultType.Dragon;

			if (GlobalVariables.isTournament) {
				string[] result = dataObject.GetUtfStringArray ("DragonCards");
				int modifier = dataObject.GetInt ("DragonModifier");

				RoomScene.Instance.resultPopup.SetDragonCard (result);
				RoomScene.Instance.resultPopup.SetDIRank (modifier);
				SetDragonResult (totalResult);
			}
		} else {
			GlobalVariables.curResultType = GameResultType.Instant;

			if (GlobalVariables.isTournament) {
				string[] result = dataObject.GetUtfStringArray ("InstanWinCards");
				RoomScene.Instance.resultPopup.SetDragonCard (result);
				SetInstantResult (totalResult);
			}
		}

		if (!is_done) {
			RoomScene.Instance.SetActiveCountdown (false);
			RoomScene.Instance.arrangeDone = false;
		} else {
			RoomScene.Instance.SetActiveCountdown (true);
			RoomScene.Instance.timerText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS_FINISH");
			RoomScene.Instance.arrangeDone = true;
		}

		// With a mission active, ToogleMission is called with false before the mission values are
		// set.
		if (hasMission) {
			RoomScene.Instance.ToogleMission (false);
			RoomScene.Instance.SetMission (missionId, missionMulti);
		}

		if (GlobalVariables.isTournament) {
			SetCurrentTournamentInfo (dataObject, i, is_done, cards, missionId, missionMulti);
		} else {
			RoomScene.Instance.roomAnimation.StartDisNoAnim (cards, is_done);
		}

	}

	/// <summary>
	/// Restores tournament seat states after a reconnect. Seat objects are read under "Seat0" to
	/// "Seat3", and each is matched by user_id against the four display slots. Then the tournament
	/// playing status decides whether cards are dealt, the room is cleared, or the betting panel is
	/// reopened.
	/// </summary>
	private static void SetCurrentTournamentInfo (SFSObject dataObject, int mySeat, bool is_done, string[] cards, int missionId, int missionMulti)
	{
		RoomScene.Instance.roomInfo.gameObject.SetActive (false);
		RoomScene.Instance.logo.SetActive (false);

		for (int i = 0; i < 4; i++) {
			RoomScene.Instance.tournamentLogo [i].SetActive (true);
		}

		RoomScene.Instance.exitButton.SetActive (false);


		for (int i = 0; i < 4; i++) {
			Debug.Log (i);
			ISFSObject seat = dataObject.GetSFSObject ("Seat" + i);
			int user_id = seat.GetInt ("user_id");

			string status = seat.GetUtfString ("PlayerStatus");

			// For each seat object, all four slots are visited. Diamond icons are hidden, empty
			// slots play the "LeavePlayerNow" animation, and only the slot whose PlayerID matches
			// receives the status text and sprite.
			for (int j = 0; j < 4; j++) {
				RoomScene.Instance.Players [j].statusDia.gameObject.SetActive (false);

				if (RoomScene.Instance.Players [j].IsEmpty == true) {
					RoomScene.Instance.Players [j].leaveAnimation.Play ("LeavePlayerNow");
				}else if (RoomScene.Instance.Players [j].PlayerID == user_id) {
					// An unrecognised status string keeps the "..." text with the waiting object
					// shown. "EMPTY" hides the waiting object but still sets the text to "...".
					string statusStr = "...";

					RoomScene.Instance.Players [j].waitingObj.SetActive (true);

					if (status == "EMPTY") {
						RoomScene.Instance.Players [j].waitingObj.SetActive (false);
					} else if (status == "WAIT_OTHER_PLAYER") {
						statusStr = StringDataManager.GetString ("INROOM", "WAITING");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.waitRes;
					} else if (status == "PLAYING") {
						statusStr = StringDataManager.GetString ("INROOM", "PLAYING");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.playingRes;
					} else if (status == "PLAYING_DONE") {
						statusStr = StringDataManager.GetString ("INROOM", "DONE");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.doneRes;
					} else if (status == "BETTING") {
						statusStr = StringDataManager.GetString ("INROOM", "BETTING");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.betRes;
					} else if (status == "BETTING_DONE") {
						statusStr = StringDataManager.GetString ("INROOM", "CALL");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.callRes;
					} else if (status == "FAILED") {
						statusStr = StringDataManager.GetString ("INROOM", "FOLD");
						RoomScene.Instance.Players [j]._playStatus.sprite = RoomScene.Instance.foldRes;
					}

					RoomScene.Instance.Players [j]._textStatus.text = statusStr;
				}
			}
		}

		TournamentPlayingStatus roomStatus = (TournamentPlayingStatus)dataObject.GetInt ("PlayingStatus");

		Debug.Log ("roomStatus: " + roomStatus);
		// Only GAME_PLAY deals the restored cards. The other statuses below clear the table
		// instead.
		if (roomStatus == TournamentPlayingStatus.GAME_PLAY) {
			RoomScene.Instance.roomAnimation.StartDisNoAnim (cards, is_done);
		}


		if (roomStatus == TournamentPlayingStatus.WAIT_FOR_PLAYER || roomStatus == TournamentPlayingStatus.PREPARE_NEXT_ROUND || roomStatus == TournamentPlayingStatus.COUNTDOWN_START_ROUND) {
			RoomScene.Instance.resultPopup.Hide ();
			ClearRoom ();
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS");
		}else if (roomStatus == TournamentPlayingStatus.RESULT || roomStatus == TournamentPlayingStatus.RESULT_ANIMATION) {
			ClearRoom();
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
		} else if (roomStatus == TournamentPlayingStatus.BETTING) {
			ClearRoom ();

			TournamentDisplayData data = new TournamentDisplayData ();

			data.lastRound = dataObject.GetInt ("TournamentLastRound");
			data.lastBaseBet = dataObject.GetLong ("TournamentLastBaseBet");
			data.lastRoundStatus = dataObject.GetInt ("TournamentLastRoundStatus");
			data.bankruptCoinStatus = dataObject.GetInt ("TournamentBankruptCoin");
			data.bankruptDiaStatus = dataObject.GetInt ("TournamentBankruptDia");

			data.currentRound = dataObject.GetInt ("TournamentCurrentRound");
			data.currentBaseBet = dataObject.GetLong ("TournamentCurrentBaseBet");
			data.currentCardValue = dataObject.GetLong ("TournamentCurrentCardValue");

			data.nextRound = dataObject.GetInt ("TournamentNextRound");
			data.nextBaseBet = dataObject.GetLong ("TournamentNextBaseBet");

			data.talbeCoins = dataObject.GetLong ("TableCoins");
			data.talbeDia = dataObject.GetInt ("TotalDiamond");

			data.coins = dataObject.GetLong ("MyCoins");

			data.continueCoinFEE = dataObject.GetLong ("TournamentContinueCoin");
			data.countiueDiaFEE = dataObject.GetInt ("TournamentContinueDia");

			data.serverTime = dataObject.GetLong ("ServerTime");
            data.isTournament = dataObject.GetBool("IsTournament");

			ISFSObject seat = dataObject.GetSFSObject (mySeat.ToString ());
			string status = seat.GetUtfString ("PlayerStatus");

			if (status != "BETTING_DONE") {
				RoomScene.Instance.resultPopup.SetNextRoundInfo (data);
				Debug.Log ("startRstDropAni");
				RoomScene.Instance.resultPopup.StartRstDropAni (0.1f);
			}

		}

		// Unlike CurrentGameInfo's mission branch, this calls ToogleMission with true and sets the
		// mission even when HasMission is false.
		RoomScene.Instance.ToogleMission (true);
		RoomScene.Instance.SetMission (missionId, missionMulti);
	}

	/// <summary>
	/// Hides the back background before handing off to RoomScene.ClearRoom.
	/// </summary>
	private static void ClearRoom()
	{
		RoomScene.Instance.backBG.gameObject.SetActive (false);

		RoomScene.Instance.ClearRoom ();
	}

	/// <summary>
	/// Handles only join failures. A payload without ErrorCode does nothing here. A tournament join
	/// is retried after a delay of 3 with the stored tournament grade, and the error message is not
	/// shown. Other joins show the first error message and, in play-now mode, resend PlayNow with
	/// the selected bet, mission and speed.
	/// </summary>
	public static void joinRoom (SFSObject dataObject)
	{
		Debug.Log ("GameServerResponse joinRoom");

		if (dataObject.ContainsKey ("ErrorCode")) {
			if (PopupManager.Instance.IsShowPopups ("LoadingPopup")) {
				PopupManager.Instance.HideAllPopups (string.Empty);
				PopupManager.Instance.HideAllPopups ("ReferralPopup(Clone)");
			}

			if (GlobalVariables.isTournament) {

				// The ping counter is reset both now and when the delayed retry runs, covering the
				// wait before the retry request.
				ServerManager.Instance.checkPing = 15f;
				Debug.Log ("retry");

				CapsaUtilities.CallDelayedMethod (3, delegate() {
					ServerManager.Instance.checkPing = 15f;
					SFSObject obj1 = new SFSObject ();
					obj1.PutInt("TournamentGrade", GlobalVariables.tournamentGrade);
					ServerManager.Instance.MasterServer.Send(new ExtensionRequest("JoinTournament", obj1));
				});
				
				return;
			}

			string msg = dataObject.GetUtfStringArray ("ErrorMessage") [0];

			PopupManager.Instance.ShowNotificationPopup (msg);

			if (GlobalVariables.isPlayNow) {
				SFSObject obj1 = new SFSObject ();
				obj1.PutLong ("BaseBet", GlobalVariables.selectedPlayNowData.BaseBet);
				obj1.PutBool ("HasMission", GlobalVariables.selectedPlayNowData.mission == MissionMode.On);
				obj1.PutBool ("FastRoom", GlobalVariables.selectedPlayNowData.speed == SpeedMode.Fast);
				ServerManager.Instance.MasterServer.Send(new ExtensionRequest("PlayNow", obj1));
			}
		}
	}

	/// <summary>
	/// Ends the tournament for the local player after the betting time ran out. It shows the leave
	/// popup with that message, closes the result popup, disconnects from the game server and marks
	/// the player bankrupt.
	/// </summary>
	public static void TOURNAMENT_FAIL_LEAVE(SFSObject dataObject)
	{
		RoomScene.Instance.isLeave = true;
		RoomScene.Instance.leavePopup.SetPopup (StringDataManager.GetString ("INROOM", "BETTING_TIME_OVER"));
		RoomScene.Instance.resultPopup.Hide ();
        ServerManager.Instance.DisconnectGameServer ();


		RoomScene.Instance.isBankrupt = true;	

	}

	/// <summary>
	/// Removes a leaving player. The slot is found by matching user_id against all four slots. In a
	/// tournament that is in play, a remote player's leave first plays the pot animation (only when
	/// TournamentAddPot is above 0) and the slot's "LeavePlayer" animation, whose name ends in the
	/// slot number.
	/// </summary>
	public static void userLeaveRoom(SFSObject dataObject)
	{
        Debug.Log("userLeaveRoom");
		int user_id = dataObject.GetInt ("user_id");

		bool isTournament = dataObject.GetBool ("IsTournament");

		int seatNum = -1;
		int nonLeavePlayer = 0;
		for(int i = 0; i < 4; ++i) {

			if (RoomScene.Instance.Players [i].PlayerID == user_id) {
				seatNum = i;
			}else if (RoomScene.Instance.Players [i].PlayerID != -1) {
				nonLeavePlayer++;
			}
		}

		if (isTournament && seatNum != 0 && RoomScene.Instance._isPlaying) {
			
			long TournamentAddPot = dataObject.GetLong ("TournamentAddPot");
			if (TournamentAddPot > 0) {
				RoomScene.Instance.potCoinView.potCoinAniArr [seatNum].PlayGetAnimation (seatNum);
			}

			RoomScene.Instance.Players [seatNum].leaveAnimation.Play ("LeavePlayer" + seatNum);
		}

		RoomScene.Instance.Players[seatNum].Deactivate ();
	}

	/// <summary>
	/// Runs on each start-of-game countdown tick. TIME is the server Time minus a buffer of 1, or 3
	/// in tournaments. For a regular room, Time 7 gives TIME 6, which runs the leave check,
	/// prepares card comparison and hides waiting marks. Time 4 gives TIME 3, which closes popups
	/// and lets waiting players join. TIME 2 or less marks the room as playing.
	/// </summary>
	public static void CountDownStartGame(SFSObject dataObject)
	{
		isGetShuffle = false;
		RoomScene.Instance.SetActiveCountdown (true);
		RoomScene.Instance.SetActiveWaitPanel (false);

		RoomScene.Instance.timeOutPopup.gameObject.SetActive (false);


		int leaveBuffer = 1;
		if (GlobalVariables.isTournament) {
			leaveBuffer = 3;
		}
		int TIME = dataObject.GetInt("Time") - leaveBuffer;

		RoomScene.Instance.resultPopup.NextGame.text = string.Format (StringDataManager.GetString ("POPUPS", "GAME_RESULT_TIMER"), TIME);

		RoomScene.Instance.resultPopup.NextGame.transform.parent.gameObject.SetActive (true);

		// The pending exit check runs on every tick from 6 down to 0.
		if (TIME <= 6 && TIME >= 0) {
			Debug.Log ("REQUEST_LEAVE_ROOM");
			RoomScene.Instance.CheckExitRoom ();
		}

		//Sound Countdown
		if (TIME <= 4 && TIME > 0) {
			SoundManager.instance.Play(SoundManager.Channel.SFX2, "Tick_13db");
		} else if (TIME == 0) {
			SoundManager.instance.Play(SoundManager.Channel.SFX2, "TickLast_13db");
		}

		if (TIME < 0) {
			TIME = 0;
		} else if (TIME == 6) {
			RoomScene.Instance.InitCompareCard();

			for (int i = 0; i < 4; i++) {
				RoomScene.Instance.Players[i].SetWaitingObject (false);
			}
		} else if (TIME == 3) {
			RoomScene.Instance.resultPopup.Hide ();
			PopupManager.Instance.HideAllPopups (string.Empty);

			for (int i = 0; i < 4; i++) {
				if (RoomScene.Instance.Players [i].IsEmpty == false && RoomScene.Instance.Players [i].IsWaiting == true) {

					RoomScene.Instance.Players [i].IsWaiting = false;
				}

				RoomScene.Instance.Players[i].SetWaitingObject (false);
			}
		}

		if (TIME > 2) {
			RoomScene.Instance._isPlaying = false;
		} else {
			RoomScene.Instance._isPlaying = true;
		}

		RoomScene.Instance.timerText.text  = string.Format(StringDataManager.GetString("INROOM","NEXT_GAME"), TIME);

		// The timer fade uses 7 as the length of this countdown.
		RoomScene.Instance.SetTimerAlpha (TIME, 7);

        if (GlobalVariables.isTournament)
        {
            RoomScene.Instance.exitButton.SetActive(false);
            // In tournaments the exit button stays hidden. At 0 the countdown is replaced by the
            // round animation using the stored curRound and curBet.
            if(TIME == 0)
            {
                
                RoomScene.Instance.SetActiveCountdown(false);
                RoomScene.Instance.roundCountAni.PlayAnimation(RoomScene.Instance.curRound, RoomScene.Instance.curBet);
            }
        }
        

	}

	/// <summary>
	/// Passes the server time and remaining seconds to ServerManager, which starts the game timer.
	/// </summary>
	public static void GameStart (SFSObject dataObject)
	{
		long serverTime = dataObject.GetLong("ServerTime");
		int timeRemaning = dataObject.GetInt("Time");
		ServerManager.Instance.OnGameStart (serverTime, timeRemaning);
	}

	/// <summary>
	/// Shows the play countdown only to a local player who is waiting for the next game, returning
	/// at once otherwise. TIME is Time minus 1, clamped at 0 after the tick sounds. The timer fade
	/// uses 60 seconds, or 30 in a fast room.
	/// </summary>
	public static void countDownPlayGameWait(SFSObject dataObject)
	{
		if (!RoomScene.Instance.Players [0].IsWaiting) {
			return;
		}
		
		RoomScene.Instance._isPlaying = true;

		int TIME = dataObject.GetInt ("Time") - 1;

		if (TIME <= 4 && TIME > 0) {
			SoundManager.instance.Play (SoundManager.Channel.SFX2, "Tick_13db");
			RoomScene.Instance.roomAnimation.arrangeCard.doneButtonOnImage.gameObject.SetActive (true);
		} else if (TIME == 0) {
			SoundManager.instance.Play (SoundManager.Channel.SFX2, "TickLast_13db");
		}

		if (TIME < 0) {
			TIME = 0;
		}

		int MaxTIME = 60;

		if (RoomScene.Instance.isFastRoom) {
			MaxTIME = 30;
		}

		if (RoomScene.Instance.arrangeDone) {
			RoomScene.Instance.SetTimerAlpha (TIME, MaxTIME);

			// The resort button is hidden when 5 or fewer seconds remain or the local player is
			// waiting.
			if (TIME <= 5 || RoomScene.Instance.Players [0].IsWaiting) {
				RoomScene.Instance.reSortBtn.SetActive (false);
			} else {
				RoomScene.Instance.reSortBtn.SetActive (true);
			}
		} else if (RoomScene.Instance.roomAnimation.arrangeCard) {
			RoomScene.Instance.SetTimerAlpha (TIME, MaxTIME);
		} else if (RoomScene.Instance.Players [0].IsWaiting) {
			RoomScene.Instance.SetTimerAlpha (TIME, MaxTIME);
			RoomScene.Instance.reSortBtn.SetActive (false);
			RoomScene.Instance.SetActiveWaitPanel (false);
			RoomScene.Instance.SetActiveCountdown (true);
			RoomScene.Instance.timerText.text = StringDataManager.GetString ("INROOM", "WAITING_OTHERS_FINISH");
		}

		if (GlobalVariables.isTournament) {
			RoomScene.Instance.exitButton.SetActive (false);
		}
        
	}

	/// <summary>
	/// Updates the hot-time progress only when a RoomScene instance exists.
	/// </summary>
	public static void GetHotTimeEvent (SFSObject dataObject)
	{
		int HotTimeCurrent = dataObject.GetInt ("HotTimeCurrent");
		int HotTimeTarget = dataObject.GetInt ("HotTimeTarget");

		if (RoomScene.Instance != null) {
			RoomScene.Instance.hotTimeEventView.SetPlayCount (HotTimeCurrent, HotTimeTarget);
		}
	}

	/// <summary>
	/// Deals the local hand. It hides the round animation, removes earlier dealt card objects and
	/// starts distribution through a new EnterState bound to RoomStateManager.instance.
	/// </summary>
	public static void ShuffleCard(SFSObject dataObject)
	{
        Debug.Log("ShuffleCard");
        Debug.Log(dataObject.ToJson());
        isGetShuffle = true;
		if (RoomScene.Instance != null) {
			RoomScene.Instance.roundCountAni.Hide();
			RoomScene.Instance.roomAnimation.DestroyDistributeChild ();


			string[] cards = dataObject.GetUtfStringArray ("Cards");
            
			string str = string.Empty;

			for (int i = 0; i < cards.Length; i++) {
				str += cards [i] + " : ";
			}

			Assets.CapsaSusun.States.EnterState enterState = new Assets.CapsaSusun.States.EnterState (RoomStateManager.instance);
			enterState.StartDistribute (cards);

			RoomScene.Instance.SetActiveCountdown (false);
		}
	}

	/// <summary>
	/// Runs the same dealing path as ShuffleCard, using a fixed 13-entry card array instead of a
	/// payload.
	/// </summary>
	public static void TestShuffleCard()
	{
        isGetShuffle = true;
        if (RoomScene.Instance != null) {
			RoomScene.Instance.roundCountAni.Hide();
			RoomScene.Instance.roomAnimation.DestroyDistributeChild ();

            string[] cards = new string[] { "S6", "D7", "S10", "C9", "S4", "D8", "S5", "H8", "C10", "H9", "S3", "D1", "S12" };


			string str = string.Empty;

			for (int i = 0; i < cards.Length; i++) {
				str += cards [i] + " : ";
			}

			Assets.CapsaSusun.States.EnterState enterState = new Assets.CapsaSusun.States.EnterState (RoomStateManager.instance);
			enterState.StartDistribute (cards);

			RoomScene.Instance.SetActiveCountdown (false);
		}
	}

	/// <summary>
	/// Applies ready flags. Each ReadyPlayer entry is "playerID:flag". IDs of "-1" are skipped, a
	/// flag of "0" marks the player not done, and any other flag marks them done. For example,
	/// "57:1" sets IsDone on the slot holding player 57.
	/// </summary>
	public static void ReadyPlayerInfo(SFSObject dataObject)
	{
        Debug.Log(dataObject.ToJson());
		string[] readyPlayerInfo = dataObject.GetUtfStringArray ("ReadyPlayer");

		for(int i =0; i<readyPlayerInfo.Length;i++)
		{
			string[] readyPidx = readyPlayerInfo[i].Split(':');
			if(readyPidx[0]!="-1")
			{
				for(int j = 0; j < 4; j++) {
					int playerID = RoomScene.Instance.Players[j].PlayerID;
					if(int.Parse(readyPidx[0]) == playerID)
					{
						RoomScene.Instance.Players[j].IsDone = readyPidx[1] == "0" ? false : true;

						// Once the local player in slot 0 is marked done, its retry loop is
						// stopped.
						if (RoomScene.Instance.Players [0].IsDone) {
							RoomScene.Instance.StopRetryDone ();
						}


						// Remote players still arranging keep their random-move animation.
						if (j != 0 && !RoomScene.Instance.Players [j].IsDone) {
							RoomScene.Instance.roomAnimation.RandomMove (j);
						}

						RoomScene.Instance.Players[j].SetWaitingObject(true);
					}
				}
			}


		}



	}

	/// <summary>
	/// Restarts the room state machine in a fresh EnterState.
	/// </summary>
	public static void ArrangeResult()
	{
		RoomStateManager.instance.SwitchState (new Assets.CapsaSusun.States.EnterState (RoomStateManager.instance));
	}

	/// <summary>
	/// Hands the reshuffled card list to the arrange state.
	/// </summary>
	public static void ReSortCard(SFSObject dataObject)
	{
		string[] cards = dataObject.GetUtfStringArray ("Cards");

		RoomScene.Instance.roomAnimation.ChangeArrangeState (cards);
	}

	/// <summary>
	/// Shows a normal game result. A timeout result only updates coins and levels, clears the table
	/// and, in tournaments, shows the summary. Otherwise it unpacks RoundResult into per-round
	/// coin, win-type, hand and mission arrays for each participant, gives them to CardResultAni,
	/// and fills the summary from TotalResult.
	/// </summary>
	public static void GameResult (SFSObject dataObject)
	{
		Debug.Log ("GameResult: TIMEOUT_SALAHSUSUN " + dataObject.GetBool ("TimeoutSalahSusun"));
		Debug.Log (dataObject.ToJson());
		GlobalVariables.curResultType = GameResultType.Normal;

		string[] roundResult = dataObject.GetUtfStringArray ("RoundResult");
		string[] totalResult = dataObject.GetUtfStringArray ("TotalResult");

		RoomScene.Instance.SetActiveWaitPanel (false);
		int totalPlayer = 0;
		RoomScene.Instance.isPlaying = false;


		if (dataObject.GetBool ("TimeoutSalahSusun")) {
			RoomScene.Instance.timeOutPopup.gameObject.SetActive (true);

			RoomScene.Instance.SetActiveCountdown (false);
			RoomScene.Instance.roomAnimation.StopAllCoroutines ();

			// TotalResult fields used here: 0 player ID (-1 for empty), 4 hand money, 6 level-up
			// flag, 7 new level.
			for (int i = 0; i < totalResult.Length; i++) {
				string[] rewardStr = totalResult [i].Split (':');

				int playerNetID = int.Parse (rewardStr [0]);
				long handMoney = long.Parse (rewardStr [4]);

				int isLevel1 = int.Parse (rewardStr [6]);
				int getLevelResult = int.Parse (rewardStr [7]);

				if (playerNetID == -1) {
					continue;
				}

				for (int index = 0; index < 4; ++index) {
					if (playerNetID == RoomScene.Instance.Players [index].PlayerID) {
						if (isLevel1 == 1) {
							RoomScene.Instance.Players [index].SetLevel (getLevelResult);
						}

						RoomScene.Instance.Players [index].CoinLabel.text = CapsaUtilities.ConvertDisplayNumber (handMoney);
					}
				}

			}

			RoomScene.Instance.ClearRoom ();
			RoomScene.Instance.SetActiveWaitPanel (false);

			if (GlobalVariables.isTournament) {
				RoomScene.Instance.resultPopup.Show ();

				// totalPlayer is still 0 at this point, so the bonus label in the summary reads
				// "x2".
				bool receiveReward = SetNormalGameResult (totalResult, totalPlayer);
				if (!receiveReward) {
					RoomScene.Instance.SetActiveCountdown (false);
					RoomScene.Instance.SetActiveWaitPanel (true);
					RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
					RoomScene.Instance.timerText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
					RoomScene.Instance.resultPopup.StartRstDropAni (11);
				}
			}


			// The timeout path returns early, so no per-round animation runs.
			return;
		}

		if (RoomScene.Instance.roomAnimation.arrangeCard.gameObject.activeSelf) {
			RoomScene.Instance.roomAnimation.arrangeCard.Hide ();
		}

		RoomScene.Instance.SetActiveCountdown (false);
		RoomScene.Instance.resultPopup.Show ();

		// Only seated players who are not waiting count as participants. Each is marked done and
		// has its random movement stopped.
		for (int i = 0; i < 4; ++i) {
			if (RoomScene.Instance.Players [i].IsEmpty == false && RoomScene.Instance.Players [i].IsWaiting == false) {
				++totalPlayer;
				RoomScene.Instance.Players [i].SetWaitingObject (false);
				RoomScene.Instance.Players [i].IsDone = true;
				RoomScene.Instance.roomAnimation._playingRandom [i] = false;
			}
		}


		//add card
		if (!RoomScene.Instance.Players [0].IsWaiting) {
			int[] ArrPidx = new int[totalPlayer];
			string[] ArrRCards = new string[totalPlayer];
			string[] ArrResult = new string[totalPlayer];
			int[,] winTypes = new int[totalPlayer, 3];
			int[,] missionMultipliers = new int[totalPlayer, 3];
			int[,] Card_Type_res = new int[totalPlayer, 3];
			int[,] Nilai_Cuan_res = new int[totalPlayer, 3];//hands bonus
			Dictionary<int, int[]> CoinResult = new Dictionary<int, int[]>();// ArrPidx as Key The betting result is an array
			Dictionary<int, int[]> WinTypeResult = new Dictionary<int, int[]>();
			Dictionary<int, int[]> SpecialHandResult = new Dictionary<int, int[]>();
			Dictionary<int, int[]> MissionResult = new Dictionary<int, int[]>();
			int opponentCount = 0;
			// Each player is compared with every opponent, so opponentCount is totalPlayer minus 1
			// for 2 to 4 players. With fewer than 2 it stays 0 and no round entries are read.
			if(totalPlayer==2)opponentCount=1;
			else if(totalPlayer==3)opponentCount=2;
			else if(totalPlayer==4)opponentCount=3;

			// Unpacks the flat RoundResult array. Entries run round by round, opponentCount to a
			// round, so entry i * opponentCount + j is round i against opponent j. With 4
			// players that is 3 entries a round and 9 in all.
			for (int i = 0; i < 3; i++) {
				for (int j = 0; j < opponentCount; ++j) {
					int rndIdx = i * opponentCount + j;//which Round follow Player
					int PIDHand = j;
					string[] resRndCards = roundResult [rndIdx].Split(':');
					int rndCol = int.Parse( resRndCards[0] );
					// Each entry's fields: 0 round column 0 to 2, 1 and 2 the two player IDs, 3
					// the opponent's win type, 5 coin swing, 6 to 9 cards and results of each
					// side, 10 hand type, 11 mission multiplier. The first opponent's entry also
					// fills participant 0's cards and results, once per round.
					if ( PIDHand == 0)
					{
						ArrPidx[0] = int.Parse( resRndCards[1] );
						ArrPidx[1] = int.Parse( resRndCards[2] );
						winTypes[ 1, rndCol] = int.Parse( resRndCards[3] );
						ArrRCards[0] += resRndCards[6];
						ArrRCards[1] += resRndCards[8];
						ArrResult[0] += resRndCards[7];
						ArrResult[1] += resRndCards[9];
						// A win type of 1 gives the hand type and multiplier to participant 0 and
						// sets the opponent's to 1; any other win type does the reverse. Later
						// opponents only set their own values, and only when their win type is not
						// 1.
						if( winTypes[ 1, rndCol] == 1 )
						{
							Card_Type_res[ 0, rndCol] = int.Parse( resRndCards[10] );
							Card_Type_res[ 1, rndCol] = 1;
							missionMultipliers[ 0, rndCol] = int.Parse( resRndCards[11] );
							missionMultipliers[ 1, rndCol] = 1;
						}
						else
						{
							Card_Type_res[ 0, rndCol] = 1;
							Card_Type_res[ 1, rndCol] = int.Parse( resRndCards[10] );
							missionMultipliers[ 0, rndCol] = 1;
							missionMultipliers[ 1, rndCol] = int.Parse( resRndCards[11] );
						}
						// Participant 0's coin total for a round is the sum of field 5 over all
						// opponents, and each opponent gets its own value negated. Swings of 5 and
						// -2 in round 0 give participant 0 a total of 3, and the opponents -5 and
						// 2.
						Nilai_Cuan_res[ 0, rndCol] += int.Parse( resRndCards[5] );
						Nilai_Cuan_res[ 1, rndCol] = int.Parse( resRndCards[5] ) * -1;
					}
					else
					{
						int rndLoopJ = j + 1;
						ArrPidx[rndLoopJ] = int.Parse( resRndCards[2] );
						winTypes[ rndLoopJ, rndCol] = int.Parse( resRndCards[3] );
						ArrRCards[rndLoopJ] += resRndCards[8];
						ArrResult[rndLoopJ] += resRndCards[9];
						if( winTypes[ rndLoopJ, rndCol] != 1 )
						{
							Card_Type_res[ rndLoopJ, rndCol] = int.Parse( resRndCards[10] );
							missionMultipliers[ rndLoopJ, rndCol] = int.Parse( resRndCards[11] );
						}
						Nilai_Cuan_res[ 0, rndCol] += int.Parse( resRndCards[5] );
						Nilai_Cuan_res[ rndLoopJ, rndCol] = int.Parse( resRndCards[5] ) * -1;
					}
				}
			}

			//Result Arrangement
			for (int i = 0; i < 4; ++i) {
				int getPlayerID = RoomScene.Instance.Players [i].PlayerID;
				CoinResult.Remove( getPlayerID );
				WinTypeResult.Remove( getPlayerID );
				SpecialHandResult.Remove( getPlayerID );
				for( int j=0; j < ArrPidx.Length;++j )
				{
					if(ArrPidx[j]==getPlayerID)
					{
						int[] subtraction = new int[3];
						int[] rank = new int[3];
						int[] specialHand = new int[3];
						int[] mission = new int[3];
						for( int k = 2; k>-1; --k )
						{
							subtraction[k] = Nilai_Cuan_res[ j, k ];
							specialHand[k] = Card_Type_res[ j, k ];
							mission[k] = missionMultipliers[ j, k ];
							if (getPlayerID != ServerManager.Instance.PlayerData.PlayerID) {
								rank[k] = winTypes[ j, k ];
							}

						}

						CoinResult.Add( getPlayerID, subtraction );
						WinTypeResult.Add( getPlayerID, rank );
						SpecialHandResult.Add( getPlayerID, specialHand );
						MissionResult.Add( getPlayerID, mission );
                    }
				}
			}

			// ArrRCards entries are '.'-separated. If the first piece starts with "B", the player
			// is flagged through SetRoundSalah instead of showing card signs. The sign loop stops
			// one short of the split length, so the piece after the last '.' is not passed on.
			for( int k = 0; k<ArrRCards.Length;++k )
			{
				CardResultAni.Instance.SetRoundUserCoin(ArrPidx[k],CoinResult[ArrPidx[k]]);
				CardResultAni.Instance.SetRoundUserWinType(ArrPidx[k], WinTypeResult[ArrPidx[k]]);
				CardResultAni.Instance.SetRoundUserOdds(ArrPidx[k],ArrResult[k]);
				CardResultAni.Instance.SetSHandValue(ArrPidx[k], SpecialHandResult[ArrPidx[k]]);
				CardResultAni.Instance.SetMissValue(ArrPidx[k], MissionResult[ArrPidx[k]]);
				string[] resultSplit = ArrRCards[k].Split('.');
				if(resultSplit[0].Substring(0,1).Equals("B")){
					CardResultAni.Instance.SetRoundSalah(ArrPidx[k], true);
				}else{
					CardResultAni.Instance.SetRoundSalah(ArrPidx[k], false);
					for(int i=0; i<resultSplit.Length-1;i++){
						CardResultAni.Instance.SetCardSignString(ArrPidx[k],i,resultSplit[i]);
					}
				}
			}

			//Icon trophy
			CardResultAni.Instance.SetCardAniStart();
		}else{
			RoomScene.Instance.SetActiveCountdown(false);
		}

		// SetNormalGameResult reports whether the local player is among the results. If not, the
		// wait text is shown and the summary drop animation starts with 11.
		bool receiveResult = SetNormalGameResult (totalResult, totalPlayer);
		if (!receiveResult) {
			RoomScene.Instance.SetActiveCountdown (false);
			RoomScene.Instance.SetActiveWaitPanel (true);
			RoomScene.Instance.waitText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
			RoomScene.Instance.timerText.text = StringDataManager.GetString ("INROOM", "RESULT_WAIT");
			RoomScene.Instance.resultPopup.StartRstDropAni (11);
		}

	}

	/// <summary>
	/// Fills the normal result summary and returns whether the local player is in it. Each
	/// TotalResult entry holds: 0 player ID or "-1", 1 money, 2 a 0/1 flag, 3 the bonus player's
	/// ID, 4 hand money, 6 level-up flag, 7 level, and an optional 8 point. The first loop reads
	/// exactly four entries to count occupied results.
	/// </summary>
	private static bool SetNormalGameResult(string[] TotalResult, int totalplayer)
	{
		ResultSusunPopup resultPopup = RoomScene.Instance.resultPopup;

		int resultCount = 0;

		for(int i=0; i<4; i++)
		{
			resultPopup.Nickname[i].text = string.Empty;

			string[] rewardStr = TotalResult [i].Split (':');

			if (rewardStr [0] != "-1") {
				resultCount++;
			}
		}



		//Clear Array
		for(int j=0; j<4;j++){
			// Resets the popup's ID slots to -3 and -1 so slots not reused this round keep no
			// earlier player.
			resultPopup.ArrPidx [j] = -3;
			resultPopup.playerIDs [j] = -1;
		}

		long[] userMoney = new long[resultCount];
		int[] ArrPidx = new int[resultCount];

		int resultIndex = 0;
		bool containCurrent = false;

		// Non-empty entries are packed into consecutive popup indexes, so an empty entry between
		// two players leaves no gap.
		for(int i=0;i<TotalResult.Length;i++){
			string[] rewardStr = TotalResult[i].Split(':');
			long handMoney = long.Parse (rewardStr [4]);
			int isLevelUp = int.Parse (rewardStr [6]);
			int level = int.Parse (rewardStr [7]);
			int point = 0;
			if(rewardStr.Length > 8) {
				point = int.Parse (rewardStr [8]);
			}

			if(rewardStr[0] != "-1")
			{
				ArrPidx[resultIndex] = int.Parse (rewardStr[0]);

				resultPopup.playerIDs[resultIndex] = int.Parse (rewardStr [0]);


				if (ArrPidx [resultIndex] >= 0) {
					if (ArrPidx [resultIndex] == ServerManager.Instance.PlayerData.PlayerID) {
						containCurrent = true;
						resultPopup.Result [resultIndex].GetComponent<RectTransform> ().sizeDelta = new Vector2 (210, 200);
						resultPopup.Nickname [resultIndex].color = Color.yellow;
					} else {
						resultPopup.Result [resultIndex].GetComponent<RectTransform> ().sizeDelta = new Vector2 (185f, 176f);
						resultPopup.Nickname [resultIndex].color = Color.white;
					}

					// Field 1 is parsed twice as long, once for the popup's userMoney and once for
					// the local array.
					long playerMoney = long.Parse (rewardStr [1]);
					userMoney [resultIndex] = long.Parse (rewardStr [1]);

					// Centres the cards 190 apart with integer maths. With 3 results, (2*190)/2 is
					// 190, giving x = -190, 0, 190. With 4, 570/2 is 285, giving -285, -95, 95,
					// 285.
					resultPopup.Result [resultIndex].localPosition = new Vector3 ((resultCount - 1) * 190 / 2 * -1 + resultIndex * 190, -11, 0);
					resultPopup.Result [resultIndex].gameObject.SetActive (true);

					// A hand money of zero or less shows the bankrupt marker.
					if (handMoney <= 0) {
						resultPopup.Bankrupt [resultIndex].SetActive (true);
					} else {
						resultPopup.Bankrupt [resultIndex].SetActive (false);
					}

					for (int j = 0; j < 4; j++) {
						if (ArrPidx [resultIndex] == RoomScene.Instance.Players [j].PlayerID) {
							if (ArrPidx [resultIndex] == ServerManager.Instance.PlayerData.PlayerID) {
								resultPopup.Nickname [resultIndex].color = Color.yellow;
							} else {
								resultPopup.Nickname [resultIndex].color = Color.white;
							}

							resultPopup.Nickname [resultIndex].text = RoomScene.Instance.Players [j].NameLabel.text;
							resultPopup.ProfilePicture [resultIndex].texture = RoomScene.Instance.Players [j].Photo.material.mainTexture;
						}
					}

					resultPopup.Score [resultIndex].rectTransform.localPosition = new Vector3 (0, 0, 0);


					resultPopup.ArrPidx [resultIndex] = ArrPidx [resultIndex];
					resultPopup.userMoney [resultIndex] = playerMoney;
					resultPopup.islvlup [resultIndex] = isLevelUp;
					resultPopup.point [resultIndex] = point;
					resultPopup.userLevel [resultIndex] = level;
					resultPopup.userHandMoney [resultIndex] = handMoney;

					byte isSalahSusun = byte.Parse (rewardStr [2]);

					if (isSalahSusun == 1) {
						resultPopup.SalahPannel [resultIndex].SetActive (true);
					}

					int PlayerIdBonus = int.Parse (rewardStr [3]);

					// The bonus panel shows only on the entry whose own ID equals field 3. It
					// reads "x4" when 4 players took part and "x2" otherwise.
					if (PlayerIdBonus == ArrPidx [resultIndex]) {
						resultPopup.BonusPannel [resultIndex].SetActive (true);
						resultPopup.BonusText [resultIndex].text = totalplayer == 4 ? "x4" : "x2";
					}
				}

				++resultIndex;
			}
		}

		return containCurrent;
	}

	/// <summary>
	/// Shows a dragon result. It stops play, hides the arrange and countdown UI, opens the result
	/// popup with the dragon cards and modifier, and fills the rows through SetDragonResult.
	/// </summary>
	public static void DragonResult(SFSObject dataObject)
	{
        GlobalVariables.curResultType = GameResultType.Dragon;

        RoomScene.Instance.isPlaying = false;

		Debug.Log (dataObject.ToJson ());

		if (RoomScene.Instance.roomAnimation.arrangeCard.gameObject.activeSelf) {
			RoomScene.Instance.roomAnimation.arrangeCard.Hide ();
		}

		RoomScene.Instance.SetActiveCountdown(false);
		RoomScene.Instance.SetActiveWaitPanel(false);

		int DragonModifier = dataObject.GetInt ("DragonModifier");
		string[] dragonCards = dataObject.GetUtfStringArray ("DragonCards");
		string[] totalResult = dataObject.GetUtfStringArray ("TotalResult");

		RoomScene.Instance.resultPopup.Show ();

		RoomScene.Instance.resultPopup.SetDragonCard (dragonCards);
		RoomScene.Instance.resultPopup.SetDIRank (DragonModifier);

		RoomScene.Instance.reSortBtn.SetActive (false);

		SetDragonResult (totalResult);
	}

	/// <summary>
	/// Fills the dragon result rows. Fields: 0 player ID, 1 money, 2 outcome (see the switch), 3
	/// points, 4 level-up flag, 5 level, and an optional 6 dragon point. The first entry's player
	/// sets the gender shown on the popup.
	/// </summary>
	private static void SetDragonResult (string[] TotalResult)
	{
		ResultSusunPopup resultPopup = RoomScene.Instance.resultPopup;

		int resultCount = -1;

		for (int i = 0; i < 4; i++) {
			resultPopup.DrNickname [i].text = string.Empty;

			string[] rewardStr = TotalResult [i].Split (':');

			if (i == 0) {
				for (int j = 0; j < 4; j++) {
					if (RoomScene.Instance.Players [j].PlayerID == int.Parse (rewardStr [0])) {
						resultPopup.SetDIGender (RoomScene.Instance.Players [j].Gender);
					}
				}
			}

			if (rewardStr [0] != "-1") {
				resultCount++;
			}
		}

		for (int j = 0; j < 4; j++) {
			resultPopup.ArrPidx [j] = -3;
			resultPopup.playerIDs [j] = -1;
		}

		int resultIndex = 0;
		for (int i = 0; i < TotalResult.Length; i++) {
			string[] rewardStr = TotalResult [i].Split (':');

			int id = int.Parse (rewardStr [0]);

			long point = long.Parse (rewardStr [3]);

			int isLevelUp = int.Parse (rewardStr [4]);

			int level = int.Parse (rewardStr [5]);

			int dragonPoint = 0;
			if (rewardStr.Length > 6) {
				dragonPoint = int.Parse (rewardStr [6]);
			}

			// An entry with ID -1 writes -1 at the current index but does not advance it, so the
			// next player overwrites that slot.
			resultPopup.playerIDs [resultIndex] = id;

			if (id == -1) {
				continue;
			}


			resultPopup.normalResultPannel.SetActive(false);
			resultPopup.dragonResultPannel.SetActive(true);
			resultPopup.instantImg.gameObject.SetActive (false);
			resultPopup.dragonPn.SetActive (true);

			long DRplayerMoney = long.Parse (rewardStr [1]);
			resultPopup.userMoney [resultIndex] = DRplayerMoney;
			resultPopup.point [resultIndex] = dragonPoint;

			// Resetting the bankrupt marker and showing the result row both apply only to indexes
			// above 0. Index 0 keeps whatever state it had.
			if (resultIndex > 0) {
				resultPopup.DrBankrupt [resultIndex].SetActive (false);
			}

			resultPopup.DrScore [resultIndex].rectTransform.localPosition = new Vector3 (0, 0, 0);

			switch (int.Parse (rewardStr [2])) // 0 - lose, 1 - win, 2 - bankrupt
			{
			case 0:
				resultPopup.DrScore [resultIndex].text = "-" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			case 1:
				resultPopup.DrScore [resultIndex].text = "+" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			case 2:
				resultPopup.DrBankrupt [resultIndex].SetActive (true);
				resultPopup.DrScore [resultIndex].text = "-" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			}

			if (resultIndex > 0) {
				resultPopup.DrResult [resultIndex].gameObject.SetActive (true);
			}

			// Nickname colours are set at the slot index m. Name, picture, level data and the
			// frame or rank visuals are copied to the result index of the matching player.
			for (int m = 0; m < 4; m++) {
				if (RoomScene.Instance.Players [m].IsEmpty || RoomScene.Instance.Players [m].PlayerID == -1) {
					continue;
				}

				if (RoomScene.Instance.Players [m].PlayerID == ServerManager.Instance.PlayerData.PlayerID) {
					resultPopup.DrNickname [m].color = Color.yellow;
				} else {
					resultPopup.DrNickname [m].color = Color.white;
				}

				if (RoomScene.Instance.Players [m].PlayerID == id) {
					resultPopup.ArrPidx [resultIndex] = RoomScene.Instance.Players [m].PlayerID;

					resultPopup.DrNickname [resultIndex].text = RoomScene.Instance.Players [m].NameLabel.text;
					resultPopup.DrProfilePicture [resultIndex].texture = RoomScene.Instance.Players [m].Photo.material.mainTexture;
					resultPopup.islvlup [resultIndex] = isLevelUp;
					resultPopup.userLevel [resultIndex] = level;
					resultPopup.userHandMoney [resultIndex] = point;

					if (RoomScene.Instance.Players [m].frame.gameObject.activeSelf) {
						resultPopup.DrFrames [resultIndex].gameObject.SetActive (true);
						resultPopup.DrFrames [resultIndex].sprite = RoomScene.Instance.Players [m].frame.sprite;

						if (RoomScene.Instance.Players [m].rankBG.gameObject.activeSelf) {
							resultPopup.DrRankBG [resultIndex].gameObject.SetActive (true);
							resultPopup.DrRankBG [resultIndex].sprite = RoomScene.Instance.Players [m].rankBG.sprite;
							resultPopup.DrRankText [resultIndex].text = RoomScene.Instance.Players [m].rankText.text;
						} else {
							resultPopup.DrRankBG [resultIndex].gameObject.SetActive (false);
						}
					} else {
						resultPopup.DrFrames [resultIndex].gameObject.SetActive (false);
					}


					break;
				}
			}

			++resultIndex;
		}
	}

	/// <summary>
	/// Shows an instant-win result in the same way as DragonResult, but with the winning cards
	/// only, and starts the summary drop animation with 1.
	/// </summary>
	public static void InstantWinResult (SFSObject dataObject)
	{
        GlobalVariables.curResultType = GameResultType.Instant;

        RoomScene.Instance.isPlaying = false;

		string[] InstantWinCards = dataObject.GetUtfStringArray ("InstanWinCards");
		string[] totalResult = dataObject.GetUtfStringArray ("TotalResult");

		if (RoomScene.Instance.roomAnimation.arrangeCard.gameObject.activeSelf) {
			RoomScene.Instance.roomAnimation.arrangeCard.Hide ();
		}

		RoomScene.Instance.SetActiveCountdown(false);
		RoomScene.Instance.SetActiveWaitPanel(false);

		RoomScene.Instance.resultPopup.Show ();
		RoomScene.Instance.resultPopup.SetDragonCard (InstantWinCards);

		RoomScene.Instance.reSortBtn.SetActive (false);

		SetInstantResult (totalResult);

		Debug.Log ("startRstDropAni");
		RoomScene.Instance.resultPopup.StartRstDropAni (1);
	}


	/// <summary>
	/// Fills instant-win rows. The layout is one field longer than the dragon one: 3 is the instant
	/// rank, 4 points, 5 level-up flag, 6 level, and an optional 7 dragon point. The first entry's
	/// rank and its player's gender set the popup's rank and gender.
	/// </summary>
	private static void SetInstantResult(string[] TotalResult)
	{
		Debug.Log("SetInstantResult");
		RoomScene.Instance.reSortBtn.SetActive (false);

		ResultSusunPopup resultPopup = RoomScene.Instance.resultPopup;

		int resultCount = -1;

		for (int i = 0; i < 4; i++) {
			resultPopup.DrNickname [i].text = string.Empty;

			string[] rewardStr = TotalResult [i].Split (':');

			if (i == 0) {
				for (int j = 0; j < 4; j++) {
					if (RoomScene.Instance.Players [j].PlayerID == int.Parse (rewardStr [0])) {
						resultPopup.SetDIRank (int.Parse (rewardStr [3]));
						resultPopup.SetDIGender (RoomScene.Instance.Players [j].Gender);
					}
				}
			}

			if (rewardStr [0] != "-1") {
				resultCount++;
			}
		}

		for (int j = 0; j < 4; j++) {
			resultPopup.ArrPidx [j] = -3;
			resultPopup.playerIDs [j] = -1;
		}


		int resultIndex = 0;
		for (int i = 0; i < TotalResult.Length; i++) {
			string[] rewardStr = TotalResult [i].Split (':');

			int id = int.Parse (rewardStr [0]);

			long point = long.Parse (rewardStr [4]);

			int isLevelUp = int.Parse (rewardStr [5]);

			int level = int.Parse (rewardStr [6]);

			int dragonPoint = 0;
			if (rewardStr.Length > 7) {
				dragonPoint = int.Parse (rewardStr [7]);
			}

			resultPopup.playerIDs [resultIndex] = id;

			if (id == -1) {
				continue;
			}


			// Uses the normal result panel with the instant image, where the dragon path uses the
			// dragon panel.
			resultPopup.normalResultPannel.SetActive(true);
			resultPopup.dragonResultPannel.SetActive(false);
			resultPopup.instantImg.gameObject.SetActive (true);
			resultPopup.dragonPn.SetActive (false);

			long DRplayerMoney = long.Parse (rewardStr [1]);
			resultPopup.userMoney [resultIndex] = DRplayerMoney;
			resultPopup.point [resultIndex] = dragonPoint;

			if (resultIndex > 0) {
				resultPopup.DrBankrupt [resultIndex].SetActive (false);
			}

			resultPopup.DrScore [resultIndex].rectTransform.localPosition = new Vector3 (0, 0, 0);

			switch (int.Parse (rewardStr [2])) // 0 - lose, 1 - win, 2 - bankrupt
			{
			case 0:
				resultPopup.DrScore [resultIndex].text = "-" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			case 1:
				resultPopup.DrScore [resultIndex].text = "+" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			case 2:
				resultPopup.DrBankrupt [resultIndex].SetActive (true);
				resultPopup.DrScore [resultIndex].text = "-" + CapsaUtilities.ConvertDisplayNumber (DRplayerMoney);
				break;
			}

			// The title image comes from the rank of the entry at index 0, offset by 1: rank 2
			// picks instantTitleResList[1].
			if (resultIndex == 0) {
				resultPopup.instantImg.sprite = resultPopup.instantTitleResList [int.Parse (rewardStr [3]) - 1];
				resultPopup.instantImg.SetNativeSize ();
			}

			if (resultIndex > 0) {
				resultPopup.DrResult [resultIndex].gameObject.SetActive (true);
			}

			for (int m = 0; m < 4; m++) {
				if (RoomScene.Instance.Players [m].IsEmpty || RoomScene.Instance.Players [m].PlayerID == -1) {
					continue;
				}

				if (RoomScene.Instance.Players [m].PlayerID == ServerManager.Instance.PlayerData.PlayerID) {
					resultPopup.DrNickname [m].color = Color.yellow;
				} else {
					resultPopup.DrNickname [m].color = Color.white;
				}

				if (RoomScene.Instance.Players [m].PlayerID == id) {
					resultPopup.ArrPidx [resultIndex] = RoomScene.Instance.Players [m].PlayerID;

					resultPopup.DrNickname [resultIndex].text = RoomScene.Instance.Players [m].NameLabel.text;
					resultPopup.DrProfilePicture [resultIndex].texture = RoomScene.Instance.Players [m].Photo.material.mainTexture;
					resultPopup.islvlup [resultIndex] = isLevelUp;
					resultPopup.userLevel [resultIndex] = level;
					resultPopup.userHandMoney [resultIndex] = point;

					if (RoomScene.Instance.Players [m].frame.gameObject.activeSelf) {
						resultPopup.DrFrames [resultIndex].gameObject.SetActive (true);
						resultPopup.DrFrames [resultIndex].sprite = RoomScene.Instance.Players [m].frame.sprite;

						if (RoomScene.Instance.Players [m].rankBG.gameObject.activeSelf) {
							resultPopup.DrRankBG [resultIndex].gameObject.SetActive (true);
							resultPopup.DrRankBG [resultIndex].sprite = RoomScene.Instance.Players [m].rankBG.sprite;
							resultPopup.DrRankText [resultIndex].text = RoomScene.Instance.Players [m].rankText.text;
						} else {
							resultPopup.DrRankBG [resultIndex].gameObject.SetActive (false);
						}
					} else {
						resultPopup.DrFrames [resultIndex].gameObject.SetActive (false);
					}

					break;
				}
			}

			++resultIndex;
		}
	}

	/// <summary>
	/// Adds a room chat message unless the sender is blocked. The local player's own message clears
	/// the chat loading icon. A bubble is shown at the sender's seat, but not for seat 0, which
	/// also covers senders not found in any slot.
	/// </summary>
	public static void getRoomMessage(SFSObject dataObject)
	{     
		ChatPopup chatPopup = PopupManager.Instance.GetPopup ("ChatPopup") as ChatPopup;

		int senderID = dataObject.GetInt("SenderID");
		if(!ServerManager.Instance.BlockedChatID.Contains(senderID)) {
			string nickname = dataObject.GetUtfString("nick");
			string time = dataObject.GetUtfString("Time");
			string msg= dataObject.GetUtfString("msg");

			if (senderID == ServerManager.Instance.PlayerID) {
				chatPopup.LoadingIcon.SetActive (false);
			}

			chatPopup.NewMessage(time,nickname,msg);

			int seatNo = 0;
			foreach(PlayerObject player in RoomScene.Instance.Players)
			{
				if (player.PlayerID == senderID) {
					seatNo = player.Seat;
					break;
				}
			}
			if (seatNo != 0) {
				RoomScene.Instance.ShowChatBubble (seatNo, msg);
			}
		}
	}

	/// <summary>
	/// Plays a blocked-checked emoticon on the slot given by the sender's Seat, used directly as
	/// the Players index.
	/// </summary>
	public static void getRoomExpresion(SFSObject dataObject)
	{
		int senderID = dataObject.GetInt("SenderID");
		if(!ServerManager.Instance.BlockedChatID.Contains(senderID)) {
			int expresionID= dataObject.GetInt("ExpresionID");
			int seat = RoomScene.Instance.GetPlayerInRoom (senderID).Seat;
			RoomScene.Instance.Players [seat].PlayEmoticon (expresionID);
		}
	}

	/// <summary>
	/// Fills the invite list. On error it shows the first error message. Otherwise each user's data
	/// sits under its ID as a string key, and the no-player notice shows only for an empty list.
	/// </summary>
	public static void GetUser(SFSObject dataObject)
	{
		if (dataObject.ContainsKey ("ErrorCode")) {
			string msg = dataObject.GetUtfStringArray ("ErrorMessage") [0];

			PopupManager.Instance.ShowNotificationPopup (msg);
		} else {
			int[] users = dataObject.GetIntArray ("UserList");
			InvitePopup popup = PopupManager.Instance.GetPopup ("InvitePopup", false) as InvitePopup;

			if (users.Length > 0) {
				popup.NoPlayerNotification.gameObject.SetActive (false);
			} else {
				popup.NoPlayerNotification.gameObject.SetActive (true);
			}

			for (int i = 0; i < users.Length; i++) {
				ISFSObject userData = dataObject.GetSFSObject (users [i].ToString ());
				int id = userData.GetInt ("user_id");
				int gender = userData.GetInt ("Gender");
				int level = userData.GetInt ("Lvl");
				string nickname = userData.GetUtfString ("nick");
				bool isTournament = userData.GetBool ("IsTournament");
				Debug.Log (isTournament);
				int grade = userData.GetInt("LeagueGrade");
				int division = userData.GetInt ("LeagueDivision");

				popup.AddNewProfileObject (id, gender, nickname, level, grade, division);
			}

			popup.LoadingIcon.SetActive (false);
		}
	}

    /// <summary>
    /// SceneManager in this method resolves to a type exposing CurrentScene, not
    /// UnityEngine.SceneManagement.SceneManager, which this file names in full where it needs the
    /// active scene name. The friend list is refreshed only while the friends scene is current.
    /// </summary>
    public static void UpdateFriendList(SFSObject dataObject)
    {
        Debug.Log(SceneManager.CurrentScene.GetType() == typeof(FriendsScene));
        if (SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
        {
            FriendsScene fs = SceneManager.CurrentScene as FriendsScene;
            fs.OnFriendListTab(true, true);
        }

    }


    /// <summary>
    /// The pending request count drops by one in any scene. The request window closes only in the
    /// friends scene.
    /// </summary>
    public static void DeleteFriendRequest(SFSObject dataObject)
    {
        ServerManager.Instance.FriendRequest--;
        if (SceneManager.CurrentScene.GetType() == typeof(FriendsScene))
        {
            FriendsScene fs = SceneManager.CurrentScene as FriendsScene;
            fs.ShowFriendRequestWindow(false);
        }
    }

	/// <summary>
	/// Shows an incoming game invite. Invites are ignored while a web view popup is open. The
	/// BlockInvite preference must be 1, which is also its default when the key is missing. Invites
	/// are also skipped inside RoomScene and while a receive-invite popup is already open.
	/// </summary>
	public static void InviteToGame(SFSObject dataObject)
	{
		if (PopupManager.Instance.IsShowPopups ("WebViewPopup") || PopupManager.Instance.IsShowPopups("NewWebViewPopup")) {
			return;
		}

		if (PlayerPrefs.GetInt ("BlockInvite", 1) == 1) {
			if (dataObject.ContainsKey ("ErrorCode")) {
				string msg = dataObject.GetUtfStringArray ("ErrorMessage") [0];

				PopupManager.Instance.ShowNotificationPopup (msg);
			} else {

				if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name != "RoomScene") {
					ReceiveInvitePopup getPopup = PopupManager.Instance.GetPopup("ReceiveInvitePopup", false) as ReceiveInvitePopup;
					bool isShow = true;
					if (getPopup != null && getPopup.gameObject.activeSelf) {
						isShow = false;
					}

					if (isShow) {
						InviteToGameData data = new InviteToGameData ();
						data.userID = dataObject.GetInt ("user_id");
						data.level = dataObject.GetInt ("Lvl");
						data.gender = dataObject.GetInt ("Gender");
						data.roomKey = dataObject.GetInt ("RoomKey");
						data.nickname = dataObject.GetUtfString ("nick");
						data.host = dataObject.GetUtfString ("GameServerAddress");
						data.baseBet = dataObject.GetLong ("BaseBet");
						data.hasMission = dataObject.GetBool ("HasMission");
						data.hiddenRoom = dataObject.GetBool ("IsVip");
						data.isFriend = dataObject.GetBool ("IsFriend");
						data.isFast = dataObject.GetBool ("FastRoom");

						data.isTournament = dataObject.GetBool ("IsTournament");
						Debug.Log (data.isTournament);
						// The room key and server address are stored before the scene check. In
						// the tutorial scene no popup opens, but these values are still replaced.
						ServerManager.Instance.CurrentRoomKey = data.roomKey;
						ServerManager.Instance.gameServerIP = data.host;

						if (data.isTournament) {
							if(SceneManager.CurrentSceneName != "TutorialScene"){
								PopupManager.Instance.ShowReceiveInviteTournamentPopup(data);
							}
						} else {
							if(SceneManager.CurrentSceneName != "TutorialScene"){
								PopupManager.Instance.ShowReceiveInvitePopup(data);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Updates the room mission ID and its multiplier.
	/// </summary>
	public static void Mission(SFSObject dataObject)
	{
		int MissionID = dataObject.GetInt ("MissionID");
		int MissionObtain = dataObject.GetInt ("MissionObtain");

		RoomScene.Instance.SetMission (MissionID, MissionObtain);
	}

	/// <summary>
	/// Closes the decoration popup if open, then shows the payload's first ErrorMessage entry. The
	/// payload is read for that key in every case.
	/// </summary>
	public static void buyDeco(SFSObject dataObject)
	{
		DecorationPopup popup = PopupManager.Instance.GetPopup ("DecorationPopup", false) as DecorationPopup;
		if (popup != null) {
			popup.LoadingIcon.SetActive (false);
			popup.Hide ();
		}
		PopupManager.Instance.ShowNotificationPopup (dataObject.GetUtfStringArray ("ErrorMessage") [0]);
	}

	/// <summary>
	/// Closes the decoration popup and hands the sender, recipient list, coins and item ID to the
	/// room.
	/// </summary>
	public static void getDeco(SFSObject dataObject)
	{
		DecorationPopup popup = PopupManager.Instance.GetPopup ("DecorationPopup", false) as DecorationPopup;
		if (popup != null) {
			popup.LoadingIcon.SetActive (false);
			popup.Hide ();
		}

		int DecoID= dataObject.GetInt("DecoID");
		int SenderID= dataObject.GetInt("SenderID");
		int[] UserList = dataObject.GetIntArray("UserList") ; 
		long Coins =  dataObject.GetLong("Coins") ;
		RoomScene.Instance.GiveDecorationItem (SenderID, UserList, Coins, DecoID);

	}

	/// <summary>
	/// Marks bankruptcy and starts the bankrupt leave, only while RoomScene is active.
	/// </summary>
	public static void BankruptLeave ()
	{
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "RoomScene")
		{
			RoomScene.Instance.isBankrupt = true;
			RoomScene.Instance.BankruptLeave(4);
		}
	}
}
