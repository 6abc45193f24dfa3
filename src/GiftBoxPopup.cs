/*
 * Runs the gift box popup: shows the list of received gifts and accepts all of the ordinary ones
 * at once. Show sets the localized texts and calls ShowGiftPanel, which resets GiftIDs and
 * requests the list. HandleGift rebuilds GiftIDs and the grid of GiftBoxItem rows from the reply.
 * GiftIDs maps gift id to its server token and is shared with GiftBoxItem.ListUpdate, which
 * removes entries and reads the scrollbar. MysteriousBox and HotTimeReward gifts are left out of
 * receive-all and are kept by ClearGrid, so they have to be accepted one at a time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;

public class GiftBoxPopup : Popup
{
    public Sprite titleRes;
    public Sprite titleResCN;
    public Image titleImage;
    

    public GameObject giftPanel;
    public RectTransform Grid;

    public Scrollbar ScrollBar;
    public GameObject LoadingCircle;

    public HotTimeRewardBox hotTimeRewardBox;
    public HotTimeRewardBox giftRewardBox;

    /// <summary>
    /// Maps each listed gift id to its server token; rows and ReceiveAll_Click both read the
    /// GiftType from here.
    /// </summary>
    public Dictionary<int, JToken> GiftIDs;


    public Text DescriptionText;
    public Text ReceiveAllText;
    public Text shareNotiText;
    private void SetupString()
    {
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            titleImage.sprite = titleResCN;
        }
        else
        {
            titleImage.sprite = titleRes;
        }

        DescriptionText.text = StringDataManager.GetString("POPUPS", "GIFTBOX_DESCRIPTION");
        ReceiveAllText.text = StringDataManager.GetString("POPUPS", "GIFTBOX_RECEIVEALL");

        shareNotiText.text = StringDataManager.GetString("POPUPS", "GIFT_SHARE_10_NOTI");
    }

    public override void Show()
    {
        base.Show();
        SetupString();
        ShowGiftPanel();
    }

    public void ShowGiftPanel()
    {
        giftPanel.SetActive(true);

        // The dictionary must exist before ClearGrid, which reads it; since it starts empty,
        // ClearGrid here only destroys ordinary rows.
        GiftIDs = new Dictionary<int, JToken>();
        ClearGrid();

        LoadingCircle.SetActive(true);
        ServerManager.Instance.OnListMyGift += HandleGift;
        ServerManager.Instance.ListMyGift();
    }

    public void HandleGift(string jsonData)
    {
        Debug.Log(jsonData);
        LoadingCircle.SetActive(false);
        // Unsubscribes on the first reply so that a later list request does not rebuild the grid
        // twice.
        ServerManager.Instance.OnListMyGift -= HandleGift;
        GiftIDs.Clear();
        //받기 요청을 보낸 정보는 다 날림
        for (int i = 0; i < Grid.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays fixed and every
            // old row is reached by index.
            Destroy(Grid.GetChild(i).gameObject);
        }

        JObject dataObj = JObject.Parse(jsonData);
        int listCount = (int)dataObj["Total"];

        if (listCount > 0)
        {
            JArray giftList = JArray.Parse(dataObj["Data"].ToString());

            // Total sets the loop count, so Data must hold at least that many entries; a repeated
            // GiftID makes Add throw.
            for (int i = 0; i < listCount; i++)
            {
                int giftID = (int)giftList[i]["GiftID"];
                GiftIDs.Add(giftID, giftList[i]);

                GameObject giftObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GiftBoxItem"));
                giftObj.transform.SetParent(Grid);
                giftObj.transform.localScale = new Vector3(1, 1, 1);
                GiftBoxItem giftItem = giftObj.GetComponent<GiftBoxItem>();
                giftItem.Initialize(giftList[i]);
            }

            // More than four rows need the scrollbar; for example Total 5 shows it and Total 4
            // hides it.
            if (listCount > 4)
            {
                ScrollBar.gameObject.SetActive(true);
            }
            else
            {
                ScrollBar.gameObject.SetActive(false);
            }
        }
        else
        {
            ScrollBar.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// How many gifts the last ReceiveAll_Click request included; HandleAcceptGift passes it to
    /// DecreaseGiftCount.
    /// </summary>
    private int receiveCount;
    public void ReceiveAll_Click()
    {
        SoundManager.instance.PlayButtonSound();

        List<int> giftIDsList = new List<int>();
        
        List<int> keys = new List<int>(GiftIDs.Keys);
        receiveCount = 0;
        for (int i = 0; i < keys.Count; i++)
        {
            JToken giftToken;
            if (GiftIDs.TryGetValue(keys[i], out giftToken))
            {
                GiftType type = (GiftType)(int)giftToken["GiftType"];
                // Special gift types open a reward box when accepted one at a time, so they are
                // skipped here.
                if (type == GiftType.MysteriousBox || type == GiftType.HotTimeReward)
                {
                    continue;
                }

                giftIDsList.Add(keys[i]);
                receiveCount++;
            }
        }

        // When only special gifts remain, no request is sent and the loading circle stays hidden.
        if (giftIDsList.Count > 0)
        {
            LoadingCircle.SetActive(true);
            ServerManager.Instance.OnAcceptGift += HandleAcceptGift;
            ServerManager.Instance.AcceptGift(giftIDsList);
        }
    }

    public void HandleAcceptGift(string jsonData)
    {
        LoadingCircle.SetActive(false);
        ServerManager.Instance.OnAcceptGift -= HandleAcceptGift;

        JObject dataObj = JObject.Parse(jsonData);
        long money = (long)dataObj["InHandMoney"];

        // PlayerData is updated in any scene, but the money label and event count change only in
        // the main menu scene.
        ServerManager.Instance.PlayerData.InHandMoney = money;

        if (SceneManager.CurrentScene is MainMenuScene)
        {
            (SceneManager.CurrentScene as MainMenuScene).PlayerProfile.InHandMoney.text = CapsaUtilities.ConvertDisplayNumberForComma(money);
            SpecialEventController.Instance.DecreaseGiftCount(receiveCount, money);
        }
        // Removes the accepted ordinary gifts from the dictionary and from the grid, keeping
        // special ones.
        ClearGrid();
    }

    public void ClearGrid()
    {
        List<int> keys = new List<int>(GiftIDs.Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            JToken giftToken;
            if (GiftIDs.TryGetValue(keys[i], out giftToken))
            {
                GiftType type = (GiftType)(int)giftToken["GiftType"];
                if (type == GiftType.MysteriousBox || type == GiftType.HotTimeReward)
                {
                    continue;
                }
                GiftIDs.Remove(keys[i]);
            }
        }

        // Destroy is deferred, so indexes stay valid while looping; every child is expected to
        // carry a GiftBoxItem.
        for (int i = 0; i < Grid.childCount; i++)
        {
            GiftBoxItem obj = Grid.transform.GetChild(i).gameObject.GetComponent<GiftBoxItem>();
            if (obj.Type == GiftType.MysteriousBox || obj.Type == GiftType.HotTimeReward)
            {
                continue;
            }
            Destroy(Grid.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 스크롤시키면 아이템생성해준다
    /// </summary>
    public void giftItemSet()
    {
        // Under 20 entries nothing is created, and the scrollbar is hidden at four or fewer.
        if (GiftIDs.Count < 20)
        {
            if (GiftIDs.Count <= 4)
            {
                ScrollBar.gameObject.SetActive(false);
            }
            return;
        }


        List<int> dicKeyList = new List<int>(GiftIDs.Keys);
        JToken giftToken;
        // Adds at most one row per call, built from the key at index 19 of the key list, and only
        // while the grid has fewer children than entries; for example 25 entries and 20 children
        // add one more row.
        if (Grid.childCount < GiftIDs.Count && GiftIDs.TryGetValue(dicKeyList[19], out giftToken))
        {

            GameObject giftObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GiftBoxItem"));
            giftObj.transform.SetParent(Grid);
            giftObj.transform.localScale = new Vector3(1, 1, 1);
            GiftBoxItem giftItem = giftObj.GetComponent<GiftBoxItem>();
            giftItem.Initialize(giftToken);

        }
    }
}
