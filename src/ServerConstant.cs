/*
 * Declares the constants and plain data holders that the rest of the program shares for its
 * server-related work. ServerConstant gathers string keys and command names, plus small integer
 * codes for missions, rewards and room-search filters. ServerInfo turns a protocol, address and
 * port into a URL string, and ServerAddressInfo groups six of these endpoints. GetVersionData
 * nests a ServerAddressInfo and a SignupBonusData, so one object carries version, maintenance and
 * endpoint data together. ServerEvents exposes static callback slots that any code can assign and
 * invoke. The remaining classes are field-only records with no behaviour of their own.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.Events;

/// <summary>
/// Every member is a const, so C# copies each literal into the code that reads it when that code is
/// compiled. Changing a value here therefore takes effect only in assemblies that are rebuilt. The
/// class is not static and has no instance members, so constructing it yields an object with
/// nothing in it.
/// </summary>
public class ServerConstant
{

	#region PARAMETER FIELDS

	/// <summary>
	/// This is the only float here, and the code gives no unit for the value 10. No other member of
	/// this file reads it.
	/// </summary>
	public const float _pingponginterval = 10f;

	/// <summary>
	/// Keys are compared as exact, case-sensitive strings, so the string value is what matters, not
	/// the constant's name. Most values are PascalCase, but later groups use snake_case ("user_id",
	/// "msg_id") or a lower-case first letter ("isWaitNextGame", "getHotTime"). Always go through
	/// the constant instead of retyping the literal.
	/// </summary>
	public const string TEST_TICK         = "TestTick";
	public const string USER_DATA         = "UserData";
	public const string USER_LIST         = "UserList";
	public const string USER_ID           = "user_id";
	public const string COINS             = "Coins";
	/// <summary>
	/// The value is the short "nick", not "Nickname". MY_NICKNAME further down is a separate key,
	/// "my_nick".
	/// </summary>
	public const string NICKNAME          = "nick";
	public const string GENDER              = "Gender";
	public const string EXP                 = "Exp";
	public const string LEVEL               = "Lvl";
	public const string IS_ONLINE           = "IsOnline";
	public const string IS_GUEST            = "IsGuest";
	public const string IS_PLAYING_GAME     = "IsPlayingGame";
	public const string UPDATE_USER_DATA    = "UpdateUserData";
	public const string TOTAL_DIAMOND       = "TotalDiamond";
	public const string IS_VIP              = "IsVip";

	// User Avartar ( My Coin V3 )
	public const string ID                  = "Id";
	public const string VIP_GRADE           = "VipGrade";

	// keep alive	
	public const string KEEP_ALIVE			= "KeepAlive";
	/// <summary>
	/// TIME ("Time") and SERVER_TIME ("ServerTime") are separate keys, even though both names
	/// mention time.
	/// </summary>
	public const string TIME				= "Time";
	
	// 서버 접속에 대한 서버 주소와 포트 정보들...
	public const string GAME_SERVER_HOST    = "GameServerAddress";
	public const string IS_SUCCESS          = "IsSuccess";
	public const string STOP_RECONNECT		= "StopReconnect";
	public const string SERVER_TIME			= "ServerTime";
	
	public const string BASE_BET			= "BaseBet";
	public const string GET_TIMESTAMP		= "GetTimeStamp";

	// Friend- 친구들간의 메시지 전닯, 친구 요청 등등...
	public const string IS_FRIEND               = "IsFriend";
	public const string TOTAL_FRIENDS           = "TotalFriends";
	public const string SENDER_ID               = "SenderID";
	/// <summary>
	/// "msg" differs from MESSAGE_LIST's "msgs" by a single trailing letter, so a typo here
	/// silently selects the other key.
	/// </summary>
	public const string MESSAGE                 = "msg";

	// 채팅 메시지
	public const string EXPRESION_ID            = "ExpresionID";

	//  친구 요청 처리 상태
	public const string IS_APPROVED				= "IsApproved";

	//  친구 신청, 수락 요청 프로토콜 명령어들...
	public const string ADD_FRIEND_REQUEST       = "AddFriendRequest";
	public const string GET_FRIEND_REQUEST       = "GetFriendRequest";
	public const string RESULT_FRIEND_REQUEST    = "ResultFriendRequest";
	public const string LIST_MY_FRIENDS          = "ListMyFriends";
	public const string DELETE_FRIEND			 = "DeleteFriend";
	public const string SEARCH_USER				 = "SearchUser";
	public const string ACCEPT_ALL_FRIEND_REQUEST = "AcceptAllFriendRequest";
	public const string APPROVED_FRIEND_REQUEST = "ApprovedFriendRequest";

	// 친구 신청 대상이 되는 사용자 계정
	public const string TARGET_ID                = "TargetID";

	public const string ROOM_KEY                 = "RoomKey";
	public const string IS_ROOM_DELETED          = "IsRoomDeleted";

	public const string MINIMUM_RANGE            = "MinimumRange";
	public const string MAXIMUM_RANGE            = "MaximumRange";

	public const string TOTAL_ROOMS              = "TotalRooms";
	public const string ROOM_INFO_CHANGED        = "RoomInfoChanged";

	public const string CREATE_ROOM             = "CreateRoom";
	public const string FIND_ROOM               = "FindRoom";
	public const string JOIN_ROOM               = "JoinRoom";
	public const string LIST_ROOM_KEYS          = "ListRoomKeys";
	public const string CHECK_IS_IN_GAME_ROOM   = "CheckIsInGameRoom";
	public const string EXIT_FIND_ROOM			= "ExitFindRoom";

	public const string HAS_MISSION             = "HasMission";
	public const string ROOM_TO_ENTER           = "RoomToEnter";
	/// <summary>
	/// The constant name is plural ("USERS"), but the value is "TotalUserInRoom" with a singular
	/// "User". Code that builds this key by hand from the name would miss it.
	/// </summary>
	public const string TOTAL_USERS_IN_ROOM     = "TotalUserInRoom";
	public const string IS_ROOM_PLAYING         = "IsRoomPlaying";

	public const string FRIEND_ROOM_ONLY        = "FriendRoomOnly";
	
	public const string MISSION_TYPE		    = "MissionType";
	
	public const string FAST_ROOM 				= "FastRoom"; //2015.5.28-1-to add fast room
	
	/// <summary>
	/// The value reads "SearchSpeedType" whatever the constant is called. The integer families
	/// whose names match these two search keys are ROOM_SPEED_TYPE_* and ROOM_CAPACITY_TYPE_*, near
	/// the end of the class.
	/// </summary>
	public const string SEARCH_SPPED_TYPE = "SearchSpeedType";
	public const string SEARCH_CAPACITY_TYPE = "SearchCapacityType";

	public const string PLAY_NOW				= "PlayNow";

	public const string ROOM_NOT_LIKE_REQUEST = "RoomNotLikeRequest";
	public const string ROOM_AVAILABLE_CHANGED = "RoomAvailableChanged";
	public const string TOTAL_ROOM_AVAILABLE = "TotalRoomAvailable";
	public const string ROOM_AVAILABLE_CLASS = "RoomAvailableClass";
	public const string ROOM_UPDATE_TIME = "RoomUpdateTime"; // 서버에서 방 정보 업데이트한 시간 ( millisecond )

	public const string IS_TOURNAMENT = "IsTournament";
	public const string JOIN_TOURNAMENT = "JoinTournament";
	public const string TOURNAMENT_GRADE = "TournamentGrade";


	// 게임방에 입장하는 유저들 중 4명의 유저에 대한 정보 가져오기..
	public const string USER_SEAT_1             = "UserSeat1";
	public const string USER_SEAT_2             = "UserSeat2";
	public const string USER_SEAT_3             = "UserSeat3";
	public const string USER_SEAT_4             = "UserSeat4";

	public const string NICKNAME_SEAT_1         = "NicknameSeat1";
	public const string NICKNAME_SEAT_2         = "NicknameSeat2";
	public const string NICKNAME_SEAT_3         = "NicknameSeat3";
	public const string NICKNAME_SEAT_4         = "NicknameSeat4";
	public const string GENDER_SEAT_1         = "GenderSeat1";
	public const string GENDER_SEAT_2         = "GenderSeat2";
	public const string GENDER_SEAT_3         = "GenderSeat3";
	public const string GENDER_SEAT_4         = "GenderSeat4";
	public const string LEVEL_SEAT_1         = "LevelSeat1";
	public const string LEVEL_SEAT_2         = "LevelSeat2";
	public const string LEVEL_SEAT_3         = "LevelSeat3";
	public const string LEVEL_SEAT_4         = "LevelSeat4";

	/// <summary>
	/// Per-seat families do not share one naming pattern. Some use "&lt;Field&gt;Seat&lt;n&gt;"
	/// ("NicknameSeat2"), while others put the number straight after the field ("VipGrade2",
	/// "LeagueGrade2", "Rank2", "LastPlayingCard2"). Building a key as prefix plus number must use
	/// the prefix of that exact family.
	/// </summary>
	public const string VIP_GRADE_1 = "VipGrade1";
	public const string VIP_GRADE_2 = "VipGrade2";
	public const string VIP_GRADE_3 = "VipGrade3";
	public const string VIP_GRADE_4 = "VipGrade4";

	public const string ROOM_CREATOR				= "Creator";
    
	// 게임방에 대한 데이터 읽기.
	public const string CURRENT_ROOM_INFO       = "CurrentRoomInfo";
	public const string CAN_INVITE_PLAYER       = "CanInvitePlayer";   // 초대가능 여부
	
	// ROOM 정보
	public const string GET_ALL_ROOM_PARAMS     = "GetAllRoomParams";
	public const string BEGINNER_ROOM           = "BeginnerRoom";   // 노말방
	public const string EXPERT_ROOM             = "ExpertRoom";     // 그랜드방
	public const string MASTER_ROOM             = "MasterRoom";     // 마스터방
	/// <summary>
	/// The value is spelled "RecomandedRoom". Lookups must use that exact text, which is another
	/// reason to reference the constant rather than type the word.
	/// </summary>
	public const string RECOMMENDED_ROOM        = "RecomandedRoom"; // 추천방 
	public const string MINIMUM_HAND_COIN       = "MinHandCoin";    // 손에 가지고 있는 최소 코인......
	public const string ROOM_LIST               = "RoomList";

	// League Info...

	public const string LEAGUE_GRADE_1          = "LeagueGrade1";
	public const string LEAGUE_GRADE_2          = "LeagueGrade2";
	public const string LEAGUE_GRADE_3          = "LeagueGrade3";
	public const string LEAGUE_GRADE_4          = "LeagueGrade4";

	public const string LEAGUE_DIVISION_1       = "LeagueDivision1";
	public const string LEAGUE_DIVISION_2       = "LeagueDivision2";
	public const string LEAGUE_DIVISION_3       = "LeagueDivision3";
	public const string LEAGUE_DIVISION_4       = "LeagueDivision4";

	public const string LEAGUE_GRADE			= "LeagueGrade";
	public const string LEAGUE_DIVISION 		= "LeagueDivision";

	// 게임 진행에 대한 정보.
	public const string CARDS                   = "Cards";

	public const string TURN					= "Turn";
	public const string ROUND                   = "Round";
	/// <summary>
	/// MATCH ("Match") sits beside TURN and ROUND as a third, independent key. None of the three is
	/// derived from another.
	/// </summary>
	public const string MATCH 					= "Match"; // 2015.4.29를 기점으로 추가된 필드이름값...
	public const string SEAT_INDEX              = "SeatIndex";
	public const string SEATS_INFO				= "SeatsInfo";
	
	/// <summary>
	/// This value starts with a lower-case "i", unlike IS_RECONNECT ("IsReconnect") and most
	/// neighbouring keys.
	/// </summary>
	public const string IS_WAIT_NEXT_GAME		= "isWaitNextGame";

	// 미션과 그 미션을 획득할 수 있을 때 서버에서 날려주는 미션 획득 정보.
	public const string MISSION                 = "Mission";
	public const string MISSION_ID              = "MissionID";
	public const string MISSION_OBTAIN          = "MissionObtain";

	// 게임방에 대한 메시지들.  
	public const string IS_RECONNECT            = "IsReconnect";
	public const string USER_ENTER_ROOM			= "UserEnterRoom";
	public const string USER_LEAVE_ROOM         = "UserLeaveRoom";
	public const string WAIT_FOR_OTHER_USER     = "WaitForOtherUser";
	public const string WAIT_FOR_NEXT_ROUND     = "WaitForNextRound";

	public const string ROOM_INFORMATION		= "RoomInfo";


	public const string COUNTDOWN_START_GAME    = "CountdownStartGame";
	public const string SHUFFLE_CARD            = "ShuffleCard";

	public const string BANKRUPT_LEAVE          = "BankruptLeave";
	
	public const string CURRENT_GAME_INFO = "CurrentGameInfo";

	/// <summary>
	/// The constant names put the seat first (SEAT_1_...), but the values put the number last, as
	/// in "LastPlayingCard1".
	/// </summary>
	public const string SEAT_1_LAST_PlAYING_CARD = "LastPlayingCard1";
	public const string SEAT_2_LAST_PlAYING_CARD = "LastPlayingCard2";
	public const string SEAT_3_LAST_PlAYING_CARD = "LastPlayingCard3";
	public const string SEAT_4_LAST_PlAYING_CARD = "LastPlayingCard4";

	public const string MY_SEAT = "MySeat";
	public const string MY_CARDS = "MyCards";
	public const string TOTAL_PLAY_CARDS = "TotalPlayCards";

	public const string INVITE_GET_USERS = "InviteGetUsers";
	public const string INVITE_FRIEND_ONLY = "InviteFriendOnly";
	public const string INVITE_TO_GAME = "InviteToGame";

	public const string IS_LEVEL_UP = "IsLevelUp";
	public const string MY_CURRENT_CARDS = "MyCurrentCards";

	// 2015.11.04 장식.. DecoID 메시지 전송
	public const string DECO_ID = "DecoID";
	public const string BUY_DECO = "BuyDeco";
	public const string GET_DECO = "GetDeco";

	// ---------------------------------------------------------
    // 방 입장 채팅, 채팅 이벤트 추가 2016.03.21...
	public const string SEND_ROOM_MESSAGE = "SendRoomMessage";          // 유저 : 서버로 채팅 보낼때...
	public const string GET_ROOM_MESSAGE = "GetRoomMessage";            // 서버 > 클라 : 채팅 정보 받을때...
    public const string SEND_ROOM_EXPRESION = "SendRoomExpresion";      // 유저 : 서버로 이모티콘 보낼때
    public const string GET_ROOM_EXPRESION = "GetRoomExpresion";        // 서버 > 클라 : 이모티콘 정보 받을때

    // Drgon Cards Exchange....

    public const string DRAGON_CARDS = "DragonCards";          // 용카드 교환시 서버로 보내는 카드....

	// Playing Data...
	public const string PREV_MISSION = "PrevMission";
	public const string CURRENT_MISSION = "CurrMission";
	public const string PLAYING_USER_ID = "PlayingUserID";
	public const string PLAYING_SEAT = "PlayingSeat";
	public const string PLAYING_STATUS = "PlayingStatus";
	public const string PLAYING_CARDS = "PlayingCards";

	// User Result Data...
	public const string GAIN_COIN = "GainCoin";
	/// <summary>
	/// RANK_1 to RANK_4 follow the same 1-based numbering as the seat keys, with the number
	/// appended directly: "Rank1" through "Rank4".
	/// </summary>
	public const string RANK_1 = "Rank1";
	public const string RANK_2 = "Rank2";
	public const string RANK_3 = "Rank3";
	public const string RANK_4 = "Rank4";

	public const string DRAGON_RESULT = "DragonResult";

	// to display result at the last...
	public const string GAME_RESULT = "GameResult";

	public const string IN_ROOM_ERROR			= "GameRoomError";	// 방에서 정상적으로 진행하지 못할 때 날라오는 이벤트 명....

	// 2016.09.29-to add dragon modifier
	public const string DRAGON_MODIFIER			= "DragonModifier";

	// 게임 방에 대한 메시지들 - 게임진행 관련 추가 메시지
	public const string COUNTDOWN_PLAY_GAME	= "CountdownPlayGame";
	public const string GAME_READY				= "GameReady";

	// 게임 진행 도중...웹게임에서 체크해야될 패 만들기, 조합 비교, 정렬 처리 조건들....
	public const string USER_MAKE_DECK                          = "UserMakeDeck";
	public const string USER_DECK_COMBO                         = "UserDeckCombo";
	public const string RESORT_DECK                             = "ResortDeck";
	public const string RESORT_CARD                             = "ResortCard";


	public const string ROUND_RESULT                            = "RoundResult";
	public const string TOTAL_RESULT                            = "TotalResult";
	public const string READY_PLAYER						    = "ReadyPlayer";
	public const string READY_INFO						        = "ReadyInfo";

	// 게임 종료 선언
	public const string GAME_FINISH									= "GameFinish";
	// -------------------------------------------------------------

	// 즉시 승리에 대한 처리 부분...
	public const string INSTANTWIN_CARDS						= "InstanWinCards";
	public const string INSTANTWIN_RESULT						= "InstanWinResult";
    public const string LAST_TOTAL_RESULT						= "LastTotalResult";
    public const string LAST_RESULT_ID					= "LastResultID";

    // 2016.09.20-궁투패 오버 타임에 대한 처리...
    public const string TIMEOUT_SALAHSUSUN = "TimeoutSalahSusun";

	// 2016.09.27-to add timeleft to start game in custom room
	public const string COUNTDOWN_PLAY_GAME_WEB	= "CountdownPlayGameWeb";

	// 2016.10.14-for ladder betting
	public const string TABLE_COINS				= "TableCoins";
	public const string POT_COINS 				= "PotCoins";

	//2016.10.06-to add tournament
	public const string TOURNAMENT_ALREADY_FINISH = "TournamentFinished";
	public const string PLAYER_STATUS = "PlayerStatus";
	public const string TOURNAMENT_LAST_ROUND = "TournamentLastRound";
	public const string TOURNAMENT_CURRENT_ROUND = "TournamentCurrentRound";
	public const string TOURNAMENT_NEXT_ROUND = "TournamentNextRound";

	public const string TOURNAMENT_LAST_BASEBET = "TournamentLastBaseBet";
	public const string TOURNAMENT_CURRENT_BASEBET = "TournamentCurrentBaseBet";
	public const string TOURNAMENT_NEXT_BASEBET = "TournamentNextBaseBet";

	public const string TOURNAMENT_CURRENT_CARD_VALUE = "TournamentCurrentCardValue";
	public const string TOURNAMENT_LAST_ROUND_STATUS = "TournamentLastRoundStatus";

	public const string TOURNAMENT_BANKRUPT_COIN_STATUS = "TournamentBankruptCoin";
	public const string TOURNAMENT_BANKRUPT_DIA_STATUS = "TournamentBankruptDia";

	public const string TOURNAMENT_CONTINUE_DIAMOND_FEE = "TournamentContinueDia";
	public const string TOURNAMENT_CONTINUE_COIN_FEE = "TournamentContinueCoin";

	public const string TOURNAMENT_DISPLAY_BETTING = "TournamentDisplayBet";
	public const string TOURNAMENT_COUNTDOWN_BETTING = "TournamentCountdownBet";
	public const string TOURNAMENT_RESULT_BETTING = "TournamentResultBet";
	public const string TOURNAMENT_IS_CONTINUE = "TournamentIsContinue";

	public const string TOURNAMENT_BETTING_STATUS = "TournamentBetStatus";
	public const string TOURNAMENT_WIN = "TournamentWin";
	public const string TOURNAMENT_TOTAL_WIN = "TournamentTotalWin";
	public const string TOURNAMENT_FAIL_LEAVE = "TournamentFailLeave";
	public const string MY_COINS = "MyCoins";
	public const string TOURNAMENT_ADD_POT = "TournamentAddPot";

	public const string TOURNAMENT_CONTINUE_USE_DIAMOND = "TournamentContinueUseDia";
	public const string TOURNAMENT_RANKING_POINT = "TournamentRankPoint";
	// -------------------------------------------------------------

	// 2016.11.2-to add
	public const string ACCEPT_RESULT_DONE = "AcceptResultDone";
	public const string LATE_RESULT_WARNING = "LateResultWarn";

	// 2016.11.3-to add hot time event
	public const string GET_HOT_TIME_EVENT = "getHotTime";
	public const string GAME_HOT_TIME_EVENT = "GameHotTime";
	public const string IS_HOT_TIME_EVENT = "isHotTime";
	public const string HOT_TIME_EVENT_TARGET = "HotTimeTarget";
	public const string HOT_TIME_EVENT_TAX_REDUCE = "HotTimeTaxReduce";
	public const string HOT_TIME_EVENT_REWARD_TIMES = "HotTimeRewardTimes";
	public const string HOT_TIME_EVENT_CURRENT = "HotTimeCurrent";
	public const string HOT_TIME_EVENT_TYPE_TARGET = "HotTimeTypeTarget";
	public const string HOT_TIME_EVENT_START_TIME = "HotTimeStartTime";
	public const string HOT_TIME_EVENT_END_TIME = "HotTimeEndTime";
	public const string HOT_TIME_TIMELEFT = "HotTimeTimeleft";
	// --------------------------------------------------------------

    // error code & message....
    public const string ERROR_CODE = "ErrorCode";
    public const string ERROR_MESSAGE = "ErrorMessage";


    // 고객센터 글 등록 메시지들
    public const string CUSTOMER_SERVICE_CLIENT_HISTORY = "ClientCSHistory";
    public const string CUSTOMER_SERVICE_CLIENT_CHAT = "ClientCSChat";
    public const string CUSTOMER_SERVICE_CLIENT_READ_CHECK = "ClientCSReadCheck";
    public const string CUSTOMER_SERVICE_CLIENT_STATUS = "ClientCSServiceStatus";

    public const string CUSTOMER_SERVICE_OPERATOR_CASE_LIST = "OperCSList";
    public const string CUSTOMER_SERVICE_OPERATOR_SINGLE_HISTORY = "OperSingleCSHistory";
    public const string CUSTOMER_SERVICE_OPERATOR_CHAT = "OperSendCSChat";
    public const string CUSTOMER_SERVICE_OPERATOR_READ_CHECK = "OperCSReadCheck";
    public const string CUSTOMER_SERVICE_OPERATOR_SEARCH_NICKNAME = "OperNickSearch";
    public const string CUSTOMER_SERVICE_OPERATOR_SEARCH_ID = "OperIdSearch";

    public const string CUSTOMER_SERVICE_STAGE_STATUS = "CSServiceStage";
    public const string CUSTOMER_SERVICE_STAGE_QUERY = "CSServiceStageQuery";

    public const string CUSTOMER_SERVICE_CHAT = "CSChat";
    /// <summary>
    /// From here the keys switch to snake_case. "msgs", "msg_id" and "msg_count" sit close to "msg"
    /// from the friend section, so pick the exact constant.
    /// </summary>
    public const string MESSAGE_LIST = "msgs";
    public const string SENDER_USER_ID = "sender_user_id";
    public const string SENDER = "sender";
    public const string CREATED_AT = "created_at";
    public const string LAST_UPDATE_AT = "last_updated_at";
    public const string CUSTOMER_SERVICE_CASE = "cs";
    public const string CASE_NUMBER = "case_no";
    public const string VIP_RANK = "vip_rank";
    public const string LAST_MESSAGE = "last_msg";
    public const string GAME_MASTER = "game_master";
    public const string HAS_NEW = "has_new";
    public const string ACCOUNT = "account";
    public const string EMPTY_HISTORY_MESSAGE = "empty_history_message";
    public const string CUSTOMER_SERVICE_STAGE = "cs_service_stage";
    public const string CUSTOMER_SERVICE_MESSAGE = "cs_service_message";
    public const string LAST_CASE_NUMBER = "last_case_number";

    public const string CASE_LIST = "cases";
    public const string MESSAGE_COUNT = "msg_count";

    public const string MY_NICKNAME = "my_nick";
    public const string MESSAGE_ID = "msg_id";
    public const string LAST_MESSAGE_ID = "last_msg_id";
    public const string HAS_RECORD = "has_record";

    public const string STAGE = "stage";
	#endregion

	// 2016.06.22 방에서 나가기/결과 요청
	public const string REQUEST_LEAVE_ROOM = "RequestLeaveRoom";
	/// <summary>
	/// These two commands sit outside the PARAMETER FIELDS region, but they are still members of
	/// ServerConstant like everything above.
	/// </summary>
	public const string REQUEST_RESULT = "RequestResult";

	// 2015.4.5를 기준으로 새로 추가된 미션 종류들...
	public const int MISSION_NONE        = 0;
	public const int MISSION_DOUBLE_JACKS   = 1;
	public const int MISSION_DOUBLE_QUEENS  = 2;
	public const int MISSION_DOUBLE_KINGS   = 3;
	public const int MISSION_DOUBLE_ACES    = 4;
	public const int MISSION_BIG_2       = 5;
	public const int MISSION_STRAIGHT    = 6;
	public const int MISSION_FLUSH       = 7;
	public const int MISSION_FULL_HOUSE = 8;
	public const int MISSION_FOUR_OF_KIND   = 9;

	// 게임결과에서 리워드 정보 타입
	public const int REWARD_TYPE_ALL = -1;
	public const int REWARD_TYPE_REGULAR = 0;
	public const int REWARD_TYPE_WINNER_ONLY = 1;

	// ServerModeUI에서 방검색시에만 참조하는 값... 2016.06.07-가장 마직막에 비활성화된 방이 보이게 처리하므로 추가
	public const int MISSION_TYPE_ALL = -1;
	public const int MISSION_TYPE_NO_MISSION = 0;
	public const int MISSION_TYPE_HAS_MISSION = 1;

	public const int ROOM_SPEED_TYPE_ALL = -1;
	public const int ROOM_SPEED_TYPE_NORMAL = 0;
	public const int ROOM_SPEED_TYPE_FAST = 1;
	/// <summary>
	/// The suffix is the seat count, not the value sent: ROOM_CAPACITY_TYPE_4 is 0 and
	/// ROOM_CAPACITY_TYPE_3 is 1. Passing a literal 4 or 3 would match neither constant.
	/// </summary>
	public const int ROOM_CAPACITY_TYPE_ALL = -1;
	public const int ROOM_CAPACITY_TYPE_4 = 0;
	public const int ROOM_CAPACITY_TYPE_3 = 1;


}

/// <summary>
/// Three int fields that default to 0 when not assigned. Nothing in this file reads them.
/// </summary>
public class SignupBonusData
{
	public int F;
	public int G;
	public int N;
}

public class ServerInfo
{
    /// <summary>
    /// Defaults are empty strings and port -1, so an unfilled ServerInfo is recognisable by its
    /// negative port.
    /// </summary>
    public String protocol = String.Empty;
    public String address = String.Empty;
    public int port = -1;
    public String extrainfo = String.Empty;

    /// <summary>
    /// Url is rebuilt on every read by joining protocol, "://", address, ":" and port, with nothing
    /// validated or cached. Left at its defaults, it yields "://:-1". The extrainfo field is never
    /// part of the URL.
    /// </summary>
    public String Url
    {
        get
        {
            return protocol + "://" + address + ":" + port;
        }
    }
}

public class ServerAddressInfo
{
    /// <summary>
    /// Each endpoint starts as its own new ServerInfo, so these fields are not null unless code
    /// assigns null to them later.
    /// </summary>
    public ServerInfo webApi = new ServerInfo();
    public ServerInfo fileUpload = new ServerInfo();
    public ServerInfo contentServer = new ServerInfo();
    public ServerInfo masterServer = new ServerInfo();
    public ServerInfo _3rdPartyPayment = new ServerInfo();
    public ServerInfo portalApi = new ServerInfo();
}

/// <summary>
/// Contains data received from server(s)
/// </summary>

public class GetVersionData
{
    /// <summary>
    /// Only serverAddressInfo is given an initial value. Version, URL, MaintenanceMessage and
    /// SignupBonus stay null until assigned, and the ints start at 0.
    /// </summary>
    public String Version;
    public String URL;
    public int MaintenanceStatus;
    public String[] MaintenanceMessage;
    public int ShowNews;
    public int ForceShowNews;
    public SignupBonusData SignupBonus;
    public ServerAddressInfo serverAddressInfo = new ServerAddressInfo();
}

public class ServerEvents
{
    /// <summary>
    /// These are static fields, so one assignment is visible to the whole program and stays until
    /// replaced. Invoking a slot that is still null throws NullReferenceException, so call it with
    /// ?.Invoke. Using = replaces any existing handler, while += adds another.
    /// </summary>
    public static UnityAction<String> GetVersionAction;
    public static UnityAction<String> LoginUserWithAuthTokenAction;
    public static UnityAction<String> LoginUserWithFacebookAction;
    public static UnityAction<String> RegisterUserAction;
    /// <summary>
    /// Unlike the four String-taking actions above, this one takes no argument.
    /// </summary>
    public static UnityAction GetUserDataAction;

    // when login on FancyPopupDialogUI
    public static UnityAction OnMasterServerLogin;
}

/// <summary>
/// Contains data received from server
/// </summary>
public class ErrorReport
{
	/// <summary>
	/// ErrorMessage holds a list rather than a single string, and it stays null until assigned, so
	/// check it before iterating.
	/// </summary>
	public string ErrorCode;
	public List<string> ErrorMessage;
}

public class PlayerListData
{
	/// <summary>
	/// PlayerID defaults to 0 and isOnline to false when the fields are not set.
	/// </summary>
	public int PlayerID;
	public bool isOnline;
	public GenderType Gender;
}

public class FriendStatusData
{
	/// <summary>
	/// Same id type as PlayerListData, with a nickname added and a separate in-game flag alongside
	/// the online flag.
	/// </summary>
	public int PlayerID;
	public string nickname;
	public bool isOnline;
	public bool isInGame;
}

public class winnerChipData
{
	/// <summary>
	/// aniPlay is a byte, so it can only hold 0 to 255. The two chip amounts are longs, so they
	/// hold totals beyond the int range.
	/// </summary>
	public byte aniPlay;
	public float aniTime;
	public long winChips;
	public long winMaxChips;
}
