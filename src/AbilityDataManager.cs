/*
 * Holds the ability rows for run time in one static instance, filled from the AbilityData text
 * resource when LoadData is called. Data stays null until then.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AbilityDataManager : MonoBehaviour
{
    private static AbilityDataManager m_instance;

    private List<AbilityData> m_data;

    static AbilityDataManager()
    {
        m_instance = new AbilityDataManager();
    }
    
    private static AbilityDataManager Instance
    {
        get
        {
            // ReferenceEquals tests the raw reference, so Unity's overloaded equality plays no
            // part in deciding whether to build a new instance.
            if (ReferenceEquals(m_instance, null))
            {
                m_instance = new AbilityDataManager();
            }

            return m_instance;
        }
    }

    public static List<AbilityData> Data
    {
        get
        {
            return Instance.m_data;
        }
    }

    public static void LoadData()
    {
        Instance._loadData();
    }

    private void _loadData()
    {
        var TextAsset = Resources.Load("JSON Data/PreData/AbilityData") as TextAsset;
        // Each call replaces the whole list, with no check for data already loaded.
        m_data = JsonConvert.DeserializeObject<List<AbilityData>>(TextAsset.text);
    }
}
