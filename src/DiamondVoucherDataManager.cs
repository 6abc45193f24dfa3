/*
 * Loads voucher rows as one flat list and serves them per VoucherType, ordered by price. LoadData
 * must run before GetDatas, which reads the list directly.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DiamondVoucherDataManager {
    static private DiamondVoucherDataManager _instance;

    private List<DiamondVoucherData> _datas;

    static private DiamondVoucherDataManager instance {
        get {
            if (_instance == null)
                _instance = new DiamondVoucherDataManager();

            return _instance;
        }
    }

    static public DiamondVoucherData[] GetDatas(VoucherType type) {
        List<DiamondVoucherData> filteredDatas = new List<DiamondVoucherData>();
        for (int i = 0, iMax = instance._datas.Count; i < iMax; i++) {
            if (instance._datas[i].type == type)
                filteredDatas.Add(instance._datas[i]);
        }

        // Sorts by ascending price, so rows priced 300, 100 and 200 come back as 100, 200 and 300.
        // List.Sort is not stable, so rows with equal prices may come back in any order.
        filteredDatas.Sort((DiamondVoucherData lhs, DiamondVoucherData rhs) => { return lhs.price.CompareTo(rhs.price); });

        // Returns a new array each time, and a type with no matching rows gives an empty one.
        return filteredDatas.ToArray();
    }

    static public void LoadData() {
        if (instance._datas != null && instance._datas.Count > 0)
            return;

        instance.Load();
    }

    void Load() {
        TextAsset textAsset = Resources.Load(DiamondVoucherDataJSON.FILE_PATH) as TextAsset;
        this._datas = JsonConvert.DeserializeObject<List<DiamondVoucherData>>(textAsset.text);
    }
}
