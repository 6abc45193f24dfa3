/*
 * Two lists of untyped friend entries: all friends and game friends.
 */
using System.Collections.Generic;

public class FaceBookMyFriend
{
    public List<object> friends = new List<object>();
    public List<object> gameFriends = new List<object>();
}
