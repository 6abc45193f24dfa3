/*
 * Defines a diamond package row whose price depends on the active language. Also defines a
 * component that loads rows from a text asset or writes them as JSON to FILE_PATH, which
 * DiamondDataManager also loads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class DiamondData {
    public string ID;
    public bool isSpecialOffer;
    public int diamonds;
    public int bonusCoins;
    public float[] prices;

    public float price {
        get {
            int langIndex = (int)StringDataManager.ActiveLanguages;

            // The active language's enum value indexes prices, and a value outside the array gives
            // 0. For example, with two prices, index 1 returns prices[1] and index 2 returns 0.
            if (langIndex < 0 || langIndex >= prices.Length)
                return 0f;

            return prices[(int)StringDataManager.ActiveLanguages];
        }
    }
}

public class DiamondDataJSON : MonoBehaviour {
    public const string FILE_PATH = "JSON Data/PreData/DiamondData";

    public TextAsset  jsonFile;
    public List<DiamondData> data;

    public void Load(TextAsset textAsset) {
        this.data = JsonConvert.DeserializeObject<List<DiamondData>>(textAsset.text);
    }

    public void Create() {
        string data = JsonConvert.SerializeObject(this.data);
        string path = Application.dataPath + "/Resources/" + FILE_PATH + ".txt";
        System.IO.File.WriteAllText(path, data);
    }
}
