/// <summary>
/// The game's shared enums. Where a value is stored, sent or received as a number (PlayerPrefs,
/// server replies, data files, inspector fields) the order below is that number; where the name is
/// shown or used as a key or asset name it is spelled as the code uses it.
/// </summary>

/// <summary>Order matches the server's per-language message arrays: EN, ID, CN.</summary>
public enum Languages { EN, ID, CN }

/// <summary>Names match Facebook's gender strings case-insensitively; Male is 0 (PlayerObject).</summary>
public enum GenderType { Male, Female, Other }

public enum SpeedMode { All, None, Fast, Normal }

public enum MissionMode { All, On, Off }

/// <summary>Server grade codes run in steps of ten; 0 is unranked.</summary>
public enum LeagueGrade { Unranked = 0, Bronze = 10, Silver = 20, Gold = 30, Platinum = 40, Diamond = 50, Legend = 60 }

/// <summary>Server "GiftType" ints; achievement rewards name the coin reward "Coin".</summary>
public enum GiftType { Coins, Diamond, Property, MysteriousBox, HotTimeReward, Coin = Coins }

public enum FriendsTab { MyFriends, InviteFacebookFriends }

public enum PriceTagType { Cash }

/// <summary>
/// Card codes are a suit letter (D, C, H, S) and a rank (1 = ace .. 13 = king); the value is the
/// sprite index, value * 4 + suit with values 2 .. ace = 0 .. 12, as CapsaUtilities.GetCardEnum.
/// </summary>
public enum PlayingCards
{
	D2, C2, H2, S2, D3, C3, H3, S3, D4, C4, H4, S4, D5, C5, H5, S5,
	D6, C6, H6, S6, D7, C7, H7, S7, D8, C8, H8, S8, D9, C9, H9, S9,
	D10, C10, H10, S10, D11, C11, H11, S11, D12, C12, H12, S12, D13, C13, H13, S13,
	D1, C1, H1, S1
}

/// <summary>Server "LastResultID".</summary>
public enum GameResultType { Normal, Dragon, Instant }

/// <summary>Catalogue page number; 0 is the recent list.</summary>
public enum EmoticonPage { Recent, Page1, Page2 }

public enum VoucherType { Diamond }

/// <summary>Data file categories 1-4 after the recent tab.</summary>
public enum DecorationCategory { Recent, Item, Pet, Food, Gift }

/// <summary>Names are the card image sheet names; Null ends the list.</summary>
public enum CardPackType { Standard, Animal, Myth, Fantasy, Null }

/// <summary>Mission ids that MissionArray casts directly; 7, 12-15, 17 and 18 it maps itself.</summary>
public enum MissionType
{
	None = 0, PairJack = 1, PairQueen = 2, PairKing = 3, PairAce = 4, Pair = 5, Triple = 6, Win = 7,
	TwoPair = 8, Straight = 9, Flush = 10, FullHouse = 16
}

/// <summary>PlayerPrefs "AccountType": 0 guest, 1 Facebook.</summary>
public enum AccountType { GameServer, Facebook }

public enum LimitedOfferType { CoinSale, DiaSale, Coin_CoinBonus, Coin_DiaBonus, Dia_CoinBonus, Dia_DiaBonus }

public enum Grade { Beginner, BPlus, Expert, Master }

public enum ConversationPopupType { Text, Emoticon }

public enum PropertyCategory { Property }

public enum PropertyPopupType { Store, ProfileScene, ProfilePopup }

public enum FreeNickNameType { NotFree, Free }

/// <summary>The first value is the popup's initial state.</summary>
public enum SpinState { WatingSwipe, RequestedServerResult, ReceivedResult, ShowResult }

public enum AchievementCategory { Play }

public enum WeekType { CurrentWeek, OneWeek, TwoWeek, ThreeWeek }

public enum WebviewType { NEWS, PAYMENT, URL }

public enum LoadingStep { VersionCheck, Wait, Login, MasgerServerLogin, GetUserData, GetLeagueData, Finish, LoadScene }

public enum KindOfPrize { first, second, third }

/// <summary>Server "PlayingStatus"; a hand is in progress from GAME_PLAY on.</summary>
public enum PlayingStatus { IDLE, WAIT_START_GAME, RESULT, COUNTDOWN_PLAY_GAME, SHUFFLE_CARD, GAME_PLAY }

public enum TournamentPlayingStatus { WAIT_FOR_PLAYER, PREPARE_NEXT_ROUND, COUNTDOWN_START_ROUND, BETTING, GAME_PLAY, RESULT, RESULT_ANIMATION }

/// <summary>Reward-box id of a gift box's ExtraMessage.</summary>
public enum ExtraMessageIDType { HotTimeBox, MysteriousBox }
