/*
 * Defines an emoticon row (ID, page and file name) and a component that loads rows from a text
 * asset or writes them as JSON to the FILE_PATH resource, which EmoticonDataManager reads under
 * the same path.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class EmoticonData {
    public int ID;
    public EmoticonPage Page;
    public string FileName;
}

public class EmoticonDataJSON : MonoBehaviour {
    public const string FILE_PATH = "JSON Data/PreData/EmoticonData";

    public  TextAsset   jsonFile;
    public  List<EmoticonData> data;

    public void Load(TextAsset textAsset) {
        this.data = JsonConvert.DeserializeObject<List<EmoticonData>>(textAsset.text);
    }

    public void Create() {
        string data = JsonConvert.SerializeObject(this.data);
        string path = Application.dataPath + "/Resources/" + FILE_PATH + ".txt";

        System.IO.File.WriteAllText(path, data);
    }
}
