/*
 * Keeps decoration rows keyed by ID in one instance made by the static constructor. The private
 * constructor creates the dictionary up front, so Data is never null. LoadData reads the resource
 * only while the dictionary is empty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class DecorationDataManager
{
    private static DecorationDataManager m_instance;

    private Dictionary<int, DecorationData> m_data;

    static DecorationDataManager()
    {
        m_instance = new DecorationDataManager();
    }

    private DecorationDataManager()
    {
        this.m_data = new Dictionary<int, DecorationData>();
    }

    private static DecorationDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new DecorationDataManager();
            }

            return m_instance;
        }
    }

    public static Dictionary<int, DecorationData> Data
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
        var TextAsset = Resources.Load("JSON Data/PreData/DecorationData") as TextAsset;
        var lstData = JsonConvert.DeserializeObject<List<DecorationData>>(TextAsset.text);
        for (int i = 0; i < lstData.Count; i++)
        {

            var item = lstData[i];
            // A repeated ID makes Add throw after the earlier rows have been stored. Those rows
            // stay, so a later LoadData sees a non-empty dictionary and skips loading.
            m_data.Add(item.ID, item);
        }
    }
}
