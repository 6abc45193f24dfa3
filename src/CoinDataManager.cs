/*
 * Keeps coin package rows in a dictionary keyed by ID, inside a static instance created by the
 * static constructor. Data is null until LoadData runs, and LoadData does nothing once the
 * dictionary holds rows.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class CoinDataManager
{
    private static CoinDataManager m_instance;

    private Dictionary<int, CoinData> m_data;

    static CoinDataManager()
    {
        m_instance = new CoinDataManager();
    }

    private static CoinDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new CoinDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<int, CoinData> Data
    {
        get
        {
            return Instance.m_data;
        }
    }

    public static void LoadData()
    {
        // An empty dictionary still counts as unloaded, so a file with no rows is read again on
        // the next call.
        if (Data != null && Data.Count > 0)
            return;

        Instance._loadData();
    }

    private void _loadData()
    {
        var TextAsset = Resources.Load("JSON Data/PreData/CoinData") as TextAsset;
        m_data = new Dictionary<int, CoinData>();
        var lstData = JsonConvert.DeserializeObject<List<CoinData>>(TextAsset.text);

        for (int i = 0; i < lstData.Count; i++)
        {
            var item = lstData[i];
            // A repeated ID makes Dictionary.Add throw.
            m_data.Add(item.ID, item);
        }
    }
}
