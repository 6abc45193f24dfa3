/*
 * Plain record for one blocked-player entry, with nickname, gender and league grade.
 */
using UnityEngine;

public class BlacklistData {
	public int BlockID;
	public string BlockTime;
	public int Gender;
	public string Nickname;
	public int LeagueGrade;
	public int LeagueDivision;
}
