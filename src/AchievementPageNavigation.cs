/*
 * Builds a horizontally paged grid of achievement tiles and lets the user swipe between pages.
 * SetupAchievement clears the old pages and indicator dots and splits the data into pages of
 * ItemsPerPage tiles. It hooks each page's EventTrigger to OnBeginDrag and OnEndDrag and gives
 * every tile CloseAllTooltip as its close callback. A drag of more than 10 pixels moves
 * currentIndex by one page and tweens MainPanel with DOTween, after closing all tooltips and
 * relighting the dots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using DG.Tweening;

public class AchievementPageNavigation : MonoBehaviour {

	public RectTransform MainPanel;
	public GameObject PagePrefab;
	public GameObject PageIndicatorPrefab;
	public HorizontalLayoutGroup PageIndicatorGroup;

	/// <summary>
	/// This is the distance MainPanel shifts per page: page n sits at x = -PageWidth * n, so with
	/// the default 500, page 2 is at -1000.
	/// </summary>
	public float PageWidth = 500f;
	public int ItemsPerPage = 12;

	public GameObject AchievementItemPrefab;

	/// <summary>
	/// Pointer x recorded when a drag begins, later compared in OnEndDrag.
	/// </summary>
	public float x;
	int currentIndex;
	List<Image> PageIndicator;
	List<AchievementItem> items;

	public void ResetPosition() {
		MainPanel.anchoredPosition = Vector2.zero;
	}

	/// <summary>
	/// Starts the coroutine on this component, so callers don't have to.
	/// </summary>
	public void Setup(List<UserAchievementData> achievementData) {
		StartCoroutine (SetupAchievement (achievementData));
	}

	public IEnumerator SetupAchievement(List<UserAchievementData> achievementData) {
		ResetPosition();
		Clear (PageIndicatorGroup.gameObject);
		Clear (MainPanel.gameObject);
		currentIndex = 0;
		PageIndicator = new List<Image> ();
		items = new List<AchievementItem> ();
		// Builds one page and one indicator for each ItemsPerPage entries. For example, 25 entries
		// at 12 per page make pages starting at 0, 12 and 24, the last holding one tile; empty
		// data builds no pages.
		for (int i = 0; i < achievementData.Count; i += ItemsPerPage) {
			GameObject newPage = GameObject.Instantiate (PagePrefab);
			newPage.transform.SetParent (MainPanel.transform);
			newPage.transform.localScale = Vector3.one;
			// add event trigger
			var trigger = newPage.GetComponent<EventTrigger>();
			var entry = new EventTrigger.Entry();
			entry.eventID = EventTriggerType.BeginDrag;
			entry.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback = new UnityEngine.Events.UnityAction<BaseEventData>(OnBeginDrag);
			entry.callback.AddListener(callback);
			trigger.triggers.Add(entry);
			var entry2 = new EventTrigger.Entry();
			entry2.eventID = EventTriggerType.EndDrag;
			entry2.callback = new EventTrigger.TriggerEvent();
			UnityEngine.Events.UnityAction<BaseEventData> callback2 = new UnityEngine.Events.UnityAction<BaseEventData>(OnEndDrag);
			entry2.callback.AddListener(callback2);
			trigger.triggers.Add(entry2);
			// create page indicator
			GameObject pageIndicator = GameObject.Instantiate (PageIndicatorPrefab);
			pageIndicator.transform.SetParent (PageIndicatorGroup.transform);
			pageIndicator.transform.localScale = Vector3.one;
			PageIndicator.Add(pageIndicator.GetComponent<Image> ());
			// instantiate item
			for (int j = 0; j < ItemsPerPage && j + i < achievementData.Count; ++j) {
				GameObject item = GameObject.Instantiate (AchievementItemPrefab);
				item.transform.SetParent (newPage.transform);
				item.transform.localScale = Vector3.one;
				// Each tile gets CloseAllTooltip so that opening its tooltip closes every other
				// tile's first.
				item.GetComponent<AchievementItem> ().Setup (achievementData [i + j], CloseAllTooltip);
				items.Add (item.GetComponent<AchievementItem> ());
			}
		}

		yield return new WaitForFixedUpdate ();
		ResetPageIndicator(0);
	}

	public void OnBeginDrag(BaseEventData data) {
		x = Input.mousePosition.x;
	}

	void CloseAllTooltip() {
		foreach (AchievementItem item in items) {
			item.ForceHideTooltip ();
		}
	}

	public void OnEndDrag(BaseEventData data) {
		// A rightward drag of more than 10 pixels goes back a page and a leftward one goes
		// forward. A drag within 10 pixels, or one past the first or last page, does nothing.
		if (Input.mousePosition.x - x > 10) {
			if (currentIndex > 0) {
				CloseAllTooltip ();
				currentIndex -= 1;
				MainPanel.DOAnchorPos (new Vector2 (PageWidth * -1 * currentIndex, 0), 0.5f);
				ResetPageIndicator (currentIndex);
			}
		} else if (Input.mousePosition.x - x < -10) {
			// The last page index comes from MainPanel's child count, not from the data.
			if (currentIndex < MainPanel.childCount - 1) {
				CloseAllTooltip ();
				currentIndex += 1;
				MainPanel.DOAnchorPos (new Vector2 (PageWidth * -1 * currentIndex, 0), 0.5f);
				ResetPageIndicator (currentIndex);
			}
		}
	}

	/// <summary>
	/// Dims every dot to alpha 100 of 255, then lights the one at index; an out-of-range index
	/// leaves all of them dimmed. Dots are reached by child order in the group, and the
	/// PageIndicator list only supplies the count.
	/// </summary>
	public void ResetPageIndicator(int index) {
		for (int i = 0; i < PageIndicator.Count; ++i) {
			PageIndicatorGroup.transform.GetChild (i).GetComponent<Image> ().color = new Color32 (255, 255, 255, 100);
		}
		if (index >= 0 && index < PageIndicator.Count) {
			PageIndicatorGroup.transform.GetChild(index).GetComponent<Image> ().color = new Color32 (255, 255, 255, 255);
		}
	}

	/// <summary>
	/// Walks the children from last to first so the indices stay valid; Unity's Destroy takes
	/// effect at the end of the frame.
	/// </summary>
	public void Clear(GameObject obj) {
		for (int i = obj.transform.childCount - 1; i >= 0; --i) {
			Destroy (obj.transform.GetChild (i).gameObject);
		}
	}

}
