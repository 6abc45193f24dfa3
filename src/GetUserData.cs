/*
 * Loads the player's profile into ServerManager.Instance.PlayerData, hides all popups and then
 * raises ServerEvents.GetUserDataAction, so listeners read the fresh data. UserProfileData is
 * Serializable and provides display helpers that fall back when the personal message or the dates
 * are empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using UnityEngine;

[Serializable]
public class UserProfileData
{
    public FriendLeagueData League;
    public string Nickname;
    public string PersonalMessage;
    public long InHandMoney;
    public long BankMoney;
    public long PlayerEXP;
    public int PlayerLevel;
    public long MaxExp;
    public long MinExp;
    public int WinCount;
    public int TotalMatchPlayed;
    public int HighestJackpot;
    public int TournamentWinCount;
    public long MostWinCoin;
    public int TotalInstantWin;
    public int TotalDragonWin;
    public int TotalTournamentPlay;
    public int DailySpinUsage;
    public string LoginID;
    /// <summary>
    /// LoginType starts as an empty string, so it is not null when the response omits it.
    /// </summary>
    public string LoginType = string.Empty;
    public string RegistrationTime;
    public string LastLogin;
    public int PlayerID;
    public GenderType Gender;
    public int IsFriend;
    public int TotalFriend;
    public long ExpiryDate;
    public FreeNickNameType FreeNickname;
    public int DailyLoginGiftDay;
    public int vipGrade;
    public string vipGradeTitle;
    public int PrivateRoom;
    public long NextLevelReward;

    /// <summary>
    /// Falls back to the localized NO_PROFILE_MESSAGE text from the NOTIFICATION group when the
    /// message is null or empty.
    /// </summary>
    public string GetPersnalMessage()
    {
        if (string.IsNullOrEmpty(PersonalMessage))
        {
            return StringDataManager.GetString("NOTIFICATION", "NO_PROFILE_MESSAGE");
        }
        return PersonalMessage;
    }

    public string GetJoinDate()
    {
        if (string.IsNullOrEmpty(RegistrationTime))
        {
            return string.Empty;
        }
        else
        {
            // Keeps the first 10 characters, the date part of a time like "yyyy-MM-dd HH:mm:ss".
            // A shorter text is returned as it is.
            return RegistrationTime.Length > 10 ? RegistrationTime.Substring(0, 10) : RegistrationTime;
        }
    }

    /// <summary>
    /// Returns the first 10 characters of LastLogin; null or empty gives an empty string.
    /// </summary>
    public string GetLastLogin()
    {
        if (string.IsNullOrEmpty(LastLogin))
        {
            return string.Empty;
        }
        else
        {
            return LastLogin.Substring(0, 10);
        }
    }
}


public class GetUserData : ProtocolBase
{
    public GetUserData()
    {
        // The device's unique identifier is sent along with the token.
        SendObject = new JObject(
            new JProperty("Action", "GetUserData"),
            new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
            new JProperty("DeviceID", SystemInfo.deviceUniqueIdentifier)
        );
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);

        // Replaces the whole PlayerData object rather than updating its fields, so references held
        // to the old object keep the old values.
        ServerManager.Instance.PlayerData = JsonConvert.DeserializeObject<UserProfileData>(json);
        // Popups are hidden before the event is raised, so handlers run after the hide call.
        PopupManager.Instance.HideAllPopups("");
        // The null check skips raising the event when it has no subscribers.
        if (null != ServerEvents.GetUserDataAction) { ServerEvents.GetUserDataAction(); }
    }

    /// <summary>
    /// Errors are ignored without being logged.
    /// </summary>
    public override void OnError(string json)
    {
    }

}
