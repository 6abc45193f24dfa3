/*
 * Keeps an editable list of AbilityData rows on a component and converts it to and from JSON with
 * Newtonsoft.Json. LoadJSON replaces Data from a text asset, and CreateJSON writes Data back to
 * the PreData folder under Resources, where AbilityDataManager reads it at run time.
 */
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

//====================================================================//
//                     JSON Structure                                 //
//====================================================================//
[System.Serializable]
public class AbilityData
{
    public int    AbilityID;
    public string AbilityName;
    public string AbilityDescription;
}



//====================================================================//
//                     JSON                                           //
//====================================================================//
public class AbilityDataJSON : MonoBehaviour
{
    public TextAsset JSONFile;
    public List<AbilityData> Data;
    private string JSONName = "AbilityData";

    public void LoadJSON(TextAsset ta)
    {
        Data = JsonConvert.DeserializeObject<List<AbilityData>>(ta.text);
    }

    public void CreateJSON()
    {
        var s = JsonConvert.SerializeObject(Data);
        // Application.dataPath plus this suffix points to Resources/JSON
        // Data/PreData/AbilityData.txt, which Resources.Load finds as "JSON
        // Data/PreData/AbilityData". Any existing file is overwritten.
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
