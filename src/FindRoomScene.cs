/*
 * Drives the room-finding screen: it shows the player's coins, sends FindRoom, CreateRoom and
 * ExitFindRoom requests to the master server, and passes the room lists and counts it is given on
 * to the table scroll view and control panel. ChangeValues sends a search and starts a 10-second
 * WaitFindRoom timer through OnLoadingCircle. SetAllRoomCount or SetGradeRoomCount stops that
 * timer when counts arrive. If the timer runs out, the circle is hidden, the table is cleared and
 * the failure text is shown. The mission and speed filter fields are shared by the search and
 * create requests.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using DG.Tweening;

public class FindRoomScene : Scene
{	
	/// <summary>
	/// Set in Awake so other code can reach the live scene.
	/// </summary>
	public static FindRoomScene Instance = null;

	public Text coinText;
	public TableScrollView tableScrollView;	
    public ControllPanelView controllPanelView;	
    public Text FindFailedText;
    public GameObject LoadingCircle;

    public int roomtypeRoomsValue;
    /// <summary>
    /// Filter values start at -1; Start resets all four to -1 again.
    /// </summary>
    public int missionRoomsValue = -1;
	public int speedtypeRoomsValue;
	public int maxtypeRoomsValue;
    
    public bool m_isONRecommendRoom = false;

	public Image _backButtonImage;
	public Button _backButtonButton;
	public Sprite _sprBack_00;
	public Sprite _sprBack_01;
	public Sprite _sprBack_00_cn;
    public Sprite _sprBack_01_cn;

    private void Awake()
    {
        // Registers this object both as the static instance and as the scene manager's current
        // scene.
        Instance = this;
        SceneManager.CurrentScene = this;
    }

    private void Start()
	{
		SetupString();
		this.coinText.text = CapsaUtilities.ConvertDisplayNumberForComma(ServerManager.Instance.PlayerData.InHandMoney);

		// Until a filter is chosen, -1 is what ChangeValues sends for MissionType and
		// SearchSpeedType.
		this.roomtypeRoomsValue = -1;
		this.missionRoomsValue = -1;
		this.speedtypeRoomsValue = -1;
		this.maxtypeRoomsValue = -1;
		
        this.controllPanelView.Init();
        // Parks the table generator object far to the side, at local x = -9999.
        this.tableScrollView.TableGenerators.transform.localPosition = new Vector3(-9999f, 0, 0);

		// Marks recommend mode on without a button sound.
		RecommendButton_Click(false, false);
    }

    public void CenterOnItem()
    {
        this.tableScrollView.CenterOnItem();
    }   

    private Vector3 GetWidgetWorldPoint(RectTransform target)
    {
        if (target != null)
        {
            // Offset from the pivot to the rect centre, e.g. pivot (0,0) and size (100,50) give
            // (50,25), so the returned point is the widget's centre in world space.
            Vector3 v = new Vector3((0.5f - target.pivot.x) * target.rect.size.x, (0.5f - target.pivot.y) * target.rect.size.y, 0f);
            Vector3 v1 = target.localPosition + v;
            return target.parent.TransformPoint(v1);
        }
        return Vector3.zero;
    }

    private Vector3 GetWorldPointInWidget(RectTransform target, Vector3 worldPoint)
    {
        return (target.InverseTransformPoint(worldPoint));
    }

	public override void OnLeaveScene()
	{
		// The exit notice is sent only while a master server connection exists.
		if (ServerManager.Instance.MasterServer != null)	
		{
			ServerManager.Instance.MasterServer.Send(new ExtensionRequest("ExitFindRoom", new SFSObject()));
		}
	}
	
	public void RecommendButton_Click()
	{
		// Both branches play the button sound; sendServer is true only when recommend mode was
		// off.
		if(m_isONRecommendRoom == true)
		{
			RecommendButton_Click(true, false);
		}
		else
		{
			RecommendButton_Click(true, true);
		}
    }

	public void RecommendButton_Click(bool playSFX, bool sendServer)
	{
		if(playSFX == true)SoundManager.instance.PlayButtonSound();

		m_isONRecommendRoom = true;
    }

	private void SetupString()
	{
		this.FindFailedText.text = StringDataManager.GetString("SCENES", "FIND_ROOM_SEARCH_FAILED");

        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            // The normal image uses the _01 sprite and the pressed state uses the _00 sprite, with
            // Chinese variants when CN is active.
            _backButtonImage.sprite = _sprBack_01_cn;

            SpriteState st = new SpriteState();
            st.pressedSprite = _sprBack_00_cn;
            _backButtonButton.spriteState = st;
        }
        else
        {
            _backButtonImage.sprite = _sprBack_01;

            SpriteState st = new SpriteState();
            st.pressedSprite = _sprBack_00;
            _backButtonButton.spriteState = st;
        }

        // Resizes the image to the chosen sprite's own size.
        _backButtonImage.SetNativeSize();
    }
    
    public void GoToFriendsScene()
    {
        SoundManager.instance.PlayButtonSound();

		SceneManager.LoadScene("FriendsScene");
    }

    public void ShowSettingsPopup()
    {
        SoundManager.instance.PlayButtonSound();

        PopupManager.Instance.ShowPopup("SettingsPopup");
    }

    public void ShowCreateRoomPopup()
    {
		SoundManager.instance.PlayButtonSound();

		CreateRoomPopup popup = PopupManager.Instance.ShowPopup("CreateRoomPopup") as CreateRoomPopup;
        popup.SetVipRoom(false);
    }

    public void GoToStoreScene()
    {
		SoundManager.instance.PlayButtonSound();

		SceneManager.LoadScene("StoreScene");
    }

	public void SetAllRoomCount(int[] rCnt) 
	{
		// Counts arriving means the search answered, so the timeout is cancelled and the failure
		// text is hidden.
		StopCoroutine ("WaitFindRoom");
		this.FindFailedText.gameObject.SetActive (false);

		int b = rCnt [0] + rCnt [1] + rCnt [2] + rCnt [3] + rCnt [4] + rCnt [5];
		int i = rCnt [6] + rCnt [7] + rCnt [8] + rCnt [9];
		int e = rCnt [10] + rCnt [11] + rCnt [12] + rCnt [13];

		this.controllPanelView.BRoomCnt.text = "(" + b.ToString() + ")";
		this.controllPanelView.IRoomCnt.text = "(" + i.ToString() + ")";
		this.controllPanelView.ERoomCnt.text = "(" + e.ToString() + ")";
	}

	public void SetGradeRoomCount(Grade grade, int[] rCnt) 
	{
		StopCoroutine ("WaitFindRoom");
		this.FindFailedText.gameObject.SetActive (false);
	}

	public void SetRoomCount(Grade grade, int[] rCnt)
	{
		// Each index of rCnt matches the RoomTypeManager.Data entry at the same position, and
		// indices past rCnt's end are skipped. BPlus adds Beginner rooms into BRoomCnt, Expert
		// adds Expert rooms into IRoomCnt, and any other grade adds Master rooms into ERoomCnt.
		if(grade == Grade.BPlus) 
		{
			int b = 0;
			for(int i = 0; i < RoomTypeManager.Data.Count; i++) 
			{
				if(RoomTypeManager.Data[i].type == RoomType.Type.Beginner) 
				{
					if(i < rCnt.Length) 
						b = b + rCnt[i];
				}
			}
			this.controllPanelView.BRoomCnt.text = "(" + b.ToString() + ")";
		} 
		else if(grade == Grade.Expert) 
		{
			int b = 0;
			for(int i = 0; i < RoomTypeManager.Data.Count; i++) 
			{
				if(RoomTypeManager.Data[i].type == RoomType.Type.Expert) 
				{
					if(i < rCnt.Length) 
						b = b + rCnt[i];
				}
			}
			this.controllPanelView.IRoomCnt.text = "(" + b.ToString() + ")";
		}
		else 
		{
			int b = 0;
			for(int i = 0; i < RoomTypeManager.Data.Count; i++) 
			{
				if(RoomTypeManager.Data[i].type == RoomType.Type.Master) 
				{
					if(i < rCnt.Length) 
						b = b + rCnt[i];
				}
			}
			this.controllPanelView.ERoomCnt.text = "(" + b.ToString() + ")";
		}
	}

    public void CreateTables(List<FindRoomTableData> newTable)
	{
		this.tableScrollView.InitPos ();
		this.tableScrollView.ClearTable ();
		this.tableScrollView.CreateTables (newTable);
	}

	public void ClearTable()
	{
		this.tableScrollView.ClearTable ();
	}

	public void BackFunc()
	{
		// Does nothing unless the back key check passes; open popups are closed first, and only
		// with none open does it leave for the main menu.
		if(AndroidKeyFunction.isBackButton() == false) return;

		if(PopupManager.Instance.IsShowCheckForAllPopups() == true)
		{
			PopupManager.Instance.HideAllPopups(string.Empty);
		}
		else
		{
			GoToMainMenuScene();
		}
	}

    public void GoToMainMenuScene()
    {
		SoundManager.instance.PlayButtonSound();

		SceneManager.LoadScene("MainMenuScene");
    }

	public void CreateInstantButton_Click()
	{
		SoundManager.instance.PlayButtonSound();

		PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString("OTHER", "ENTERING"));

		ISFSObject data = new SFSObject();
		data.PutLong("BaseBet", controllPanelView.controllBar.selectedRoom.BaseBet);
		// Any value other than 0, including the default -1, asks for a mission room; FastRoom is
		// set only for speed value 1.
		data.PutBool("HasMission", (missionRoomsValue == 0) ? false : true);
		data.PutBool("IsVip", false);
		data.PutBool("FastRoom", ((speedtypeRoomsValue == 1) ? true : false));
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("CreateRoom", data));
	}

	public void ChangeValues(bool bCircle = true)
	{
		if(this.FindFailedText == null) return;
		
		this.FindFailedText.gameObject.SetActive(false);
		// A pending bSearchFind flag is used up here, and this call then returns without clearing
		// the table or sending a search.
		if(this.tableScrollView.bSearchFind)
		{
			this.tableScrollView.bSearchFind = false;
			return;
		}
		
		if(bCircle)
		{
			OnLoadingCircle();
		}
		
        this.tableScrollView.bScrollFirstCk = true;
        ClearTable();

        // The search uses the control bar's selected base bet along with the current mission and
        // speed filters.
        ISFSObject data = new SFSObject();
        data.PutLong("BaseBet", controllPanelView.controllBar.selectedRoom.BaseBet);
        data.PutInt("MissionType", missionRoomsValue);
        data.PutInt("SearchSpeedType", speedtypeRoomsValue);
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("FindRoom", data));
    }

    public IEnumerator LoadingWait(float time)
    {
        yield return new WaitForSeconds(time);

        LoadingCircle.SetActive(false);
    }

	public IEnumerator UpdateRoom(float time)
    {    
        yield return new WaitForSeconds(time);
		// Refreshes after the delay, with the loading circle shown.
		ChangeValues();
    }

    public void Message_Click()
    {
        SoundManager.instance.PlayButtonSound();

        PopupManager.Instance.ShowPopup("MessagePopup");
    }	

	public void OnLoadingCircle()
	{
        Debug.Log("OnLoadingCircle");
		LoadingCircle.SetActive(true);
		// Started by name so that StopCoroutine("WaitFindRoom") elsewhere can cancel this timeout.
		StartCoroutine("WaitFindRoom", 10.0f);
	}

	public void OffLoadingCircle()
	{
        Debug.Log("OffLoadingcircle");
        LoadingCircle.SetActive(false);
		StopCoroutine("WaitFindRoom");
	}

	public IEnumerator WaitFindRoom(float time)
	{
		// Runs only if no counts arrive and OffLoadingCircle is not called within the wait.
		yield return new WaitForSeconds(time);
		
		LoadingCircle.SetActive(false);
        ClearTable();

        this.FindFailedText.gameObject.SetActive(true);
    }

	public void DeleteRoom(int roomKey)
	{
		this.tableScrollView.DeleteRoom (roomKey);
    }

    public void HRecommendButton_ClickideSearchPanel(bool isCancel)
	{
		
    }

    public void UpdateRoom(int roomKey, ISFSObject roomInfo)
    { 
		FindRoomTableData newData = new FindRoomTableData ();
		newData.AssignTableValue (roomKey, roomInfo);
		// The room's BaseBet, read from roomInfo, is passed to the scroll view along with the new
		// row data.
		this.tableScrollView.UpdateRoom (roomKey, roomInfo.GetLong("BaseBet"), newData);
    }
}	
