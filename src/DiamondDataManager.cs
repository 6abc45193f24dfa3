/*
 * Keeps diamond package rows in a dictionary keyed by their string ID. The instance is created on
 * first access and is filled from the resource at DiamondDataJSON.FILE_PATH when LoadData finds
 * the dictionary null or empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DiamondDataManager {
    static private DiamondDataManager _instance;

    private Dictionary<string, DiamondData> _data;

    static private DiamondDataManager instance {
        get {
            if (_instance == null)
                _instance = new DiamondDataManager();

            return _instance;
        }
    }

    static public Dictionary<string, DiamondData> data {
        get { return instance._data; }
    }

    static public void LoadData() {
        if (instance._data != null && instance._data.Count > 0)
            return;

        instance.Load();
    }

    void Load() {
        TextAsset textAsset = Resources.Load(DiamondDataJSON.FILE_PATH) as TextAsset;

        this._data = new Dictionary<string, DiamondData>();

        List<DiamondData> dataList = JsonConvert.DeserializeObject<List<DiamondData>>(textAsset.text);
        for (int i = 0, iMax = dataList.Count; i < iMax; i++) {
            // Add throws on a repeated ID and on a null ID, so every row needs a distinct non-null
            // ID.
            this._data.Add(dataList[i].ID, dataList[i]);
        }
    }
}
