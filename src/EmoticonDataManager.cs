/*
 * Gives one shared instance holding emoticon rows keyed by ID, plus two public recent-emoticon
 * lists that start empty. Reading Instance loads the rows whenever the dictionary is empty, so
 * callers need not call LoadData first.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class EmoticonDataManager {
    private static EmoticonDataManager m_Instance;

    public List<EmoticonData> TextRecentEmoticonDatas = new List<EmoticonData>();
    public List<EmoticonData> RecentEmoticonDatas     = new List<EmoticonData>();
    public Dictionary<int, EmoticonData> Datas        = new Dictionary<int, EmoticonData>();

    public static EmoticonDataManager Instance {
        get {
            if (m_Instance == null) {
                m_Instance = new EmoticonDataManager();
            }

            if (m_Instance.Datas.Count == 0) {
                m_Instance.LoadData();
            }

            return m_Instance;
        }
    }

    public void LoadData() {
        if (Datas != null && Datas.Count > 0)
            return;

        var TextAsset = Resources.Load("JSON Data/PreData/EmoticonData") as TextAsset;
        var lstData = JsonConvert.DeserializeObject<List<EmoticonData>>(TextAsset.text);

        for (int i = 0; i < lstData.Count; i++) {
            var item = lstData[i];
            // A repeated ID makes Add throw, leaving only the rows added before it.
            Datas.Add(item.ID, item);
        }
    }
}
