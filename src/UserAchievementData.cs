/*
 * Pairs an achievement definition with whether the player still has it locked.
 */
using UnityEngine;

public class UserAchievementData {
	public AchievementData Data;
	public bool isLocked;
}
