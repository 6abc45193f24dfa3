/*
 * Defines the achievement row shape (a category, an ID, a value and a list of rewards). Also
 * defines a component that loads a list of these rows from a text asset or writes that list as
 * JSON to the PreData resource folder read by AchievementDataManager.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//====================================================================//
//                     JSON Structure                                 //
//====================================================================//
[System.Serializable]
public class AchievementData
{
    public AchievementCategory Category;
    public int AchievementID;
    public int AchievementValue;
    public List<RewardData> Rewards;

    /// <summary>
    /// Sets only the category, ID and rewards. AchievementValue keeps its default of 0 unless it is
    /// assigned afterwards.
    /// </summary>
    public AchievementData(AchievementCategory cat, int id, List<RewardData> rwData)
    {
        Category = cat;
        AchievementID = id;
        Rewards = rwData;
    }
}

/// <summary>
/// One reward of an achievement: a GiftType paired with an integer value.
/// </summary>
[System.Serializable]
public class RewardData
{
    public GiftType RewardType;
    public int RewardValue;
}



//====================================================================//
//                     JSON                                           //
//====================================================================//
public class AchievementDataJSON : MonoBehaviour
{

    public TextAsset JSONFile;
    public List<AchievementData> Data;
    private string JSONName = "AchievementData";


    public void LoadJSON(TextAsset ta)
    {
        Data = JsonConvert.DeserializeObject<List<AchievementData>>(ta.text);
    }

    public void CreateJSON()
    {
        var s = JsonConvert.SerializeObject(Data);
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
