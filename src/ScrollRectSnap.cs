/*
 * Snaps a vertical scroll list to the item nearest a center marker after a drag ends. OnEndDrag
 * only raises a flag. Update then waits until the scroll speed drops below 10, picks the closest
 * item by world y, sets the normalized scroll position for that index and reports the index
 * through snapAction.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScrollRectSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public List<RectTransform> itemList = new List<RectTransform>();
    /// <summary>
    /// Taken from this GameObject in Start, so a ScrollRect must sit on the same object.
    /// </summary>
    ScrollRect scrollRect;
    public VerticalLayoutGroup verticalGroup;

    public RectTransform center;

    bool isEndDrag;
    int selectedIndex;
    public Action<int> snapAction;

    // Start is called before the first frame update
    void Start()
    {
        scrollRect = GetComponent<ScrollRect>();
    }

    // Update is called once per frame
    void Update()
    {
        if (isEndDrag)
        {
            float velocity = Mathf.Abs(scrollRect.velocity.y);

            if (velocity < 10)
            {
                float pos = 1;
                float dist = float.MaxValue;
                for (int i = 0; i < itemList.Count; i++) {
                    float tmp = Mathf.Abs(itemList[i].position.y - center.position.y);
                    if (tmp < dist) {
                        dist = tmp;
                        // The index maps to normalized position 1 - i/(n-1): with 5 items, index 2
                        // gives 0.5. A single item gives 1, which avoids dividing by zero.
                        pos = itemList.Count > 1 ? 1 - ((float)i / (itemList.Count - 1)) : 1;
                        selectedIndex = i;
                    }
                }

                scrollRect.verticalNormalizedPosition = pos;
                isEndDrag = false;
                if (null != snapAction)
                {
                    snapAction(selectedIndex);
                }
            }
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isEndDrag = true;
    }
}
