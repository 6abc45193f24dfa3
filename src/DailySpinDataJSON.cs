using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// The structure of data
/// </summary>
[System.Serializable]
public class PrizeData
{
    //We need something to identify the spin order
    public int number;
    //Name of content
    public string Name;
    //Image file for content
    public string ImageName;
    //The image gameobject to display prize.property 
    public string propertyImage;
    //to be used for dailybonus
    public int value;
}

/// <summary>
/// Store all data from
/// </summary>
public class DailySpinDataJSON : MonoBehaviour
{
    //The data
    public TextAsset JSONFile;
    //The file name
    private string JSONName = "PrizeList0";
    //the main data
    public List<List<PrizeData>> Data = new List<List<PrizeData>>();
    /// <summary>
    /// Suffix added to the file name that CreateJSON writes.
    /// </summary>
    public int listNumber = 1;
    
    /// <summary>
    /// Load the totsl data
    /// </summary>
    /// <param name="ta">the JSON Data</param>
    public void LoadJSON(TextAsset ta)
    {
        var TempList = JsonConvert.DeserializeObject<List<PrizeData>>(ta.text);
        Data.Add(TempList);
    }

    /// <summary>
    /// Saves every page as one flat prize list, under a name with listNumber on the end, for example
    /// PrizeList01.
    /// </summary>
    public void CreateJSON()
    {
        var s = JsonConvert.SerializeObject(Data.SelectMany(page => page).ToList());
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + listNumber + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
