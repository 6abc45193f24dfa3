/*
 * Configures and creates a game room. Show localizes text and reads the current slider positions
 * into the bet, mission, playspeed and privateRoom fields. It also caches slider components and
 * RectTransforms and shows the private-room slider only to players whose PrivateRoom flag is 1. It
 * then sends GetAllRoomParams with the player's coins, and OnGetAllRoomParams limits the bet
 * slider to the room tiers the player can afford. The bet slider's value is an index into
 * RoomTypeManager.Data, and CreateButton_Click sends whatever the fields hold at that moment.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

public class CreateRoomPopup : Popup {
    #region Define
    public Sprite titleRes;
    public Sprite titleResCN;
    public Image titleImage;
    public Text TitleText;
    public Text PrivateRoomText;
    public Text CardValueText;
    public Text MissionText;
    public Text CreateText;
    public Text SpeedText;
    public Text missionOnText;
    public Text missionOffText;
    public Text speedNormalText;
    public Text speedFastText;
    public bool mission = true;
    /// <summary>
    /// Base bet of the RoomTypeManager tier at the bet slider's index, refreshed only by GetBet.
    /// </summary>
    public long bet = 0;
    public bool winnerOnly = false;
    public bool playspeed = false;
    public bool maxplayer = false;
    public bool privateRoom = false;
    public Text minBet;
    public Text maxBet;
    public Slider betValueSlider;
    public Slider missionTypeSlider;
    public Slider playSpeedSlider;
    public Slider privateRoomSlider;
    /// <summary>
    /// Shown instead of the private-room slider when the player's PrivateRoom flag is not 1.
    /// </summary>
    public GameObject noneVip;
    
    //Bet Slider
    public GameObject BetSlider;
    public Text txtBet;
    public GameObject TooltipBet;
    private RectTransform rectTooltipBet;
    public GameObject HandleBet;
    public GameObject highlighterBet;
    public Text txtHighlighterBet;
    private RectTransform rectHighlighterBet;
    public GameObject theConnecterSliderBet;

    //Mission Slider
    public GameObject MissionSlider;
    private Slider sliderMission;
    public GameObject sliderHandlerMission;
    public GameObject theText1Mission;
    public GameObject theText2Mission;
    private RectTransform handlerMission;
    private RectTransform txtRect1Mission;
    private RectTransform txtRect2Mission;
    private Text text1Mission;
    private Text text2Mission;

    //PlaySpeedType Slider
    public GameObject PlaySpeedtypeSlider;
    private Slider sliderPlaySpeedtype;
    public GameObject sliderHandlerPlaySpeedtype;
    public GameObject theText1PlaySpeedtype;
    public GameObject theText2PlaySpeedtype;
    private RectTransform handlerPlaySpeedtype;
    private RectTransform txtRect1PlaySpeedtype;
    private RectTransform txtRect2PlaySpeedtype;
    private Text text1PlaySpeedtype;
    private Text text2PlaySpeedtype;

    public Text privateRoomOnText;
    public Text privateRoomOffText;
    #endregion

    #region Life Cycle

    private void SetupString()
    {
        if(StringDataManager.ActiveLanguages == Languages.CN){
            titleImage.sprite = titleResCN;
        }
        else{
            titleImage.sprite = titleRes;
        }
        missionOnText.text = StringDataManager.GetString("OTHER", "ON").ToUpper();
        missionOffText.text = StringDataManager.GetString("OTHER", "OFF").ToUpper();
        speedNormalText.text = StringDataManager.GetString("OTHER", "REGULAR");
        speedFastText.text = StringDataManager.GetString("OTHER", "FAST");
        TitleText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_TITLE");
        PrivateRoomText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_PRIVATEROOM");
        CardValueText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_CARDVALUE");
        MissionText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_MISSION");
        CreateText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_CREATE");
        SpeedText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, "CREATEROOM_PLAYSPEED");
    }

    public override void Show()
    {
        base.Show();
        SetupString();
        GetBet();
        GetMission();
        GetPlaySpeed();
        GetPrivateRoom();

        //Hightlighter Bet
        rectHighlighterBet = highlighterBet.GetComponent<RectTransform>();
        ChangeBet();

        //Mission
        sliderMission = MissionSlider.GetComponent<Slider>();
        sliderPlaySpeedtype = PlaySpeedtypeSlider.GetComponent<Slider>();
        handlerMission = sliderHandlerMission.GetComponent<RectTransform>();
        handlerPlaySpeedtype = sliderHandlerPlaySpeedtype.GetComponent<RectTransform>();
        txtRect1Mission = theText1Mission.GetComponent<RectTransform>();
        txtRect1PlaySpeedtype = theText1PlaySpeedtype.GetComponent<RectTransform>();
        txtRect2Mission = theText2Mission.GetComponent<RectTransform>();
        txtRect2PlaySpeedtype = theText2PlaySpeedtype.GetComponent<RectTransform>();
        text1Mission = theText1Mission.GetComponent<Text>();
        text1PlaySpeedtype = theText1PlaySpeedtype.GetComponent<Text>();
        text2Mission = theText2Mission.GetComponent<Text>();
        text2PlaySpeedtype = theText2PlaySpeedtype.GetComponent<Text>();

       if(ServerManager.Instance.PlayerData.PrivateRoom == 1){
            privateRoomSlider.gameObject.SetActive(true);
            noneVip.SetActive(false);
        }else{
            privateRoomSlider.gameObject.SetActive(false);
            noneVip.SetActive(true);
        }

        // Sends the player's in-hand coins with the GetAllRoomParams request; the bet range itself
        // is set separately by OnGetAllRoomParams.
        ISFSObject parameters = new SFSObject();
        parameters.PutLong("Coins", ServerManager.Instance.PlayerData.InHandMoney); 
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("GetAllRoomParams", parameters));
    }

    public void OnGetAllRoomParams()
    {
        GetBetSliderValue(ServerManager.Instance.PlayerData.InHandMoney);
    }

    /// <summary>
    /// The slider mapping is inverted: value 0 means private, matching GetPrivateRoom.
    /// </summary>
    public void SetVipRoom(bool onPrivate){
        if(onPrivate){
            privateRoomSlider.value = 0;
        }else{
            privateRoomSlider.value = 1;
        }
    }

    #endregion
    #region Event Handler
    public void GetBet()
    {
        // Falls back to 100 when the slider index is outside the tier list, for example when
        // RoomTypeManager.Data is empty.
        long betValue = 100;
        int slideIndex = (int)betValueSlider.value;
        if(slideIndex >= 0 && slideIndex < RoomTypeManager.Data.Count)
        {
             betValue  = RoomTypeManager.Data[slideIndex].BaseBet; 
        }
        bet = betValue;        
    }

    /// <summary>
    /// Scans tiers from the highest down and stops at the first one whose MinHandCoin the player
    /// meets. With MinHandCoin values 0, 1000 and 10000 and 5000 coins, index 2 fails and index 1
    /// passes, so maxValue becomes 1. If no tier qualifies, the range stays 0 and the max label
    /// stays "100".
    /// </summary>
    public void GetBetSliderValue(long handMoney)
    {
        minBet.text = "100"; 
        if(RoomTypeManager.Data.Count > 0)
        {
            minBet.text = RoomTypeManager.Data[0].BetText;
        }

        betValueSlider.maxValue = 0;
        maxBet.text = "100";
        for(int i = RoomTypeManager.Data.Count -1 ; i >= 0 ; i--)
        {
            if(handMoney >= RoomTypeManager.Data[i].MinHandCoin)
            {
                maxBet.text = RoomTypeManager.Data[i].BetText;
                betValueSlider.maxValue = i;
                break;
            }
        }

        // Resets the slider to the lowest tier each time the range is recalculated.
        betValueSlider.value = 0;
    }

    public void GetMission()
    {        
        // Slider position 0 means missions are on.
        if(missionTypeSlider.value == 0){
            mission = true;
        }else{
            mission = false;
        } 
    }

    public void GetPlaySpeed()
    {        
        // Slider position 0 means regular speed, and any other value means fast.
        if(playSpeedSlider.value == 0){
            playspeed = false;
        }else{
            playspeed = true;
        } 
    }

    public void GetPrivateRoom()
    {
        Debug.Log(privateRoomSlider.value);
        // Position 0 means a private room, the same mapping SetVipRoom writes.
        if(privateRoomSlider.value == 0){
            privateRoom = true;
        }else{
            privateRoom = false;
        } 
    }
    
    public void OnClick()
    {   
        Hide();
    }    

    /// <summary>
    /// Sends the last values stored by the Get* methods rather than reading the sliders now, so the
    /// slider callbacks must keep those fields current. The popup hides right after sending and
    /// leaves the loading popup up.
    /// </summary>
    public void CreateButton_Click()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowLoadingPopup(StringDataManager.GetString(StringDataManager.Category.OTHER, "ENTERING"));
        Debug.Log(privateRoom);
        ISFSObject parameters = new SFSObject();
        parameters.PutLong("BaseBet", bet);
        parameters.PutBool("HasMission", mission);
        parameters.PutBool("IsVip", privateRoom);
        parameters.PutBool("FastRoom", playspeed);
        Debug.Log(parameters.ToJson());
        ServerManager.Instance.MasterServer.Send(new ExtensionRequest("CreateRoom", parameters));
        Hide();
    }

//============================================================= Slider =============================================================

    #region Bet Slider
    public void ChangeBet(){
        // Uses the same index lookup and "100" fallback as GetBet, but only updates the tooltip
        // and highlighter labels.
        string betText = "100";
        int slideIndex = (int)betValueSlider.value;

        if(slideIndex >= 0 && slideIndex < RoomTypeManager.Data.Count)
        {
             betText  = RoomTypeManager.Data[slideIndex].BetText;
        }
        txtBet.text = betText;
        txtHighlighterBet.text = betText;
    }

    /// <summary>
    /// While dragging, the static tooltip is swapped for a highlighter placed at (0, 50) that shows
    /// the live bet text.
    /// </summary>
    public void OnDragTooltip()
    {
        ChangeBet();
        TooltipBet.SetActive(false);
        rectHighlighterBet.anchoredPosition = new Vector2(0,50);
        highlighterBet.SetActive(true);
    }

    /// <summary>
    /// Reverses the drag swap and refreshes the text for the final slider position.
    /// </summary>
    public void EndDragTooltip(){
        ChangeBet();
        highlighterBet.SetActive(false);
        TooltipBet.SetActive(true);
    }
    #endregion

    #region Mission Slider
    /// <summary>
    /// Treats the slider as two positions split at 0.5. It resizes the handle to the width of the
    /// selected label while keeping its height, colors the chosen label yellow and greys the other
    /// with the slider's disabled color.
    /// </summary>
    public void SetHandleMission()
    {
        Vector2 size;
        //Only 2 Options
        if(sliderMission.value < 0.5f){
            size = new Vector2(txtRect1Mission.sizeDelta.x, handlerMission.sizeDelta.y);
            text1Mission.color = Color.yellow;
            text2Mission.color = sliderMission.colors.disabledColor;
        }else{
            size = new Vector2(txtRect2Mission.sizeDelta.x, handlerMission.sizeDelta.y);
            text1Mission.color = sliderMission.colors.disabledColor;;
            text2Mission.color = Color.yellow;
        }
        handlerMission.sizeDelta = size;
    }
    #endregion

    #region PlaySpeedType Slider 
    public void SetHandlePlaySpeedtype()
    {
        Vector2 size;
        //Only 2 Options
        if(sliderPlaySpeedtype.value < 0.5f){
            size = new Vector2(txtRect1PlaySpeedtype.sizeDelta.x, handlerPlaySpeedtype.sizeDelta.y);
            text1PlaySpeedtype.color = Color.yellow;
            text2PlaySpeedtype.color = sliderPlaySpeedtype.colors.disabledColor;
        }else{
            size = new Vector2(txtRect2PlaySpeedtype.sizeDelta.x, handlerPlaySpeedtype.sizeDelta.y);
            text1PlaySpeedtype.color = sliderPlaySpeedtype.colors.disabledColor;;
            text2PlaySpeedtype.color = Color.yellow;
        }
        handlerPlaySpeedtype.sizeDelta = size;
    }

    /// <summary>
    /// Changes only label colors, without resizing, and takes its grey from the play-speed slider,
    /// so it relies on Show having cached sliderPlaySpeedtype.
    /// </summary>
    public void SetHandlePrivateRoom()
    {
        if(privateRoomSlider.value < 0.5f){
            privateRoomOnText.color = Color.yellow;
            privateRoomOffText.color = sliderPlaySpeedtype.colors.disabledColor;
        }else{
            privateRoomOnText.color = sliderPlaySpeedtype.colors.disabledColor;;
            privateRoomOffText.color = Color.yellow;
        }
    }
    #endregion
    #endregion
}
