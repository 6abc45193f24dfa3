/*
 * Keeps property rows keyed by PropertyID in a single instance that the static constructor
 * creates. Data is null until LoadData runs, and after a load that produced rows, further LoadData
 * calls return at once.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class PropertyDataManager
{
    private static PropertyDataManager m_instance;

    private Dictionary<int, PropertyData> m_data;

    static PropertyDataManager()
    {
        m_instance = new PropertyDataManager();
    }

    private static PropertyDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new PropertyDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<int, PropertyData> Data
    {
        get
        {
            return Instance.m_data;
        }
    }

    public static void LoadData()
    {
        if (Data != null && Data.Count > 0)
            return;

        Instance._loadData();
    }

    private void _loadData()
    {
        var TextAsset = Resources.Load("JSON Data/PreData/PropertyData") as TextAsset;
        // Built fresh on each load. A repeated PropertyID makes Add throw partway through, leaving
        // the earlier rows in place.
        m_data = new Dictionary<int, PropertyData>();
        var lstData = JsonConvert.DeserializeObject<List<PropertyData>>(TextAsset.text);
        for (int i = 0; i < lstData.Count; i++)
        {
            var item = lstData[i];
            m_data.Add(item.PropertyID, item);
        }
    }
}
