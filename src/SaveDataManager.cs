/*
 * Records when each gift, invite and bankrupt entry was made, keeping each list as JSON in
 * PlayerPrefs for one day. Each dictionary is read from PlayerPrefs on first access, cached, and
 * pruned of expired entries on every access. Callers change the returned dictionary and then call
 * SaveData with the matching Type to write it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

public class SaveData
{
    public string id;
    public DateTime dateTime;

    public SaveData(string id, DateTime dateTime)
    {
        this.id = id;
        this.dateTime = dateTime;
    }
}

public class SaveInviteData
{
    public string name;
    public DateTime dateTime;

    public SaveInviteData(string name, DateTime dateTime)
    {
        this.name = name;
        this.dateTime = dateTime;
    }
}

public class SaveDataManager
{
    /// <summary>
    /// Selects which dictionary and PlayerPrefs key SaveData writes.
    /// </summary>
    public enum Type
    {
        Gift,
        Invite,
        Bankrupt
    }

    private static SaveDataManager instance;
    public static SaveDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveDataManager();
            }
            return instance;
        }
    }

    private Dictionary<string, SaveData> giftBoxSaveData;

    public Dictionary<string, SaveData> GiftBoxSaveDataDic
    {
        get
        {
            if (giftBoxSaveData == null)
            {
                // A missing key falls back to "{}", which deserializes to an empty dictionary.
                string data = PlayerPrefs.GetString("GiftBoxSaveData", "{}");
                giftBoxSaveData = JsonConvert.DeserializeObject<Dictionary<string, SaveData>>(data);
            }

            // The values are copied to a list first, because removing from a dictionary while
            // enumerating it throws. An entry recorded at 10:00 is dropped on any access at or
            // after 10:00 the next day. Removal uses the entry's own id, so entries must be keyed
            // by that id.
            foreach (SaveData item in giftBoxSaveData.Values.ToList<SaveData>())
            {
                if (item.dateTime.AddDays(1.0) <= DateTime.Now)
                {
                    giftBoxSaveData.Remove(item.id);
                }
            }

            return giftBoxSaveData;
        }
    }

    private Dictionary<string, SaveInviteData> inviteSaveData;

    public Dictionary<string, SaveInviteData> InviteSaveDic
    {
        get
        {
            if (inviteSaveData == null)
            {
                string data = PlayerPrefs.GetString("FacebookInviteSaveData", "{}");
                inviteSaveData = JsonConvert.DeserializeObject<Dictionary<string, SaveInviteData>>(data);
            }

            foreach (SaveInviteData item in inviteSaveData.Values.ToList<SaveInviteData>())
            {
                if (item.dateTime.AddDays(1.0) <= DateTime.Now)
                {
                    // Invite and bankrupt entries are keyed by name, and removal relies on that.
                    inviteSaveData.Remove(item.name);
                }
            }

            return inviteSaveData;
        }
    }

    private Dictionary<string, SaveInviteData> bankruptSaveData;

    public Dictionary<string, SaveInviteData> BankruptSaveDic
    {
        get
        {
            if (bankruptSaveData == null)
            {
                string data = PlayerPrefs.GetString("BankruptInviteSaveData", "{}");
                bankruptSaveData = JsonConvert.DeserializeObject<Dictionary<string, SaveInviteData>>(data);
            }

            foreach (SaveInviteData item in bankruptSaveData.Values.ToList<SaveInviteData>())
            {
                if (item.dateTime.AddDays(1.0) <= DateTime.Now)
                {
                    bankruptSaveData.Remove(item.name);
                }
            }

            return bankruptSaveData;
        }
    }

    /// <summary>
    /// Each branch reads through its property, so expired entries are pruned before the JSON is
    /// written. PlayerPrefs.Save then flushes all pending PlayerPrefs changes.
    /// </summary>
    public void SaveData(Type type)
    {
        if (type == Type.Gift)
        {
            PlayerPrefs.SetString("GiftBoxSaveData", JsonConvert.SerializeObject(GiftBoxSaveDataDic));
        }
        else if (type == Type.Invite)
        {
            PlayerPrefs.SetString("FacebookInviteSaveData", JsonConvert.SerializeObject(InviteSaveDic));
        }
        else if (type == Type.Bankrupt)
        {
            PlayerPrefs.SetString("BankruptInviteSaveData", JsonConvert.SerializeObject(BankruptSaveDic));
        }
        PlayerPrefs.Save();
    }
}
