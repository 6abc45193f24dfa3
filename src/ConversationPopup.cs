/*
 * Shows a paged picker of emoticons or text emoticons and lets the player step between pages by
 * swiping or by the arrow buttons. ShowEmoticonPopup and ShowTextPopup destroy earlier page
 * clones. They load that kind's recent list from PlayerPrefs into EmoticonDataManager, seeding it
 * when empty, and clone defaultContainer once per page, with page 0 showing the recent list. Drags
 * and arrow taps both go through RightScroll and LeftScroll, which tween the grid one page width
 * and keep curIndex, the page dots and the arrow tints in step.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

using UnityEngine.UI;

public class ConversationPopup : MonoBehaviour {
    public ScrollRect scrollRect;
    public HorizontalLayoutGroup grid;
    RectTransform gridRectTransform;
    public ConversationScrollContainer defaultContainer;
    public Image leftArrow;
    public Image rightArrow;
    /// <summary>
    /// Page dots indexed by page number; needs at least maxIndex + 1 entries, since the Show and
    /// scroll methods index it up to maxIndex.
    /// </summary>
    public List<Image> pointList=new List<Image>();
    int minIndex = 0;
    /// <summary>
    /// Pages run from minIndex to maxIndex inclusive, so 0..2 gives three containers; curIndex is
    /// the page now shown.
    /// </summary>
    int maxIndex = 2;
    int curIndex = 0;
    /// <summary>
    /// Set when a page tween starts and cleared by its OnComplete callback; while set, scroll calls
    /// do nothing.
    /// </summary>
    bool isMoving;
    public float x;
    // Use this for initialization
    void Start () {
        gridRectTransform=grid.GetComponent<RectTransform>();
        isMoving = false;
    }
    public void ShowEmoticonPopup()
    {
        // The template child named DefaultContainer is kept for cloning; every other child is a
        // page from an earlier show and is removed at the end of the frame.
        foreach (Transform child in grid.transform)
        {
            if (child.name != "DefaultContainer")
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        gameObject.SetActive(true);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(75f, 210f);
        // EmoticonListItem saves recent picks here as a JSON list of EmoticonData; an empty result
        // means nothing was saved yet.
        string recentEmoticonItem = PlayerPrefs.GetString("NewEmoticonRecentItem", string.Empty);
        if (!string.IsNullOrEmpty(recentEmoticonItem))
        {
            EmoticonDataManager.Instance.RecentEmoticonDatas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EmoticonData>>(recentEmoticonItem);
        }
        if (EmoticonDataManager.Instance.RecentEmoticonDatas == null)
        {
            EmoticonDataManager.Instance.RecentEmoticonDatas = new List<EmoticonData>();
        }
        if (EmoticonDataManager.Instance.RecentEmoticonDatas.Count == 0)
        {
            // With no history, the first four entries of Datas.Values, of any ID, become the
            // recent list; inserting each at index 0 reverses them, e.g. A, B, C, D give D, C, B,
            // A.
            int tempCount = 0;
            foreach (EmoticonData data in EmoticonDataManager.Instance.Datas.Values)
            {
                tempCount++;
                if (tempCount > 4)                {
                    break;
                }
                EmoticonData d = new EmoticonData();
                d.ID = data.ID;
                d.FileName = data.FileName;
                d.Page = EmoticonPage.Recent;
                EmoticonDataManager.Instance.RecentEmoticonDatas.Insert(0, d);
            }
        }

        // Each clone gets its page number; ConversationScrollContainer.Init fills page 0 from the
        // recent list and the others from that page's entries.
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject gameObject = GameObject.Instantiate(defaultContainer.gameObject);
            gameObject.transform.SetParent(grid.transform);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            var tempC = gameObject.GetComponent<ConversationScrollContainer>();
            tempC.Init(i, ConversationPopupType.Emoticon);
        }
        scrollRect.horizontalNormalizedPosition = 0;
        curIndex = 0;
        // Resets the grid to page 0; each scroll step shifts it 410 units, so page 2 sits 820
        // units left of this.
        grid.transform.localPosition = new Vector3(410f, 0, 0);
        pointList[curIndex].color=Color.yellow;
        for (int i = 1; i <= maxIndex; i++)
        {
            pointList[i].color =Color.gray;
        }
        leftArrow.color = Color.gray;
        rightArrow.color = Color.white;
    }
    public void ShowTextPopup()
    {
        foreach (Transform child in grid.transform)
        {
            if (child.name != "DefaultContainer")
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        gameObject.SetActive(true);
        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 210f);
        string recentEmoticonItem = PlayerPrefs.GetString("NewTextEmoticonRecentItem", string.Empty);
        if (!string.IsNullOrEmpty(recentEmoticonItem))
        {
            EmoticonDataManager.Instance.TextRecentEmoticonDatas = Newtonsoft.Json.JsonConvert.DeserializeObject<List<EmoticonData>>(recentEmoticonItem);
        }
        if (EmoticonDataManager.Instance.TextRecentEmoticonDatas == null)
        {
            EmoticonDataManager.Instance.TextRecentEmoticonDatas = new List<EmoticonData>();
        }
        if (EmoticonDataManager.Instance.TextRecentEmoticonDatas.Count == 0)
        {
            int tempCount = 0;
            foreach (EmoticonData data in EmoticonDataManager.Instance.Datas.Values)
            {
                // Only IDs above 1000 count here, so the seeded text list holds at most four
                // entries, again in reverse order.
                if (data.ID > 1000)
                {
                    tempCount++;
                    if (tempCount > 4)
                    {
                        break;
                    }
                    EmoticonData d = new EmoticonData();
                    d.ID = data.ID;
                    d.FileName = data.FileName;
                    d.Page = EmoticonPage.Recent;
                    EmoticonDataManager.Instance.TextRecentEmoticonDatas.Insert(0, d);
                }
            }
        }
        for (int i = 0; i <= maxIndex; i++)
        {
            GameObject gameObject = GameObject.Instantiate(defaultContainer.gameObject);
            gameObject.transform.SetParent(grid.transform);
            gameObject.transform.localPosition = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;
            gameObject.SetActive(true);
            var tempC = gameObject.GetComponent<ConversationScrollContainer>();
            tempC.Init(i, ConversationPopupType.Text);
        }
        scrollRect.horizontalNormalizedPosition = 0;
        curIndex = 0;
        grid.transform.localPosition = new Vector3(410f, 0, 0);
        pointList[curIndex].color=Color.yellow;
        for (int i = 1; i <= maxIndex; i++)
        {
            pointList[i].color =Color.gray;
        }
        leftArrow.color = Color.gray;
        rightArrow.color = Color.white;
    }
    public void OnClose()
    {
        foreach (Transform child in grid.transform)
        {
            if (child.name != "DefaultContainer")
            {
                GameObject.Destroy(child.gameObject);
            }
        }
        gameObject.SetActive(false);
    }
    public void OnBeginDrag()
    {
        x = Input.mousePosition.x;
    }
    public void OnEndDrag()
    {
        // A drag ending right of its start goes to the previous page, otherwise to the next; an
        // equal x counts as next.
        if (Input.mousePosition.x > x)
        {
            LeftScroll();
        }
        else
        {
            RightScroll();
        }
    }

    public void RightScroll()
    {
        if (curIndex < maxIndex && !isMoving)
        {
            isMoving = true;
            // Moves the content one page (410 units) left over half a second; the index and tints
            // below change at once, not when the tween ends.
            var tweener = gridRectTransform.DOAnchorPos(gridRectTransform.anchoredPosition + new Vector2(-410f, 0), 0.5f);
            tweener.OnComplete(() =>
            {
                isMoving = false;
            });
            pointList[curIndex].color = Color.gray;
            curIndex += 1;
            pointList[curIndex].color = Color.yellow;

            // On the last page the right arrow greys out; the left arrow is lit in both cases
            // because a step back is always possible after moving right.
            if (curIndex == maxIndex)
            {
                leftArrow.color = Color.white;
                rightArrow.color = Color.gray;
            }
            else
            {
                leftArrow.color = Color.white;
                rightArrow.color = Color.white;
            }
        }
    }

    public void LeftScroll()
    {
        // Mirrors RightScroll: stops at minIndex, moves the content 410 units right, and greys the
        // left arrow on reaching page 0.
        if (curIndex > minIndex && !isMoving)
        {
            isMoving = true;
            var tweener = gridRectTransform.DOAnchorPos(gridRectTransform.anchoredPosition + new Vector2(410f, 0), 0.5f);
            tweener.OnComplete(() =>
            {
                isMoving = false;
            });
            pointList[curIndex].color = Color.gray;
            curIndex -= 1;
            pointList[curIndex].color = Color.yellow;

            if (curIndex == minIndex)
            {
                leftArrow.color = Color.gray;
                rightArrow.color = Color.white;
            }
            else
            {
                leftArrow.color = Color.white;
                rightArrow.color = Color.white;
            }
        }
    }
}
