/*
 * Defines a property row: its ID, category, bonus coins, price, price type, image code, use-day
 * count and shop-open flag. Also defines a component that loads rows from a text asset or writes
 * them as JSON to Resources/JSON Data/PreData/PropertyData.txt.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

//====================================================================//
//                     JSON Structure                                 //
//====================================================================//
[System.Serializable]
public class PropertyData
{
    public int PropertyID;
    public PropertyCategory PropertyType;
    public int BonusCoin;
    public int Price;
    public PriceTagType PriceType;
    public int ImageCode;
    public int UseDay;
    public bool ShopOpen;
}



//====================================================================//
//                     JSON                                           //
//====================================================================//
public class PropertyDataJSON : MonoBehaviour
{
    public  TextAsset JSONFile;
    public  List<PropertyData> Data;
    private string JSONName = "PropertyData";

    public void LoadJSON(TextAsset ta)
    {
        Data = JsonConvert.DeserializeObject<List<PropertyData>>(ta.text);
    }

    public void CreateJSON()
    {
        var s = JsonConvert.SerializeObject(Data);
        // PropertyDataManager loads this same file through Resources.Load as "JSON
        // Data/PreData/PropertyData", without the .txt extension.
        var path = Application.dataPath + "/Resources/JSON Data/PreData/" + JSONName + ".txt";
        System.IO.File.WriteAllText(path, s);
    }
}
