/*
 * Builds and drives the Play Now settings panel, where the player picks a bet room, a speed mode
 * and a mission mode from three vertical scroll carousels. Show activates the panel, shows the
 * figure for the saved room type, wires the speed and mission snap callbacks and sends a
 * GetAllRoomParams request with the player's coins. Init, reached through OnGetAllRoomParams, then
 * rebuilds the bet list from RoomTypeManager.Data and scrolls to the saved room. BetScrollItem
 * instances in that list resize and dim their label each frame by their distance from the carousel
 * centre. Snap and scroll callbacks record the choice in fields that OnDone hands to the main menu
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class BetScrollItem : MonoBehaviour {
	/// <summary>
	/// Set by EditPlayNowPanel.Init right after the item is created, before Start runs, so Start
	/// picks the matching base colour.
	/// </summary>
	public Grade grade;

	RectTransform rectTranfrom;
	LayoutElement layoutElement;
	Text text;

	public RectTransform center; // center of the carousel

	/// <summary>
	/// Base colours per grade; Update multiplies their channels by a brightness factor each frame.
	/// </summary>
	Color beginnerColor = new Color (1, 0.956f, 0.36f);
	Color expertColor = new Color (1, 0.39f, 0);
	Color masterColor = new Color (1, 0, 0);

	void Start () {
		rectTranfrom = GetComponent<RectTransform> ();
		text = GetComponentInChildren<Text> ();

		if (grade == Grade.Beginner)
			text.color = beginnerColor;
		else if (grade == Grade.Expert)
			text.color = expertColor;
		else
			text.color = masterColor;
	}

	void Update () {
		// Distance is measured on the y axis only, in world space.
		float distance = Mathf.Abs (center.position.y - rectTranfrom.position.y);
		// Font size falls off by a third per unit of distance and brightness by half per unit,
		// e.g. distance 0.6 gives W_scale 0.8 and C_scale 0.7.
		float W_scale = 1 - distance / 3;
		float C_scale = 1 - distance / 2;

		// At distance 0 this gives 37; at 0.6, (int)28.8 + 1 = 29; at distance 3 it reaches 1.
		text.fontSize = (int)(W_scale * 36) + 1;

		// Alpha stays 1 and only the RGB channels darken; Expert and Master pass 0 for blue, which
		// matches their base colours.
		if (grade == Grade.Beginner)
			text.color = new Color(C_scale * beginnerColor.r, C_scale * beginnerColor.g, C_scale * beginnerColor.b, 1);
		else if (grade == Grade.Expert)
			text.color = new Color(C_scale * expertColor.r, C_scale * expertColor.g, 0, 1);
		else
			text.color = new Color(C_scale * masterColor.r, C_scale * masterColor.g, 0, 1);
	}
}

public class EditPlayNowPanel : MonoBehaviour {
	public Sprite beginnerTextResCN;
	public Sprite expertTextResCN;
	public Sprite masterTextResCN;

	public Image beginnerTextImage;
	public Image expertTextImage;
	public Image masterTextImage;

	public ScrollRect betScrollRect;
	public ScrollRect speedScrollRect;
	public ScrollRect missionScrollRect;

	public BetScrollItem defaultItem;

	/// <summary>
	/// Index into RoomTypeManager.Data of the room at the carousel centre; set by Init from the
	/// saved Play Now id and by OnSnapBet, and sent out by OnDone.
	/// </summary>
	int centerIndex;

	[Header("Snap")]
	public ScrollRectSnap snapBet;
	public ScrollRectSnap snapSpeed;
	public ScrollRectSnap snapMission;

	[Header("Object")]
	public GameObject beginnerGirl;
	public GameObject expertGirl;
	public GameObject masterGirl;

	[Header("Res")]
	public List<Text> betTextList = new List<Text> ();
	public List<LayoutElement> betLayoutList = new List<LayoutElement>();

	/// <summary>
	/// Current selections, updated by OnSnapBet, OnSpeedScroll and OnMissionScroll and passed to
	/// SetPlayNowInfo by OnDone.
	/// </summary>
	public RoomType.Type grade;
	public SpeedMode speedMode;
	public MissionMode missionMode;

	[Header("Data")]
	public string _maxBet;
	public long _betValue;

	[Header("Text")]
	public Text missionText;
	public Text noneMissionText;
	public Text fastText;
	public Text normalText;

	[Header("ListImage")]
	public List<Image> speedIconList;
	public List<Image> missionIconList;

	void Start () {
		// Only the CN language swaps in the alternate sprites, resizes the images to them and
		// fills the labels from string data; other languages keep the scene defaults.
		if (StringDataManager.ActiveLanguages == Languages.CN) {
			beginnerTextImage.sprite = beginnerTextResCN;
			expertTextImage.sprite = expertTextResCN;
			masterTextImage.sprite = masterTextResCN;

			beginnerTextImage.SetNativeSize ();
			expertTextImage.SetNativeSize ();
			masterTextImage.SetNativeSize ();

			missionText.text = StringDataManager.GetString("OTHER", "MISSION");
			noneMissionText.text = StringDataManager.GetString ("OTHER", "OFF");

			fastText.text = StringDataManager.GetString ("OTHER", "FAST");
			normalText.text = StringDataManager.GetString ("OTHER", "REGULAR");
		}
	}

	/// <summary>
	/// Highest RoomTypeManager.Data index the player's coins can enter, and so the last index in
	/// the bet list.
	/// </summary>
	int maxBet = 0; // Limit available bet

	public void Show () {
		gameObject.SetActive (true);

		beginnerGirl.SetActive (GlobalVariables.selectedPlayNowData.type == RoomType.Type.Beginner);
		expertGirl.SetActive (GlobalVariables.selectedPlayNowData.type == RoomType.Type.Expert);
		masterGirl.SetActive (GlobalVariables.selectedPlayNowData.type == RoomType.Type.Master);

		// The bet snap callback is wired later in Init, once the list items exist.
		snapSpeed.snapAction = OnSnapSpeed;
		snapMission.snapAction = OnSnapMission;

		// Show does not build the bet list; Init runs from OnGetAllRoomParams after this request.
		ISFSObject data = new SFSObject ();
		data.PutLong ("Coins", ServerManager.Instance.PlayerData.InHandMoney);
		ServerManager.Instance.MasterServer.Send (new Sfs2X.Requests.ExtensionRequest ("GetAllRoomParams", data));
	}

	public void OnGetAllRoomParams() {
		Init ();
	}

	void Init() {
		// Scans from the last room down and keeps the first whose MinHandCoin the in-hand coins
		// reach: with minimums 0, 1000 and 5000 and 5000 coins, maxBet is 2. If none qualify,
		// maxBet keeps its previous value.
		for (int i = RoomTypeManager.Data.Count - 1; i >= 0; i--) {
			if (ServerManager.Instance.PlayerData.InHandMoney >= RoomTypeManager.Data [i].MinHandCoin) {
				maxBet = i;
				break;
			}
		}

		// Removes the previous items before rebuilding; iterating backwards keeps each child index
		// valid.
		for (int i = betScrollRect.content.childCount - 1; i >= 0; --i)
			Destroy (betScrollRect.content.GetChild (i).gameObject);

		// The snap list and the two resource lists are cleared so they line up with the new
		// children by index.
		snapBet.itemList.Clear ();
		betTextList.Clear ();
		betLayoutList.Clear ();

        // Creates one item per affordable room, index 0 through maxBet inclusive, so a list index
        // equals the RoomTypeManager.Data index that OnSnapBet later reads.
        for (int i = 0; i <= maxBet; ++i) {
			GameObject go = Instantiate (defaultItem.gameObject) as GameObject;
			go.transform.SetParent (betScrollRect.content);
			// Items are stacked 60 units apart downward, index 0 at the top.
			go.transform.localPosition = new Vector3 (0, i * -60);
			go.transform.localScale = Vector2.one;
			go.SetActive (true);

			Text text = go.GetComponentInChildren<Text> ();
            text.text = RoomTypeManager.Data[i].BetText;
            betTextList.Add(text);
			betLayoutList.Add (go.GetComponent<LayoutElement> ());

			snapBet.itemList.Add (go.GetComponent<RectTransform> ());

			BetScrollItem betItem = go.GetComponent<BetScrollItem>();

			// Any room type other than Beginner or Expert gets the Master grade.
			if (RoomTypeManager.Data[i].type == RoomType.Type.Beginner)
				betItem.grade = Grade.Beginner;
			else if (RoomTypeManager.Data[i].type == RoomType.Type.Expert)
				betItem.grade = Grade.Expert;
			else
				betItem.grade = Grade.Master;
			
            // The saved Play Now id is treated as an index into the room data; if it is above
            // maxBet, the highest affordable room is used instead.
            if (GlobalVariables.selectedPlayNowData.id == i) {
				centerIndex = i;
			}


			snapBet.snapAction = OnSnapBet;
		}

		if (GlobalVariables.selectedPlayNowData.id > maxBet) {
			centerIndex = maxBet;
		}

		// Positioning is deferred so the new items exist and are laid out before the scroll
		// position is set.
		StartCoroutine (SetBetValue ());

		// Normalized position 1 is the top, which OnSpeedScroll reads as Fast; 0 is the bottom,
		// Normal.
		if (GlobalVariables.selectedPlayNowData.speed == SpeedMode.Fast)
			speedScrollRect.verticalNormalizedPosition = 1;
		else
			speedScrollRect.verticalNormalizedPosition = 0;

		// Same convention here: the top means missions On.
		if (GlobalVariables.selectedPlayNowData.mission == MissionMode.On)
			missionScrollRect.verticalNormalizedPosition = 1;
		else
			missionScrollRect.verticalNormalizedPosition = 0;
	}

	IEnumerator SetBetValue() {
		// Waits until the end of the current frame, after Destroy has removed the old items and
		// layout has run.
		yield return new WaitForEndOfFrame ();
		// Index 0 maps to the top (1) and maxBet to the bottom (0), e.g. centerIndex 1 with maxBet
		// 4 gives 1 - 0.25 = 0.75; a one-item list uses 1 and avoids dividing by zero.
		betScrollRect.verticalNormalizedPosition = maxBet > 0 ? (1f - ((float)centerIndex / (float)maxBet)) : 1f;
		print (betScrollRect.verticalNormalizedPosition);
	}

	/// <summary>
	/// An offset in the upper half (y of at least 0.5) selects Fast. Icon 0 stands for Fast and
	/// icon 1 for Normal: the selected one is drawn full size and opaque, the other at 80% scale
	/// and half alpha.
	/// </summary>
	public void OnSpeedScroll(Vector2 offset) {
		if (offset.y >= 0.5f) {
			speedMode = SpeedMode.Fast;
			speedIconList [0].transform.localScale = new Vector2 (1f, 1f);
			speedIconList [0].color = new Color (1, 1, 1, 1);

			speedIconList [1].transform.localScale = new Vector2 (0.8f, 0.8f);
			speedIconList [1].color = new Color (1, 1, 1, 0.5f);
		}
		else {
			speedMode = SpeedMode.Normal;
			speedIconList [0].transform.localScale = new Vector2 (0.8f, 0.8f);
			speedIconList [0].color = new Color (1, 1, 1, 0.5f);

			speedIconList [1].transform.localScale = new Vector2 (1f, 1f);
			speedIconList [1].color = new Color (1, 1, 1, 1);
		}
	}

	/// <summary>
	/// Same scheme as OnSpeedScroll: the upper half turns missions On, icon 0 is On and icon 1 is
	/// Off.
	/// </summary>
	public void OnMissionScroll(Vector2 offset) {
		if (offset.y >= 0.5f) {
			missionMode = MissionMode.On;
			missionIconList [0].transform.localScale = new Vector2 (1f, 1f);
			missionIconList [0].color = new Color (1, 1, 1, 1);

			missionIconList [1].transform.localScale = new Vector2 (0.8f, 0.8f);
			missionIconList [1].color = new Color (1, 1, 1, 0.5f);
		}
		else {
			missionMode = MissionMode.Off;
			missionIconList [0].transform.localScale = new Vector2 (0.8f, 0.8f);
			missionIconList [0].color = new Color (1, 1, 1, 0.5f);

			missionIconList [1].transform.localScale = new Vector2 (1f, 1f);
			missionIconList [1].color = new Color (1, 1, 1, 1);
		}
	}

	/// <summary>
	/// selectedIndex is a RoomTypeManager.Data index, valid because Init built the bet items in
	/// that order from index 0.
	/// </summary>
	public void OnSnapBet(int selectedIndex) {
		print ("OnSnapBet : " + selectedIndex + " " + betScrollRect.verticalNormalizedPosition);

		// The click sound plays only when no SFX is already playing, so rapid snaps do not stack
		// sounds.
		if (SoundManager.instance.IsPlaying (SoundManager.Channel.SFX) == false)
			SoundManager.instance.PlayButtonSound ();

		// Shows only the figure for the room type and records it as grade; types other than
		// Beginner and Expert count as Master.
		if (RoomTypeManager.Data[selectedIndex].type == RoomType.Type.Beginner) {
			beginnerGirl.SetActive (true);
			expertGirl.SetActive (false);
			masterGirl.SetActive (false);
			grade = RoomType.Type.Beginner;

		}
		else if (RoomTypeManager.Data[selectedIndex].type == RoomType.Type.Expert) {
			beginnerGirl.SetActive (false);
			expertGirl.SetActive (true);
			masterGirl.SetActive (false);
			grade = RoomType.Type.Expert;
		}
		else {
			beginnerGirl.SetActive (false);
			expertGirl.SetActive (false);
			masterGirl.SetActive (true);
			grade = RoomType.Type.Master;
		}

		// Stores the centred room's bet text and base bet for OnDone.
		centerIndex = selectedIndex;
        _maxBet = RoomTypeManager.Data[selectedIndex].BetText;
        _betValue = RoomTypeManager.Data[selectedIndex].BaseBet;
	}

	/// <summary>
	/// Only plays the click sound; the speed value itself is set by OnSpeedScroll.
	/// </summary>
	public void OnSnapSpeed(int selectedIndex) {
		print ("OnSnapSpeed : " + selectedIndex);
		if (SoundManager.instance.IsPlaying (SoundManager.Channel.SFX) == false)
			SoundManager.instance.PlayButtonSound ();
	}

	/// <summary>
	/// Likewise sound only; missionMode comes from OnMissionScroll.
	/// </summary>
	public void OnSnapMission(int selectedIndex) {
		print ("OnSnapMission : " + selectedIndex);
		if (SoundManager.instance.IsPlaying (SoundManager.Channel.SFX) == false)
			SoundManager.instance.PlayButtonSound ();
	}

	/// <summary>
	/// Closes without saving; the main menu's Play Now figure is shown again only when the current
	/// scene is the main menu.
	/// </summary>
	public void OnClose() {
		MainMenuScene scene = SceneManager.CurrentScene as MainMenuScene;
		if (scene != null)
			scene.PlayNowGirlImage.gameObject.SetActive (true);
		
		gameObject.SetActive (false);
	}

	public void OnDone() {
		SoundManager.instance.PlayButtonSound ();

		MainMenuScene scene = SceneManager.CurrentScene as MainMenuScene;
		if (scene != null) {
			print ("OnDone : " + centerIndex + "," + speedMode + "," + missionMode + "," + _maxBet + "," + grade + "," + _betValue);

			// An empty _maxBet means no bet snap has been recorded, so the saved Play Now bet text
			// and base bet are used.
			if (string.IsNullOrEmpty (_maxBet)) {
				_maxBet = GlobalVariables.selectedPlayNowData.maxBet;
				_betValue = GlobalVariables.selectedPlayNowData.BaseBet;
			}
			// centerIndex and grade are sent as they stand, even when the bet values fell back.
			scene.SetPlayNowInfo (centerIndex, speedMode, missionMode, _maxBet, grade, _betValue);
			scene.PlayNowGirlImage.gameObject.SetActive (true);
		}

		gameObject.SetActive (false);
	}
}
