/*
 * Defines a coin package row (ID, coin count, price and discount percentage). Also defines a
 * component that loads a list of these rows from a text asset or writes it as JSON to
 * Resources/JSON Data/PreData/CoinData.txt, the file CoinDataManager reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class CoinData
{
    public int ID;
    public int coins;
    public int price;
    public int discountPercentage;
}

public class CoinDataJSON : MonoBehaviour
{
    public  TextAsset JSONFile;
    public  List<CoinData> Data;
    private string JSONName = "CoinData";

    public void LoadJSON(TextAsset textAsset)
    {
        Data = JsonConvert.DeserializeObject<List<CoinData>>(textAsset.text);
    }

    public void CreateJSON()
    {
        var s = JsonConvert.SerializeObject(Data);
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
