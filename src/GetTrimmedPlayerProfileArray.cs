/*
 * Holds a player's ID, nickname, money, EXP, gender and league data.
 */
using Sfs2X.Entities.Data;

public class GetTrimmedPlayerProfileArray
{
	public int PlayerID;
	public string Nickname;
	public long InHandMoney;
	public long PlayerEXP;
	public int Gender;
	public FriendLeagueData League;	
}
