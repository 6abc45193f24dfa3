/*
 * Builds a lookup from achievement ID to AchievementData. It is backed by a component on a
 * GameObject that the Instance getter creates and loads on first use, so the first access through
 * Data or LoadData reads the resource.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class AchievementDataManager : MonoBehaviour
{

    private static AchievementDataManager m_instance;

    private Dictionary<int, AchievementData> m_data;

    private static AchievementDataManager Instance
    {
        get
        {
            // Uses Unity's overloaded ==, so if the GameObject has been destroyed a new one is
            // created and the file is read again.
            if (m_instance == null)
            {
                var go = new GameObject("AchievementDataManager");
                m_instance = go.AddComponent<AchievementDataManager>();
                m_instance._loadData();
            }

            return m_instance;
        }
    }

    public static Dictionary<int, AchievementData> Data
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
        var TextAsset = Resources.Load("JSON Data/PreData/AchievementData") as TextAsset;
        m_data = new Dictionary<int, AchievementData>();
        var lstData = JsonConvert.DeserializeObject<List<AchievementData>>(TextAsset.text);

        for (int i = 0; i < lstData.Count; i++)
        {
            var item = lstData[i];
            // Dictionary.Add throws on a repeated AchievementID, so IDs in the file must be
            // unique.
            m_data.Add(item.AchievementID, item);
        }
    }
}
