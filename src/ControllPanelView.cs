/*
 * Builds and drives the room-finder control panel. Init destroys and re-creates one bet toggle per
 * RoomTypeManager.Data entry under the beginner, expert or master toggle group, then opens the
 * tier whose bets the player's in-hand money can cover. ToggleList and ToggleTextList share their
 * indexes with RoomTypeManager.Data, and every bet selection relies on that. A tier button records
 * the new State, clears and hides the other groups, and after a 0.25 s Invoke shows its own group
 * and preselects a bet through the matching Set*Bet method, which ends in OnBetToggle. Speed and
 * mission buttons write filter values into FindRoomScene and then call its ChangeValues.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class ControllPanelView : MonoBehaviour
{
    /// <summary>
    /// curState holds one of these values, and the tier buttons compare against it to ignore a
    /// click on the tier already shown.
    /// </summary>
    public enum State
    {
        Beginner,
        Expert,
        Master,
        FromBeginnerToExpert,
        FromBeginnerToMaster,
        FromExpertToBeginner,
        FromExpertToMaster,
        FromMasterToBeginner,
        FromMasterToExpert
        
    }

    /// <summary>
    /// Starts at Beginner, so OnBeginnerButtonClick returns at once until another tier has been
    /// selected; Init updates it through PlayAnimation.
    /// </summary>
    public State curState = State.Beginner;

    /// <summary>
    /// Index into ToggleTextList of the label currently drawn yellow. OnBetToggle whitens this
    /// label before moving on to the new index. Starts at 0.
    /// </summary>
    private int curBet;
    
    /// <summary>
    /// Last indexes chosen by SetBeginnerBet, SetExpertBet and SetMasterBet. Each is an index into
    /// RoomTypeManager.Data and ToggleList, not a bet amount.
    /// </summary>
    private int beginnerBet;
    private int expertBet;
    private int masterBet;

    /// <summary>
    /// Sprites ending in ResCN are Chinese-language artwork. SetupString copies them into the Image
    /// fields below only when the active language is CN; otherwise the images keep the sprites
    /// assigned in the editor.
    /// </summary>
    [Header("~~~controll~~")]

    public Sprite missionAllResCN;
    public Sprite missionOnResCN;
    public Sprite missionOffResCN;
    public Sprite speedAllResCN;
    public Sprite speedFastResCN;
    public Sprite speedNormalResCN;

    public Sprite missionAllActiveResCN;
    public Sprite missionOnActiveResCN;
    public Sprite missionOffActiveResCN;
    public Sprite speedAllActiveResCN;
    public Sprite speedFastActiveResCN;
    public Sprite speedNormalActiveResCN;

    public Sprite beginnerResCN;
    public Sprite expertResCN;
    public Sprite masterResCN;

    public Sprite playResCN;


    public Image missionAllImage;
    public Image missionOnImage;
    public Image missionOffImage;
    public Image speedAllImage;
    public Image speedFastImage;
    public Image speedNormalImage;

    public Image missionAllActiveImage;
    public Image missionOnActiveImage;
    public Image missionOffActiveImage;
    public Image speedAllActiveImage;
    public Image speedFastActiveImage;
    public Image speedNormalActiveImage;


    public Text BeginnerButtonText;
    public Text InterButtonText;
    public Text ExpertButtonText;

    public Text BRoomCnt;
    public Text IRoomCnt;
    public Text ERoomCnt;

    public Image BeginnerRoomName;
    public Image ExpertRoomName;
    public Image MasterRoomName;

    public ToggleGroup BeginerBetGroup;
    public ToggleGroup ExpertBetGroup;
    public ToggleGroup MasterBetGroup;

    /// <summary>
    /// Init rebuilds both lists in RoomTypeManager.Data order, so element i of each belongs to data
    /// entry i and to the toggle whose RoomToggle._betType is i.
    /// </summary>
    public List<Toggle> ToggleList;
    public List<Text> ToggleTextList;

    public GameObject highlighter;
    public Text txtHighlighter;

    /// <summary>
    /// Orange used for InterButtonText when Init opens the Expert tier; OnExpertButtonClick builds
    /// the same color inline.
    /// </summary>
    static readonly Color expertColor = new Color(1f, 0.5f, 0f);

    public bool bSearchFind;

    public ControllBar controllBar;

    public Toggle missionAll;
    public Toggle missionOn;
    public Toggle missionOff;
    public Toggle speedAll;
    public Toggle speedFast;
    public Toggle speedNormal;

    /// <summary>
    /// Record the last filter chosen by the mission and speed buttons; FindRoomScene receives the
    /// matching numeric values separately.
    /// </summary>
    public MissionMode MissionMode;
    public SpeedMode SpeedMode;


    /// <summary>
    /// SetupString is private and called only from here, so labels and sprites are localized once,
    /// when the component starts.
    /// </summary>
    private void Start()
    {
        SetupString();
    }

    private void SetupString()
    {
        BeginnerButtonText.text = StringDataManager.GetString("SCENES", "FIND_BEGINNER");
        InterButtonText.text = StringDataManager.GetString("SCENES", "FIND_INTERMEDIATE");
        ExpertButtonText.text = StringDataManager.GetString("SCENES", "FIND_EXPERT");

        // SetNativeSize resizes the three room-name images to the pixel size of the newly assigned
        // sprites, which can differ from the editor defaults.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            missionAllImage.sprite = missionAllResCN;
            missionOnImage.sprite = missionOnResCN;
            missionOffImage.sprite = missionOffResCN;
            speedAllImage.sprite = speedAllResCN;
            speedFastImage.sprite = speedFastResCN;
            speedNormalImage.sprite = speedNormalResCN;

            missionAllActiveImage.sprite = missionAllActiveResCN;
            missionOnActiveImage.sprite = missionOnActiveResCN;
            missionOffActiveImage.sprite = missionOffActiveResCN;
            speedAllActiveImage.sprite = speedAllActiveResCN;
            speedFastActiveImage.sprite = speedFastActiveResCN;
            speedNormalActiveImage.sprite = speedNormalActiveResCN;

            BeginnerRoomName.sprite = beginnerResCN;
            ExpertRoomName.sprite = expertResCN;
            MasterRoomName.sprite = masterResCN;

            BeginnerRoomName.SetNativeSize();
            ExpertRoomName.SetNativeSize();
            MasterRoomName.SetNativeSize();
        }
    }



	/// <summary>
	/// Reads RoomTypeManager.Data and ServerManager.Instance.PlayerData, so both must be populated
	/// first. It can be called again: the old toggles are destroyed and both lists are recreated.
	/// </summary>
	public void Init()
    {
		if (ToggleList != null)
		{
			if (ToggleList.Count > 0)
			{ 
				ToggleList.Clear();
			}
		}

		// Unity defers Destroy to the end of the frame, so childCount stays the same while these
		// loops run and every old child is visited.
		for (int i = 0; i < BeginerBetGroup.transform.childCount; i++)
		{
			Destroy(BeginerBetGroup.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < ExpertBetGroup.transform.childCount; i++)
		{
			Destroy(ExpertBetGroup.transform.GetChild(i).gameObject);
		}

		for (int i = 0; i < MasterBetGroup.transform.childCount; i++)
		{
			Destroy(MasterBetGroup.transform.GetChild(i).gameObject);
		}

		ToggleList = new List<Toggle>();
		ToggleTextList = new List<Text>();

		int BeginerBetGroupCount = 0;
		int ExpertBetGroupCount = 0;
		int MasterBetGroupCount = 0;

        // Creates one toggle per data entry. An entry whose type is neither Beginner nor Expert
        // falls into the else branch and goes under MasterBetGroup.
        for (int i = 0; i < RoomTypeManager.Data.Count; i++)
        {
            GameObject toggle = Instantiate(Resources.Load("Prefabs/FindRoom/BetToggle")) as GameObject;
			toggle.name = RoomTypeManager.Data[i].BetText + "Toggle";
			if (RoomTypeManager.Data[i].type == RoomType.Type.Beginner)
			{
				toggle.transform.SetParent(BeginerBetGroup.transform);
				toggle.GetComponent<Toggle>().group = BeginerBetGroup.GetComponent<ToggleGroup>();
				BeginerBetGroupCount += 1;
			}
			else if (RoomTypeManager.Data[i].type == RoomType.Type.Expert)
			{
				toggle.transform.SetParent(ExpertBetGroup.transform);
				toggle.GetComponent<Toggle>().group = ExpertBetGroup.GetComponent<ToggleGroup>();
				ExpertBetGroupCount += 1;
			}
			else 
			{
				toggle.transform.SetParent(MasterBetGroup.transform);
				toggle.GetComponent<Toggle>().group = MasterBetGroup.GetComponent<ToggleGroup>();
				MasterBetGroupCount += 1;
			}
			
            // SetParent keeps the world position by default, which can change the local scale
            // under a scaled canvas. Resetting the scale to 1 keeps the prefab's size.
            toggle.transform.localScale = new Vector3(1f, 1f, 1f);
            // _betType is the data index. RoomToggle passes it back to OnBetToggle when the toggle
            // is switched on.
            toggle.GetComponent<RoomToggle>()._betType = i;
            toggle.GetComponent<RoomToggle>()._label.text = RoomTypeManager.Data[i].BetText;
            ToggleList.Add(toggle.GetComponent<Toggle>());
            ToggleTextList.Add(toggle.GetComponent<RoomToggle>()._label);
			// Every toggle starts off; the chosen tier's Set*Bet method below switches one on.
			toggle.GetComponent<Toggle>().isOn = false;
		}

		// Each group is shrunk to 60 units per toggle but never widened. Example: 3 beginner
		// toggles give 180, so a group 300 wide becomes 180 while a group 150 wide stays 150.
		int ToggleTxtWidth  = 60;

		int sizeDeltaX = ToggleTxtWidth * BeginerBetGroupCount;
		if (sizeDeltaX < BeginerBetGroup.GetComponent<RectTransform>().sizeDelta.x) {
			BeginerBetGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDeltaX, BeginerBetGroup.GetComponent<RectTransform>().sizeDelta.y);
		}

		int expertSizeDeltaX = ToggleTxtWidth * ExpertBetGroupCount ;
		if (expertSizeDeltaX < ExpertBetGroup.GetComponent<RectTransform>().sizeDelta.x) {
			ExpertBetGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(expertSizeDeltaX, ExpertBetGroup.GetComponent<RectTransform>().sizeDelta.y);
		}

		int MasterSizeDeltaX = ToggleTxtWidth * MasterBetGroupCount;
		if (MasterSizeDeltaX < MasterBetGroup.GetComponent<RectTransform>().sizeDelta.x) {
			MasterBetGroup.GetComponent<RectTransform>().sizeDelta = new Vector2(MasterSizeDeltaX, MasterBetGroup.GetComponent<RectTransform>().sizeDelta.y);
		}

		// Picks the starting tier. Scanning from the last data entry down, the first entry whose
		// BaseBet times 20 is covered by in-hand money decides the type. Example: with 10,000 in
		// hand, BaseBet 500 qualifies (500 × 20 = 10,000) but BaseBet 600 does not. If no entry
		// qualifies, the tier stays Beginner.
		long curMoney = ServerManager.Instance.PlayerData.InHandMoney;
		RoomType.Type RoomTypeA = RoomType.Type.Beginner;

		for(int i = RoomTypeManager.Data.Count-1; i >= 0; i--){
			
			if (curMoney >= RoomTypeManager.Data[i].BaseBet * 20) {
				
				RoomTypeA =  RoomTypeManager.Data[i].type;
				break;

			} 
		}

		// Unlike the tier buttons, Init shows the chosen group and room name at once, without the
		// 0.25 s delay or the loading circle, and leaves the other two button texts at their
		// current colors.
		switch (RoomTypeA) {
		case RoomType.Type.Beginner:

			BeginnerRoomName.gameObject.SetActive(true);
			ExpertRoomName.gameObject.SetActive(false);
			MasterRoomName.gameObject.SetActive(false);


			BeginerBetGroup.gameObject.SetActive (true);
			ExpertBetGroup.gameObject.SetActive (false);
			MasterBetGroup.gameObject.SetActive (false);

			PlayAnimation(State.Beginner);
			BeginnerButtonText.color = Color.yellow;
			SetBeginnerBet();

			break;
		case RoomType.Type.Expert:

			BeginnerRoomName.gameObject.SetActive(false);
			ExpertRoomName.gameObject.SetActive(true);
			MasterRoomName.gameObject.SetActive(false);

			BeginerBetGroup.gameObject.SetActive (false);
			ExpertBetGroup.gameObject.SetActive (true);
			MasterBetGroup.gameObject.SetActive (false);


			PlayAnimation (State.Expert);
			InterButtonText.color = expertColor;
			SetExpertBet ();
			break;
		case RoomType.Type.Master:

			BeginnerRoomName.gameObject.SetActive(false);
			ExpertRoomName.gameObject.SetActive(false);
			MasterRoomName.gameObject.SetActive(true);

			BeginerBetGroup.gameObject.SetActive (false);
			ExpertBetGroup.gameObject.SetActive (false);
			MasterBetGroup.gameObject.SetActive (true);


			PlayAnimation (State.Master);
			ExpertButtonText.color = Color.red;
			SetMasterBet ();
			break;
		}

		// Resets the mission and speed filter toggles to All each time the panel is rebuilt.
		missionAll.isOn = true;
		speedAll.isOn = true;
	}

    public void SetRoomCount(int[] count)
    {
    }

    /// <summary>
    /// Ignores a click on the tier already shown. The other two groups have their toggles cleared
    /// and are hidden now, while FindRoomScene shows its loading circle. The beginner group appears
    /// 0.25 s later.
    /// </summary>
    public void OnBeginnerButtonClick(bool sound = true)
    {
        
        if (curState == State.Beginner) return;

        PlayAnimation(State.Beginner);
        BeginnerButtonText.color = Color.yellow;
        InterButtonText.color = Color.white;
        ExpertButtonText.color = Color.white;

        FindRoomScene.Instance.OnLoadingCircle();
		ExpertBetGroup.SetAllTogglesOff();
		MasterBetGroup.SetAllTogglesOff();
        ExpertBetGroup.gameObject.SetActive(false);
        MasterBetGroup.gameObject.SetActive(false);

		// Invoke looks the method up by its name string, so renaming ActiveBeginnerBetGroup
		// without changing this string breaks the delayed call. The same holds for the expert and
		// master handlers.
		Invoke("ActiveBeginnerBetGroup", 0.25f);
    }

	/// <summary>
	/// Toggles are cleared before SetBeginnerBet switches one on, so only the preselected bet in
	/// this group stays on.
	/// </summary>
	void ActiveBeginnerBetGroup(){
		BeginerBetGroup.gameObject.SetActive(true);
		BeginerBetGroup.SetAllTogglesOff();
		SetBeginnerBet();
        BeginnerRoomName.gameObject.SetActive(true);
        ExpertRoomName.gameObject.SetActive(false);
        MasterRoomName.gameObject.SetActive(false);
    }

	/// <summary>
	/// Scans the data from the end. Each beginner entry seen becomes the candidate, and the first
	/// affordable one (BaseBet × 20 ≤ in-hand money) ends the scan. Example: beginner entries 0, 1
	/// and 2 with BaseBet 100, 500 and 1,000, and 6,000 in hand. Index 2 needs 20,000 and index 1
	/// needs 10,000, so both fail; index 0 needs 2,000 and passes. If none is affordable, the
	/// lowest-index beginner entry remains. With no beginner entries, beginnerBet keeps its
	/// previous value.
	/// </summary>
	private void SetBeginnerBet(){
		long curMoney = ServerManager.Instance.PlayerData.InHandMoney;

		for(int i = RoomTypeManager.Data.Count-1; i >= 0; i--){

            if (RoomTypeManager.Data[i].type == RoomType.Type.Beginner){
                beginnerBet = i;
                if (curMoney >= RoomTypeManager.Data[i].BaseBet * 20 && RoomTypeManager.Data[i].type == RoomType.Type.Beginner) {
                    beginnerBet = i;
                    break;
                }
            }
		}

		// Switches the chosen toggle on and highlights its label; OnBetToggle also plays the
		// button sound.
		ToggleList[beginnerBet].isOn = true;
        OnBetToggle(beginnerBet);
    }

    /// <summary>
    /// Follows the same sequence as OnBeginnerButtonClick for the Expert tier, with the orange
    /// highlight on InterButtonText.
    /// </summary>
    public void OnExpertButtonClick(bool sound = true)
    {
        if (curState == State.Expert) return;

        PlayAnimation(State.Expert);
        BeginnerButtonText.color = Color.white;
        InterButtonText.color = new Color(1, 0.5f, 0);
        ExpertButtonText.color = Color.white;

        FindRoomScene.Instance.OnLoadingCircle();
		BeginerBetGroup.SetAllTogglesOff();
		MasterBetGroup.SetAllTogglesOff();
        BeginerBetGroup.gameObject.SetActive(false);
        MasterBetGroup.gameObject.SetActive(false);

		Invoke("ActiveExpertBetGroup", 0.25f);
    }

    /// <summary>
    /// Opens the popup registered under the name NeedSignInPanel through PopupManager.
    /// </summary>
    public void ShowLoginPopup()
    {
        PopupManager.Instance.ShowPopup("NeedSignInPanel");
    }

	void ActiveExpertBetGroup(){
        ExpertBetGroup.gameObject.SetActive(true);
        ExpertBetGroup.SetAllTogglesOff();
		SetExpertBet();

        BeginnerRoomName.gameObject.SetActive(false);
        ExpertRoomName.gameObject.SetActive(true);
        MasterRoomName.gameObject.SetActive(false);

    }

	/// <summary>
	/// Makes the same selection as SetBeginnerBet, restricted to Expert entries. The result indexes
	/// ToggleList directly, so the toggle at expertBet is the one created under ExpertBetGroup.
	/// </summary>
	private void SetExpertBet(){
		long curMoney = ServerManager.Instance.PlayerData.InHandMoney;

		for(int i = RoomTypeManager.Data.Count-1; i >= 0; i--){

            if (RoomTypeManager.Data[i].type == RoomType.Type.Expert){
                expertBet = i;
                if (curMoney >= RoomTypeManager.Data[i].BaseBet * 20 && RoomTypeManager.Data[i].type == RoomType.Type.Expert) {
                    expertBet = i;
					break;
				} 
			}
            
		}

		ToggleList[expertBet].isOn = true;
        OnBetToggle(expertBet);
    }

    /// <summary>
    /// Follows the same sequence for the Master tier, highlighting ExpertButtonText in red.
    /// </summary>
    public void OnMasterButtonClick(bool sound = true)
    {
        if (curState == State.Master) return;

        PlayAnimation(State.Master);
        BeginnerButtonText.color = Color.white;
        InterButtonText.color = Color.white;
        ExpertButtonText.color = Color.red;

        FindRoomScene.Instance.OnLoadingCircle();
		BeginerBetGroup.SetAllTogglesOff();
		ExpertBetGroup.SetAllTogglesOff();
        BeginerBetGroup.gameObject.SetActive(false);
        ExpertBetGroup.gameObject.SetActive(false);

		Invoke("ActiveMasterBetGroup", 0.25f);
    }

	void ActiveMasterBetGroup(){
        MasterBetGroup.gameObject.SetActive(true);
        MasterBetGroup.SetAllTogglesOff();
		SetMasterBet ();

        BeginnerRoomName.gameObject.SetActive(false);
        ExpertRoomName.gameObject.SetActive(false);
        MasterRoomName.gameObject.SetActive(true);
    }

	/// <summary>
	/// Makes the same selection as SetBeginnerBet, restricted to Master entries.
	/// </summary>
	private void SetMasterBet(){
		long curMoney = ServerManager.Instance.PlayerData.InHandMoney;

		for(int i = RoomTypeManager.Data.Count-1; i >= 0; i--){

            if (RoomTypeManager.Data[i].type == RoomType.Type.Master){
                masterBet = i;
                if (curMoney >= RoomTypeManager.Data[i].BaseBet * 20 && RoomTypeManager.Data[i].type == RoomType.Type.Master) {
                    masterBet = i;
					break;
				} 
			}
            
		}

		ToggleList[masterBet].isOn = true;
        OnBetToggle(masterBet);
    }



    /// <summary>
    /// Only records the new state. The tier buttons check curState to ignore repeat clicks, and
    /// they call this before the delayed group activation.
    /// </summary>
    void PlayAnimation(State state)
    {
        if (curState == state) return;
        curState = state;
    }


    /// <summary>
    /// Called by the Set*Bet methods and by RoomToggle when a toggle is switched on. betType must
    /// be a valid index into ToggleTextList. The previous curBet label is whitened first, so the
    /// newly chosen label is the yellow one.
    /// </summary>
    public void OnBetToggle(int betType)
    {


        SoundManager.instance.PlayButtonSound();

        ToggleTextList[curBet].color = Color.white;
        curBet = betType;
        ToggleTextList[betType].color = Color.yellow;
    }

    /// <summary>
    /// Speed filter values written to FindRoomScene are -1 for any, 0 for normal and 1 for fast.
    /// ChangeValues(true) is called after the value is stored, so it sees the new filter.
    /// </summary>
    public void OnSpeedAllButtonClick()
    {
        SpeedMode = SpeedMode.All;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.speedtypeRoomsValue = -1;
        FindRoomScene.Instance.ChangeValues(true);
    }
    public void OnSpeedNormalButtonClick()
    {
        SpeedMode = SpeedMode.Normal;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.speedtypeRoomsValue = 0;
        FindRoomScene.Instance.ChangeValues(true);
    }
    public void OnSpeedFastButtonClick()
    {
        SpeedMode = SpeedMode.Fast;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.speedtypeRoomsValue = 1;
        FindRoomScene.Instance.ChangeValues(true);
    }
    /// <summary>
    /// Mission filter values are -1 for any, 1 for mission rooms and 0 for rooms without missions,
    /// each followed by ChangeValues(true) like the speed buttons.
    /// </summary>
    public void OnMissionAllButtonClick()
    {
        MissionMode = MissionMode.All;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.missionRoomsValue = -1;
        FindRoomScene.Instance.ChangeValues(true);
    }
    public void OnMissionOnButtonClick()
    {
        MissionMode = MissionMode.On;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.missionRoomsValue = 1;
        FindRoomScene.Instance.ChangeValues(true);
    }
    public void OnMissionOffButtonClick()
    {
        MissionMode = MissionMode.Off;
        SoundManager.instance.PlayButtonSound();
        FindRoomScene.Instance.missionRoomsValue = 0;
        FindRoomScene.Instance.ChangeValues(true);
    }
}
