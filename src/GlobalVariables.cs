using System.Collections.Generic;

/// <summary>
/// The "Play Now" room the player chose: its index in RoomTypeManager.Data (-1 = none chosen yet,
/// so the recommended room is taken), speed and mission modes, tier, stake and stake text.
/// </summary>
public class PlayNowData
{
	public int id = -1;
	public SpeedMode speed = SpeedMode.Normal;
	public MissionMode mission = MissionMode.Off;
	public string maxBet;
	public RoomType.Type type;
	public long BaseBet;
	public string BetText;
}

/// <summary>
/// Game state shared between scenes for the whole run.
/// </summary>
public static class GlobalVariables
{
	public static PlayNowData selectedPlayNowData = new PlayNowData();

	public static bool isTournament;
	public static int tournamentGrade;
	public static bool isPlayNow;
	public static GameResultType curResultType;
	public static bool RoomNotLikeRequest;

	public static FriendsTab selectedFriendsTab = FriendsTab.MyFriends;

	/// <summary>
	/// Name of the card image sheet under Images/InRoom/CardImages: the active card pack's name.
	/// </summary>
	public static string cardImageName = CardPackType.Standard.ToString();

	public static bool isMoving;
	public static bool openTip;
	public static string countryCode;

	/// <summary>
	/// Players already reported this run, per report kind.
	/// </summary>
	public static List<int> tryedPhotoReport = new List<int>();
	public static List<int> tryedIntroReport = new List<int>();
	public static List<int> tryedBehaviourReport = new List<int>();
}
