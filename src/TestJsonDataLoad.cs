/*
 * At start, loads a JSON text asset from Resources and parses it with Json.NET into a list of
 * TestJsonData records.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class TestJsonDataLoad : MonoBehaviour
{
    public TextAsset JSONFile;
    private string JSONName = "Table2";
    public List<TestJsonData> Data;

    // Start is called before the first frame update
    void Start()
    {
        string filePath = "JSON Data/PreData/" + JSONName;
        // Resources.Load returns null when no asset is at the path, and reading text would then
        // throw.
        TextAsset textAsset = Resources.Load(filePath) as TextAsset;
        Data = JsonConvert.DeserializeObject<List<TestJsonData>>(textAsset.text);
    }
}

[System.Serializable]
public class TestJsonData
{
    public int ID;
    public string Name;
    public string Type;
}
