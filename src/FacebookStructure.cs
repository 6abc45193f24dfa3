/*
 * Describes Facebook user and friend data as plain classes, with two helpers on FacebookUserInfo.
 * GetSortedFriends orders the friend list by name and moves invited IDs to the front.
 * GetRandomInvitableFriends shuffles the invitable list in place. FacebookFriendData implements
 * IComparable so that List.Sort can order friends by name.
 */
using System.Collections.Generic;
using System;

//===========================================================//
//                  Facebook User Info                       //
//===========================================================//
public class FacebookUserInfo
{
    public string                 id          = null;
    public string                 first_name  = null;
    public string                 last_name   = null;
    public string                 gender      = null;
    public string                 token_for_business;
    public string                 email       = null;

    public InvitableFriends       invitable_friends = new InvitableFriends();
    public FacebookFriends        friends     = new FacebookFriends();

    
    /// <summary>
    /// Returns a new FacebookFriends that holds only data: friends whose ID is in invitedIDs come
    /// first, then the rest, each group in name order. The sort runs on friends.data itself, so the
    /// stored list is reordered as a side effect. Paging, summary and the next/previous links stay
    /// at their defaults.
    /// </summary>
    public FacebookFriends GetSortedFriends(List<string> invitedIDs)
    {
        FacebookFriends friendsData = new FacebookFriends();

        friends.data.Sort();

        List<FacebookFriendData> invitedFriends = new List<FacebookFriendData>();
        List<FacebookFriendData> otherFriends   = new List<FacebookFriendData>();

        //take invited friends to top
        foreach (var item in friends.data)
        {
            // List.Contains is a linear scan, so each friend costs one pass over invitedIDs.
            if (invitedIDs.Contains(item.id))
                invitedFriends.Add(item);
            else
                otherFriends.Add(item);
        }

        //add sorted list after that
        friendsData.data.AddMany(invitedFriends);
        friendsData.data.AddMany(otherFriends);

        return friendsData;
    }



    /// <summary>
    /// One Random per user info object, created with the object and reused by every shuffle.
    /// </summary>
    private System.Random rng = new System.Random();
    /// <summary>
    /// Runs a Fisher–Yates shuffle on invitable_friends.data in place and returns the same object,
    /// not a copy. With three friends, n becomes 2 and index 2 swaps with a random index 0–2, then
    /// n becomes 1 and index 1 swaps with index 0 or 1. Lists of zero or one entry are returned
    /// unchanged.
    /// </summary>
    public InvitableFriends GetRandomInvitableFriends()
    {
        int n = invitable_friends.data.Count;

        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);

            FacebookFriendData tempVal = invitable_friends.data[k];
            invitable_friends.data[k] = invitable_friends.data[n];
            invitable_friends.data[n] = tempVal;
        }

        return invitable_friends;
    }
}


//===========================================================//
//                  Facebook Friend Data                     //
//===========================================================//
public class FacebookFriends
{
    public FacebookPaging                paging;
    public FacebookSummary               summary;
    public List<FacebookFriendData>      data    = new List<FacebookFriendData>();
    public string                        next    = String.Empty;
    public string                        previous= String.Empty;
}

public class FacebookPaging
{
    public string                   next     = null;
}

public class FacebookSummary
{
    public int                      total_count = 0;
}


//===========================================================//
//                  Invitable Friend Data                    //
//===========================================================//
public class InvitableFriends
{
    public FacebookPaging paging;
    public List<FacebookFriendData>      data    = new List<FacebookFriendData>();
    public string next = String.Empty;
    public string previous = String.Empty;
}


//===========================================================//
//                  Facebook Other Data                      //
//===========================================================//
public class FacebookFriendData : IComparable
{
    public string                 id          = null;
    public string                 name        = null;
    public string                 gender      = null;
    public FacebookPicture        picture     = new FacebookPicture();


    //Sortable by Name
    public int CompareTo(object obj)
    {
        FacebookFriendData data = (FacebookFriendData)obj;
        return String.Compare(this.name, data.name);
    }
}

public class FacebookPictureData
{
    public bool                   is_silhouette = false;
    public string                 url           = String.Empty;
}

public class FacebookPicture
{
    public FacebookPictureData    data    = null;
}
