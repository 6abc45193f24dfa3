/*
 * One button on a conversation page. Init loads its sprite from the given EmoticonData, and
 * OnClick records the pick in the matching recent list, sends it to the room and closes the local
 * player's popup. Text emoticons (ID above 1000) and icons keep separate recent lists, each saved
 * to PlayerPrefs as JSON under the keys ConversationPopup reads back.
 */
using UnityEngine;
using UnityEngine.UI;

using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class EmoticonListItem : MonoBehaviour {
    EmoticonData data;
    public Image image;

    public void Init(EmoticonData _data)
    {
        data = _data;
        // Text emoticons are resized to 85 by 68 and loaded by FileName; icons load by ID, so ID 7
        // gives Images/EmoticonIcon/_e7.
        if (data.ID > 1000)
        {
            string path = "EmoticonText/";
            image.GetComponent<RectTransform>().sizeDelta = new Vector2(85f, 68f);
            image.sprite = Resources.Load<Sprite>("Images/" + path + data.FileName);
        }
        else
        {
            string path = "EmoticonIcon/_e";
            image.sprite = Resources.Load<Sprite>("Images/" + path + data.ID);
        }
    }

    public void OnClick()
    {
        // Saved first, so the next Show of the popup reads the updated list from PlayerPrefs.
        SaveRecent();
        ISFSObject tempObj = new SFSObject();
        tempObj.PutInt("ExpresionID", data.ID);

        ServerManager.Instance.SendGameRequest(new ExtensionRequest("SendRoomExpresion", tempObj, ServerManager.Instance.GameServer.LastJoinedRoom));
        // Deactivates the popup directly; its page clones stay under the grid until the next Show
        // removes them.
        RoomScene.Instance.Players[0].conversationPopup.gameObject.SetActive(false);
    }

    private void SaveRecent()
    {
        if (data.ID > 1000)
        {
            SaveTextRecentEmoticon();
        }
        else
        {
            SaveRecentEmoticon();
        }
    }

    private void SaveRecentEmoticon()
    {
        // Drops an existing copy so the pick moves to the front instead of appearing twice.
        for (int i = 0; i < EmoticonDataManager.Instance.RecentEmoticonDatas.Count; i++)
        {
            if (EmoticonDataManager.Instance.RecentEmoticonDatas[i].ID == data.ID)
            {
                EmoticonDataManager.Instance.RecentEmoticonDatas.RemoveAt(i);
                break;
            }
        }

        // Caps the list at 12: with 12 entries and a new ID the oldest (last) is dropped and the
        // insert brings it back to 12; a repeated ID was already removed, so nothing more is
        // dropped.
        if (EmoticonDataManager.Instance.RecentEmoticonDatas.Count >= 12)
        {
            int lastIndex = EmoticonDataManager.Instance.RecentEmoticonDatas.Count - 1;
            EmoticonDataManager.Instance.RecentEmoticonDatas.RemoveAt(lastIndex);
        }

        EmoticonData d = new EmoticonData();
        d.ID = data.ID;
        d.FileName = data.FileName;
        d.Page = EmoticonPage.Recent;
        EmoticonDataManager.Instance.RecentEmoticonDatas.Insert(0, d);
        string recentItem = Newtonsoft.Json.JsonConvert.SerializeObject(EmoticonDataManager.Instance.RecentEmoticonDatas);
        PlayerPrefs.SetString("NewEmoticonRecentItem", recentItem);
        PlayerPrefs.Save();
    }
    private void SaveTextRecentEmoticon()
    {
        // Same move-to-front and 12-entry cap as SaveRecentEmoticon, for the text list and its own
        // key.
        for (int i = 0; i < EmoticonDataManager.Instance.TextRecentEmoticonDatas.Count; i++)
        {
            if (EmoticonDataManager.Instance.TextRecentEmoticonDatas[i].ID == data.ID)
            {
                EmoticonDataManager.Instance.TextRecentEmoticonDatas.RemoveAt(i);
                break;
            }
        }

        if (EmoticonDataManager.Instance.TextRecentEmoticonDatas.Count >= 12)
        {
            int lastIndex = EmoticonDataManager.Instance.TextRecentEmoticonDatas.Count - 1;
            EmoticonDataManager.Instance.TextRecentEmoticonDatas.RemoveAt(lastIndex);
        }

        EmoticonData d = new EmoticonData();
        d.ID = data.ID;
        d.FileName = data.FileName;
        d.Page = EmoticonPage.Recent;
        EmoticonDataManager.Instance.TextRecentEmoticonDatas.Insert(0, d);
        string recentItem = Newtonsoft.Json.JsonConvert.SerializeObject(EmoticonDataManager.Instance.TextRecentEmoticonDatas);
        PlayerPrefs.SetString("NewTextEmoticonRecentItem", recentItem);
        PlayerPrefs.Save();
    }
}
