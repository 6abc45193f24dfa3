/*
 * Defines a voucher row (type, diamond count and price) and a component that loads rows from a
 * text asset or writes them as JSON to the FILE_PATH resource read by DiamondVoucherDataManager.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class DiamondVoucherData {
    public VoucherType type;
    public int diamonds;
    public int price;
}

public class DiamondVoucherDataJSON : MonoBehaviour {
    public const string FILE_PATH = "JSON Data/PreData/DiamondVoucherData";

    public TextAsset jsonFile;
    public List<DiamondVoucherData> data;

    public void Load(TextAsset textAsset) {
        this.data = JsonConvert.DeserializeObject<List<DiamondVoucherData>>(textAsset.text);
    }

    public void Create() {
        string data = JsonConvert.SerializeObject(this.data);
        string path = Application.dataPath + "/Resources/" + FILE_PATH + ".txt";
        System.IO.File.WriteAllText(path, data);
    }
}
