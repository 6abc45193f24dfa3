/*
 * Defines the decoration row: its ID, category, price, file name, frame fields and a nested
 * DecoName of three strings. Also defines a component that loads such rows from a text asset or
 * writes them as JSON to the DecorationData resource that DecorationDataManager reads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class DecoName
{
    public string EN;
    public string ID;
    public string CN;
}

[System.Serializable]
public class DecorationData
{
    public int           ID;
    public DecorationCategory Category;
    public int           Price;
    public string        File;
    public int           Frames;
    public int aFrame;
    public DecoName      Name;
}

public class DecorationDataJSON : MonoBehaviour
{
    public  TextAsset     JSONFile;
    public  List<DecorationData> Data;
    private string        JSONName = "DecorationData";

    public void LoadJSON(TextAsset ta)
    {
        Data = JsonConvert.DeserializeObject<List<DecorationData>>(ta.text);
    }

    public void CreateJSON()
    {
        var s    = JsonConvert.SerializeObject(Data);
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
