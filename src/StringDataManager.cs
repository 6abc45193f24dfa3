/*
 * Loads localized string tables per category and looks strings up by category and key. The first
 * use of Instance creates the object and sets the language to EN, which runs loadData, so the
 * tables are loaded before any lookup. Changing ActiveLanguages reloads every table for the new
 * language.
 */
using System.Collections.Generic;

using UnityEngine;
using Newtonsoft.Json;

public class StringDataManager
{
    /// <summary>
    /// Save the Single Intance of this
    /// </summary>
    private static StringDataManager m_instance;

    private Languages m_activeLanguages;

    /// <summary>
    /// Maps each category name listed in StringCategories to that category's key-to-text table for
    /// the active language.
    /// </summary>
    private Dictionary<string, Dictionary<string, string>> Categories;

    public StringDataManager()
    {
    }

    private static StringDataManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new StringDataManager();
                //Default language
                ActiveLanguages = Languages.EN;
            }

            return m_instance;

        }
    }

    public static Languages ActiveLanguages
    {
        get
        {
            return Instance.m_activeLanguages;
        }

        set
        {
            Instance.m_activeLanguages = value;
            Instance.loadData(value);
        }
    }

    /// <summary>
    /// Uppercases both arguments before the lookup, so only categories and keys stored in upper
    /// case can match. A missing category or key gives null.
    /// </summary>
    public static string GetString(string Category, string Key)
    {
        Category = Category.ToUpper();
        Key = Key.ToUpper();

        if (Instance.Categories.ContainsKey(Category))
        {
            if (Instance.Categories[Category].ContainsKey(Key))
            {
                return Instance.Categories[Category][Key];
            }
            else
                return null;
        }
        else
            return null;
    }

    /// <summary>
    /// Unlike GetString, a missing category throws KeyNotFoundException instead of returning null.
    /// </summary>
    public static Dictionary<string, string> GetCategory(string Category)
    {
        return Instance.Categories[Category.ToUpper()];
    }

    public void loadData(Languages languages)
    {
        var lst = Resources.Load<TextAsset>("JSON Data/String/StringCategories").text;
        var b = JsonConvert.DeserializeObject<List<string>>(lst);

        this.Categories = new Dictionary<string, Dictionary<string, string>>();

        for (int i = 0; i < b.Count; i++)
        {
            Dictionary<string, string> tempdict = new Dictionary<string, string>();
            // One file per category and language: category POPUPS with EN loads JSON
            // Data/String/EN/POPUPS_EN.
            var TextAsset = Resources.Load<TextAsset>("JSON Data/String/" + languages.ToString() + "/" + b[i] + "_" + languages.ToString());
            tempdict = JsonConvert.DeserializeObject<Dictionary<string, string>>(TextAsset.text);
            Categories.Add(b[i], tempdict);
        }
    }

    /// <summary>
    /// Reloads the EN tables without changing the stored active language.
    /// </summary>
    public static void LoadsData()
    {
        Instance.loadData(Languages.EN);
    }

    /// <summary>
    /// Category names of the string tables, for the first argument of GetString.
    /// </summary>
    public static class Category
    {
        public const string PROPERTY = "PROPERTY";
        public const string POPUPS = "POPUPS";
        public const string OTHER = "OTHER";
        public const string STORE = "STORE";
        public const string NOTIFICATION = "NOTIFICATION";
    }
}
