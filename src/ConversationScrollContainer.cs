/*
 * Fills one page of the conversation popup. Init hides every EmoticonListItem child, then page 0
 * shows the recent list for the given kind and other pages show matching entries from
 * EmoticonDataManager.Datas, one button per entry in order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;

public class ConversationScrollContainer : MonoBehaviour {
    public GameObject defaultButton;
    List<EmoticonListItem> buttonList;

    public void Init(int page, ConversationPopupType type)
    {
        buttonList = new List<EmoticonListItem>();
        // Buttons are reused in child order; a slot stays hidden unless an entry is assigned to
        // it.
        var tempList = this.GetComponentsInChildren<EmoticonListItem>();
        foreach (var button in tempList)
        {
            button.image.enabled = false;
            buttonList.Add(button);
        }
        if (page == 0)
        {
            SetRecentEmoticon(type);
        }
        else
        {
            SetEmoticon(page, type);
        }
    }

    public void SetRecentEmoticon(ConversationPopupType type)
    {
        int i = 0;
        List<EmoticonData> recentEmoticonDatas;
        if (type == ConversationPopupType.Text)
        {
            recentEmoticonDatas = EmoticonDataManager.Instance.TextRecentEmoticonDatas;
        }
        else
        {
            recentEmoticonDatas = EmoticonDataManager.Instance.RecentEmoticonDatas;
        }
        // Each entry takes the next button, so the recent list must not be longer than the button
        // count or the indexing throws.
        foreach (var data in recentEmoticonDatas)
        {
            buttonList[i].image.enabled = true;
            buttonList[i].Init(data);
            i++;
        }
    }
    public void SetEmoticon(int page, ConversationPopupType type)
    {
        int i = 0;
        foreach (var data in EmoticonDataManager.Instance.Datas.Values)
        {
            if (type == ConversationPopupType.Text)
            {
                // IDs above 1000 are text emoticons; the page number is compared with Page through
                // the EmoticonPage cast, so page 1 matches the enum value 1.
                if (data.ID > 1000 && data.Page == (EmoticonPage)page)
                {
                    buttonList[i].image.enabled = true;
                    buttonList[i].Init(data);
                    i++;
                }
            }
            else//Emoticon value 1-1000
            {
                if (data.ID <= 1000 && data.Page == (EmoticonPage)page)
                {
                    buttonList[i].image.enabled = true;
                    buttonList[i].Init(data);
                    i++;
                }
            }
        }
    }
}
