/*
 * Keeps a list of recently used decoration IDs and stores it as JSON under the PlayerPrefs key
 * RecentItem. UpdateRecentDecorationItem keeps the newest ID last and caps the list at nine.
 * RecentDecorationItem falls back to six default IDs when fewer than six are present.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[System.Serializable]
public class TemporaryData
{
    public List<int> RecentDecoration = new List<int>();
}

public class TemporaryDataManager
{
    static TemporaryDataManager instance;

    TemporaryData m_data = new TemporaryData();

    public static TemporaryDataManager Instance
    {
        get {
            if (instance == null)
            {
                instance = new TemporaryDataManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Reads the saved list if the key exists, and resets it to the defaults when the stored text
    /// is empty or parses to null. The result is always written back, even when no key was found.
    /// </summary>
    public void LoadFromPlayerPref()
    {
        if (PlayerPrefs.HasKey("RecentItem"))
        {
            string strLoad = PlayerPrefs.GetString("RecentItem");
            m_data = JsonConvert.DeserializeObject<TemporaryData>(strLoad);

            if (m_data == null || string.IsNullOrEmpty(strLoad))
            {
                m_data = new TemporaryData();
                m_data.RecentDecoration.AddMany(new int[] { 101, 102, 103, 104, 105, 106 });
            }
        }
        SaveToPlayerPref();
    }

    public void SaveToPlayerPref()
    {
        string json = JsonConvert.SerializeObject(m_data);
        PlayerPrefs.SetString("RecentItem", json);
    }

    public List<int> RecentDecorationItem
    {
        get
        {
            if (m_data.RecentDecoration == null)
            {
                m_data.RecentDecoration = new List<int>();
            }

            // A list shorter than six is replaced by the defaults, not topped up.
            if (m_data.RecentDecoration.Count < 6)
            {
                m_data.RecentDecoration.Clear();
                m_data.RecentDecoration.AddMany(new int[] { 101, 102, 103, 104, 105, 106 });
            }

            return m_data.RecentDecoration;
        }
    }

    public void UpdateRecentDecorationItem(int newRecentItem)
    {
        if (m_data.RecentDecoration.Contains(newRecentItem))
        {
            m_data.RecentDecoration.Remove(newRecentItem);
        }

        // Drops the oldest entries until at most eight remain, so after the add the list holds at
        // most nine. Nothing is saved here; SaveToPlayerPref must be called for that.
        while (m_data.RecentDecoration.Count >= 9)
        {
            m_data.RecentDecoration.RemoveAt(0);
        }

        m_data.RecentDecoration.Add(newRecentItem);

    }
}
