/*
 * Holds one player's result values, defaulting to level 1, zero numbers and all flags false.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class ResultPlayerData
{
	public int userID = 0;
	public string nickname = string.Empty;
	public int userLevel = 1;
	public bool isBankrupt = false;
	public bool isBadArrange = false;
	public int score = 0;
	public bool isLevelUp = false;
	public int winBonus = 0;
}
