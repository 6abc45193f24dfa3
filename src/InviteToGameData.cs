/// <summary>
/// Plain data for an invitation to a game room; it has no logic, and only level starts non-zero, at
/// 1.
/// </summary>
public class InviteToGameData
{
    public int userID;
    public int gender;
    public int roomKey;
    public int level = 1;
    public string nickname;
    public string host;
    public int LeagueGrade;
    public int LeagueDivision;
    public long baseBet;
    public bool hasMission;
    public bool winnerOnly;
    public bool hiddenRoom;
    public bool isFriend;
    public bool isFast;
    public bool isTournament;
}
