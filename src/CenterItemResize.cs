/*
 * Enlarges one child item of a scroll list and selects its toggle. Init gathers the child
 * LayoutElements, puts every child Toggle in this object's ToggleGroup, and picks the starting
 * item from the daily login gift day. SetCenterResize then moves the enlargement to another index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CenterItemResize : MonoBehaviour
{
	private List<LayoutElement> m_ItemList = new List<LayoutElement>();
	public List<LayoutElement> ItemList
	{
		get { return m_ItemList; }
	}

	public ScrollRect scrollrect;

	private int centerItemIndex;
	public DailyLoginRewardPopup popup;

    public void Init ()
    {
		LayoutElement[] childScript= gameObject.GetComponentsInChildren<LayoutElement>();

		for (int i = 0; i < childScript.Length; ++i)
		{
			m_ItemList.Add(childScript[i]);
		}

		//하나의 bank마다 그룹이 생성. 이건 별로 보기 안좋아서 한개의 그룹만..
		Toggle[] childToggles = gameObject.GetComponentsInChildren<Toggle>();
		for (int i = 0; i < childToggles.Length; i++)
		{
			childToggles[i].group = gameObject.GetComponent<ToggleGroup>();
		}

		// The gift day counts from one. For example, day 1 gives index 0, and day 9 with seven
		// items is clamped to 6.
		centerItemIndex = ServerManager.Instance.PlayerData.DailyLoginGiftDay -1;

		if (centerItemIndex >= childScript.Length)
			centerItemIndex = childScript.Length - 1;
		else if (centerItemIndex < 0)
			centerItemIndex = 0;

		childScript[centerItemIndex].preferredWidth = 180;
		childScript[centerItemIndex].preferredHeight = 240;
		childScript[centerItemIndex].GetComponent<Toggle>().isOn = true;
	}

    public void OnScroll (Vector2 position)
    {
    }

	public void SetCenterResize(int index)
	{
		// The previous item is shrunk to 150x200 before the new one is enlarged, so passing the
		// current index again leaves it enlarged.
		m_ItemList[centerItemIndex].preferredWidth = 150;
        m_ItemList[centerItemIndex].preferredHeight = 200;

		m_ItemList[index].preferredWidth = 180;
		m_ItemList[index].preferredHeight = 240;
		m_ItemList[index].GetComponent<Toggle>().isOn = true;

		centerItemIndex = index;
	}
}
