/*
 * Holds spin prize lists as pages: each loaded PrizeList resource becomes one inner list, added in
 * load order. The static constructor creates the single instance, whose list starts empty, and
 * LoadData fills pages only when none are present.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DailySpinDataManager
{
    //Is this object will be created
    private static DailySpinDataManager m_instance;

    static DailySpinDataManager()
    {
        m_instance = new DailySpinDataManager();
    }

    //The real data 
    private List<List<PrizeData>> m_data = new List<List<PrizeData>>();
    
    private static DailySpinDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new DailySpinDataManager();
            }

            return m_instance;
        }
    }

    public static List<List<PrizeData>> Data
    {
        get { return Instance.m_data; }
    }

    /// <summary>
    /// Loads the data.
    /// </summary>
    public static void LoadData()
    {
        if (Data != null && Data.Count > 0)
            return;

        // D2 pads the number to two digits, so i = 1..3 loads PrizeList01, PrizeList02 and
        // PrizeList03 into pages 0, 1 and 2.
        for (int i = 1; i <= 3; i++)
        {
            LoadData("PrizeList" + i.ToString("D2"));
        }
    }

    public static void LoadData(string assetName)
    {
        Instance._loadData(assetName);
    }
    private void _loadData(string assetName)
    {
        var assetPath = "JSON Data/PreData/" + assetName;
        var TextAsset = Resources.Load(assetPath) as TextAsset;
        var TempList = JsonConvert.DeserializeObject<List<PrizeData>>(TextAsset.text);
        // Appends without checking whether a page was already loaded from the same asset.
        m_data.Add(TempList);
    }
}
