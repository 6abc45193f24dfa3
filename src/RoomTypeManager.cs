/*
 * Turns three arrays of room parameters into one flat list of RoomType entries. From the player's
 * in-hand money, it also works out how many rooms the player qualifies for. OnGetAllRoomParams
 * must be called before Data is read, since the list is null until then. Its counts land in static
 * fields shared by every caller. Entries keep input order: all beginner rooms, then expert, then
 * master.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomType
{
    public enum Type
    {
        Beginner = 0,
        Expert,
        Master,
        None
    }
    
    public long BaseBet;
    public long MinHandCoin;
    public Type type;
    public string BetText;
    public string Id;
}

public class RoomTypeManager
{
    private static RoomTypeManager m_instance;

    private List<RoomType> m_data;
    public static int RecomandedRoom;
    /// <summary>
    /// Running counts of rooms whose MinHandCoin is below the player's in-hand money. Each tier's
    /// value also includes the counts of the tiers before it.
    /// </summary>
    public static int beginnerBarValue;
    public static int expertBarValue;
    public static int masterBarValue;
    /// <summary>
    /// The number of such rooms across all tiers, minus one. It stays -1 when the player qualifies
    /// for no room.
    /// </summary>
    public static int maxBetIdx;
    
    /// <summary>
    /// Cumulative tier boundaries in Data. With 3 beginner, 2 expert and 4 master rooms these
    /// become 3, 5 and 9, so the expert rooms occupy indexes 3–4.
    /// </summary>
    public static int beginnerBGValue;
    public static int expertBGValue;
    public static int masterBGValue;
    
    static RoomTypeManager()
    {
        m_instance = new RoomTypeManager();
    }

    public static RoomTypeManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new RoomTypeManager();
            }

            return m_instance;
        }
    }

    public static List<RoomType> Data
    {
        get
        {
            return Instance.m_data;
        }
    }

    /// <summary>
    /// Resets every counter and rebuilds the list on each call, so results from an earlier call do
    /// not carry over.
    /// </summary>
    public void OnGetAllRoomParams(RoomParamInfo[] beginner, RoomParamInfo[] expert, RoomParamInfo[] master, 
        int recomandedRoom)
    {
        RecomandedRoom = recomandedRoom;
        beginnerBarValue = 0;
        expertBarValue = 0;
        masterBarValue = 0;
        maxBetIdx = -1;
        
        beginnerBGValue = beginner.Length;
        expertBGValue = beginner.Length + expert.Length;
        masterBGValue = beginner.Length + expert.Length + master.Length;
        
        m_data = new List<RoomType>();
        
        for (int i = 0; i < beginner.Length; i++)
        {
            RoomParamInfo item = beginner[i];
            string betString = CapsaUtilities.ConvertDisplayNumber(beginner[i].BaseBet);
            // The test is strictly less than, so a room needing exactly the player's money does
            // not count. Example: beginner has 3 rooms (2 qualify), expert 2 (1 qualifies) and
            // master 4 (none). This gives beginnerBarValue 2, expertBarValue 3, masterBarValue 3
            // and maxBetIdx 2.
            if (beginner[i].MinHandCoin < ServerManager.Instance.PlayerData.InHandMoney)
            {
                beginnerBarValue++;
                expertBarValue++;
                masterBarValue++;
                maxBetIdx++;
            }
            
            RoomType tempData;
            tempData = new RoomType()
            {
                BaseBet = item.BaseBet,
                MinHandCoin = item.MinHandCoin,
                type = RoomType.Type.Beginner,
                BetText = betString,
                Id = item.Id.ToString()
            };
            m_data.Add(tempData);
        }
        for (int i = 0; i < expert.Length; i++)
        {
            RoomParamInfo item = expert[i];
            string betString = CapsaUtilities.ConvertDisplayNumber(expert[i].BaseBet);
            if (expert[i].MinHandCoin < ServerManager.Instance.PlayerData.InHandMoney)
            {
                expertBarValue++;
                masterBarValue++;
                maxBetIdx++;
            }
            RoomType tempData;
            tempData = new RoomType()
            {
                BaseBet = item.BaseBet,
                MinHandCoin = item.MinHandCoin,
                type = RoomType.Type.Expert,
                BetText = betString,
                Id = item.Id.ToString()
            };
            m_data.Add(tempData);
        }
        for (int i = 0; i < master.Length; i++)
        {
            RoomParamInfo item = master[i];
            string betString = CapsaUtilities.ConvertDisplayNumber(master[i].BaseBet);
            if (master[i].MinHandCoin < ServerManager.Instance.PlayerData.InHandMoney)
            {
                masterBarValue++;
                maxBetIdx++;
            }
            RoomType tempData;
            tempData = new RoomType()
            {
                   BaseBet = item.BaseBet,
                   MinHandCoin = item.MinHandCoin,
                   type = RoomType.Type.Master,
                   BetText = betString,
                   Id = item.Id.ToString()
            };
            m_data.Add(tempData);
        }
    }
}
