/*
 * Server reply for achievements: a total plus each entry's ID and completion time.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerAchievementResponseData {
	public int Total;
	public List<ServerAchievementData> Data;
}

public class ServerAchievementData {
	public int AchievementID;
	public string CompletionTime;
}
