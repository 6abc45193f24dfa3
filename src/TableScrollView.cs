/*
 * Runs the horizontal carousel of room tables in the room finder. CreateTables builds up to ten
 * TableObject cards from the room list, and OnValueChanged loads ten more each time the scroll
 * nears its right end. Once the whole list is shown, a trailing empty-room card follows. While
 * bScrollFirstCk is set, Update slides the card row in from the right. Afterwards, it scales cards
 * by their distance from a collider, detects when scrolling has stopped, and tweens the card at
 * the center collider to the mask's center. DeleteRoom and UpdateRoom keep tableDataList and the
 * cards in step as rooms are removed, changed or added.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class TableScrollView : MonoBehaviour
{
	public RectTransform sceneRootTransform;
	public Sprite PlayButtonRes;
	public Sprite PlayButtonResCN;

	public GameObject CreateButton;
	public UnityEngine.UI.Text CreateButtonText;

	public GameObject TableGenerators;
	public RectTransform MaskTransform;

	/// <summary>
	/// Number of rooms from tableDataList shown as filled cards. tableObjects holds one card more
	/// once the trailing empty card exists, which DeleteRoom and UpdateRoom test with Count &gt;
	/// tableNumber.
	/// </summary>
	public int tableNumber;
	public float screenDivider;
	public bool bStartAni { get;  set; }
	public bool bSearchFind { get;  set; }
	/// <summary>
	/// True from Init until the slide-in in Update finishes. While set, the drag handlers only
	/// rescale cards.
	/// </summary>
	public bool bScrollFirstCk { get;  set; }

	public float AnimTime = 0.5f;
	public float movLowPostion;
	public bool isDeleteRoom,isAddRoom;
	/// <summary>
	/// Horizontal spacing between card positions, and also the width each shown room adds to the
	/// content.
	/// </summary>
	float distances = 450f;

	/// <summary>
	/// A value of -9999 or lower means no slide-in is pending. CountTableLength sets the real start
	/// point.
	/// </summary>
	public float movPostion = -9999f;
	public GameObject tableRes;
	private TableObject endTable;


	public List<TableObject> tableObjects = new List<TableObject> ();

	public RectTransform CenteredObject;

	public UnityEngine.Collider2D CenterCollider;
	public UnityEngine.Collider2D TransformCollider;

	public RectTransform tableRectTransform;
	public UnityEngine.UI.ScrollRect _mScrollRect;
	public RectTransform _mScrollTransform;
	public RectTransform _mContent;

	public Vector3 minScale = new Vector3 (0.4f, 0.4f, 1);
	public float overDistance = 150f;
	Vector3 maxScale = new Vector3 (1, 1, 1);
	Vector3 tempScale = Vector3.zero;

	public float movePositionValue = 200f;

    private bool winnerOnlyInstantRoomsValue = false;

	/// <summary>
	/// EndScrollDetectTableScroller samples the normalized scroll position into lastScrollPosition
	/// each time timeDetector passes 0.01 s.
	/// </summary>
	float lastScrollPosition = 0f;
	float timeDetector = 0f;

	float tempPos = 0f;
	float tempDistance;
	bool isTweening = false;
	bool isDrag = false;
	List<FindRoomTableData> tableDataList;

	/// <summary>
	/// Anchored position of the next card to be created. InitPos sets it to half the scene width,
	/// and each created card moves it right by distances.
	/// </summary>
	Vector3 pos = new Vector3 (0f, 0f, 0f);
	/// <summary>
	/// Keeps OnValueChanged from starting a second batch load while AddTableAnimation runs.
	/// </summary>
	bool isAnimating = false;

	/// <summary>
	/// Re-arms the slide-in. With bScrollFirstCk true, Update animates the row instead of handling
	/// scrolling and the back key.
	/// </summary>
	public void Init ()
	{
        bStartAni = false;
        bSearchFind = false;
        bScrollFirstCk = true;

		SetupString ();
		isDeleteRoom = false;
		isAddRoom = false;
	}

	public void InitPos()
	{
		pos = new Vector3 (sceneRootTransform.sizeDelta.x / 2, 0f, 0f);
	}

	void SetupString()
	{
		CreateButtonText.text = StringDataManager.GetString ("SCENES", "FIND_CREATE");
	}

	void Update()
	{

		// After the slide-in, each frame scales the cards and checks for a stopped scroll. The
		// Android back key closes open popups if there are any, and otherwise loads the main menu.
		if(!bScrollFirstCk)
		{
			DragTableScrollerForScale ();
			EndScrollDetectTableScroller ();
			if (AndroidKeyFunction.isBackButton())
			{
				if (PopupManager.Instance.IsShowCheckForAllPopups())
				{
					PopupManager.Instance.HideAllPopups();
				}
				else
				{
                    SoundManager.instance.PlayButtonSound();

					SceneManager.LoadScene("MainMenuScene");

				}
			}
		}
		else
		{
			// Each frame moves the row left by movePositionValue. Once it reaches or passes
			// movLowPostion, the row snaps there, the loading circle is hidden, elastic scrolling
			// with deceleration is restored, and the slide-in ends.
			if (movPostion > -9999)
			{
				movPostion -= movePositionValue;

				TableGenerators.transform.localPosition = new Vector3 (movPostion,0f,0f);
				if (movPostion <= movLowPostion)
				{
					FindRoomScene.Instance.OffLoadingCircle ();

					TableGenerators.transform.localPosition = new Vector3(movLowPostion,0f,0f);

					this._mScrollRect.decelerationRate = 0.135f;
					this._mScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;
					bScrollFirstCk = false;
				}
			}
		}

	}

	/// <summary>
	/// Picks the first card whose collider overlaps CenterCollider and whose name differs from
	/// CenteredObject; when no card is centered, any overlapping card qualifies. It then moves the
	/// outline to that card and tweens the scroll so the card's center meets the mask's center. If
	/// no such card exists, nothing changes.
	/// </summary>
	public void CenterOnItem()
	{

		RectTransform tempCenterObj = null;

		foreach (TableObject tableObj in tableObjects)
		{


			if (tableObj.GetComponent<UnityEngine.Collider2D> ().bounds.Intersects (CenterCollider.bounds))
			{

				if (CenteredObject == null)
				{
					tempCenterObj = tableObj.GetComponent<RectTransform> ();
					break;
				}
				else if (CenteredObject.name != tableObj.name)
				{
					tempCenterObj = tableObj.GetComponent<RectTransform> ();
					break;
				}
			}
		}


		if (tempCenterObj != null)
		{
			if (CenteredObject != null)
				CenteredObject.GetComponent<TableObject> ().SetBasicOutlineImage ();

			CenteredObject = tempCenterObj;


			// Both centers are converted into the scroll view's local space, so their difference
			// is the distance the content must move.
			Vector3 TableuiView = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (tempCenterObj));
			Vector3 MaskuiView = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (MaskTransform));

			var offset = MaskuiView - TableuiView;
			offset.z = 0f;
			if (!_mScrollRect.horizontal)
			{
				offset.x = 0;
			}
			if (!_mScrollRect.vertical)
			{
				offset.y = 0;
			}

			// Turns the offset into normalized units by dividing by the scrollable range, content
			// size minus viewport size. Example: with content 5780 and viewport 1280 the range is
			// 4500, so a card 450 right of the mask gives offset -450. That is -0.1 normalized,
			// which raises the target by 0.1 before clamping to 0..1.
			Vector2 normalizedOffset = new Vector2 (offset.x / (_mContent.rect.size.x - _mScrollTransform.rect.size.x), offset.y / (_mContent.rect.size.y - _mScrollTransform.rect.size.y));

			Vector2 pos = _mScrollRect.normalizedPosition - normalizedOffset;
			pos.x = Mathf.Clamp01 (pos.x);
			pos.y = Mathf.Clamp01 (pos.y);

			// The tween targets this component so that DOTween.Kill(this) in OnDragTableScroller
			// can stop it. isTweening pauses stop detection until CountTableLength or
			// OnEndDragTableScroller clears it.
			DOTween.To( ()=> _mScrollRect.normalizedPosition, x=> {_mScrollRect.normalizedPosition = x;} , pos, AnimTime).SetTarget(this);
			isTweening = true;
			CenteredObject.GetComponent<TableObject> ().SetOutlineImage ();
		}

	}

	/// <summary>
	/// Returns the world position of the rect's center rather than its pivot, by adding pivot
	/// offset times size in parent space. Example: pivot x 0 and width 400 add 200 on x. A null
	/// target gives the world origin.
	/// </summary>
	private Vector3 GetWidgetWorldPoint(RectTransform target)
	{
		if( target != null )
		{
			//pivot position + item size has to be included
			var cornerOffset = new Vector3(( 0.5f - target.pivot.x ) * target.rect.size.x,
				( 0.5f - target.pivot.y ) * target.rect.size.y, 0.0f);
			var localPosition = target.localPosition + cornerOffset;
			return target.parent.TransformPoint(localPosition);

		}
		return Vector3.zero;
	}        


	private Vector3 GetWorldPointInWidget (RectTransform target, Vector3 worldPoint)
	{
		return target.InverseTransformPoint (worldPoint);
	}

	/// <summary>
	/// Loads the next batch once the scroll passes 98% to the right, provided no batch is loading
	/// and tableDataList still has unshown rooms.
	/// </summary>
	public void OnValueChanged(Vector2 value)
	{
		if (_mScrollRect.horizontalNormalizedPosition > 0.98f && isAnimating==false && tableDataList.Count != tableNumber)
		{
			StartCoroutine (AddTableAnimation ());
		}
	}
		
	/// <summary>
	/// Keeps a reference to the caller's list, so the later edits in DeleteRoom and UpdateRoom
	/// change that list too. Example: 25 rooms give 10 cards and no empty card, while 7 rooms give
	/// 7 cards plus the empty one. An empty list creates only the empty card, which then becomes
	/// card 0 and CenteredObject.
	/// </summary>
	public void CreateTables(List<FindRoomTableData> tableDatas) {
		this.tableDataList = tableDatas;
		if (tableDatas.Count > 10)
			this.tableNumber = 10;
		else
			this.tableNumber = tableDatas.Count;
		
		ClearTable ();
		CountTableLength ();

		for (int i = 0; i < tableNumber; i++) {
			CreateScrollListItem(tableDatas, i);
		}

		if (tableNumber == tableDatas.Count) {
			CreateLastScrollListItem ();
		}

		CenteredObject = tableObjects [0].GetComponent<RectTransform> ();
		Init();
	}
		
	/// <summary>
	/// After a 1 s wait with the loading circle shown, raises tableNumber by up to 10 and creates
	/// cards from the old count onward. With 25 rooms, it goes from 10 to 20, then from 20 to 25
	/// plus the empty card.
	/// </summary>
	IEnumerator AddTableAnimation()
	{
		isAnimating	= true;
		FindRoomScene.Instance.OnLoadingCircle ();
		yield return new WaitForSeconds (1f);

		int start = tableNumber;
		if (tableDataList.Count > tableNumber + 10)
			tableNumber += 10;
		else
			tableNumber = tableDataList.Count;

		// CountTableLength also resets movPostion, but bScrollFirstCk is already false here, so
		// Update does not slide again. The scroll settings it changes are restored a few lines
		// below.
		CountTableLength ();

		for (int i = start; i < tableNumber; i++) {
			CreateScrollListItem(tableDataList, i);
		}

		if (tableNumber == tableDataList.Count) {
			CreateLastScrollListItem ();
		}

		this._mScrollRect.decelerationRate = 0.135f;
		this._mScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;

		yield return new WaitForSeconds (0.1f);

		FindRoomScene.Instance.OffLoadingCircle ();
		isAnimating = false;
	}

	/// <summary>
	/// Places the card at pos and then advances pos, so cards must be created in index order. The
	/// card at index 0 gets the outline.
	/// </summary>
	void CreateScrollListItem (List<FindRoomTableData> newTable, int index)
	{
		GameObject table = Instantiate (tableRes) as GameObject;
		table.transform.SetParent (_mContent.transform);
		table.name = "Table" + index;
		RectTransform tableTransform = table.GetComponent<RectTransform> ();


		tableTransform.localScale = Vector3.one;
		tableTransform.localPosition = pos;
		tableTransform.anchoredPosition = pos;

		pos.x += distances;



		TableObject tableObj = table.GetComponent<TableObject> ();
		tableObj.SetUpString ();
		tableObj.CopyTableValue (newTable[index]);
		tableObj.UpdateTableStatus ();
		tableObj.LoadUserPic ();
		tableObjects.Add(tableObj);

		if (index == 0)
		{
			table.GetComponent<TableObject> ().SetOutlineImage ();
		}


	}
	void CreateLastScrollListItem ()
	{
		GameObject table = Instantiate (tableRes) as GameObject;
		table.transform.SetParent (_mContent.transform);
		table.name = "Table" + (tableObjects.Count+1);
		RectTransform tableTransform = table.GetComponent<RectTransform> ();
		tableTransform.localScale = Vector3.one;
		tableTransform.localPosition = pos;
		tableTransform.anchoredPosition = pos;



		pos.x += distances;



		TableObject tableObj = table.GetComponent<TableObject> ();
		// A new room can fill this table in the same frame, before its Start sets RectTransform.
		tableObj.RectTransform = tableTransform;
		tableObj.SetUpString ();
		tableObj.SetEmptyTable ();
		tableObjects.Add(tableObj);
		tableObj.isEmptyRoom = true;
		tableObj.gameObject.SetActive (true);
		// The empty card shows the base bet of the room currently selected in the control bar.
		tableObj.txtBetValue.text = CapsaUtilities.ConvertDisplayNumber (FindRoomScene.Instance.controllPanelView.controllBar.selectedRoom.BaseBet);

		// The empty card is outlined only when it is the only card.
		if(tableObjects.Count == 1)
		{
			table.GetComponent<TableObject> ().SetOutlineImage ();
		}
	}

	/// <summary>
	/// Makes scrolling unrestricted and undamped, sizes the content to the scene width plus
	/// distances per shown room, and computes the slide-in start and end. Example: with width 1280
	/// and 10 rooms, movLowPostion is 6400 - 1500 = 4900 and movPostion is 7200 - 1500 = 5700, so
	/// at 200 per frame the slide takes 4 frames.
	/// </summary>
	void CountTableLength()
	{
		isDrag = false;
		isTweening = false;
		this._mScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Unrestricted;
		this._mScrollRect.decelerationRate = 0f;

		Debug.Log (sceneRootTransform.sizeDelta.x);

		if (tableNumber < 1)
		{
			tableRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sceneRootTransform.sizeDelta.x);
		} 
		else
		{
			tableRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sceneRootTransform.sizeDelta.x + tableNumber * distances);
		}

		movLowPostion = sceneRootTransform.sizeDelta.x * 5f - (20f - tableNumber) * overDistance;
		movPostion = 7200f - (20f - tableNumber) * overDistance;

		// With more than two cards the second card starts at minScale, and with more than one the
		// first card is set to full size.
		if (tempScale.x == 0) {
			if (tableObjects.Count > 2)
			{
				tableObjects [1].GetComponent<RectTransform> ().localScale = minScale;
			}
		}
		else
		{
			if (tableObjects.Count > 2)
			{
				
				if (tableObjects [1].GetComponent<RectTransform> ().localScale.x == 1)
				{
					tableObjects [1].GetComponent<RectTransform> ().localScale = tableObjects [0].GetComponent<RectTransform> ().localScale;
				}

			}
		}

		if (tableObjects.Count > 1)
		{
			tableObjects [0].GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		}
	}

	/// <summary>
	/// Stops each card's coroutines before Destroy, which only takes effect at frame end. The list
	/// is cleared at once so new cards start again from index 0.
	/// </summary>
	public void ClearTable()
	{

		foreach (TableObject tableObject in tableObjects) {
			tableObject.StopAllCoroutines ();
			Destroy (tableObject.gameObject);
		}
		tableObjects.Clear ();
	}

	/// <summary>
	/// Sets every card to minScale and then only the centered one to maxScale, so CenteredObject
	/// must already be set.
	/// </summary>
	public void IncreaseScaleSizeEndDragTableScroller()
	{

		for (int i = 0; i < tableObjects.Count; i++)
		{
			tableObjects[i].transform.localScale = minScale;
		}

		CenteredObject.transform.localScale = maxScale;
	}

	/// <summary>
	/// Runs each frame while not dragging, as long as no centering tween is marked active. Each
	/// time more than 0.01 s has built up, it compares the position with the last sample. A move
	/// above 0.001 means scrolling continues, so only the sample is updated. Otherwise the scroll
	/// has stopped, and CenterOnItem runs when needed.
	/// </summary>
	public void EndScrollDetectTableScroller()
	{
		if (!isDrag)
		{
			// Negative positions from elastic overscroll are not sampled, so the previous distance
			// is kept.
			if (_mScrollRect.horizontalNormalizedPosition >= 0f)
			{
				tempPos = _mScrollRect.horizontalNormalizedPosition;
				tempDistance = lastScrollPosition - tempPos;
				if (tempDistance < 0)
				{
					tempDistance = tempDistance * -1;
				}
			}


			if (!isTweening)
			{
				if (timeDetector > 0.01f)
				{

					if(Math.Abs(tempDistance) > 0.001)
					{
						lastScrollPosition = tempPos;	
					}
					else
					{
						// Starts from the current card and switches to the first other card
						// overlapping the center collider.
						RectTransform tempCenterObj = CenteredObject;

						for(int i = 0; i < tableObjects.Count; i++)
						{
							if (tableObjects [i].GetComponent<UnityEngine.Collider2D>().bounds.Intersects(CenterCollider.bounds)&& CenteredObject != null)
							{
								if (tableObjects [i].name != CenteredObject.name)
								{
									tempCenterObj = tableObjects [i].RectTransform;
									break;
								}
							}
						}
							Vector3 TableuiView = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (tempCenterObj));
							Vector3 MaskuiView = GetWorldPointInWidget (_mScrollTransform, GetWidgetWorldPoint (MaskTransform));
						var offset2 = MaskuiView - TableuiView;


						// Centering runs when the position differs from the stored sample or the
						// chosen card's center is off the mask center on x.
						if (lastScrollPosition != tempPos || offset2.x != 0f)
						{
							CenterOnItem ();
							lastScrollPosition = tempPos;
						}

					}




					timeDetector = 0f;
				}

				timeDetector += Time.deltaTime;
			}



		}
		else
		{
			timeDetector = 0f;
		}
	}

	/// <summary>
	/// Index of the last filled card, skipping the trailing empty card. Returns 0 when there are
	/// fewer than two cards.
	/// </summary>
	public int GetLastRoomIndex()
	{
		if (tableObjects.Count > 1)
		{
			return tableObjects.Count - 2;
		}
		return 0;
	}

	/// <summary>
	/// Returns 0 when no card has the key, the same result as a match on the first card.
	/// </summary>
	public int GetRoomIndex(int key)
	{
		for (int i = 0; i < tableObjects.Count; i++)
		{
			if (tableObjects [i].roomKey == key)
				return i;
		}

		return 0;
	}

	/// <summary>
	/// Removes the room from tableDataList and then repairs the cards. When all rooms are shown,
	/// the last filled card's data is copied over the deleted card. The empty card at index
	/// tableNumber is then destroyed, tableNumber drops by one, and the former last filled card
	/// becomes the empty card. Example: 5 rooms and 6 cards, deleting card 1, copies card 4 into
	/// card 1, destroys card 5 and empties card 4.
	/// </summary>
	public void DeleteRoom(int deleteRoomKey)
	{
		for (int k = 0; k < tableDataList.Count; k++)
		{
			if(deleteRoomKey == tableDataList[k].roomKey)
			{
				tableDataList.RemoveAt(k);
				break;
			}
		}

		for (int i = 0; i < tableObjects.Count; i++)
		{
			if (deleteRoomKey == tableObjects [i].roomKey)
			{
				if(tableObjects.Count >= 3 && tableObjects.Count > tableNumber)
				{
					int lastindex = GetLastRoomIndex ();
					int i2 = GetRoomIndex (deleteRoomKey);
					TableObject lastRoomObject = tableObjects [lastindex];
					tableObjects [i2].CopyTableValue(lastRoomObject);
					tableObjects [i2].UpdateTableStatus ();
					tableObjects [i2].UpdateImg (lastRoomObject.Photo);
				}
				else if (tableObjects.Count == tableNumber && tableDataList.Count >= tableNumber)
				{
					// More rooms remain unloaded, so the deleted slot takes the next unloaded room
					// and the shown rooms stay the first tableNumber entries of tableDataList.
					tableObjects [i].CopyTableValue (tableDataList [tableNumber - 1]);
					tableObjects [i].UpdateTableStatus ();
					tableObjects [i].LoadUserPic ();
					break;
				}

				if (tableObjects.Count > tableNumber)
				{
					Debug.Log ("deleteRoomKey: "+ (tableNumber));
					Destroy (tableObjects [tableNumber].gameObject);
					tableObjects.RemoveAt (tableNumber);
					tableNumber--;
					tableObjects[tableNumber].SetEmptyTable();
					tableRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sceneRootTransform.sizeDelta.x + tableNumber * distances);
					// Recenters after the content shrinks by one spacing.
					CenterOnItem ();
					break;
				}
			}
		}
	}

	/// <summary>
	/// Updates the card and the list entry for a known room key. An unknown key is treated as a new
	/// room and dropped unless it matches the speed filter, the mission filter and the selected
	/// base bet.
	/// </summary>
	public void UpdateRoom(int roomKey,long betGrade,FindRoomTableData tObject)
	{
		bool isNewRoom = false;

		for (int i = 0; i < tableObjects.Count; i++)
		{
			if (roomKey == tableObjects [i].roomKey) {
				tableObjects [i].UpdateTable (tObject);
				break;
			}
		}

		for (int j = 0; j < tableDataList.Count; j++) {
			if (roomKey == tableDataList [j].roomKey) {
				tableDataList [j] = tObject;
                // isNewRoom ends true when the key is already in tableDataList, and false sends
                // the room to the new-room path.
                isNewRoom = true;
                break;
			}
		}

		if(!isNewRoom)
		{
			Debug.Log ("add roomKey: "+ roomKey);
			// New rooms must match the active speed and mission filters; All accepts any room.
			if(FindRoomScene.Instance.controllPanelView.SpeedMode != SpeedMode.All)
			{
				bool currentSpeedMode = (FindRoomScene.Instance.controllPanelView.SpeedMode == SpeedMode.Fast);
				if (currentSpeedMode != tObject.speedRoom) return;
			}

			if(FindRoomScene.Instance.controllPanelView.MissionMode != MissionMode.All)
			{
				bool currentMissionMode = (FindRoomScene.Instance.controllPanelView.MissionMode == MissionMode.On);
				if (currentMissionMode != tObject.hasMission) return;
			}
			if (betGrade == FindRoomScene.Instance.controllPanelView.controllBar.selectedRoom.BaseBet) {
				// When all rooms are shown, the new room fills the empty card, tableNumber grows,
				// the content widens, and a new empty card is appended after it.
				if (tableObjects.Count > tableNumber) {
					tableDataList.Add (tObject);
					tableObjects [tableNumber].UpdateTable (tObject);
					tableObjects [tableNumber].isEmptyRoom = false;
					// pos is reset to one spacing right of the card just filled, so
					// CreateLastScrollListItem places the new empty card there.
					pos = new Vector3 (tableObjects [tableNumber].RectTransform.anchoredPosition.x + distances, 0f, 0f);

					tableNumber++;

					tableRectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, sceneRootTransform.sizeDelta.x + tableNumber * distances);
					CreateLastScrollListItem ();
				} else {
					tableDataList.Add (tObject);
				}
			}
				
		}
	}

	/// <summary>
	/// During the slide-in, a drag only rescales the cards and does not mark dragging or stop the
	/// tween.
	/// </summary>
	public void OnDragTableScroller()
	{
		DragTableScrollerForScale ();
		if(bScrollFirstCk)
			return;
		
		isDrag = true;

		// Kills this list's snap in progress, so the user's drag is not fought.
		DOTween.Kill (this);
	}

	/// <summary>
	/// Scales only the cards overlapping TransformCollider, by their horizontal world distance d
	/// from it, with threshold t = screen width / screenDivider. When d is at most t, the card is
	/// full size. Beyond t, scale = 1 - (d - t) / t * 0.25, clamped between minScale and maxScale.
	/// Example: width 1920 and divider 4 give t = 480, so d = 960 gives 0.75.
	/// </summary>
	public void DragTableScrollerForScale()
	{

		for (int i = 0; i < tableObjects.Count; i++) {
			RectTransform tableTransform = tableObjects [i].RectTransform;

			if (tableTransform.GetComponent<UnityEngine.Collider2D>().bounds.Intersects(TransformCollider.bounds))
			{
				float scaleDistance = tableTransform.position.x - TransformCollider.transform.position.x;

				if (scaleDistance < 0)
				{
					scaleDistance = -scaleDistance;
				}

				if (scaleDistance > (UnityEngine.Screen.currentResolution.width) / screenDivider) {

					
					float scale = 1 - ((scaleDistance - (UnityEngine.Screen.currentResolution.width) / screenDivider) / ((UnityEngine.Screen.currentResolution.width) / screenDivider)) * 5f / 20f;

					Vector3 newScale = new Vector3 (scale, scale, 1);

					if (newScale.x > maxScale.x)
					{
						tableTransform.transform.localScale = maxScale;
					} 
					else if  (newScale.x > minScale.x)
					{
						tableTransform.transform.localScale = newScale;
					}
					else
					{
						tableTransform.transform.localScale = minScale;
					}

				} 
				else
				{
					tableTransform.transform.localScale = maxScale;
				}
			}

		}

	}

	/// <summary>
	/// Clears the drag and tween flags so stop detection resumes, then snaps at once to the card at
	/// the center.
	/// </summary>
	public void OnEndDragTableScroller()
	{
		if(bScrollFirstCk)
			return;
		isDrag = false;
		isTweening = false;

		CenterOnItem ();
	}


}
