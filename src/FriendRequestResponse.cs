/*
 * Holds a friend request's player ID and update time as a string.
 */
using Sfs2X.Entities.Data;


public class FriendRequestResponse
{
	public int PlayerID;
	public string UpdateTime;
}
