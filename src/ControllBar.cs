/*
 * Drives a room-selection slider. Start sends the player's in-hand coins to the master server with
 * a GetAllRoomParams request. OnGetAllRoomParams then sizes the sliders from RoomTypeManager.Data,
 * selects the recommended room and shows its bet text. Dragging commits on pointer up, and the
 * plus and minus buttons refresh after a 0.5 s delay. oldIndex holds the last committed index, so
 * only a real change refreshes FindRoomScene and the room badge.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

public class ControllBar : MonoBehaviour {
	
	public Animation ani;
	public Slider beginnerBG;
	public Slider expertBG;
	public Slider masterBG;
	public Slider controllSlider;
	public Text upText;
	public Text lowText;
    public Image BeginnerRoomName;
    public Image ExpertRoomName;
    public Image MasterRoomName;

	int oldIndex;

	/// <summary>
	/// The slider value is truncated to an index into RoomTypeManager.Data.
	/// </summary>
	public RoomType selectedRoom { get { return RoomTypeManager.Data[(int)controllSlider.value]; } }

	void Start () {

        ISFSObject sfsObject = new Sfs2X.Entities.Data.SFSObject();
        sfsObject.PutLong("Coins", ServerManager.Instance.PlayerData.InHandMoney);
        ServerManager.Instance.MasterServer.Send(new Sfs2X.Requests.ExtensionRequest("GetAllRoomParams", sfsObject));
	}

    /// <summary>
    /// Reads RoomTypeManager.Data and its slider values, so it must run only after that data has
    /// been filled.
    /// </summary>
    public void OnGetAllRoomParams() {
        beginnerBG.maxValue = RoomTypeManager.Data.Count;
		expertBG.maxValue = RoomTypeManager.Data.Count;
		masterBG.maxValue = RoomTypeManager.Data.Count;

		// Beginner and expert stop half a step short of their RoomTypeManager value, while master
		// uses its value as is. For example, a beginner value of 3 shows as 2.5.
		beginnerBG.value = RoomTypeManager.beginnerBGValue - 0.5f;
		expertBG.value = RoomTypeManager.expertBGValue - 0.5f;
		masterBG.value = RoomTypeManager.masterBGValue;

		// The maximum is Count - 1 so every slider value is a valid index. With 5 rooms the range
		// is 0 to 4.
		controllSlider.maxValue = (RoomTypeManager.Data.Count -1);
		controllSlider.value = RoomTypeManager.RecomandedRoom;
		int index = (int)controllSlider.value;
		// Seeding oldIndex means a pointer up that lands on the same room does nothing.
		oldIndex = index;

		upText.text = RoomTypeManager.Data[index].BetText;
		lowText.text = RoomTypeManager.Data[index].BetText;

        FindRoomScene.Instance.ChangeValues(true);
        ChangeRoomType(RoomTypeManager.Data[index].type);	
    }
	public void OnPointerDown(){
		ani.Play("SelectBar");
	}
	public void OnPointerUp() {
		SoundManager.instance.PlayButtonSound();
		ani.Play("UnselectBar");
		
		int index = (int)controllSlider.value;
		
		if (oldIndex != index) {
			oldIndex = index;
			FindRoomScene.Instance.ChangeValues(true);
			ChangeRoomType(RoomTypeManager.Data[index].type);
		}
	}

	/// <summary>
	/// Runs on every slider change but only updates the labels. The refresh waits for pointer up.
	/// </summary>
	public void OnValueChanged() {
		int index = (int)controllSlider.value;
		upText.text = RoomTypeManager.Data[index].BetText;
		lowText.text = RoomTypeManager.Data[index].BetText;
	}

	public void OnPlusClick() {
		SoundManager.instance.PlayButtonSound();
		// Slider clamps the value, so at the last room the index is unchanged and nothing below
		// runs.
		controllSlider.value++;

		int index = (int)controllSlider.value;

		if (oldIndex != index) {
			ani.Play("ShortMove");
			oldIndex = index;
			upText.text = RoomTypeManager.Data[index].BetText;
			lowText.text = RoomTypeManager.Data[index].BetText;
			ChangeRoomType(RoomTypeManager.Data[index].type);
			// Cancelling the pending call means rapid clicks give one refresh, 0.5 s after the
			// last click. The string must match GetRoomData.
			CancelInvoke("GetRoomData");
			Invoke("GetRoomData", 0.5f);
		}
	}

	public void OnMinusClick() {
		SoundManager.instance.PlayButtonSound();
		controllSlider.value--;
		
		int index = (int)controllSlider.value;
		
		if (oldIndex != index) {
			ani.Play("ShortMove");
			oldIndex = index;
			upText.text = RoomTypeManager.Data[index].BetText;
			lowText.text = RoomTypeManager.Data[index].BetText;
			ChangeRoomType(RoomTypeManager.Data[index].type);
			CancelInvoke("GetRoomData");
			Invoke("GetRoomData", 0.5f);
		}
	}
	public void GetRoomData() {
		FindRoomScene.Instance.ChangeValues(true);
	}

    public void ChangeRoomType(RoomType.Type roomType) {
        // Returns early when BeginnerRoomName is unassigned. Otherwise all three badges must be
        // set.
        if(BeginnerRoomName == null)
            return;
        // Shows one badge and sets the matching panel state. Other enum values change nothing.
        switch (roomType) {
            case RoomType.Type.Beginner:
                BeginnerRoomName.gameObject.SetActive(true);
                ExpertRoomName.gameObject.SetActive(false);
                MasterRoomName.gameObject.SetActive(false);
                FindRoomScene.Instance.controllPanelView.curState = ControllPanelView.State.Beginner;
                break;
            case RoomType.Type.Expert:
                BeginnerRoomName.gameObject.SetActive(false);
                ExpertRoomName.gameObject.SetActive(true);
                MasterRoomName.gameObject.SetActive(false);
                FindRoomScene.Instance.controllPanelView.curState = ControllPanelView.State.Expert;
                break;
            case RoomType.Type.Master:
                BeginnerRoomName.gameObject.SetActive(false);
                ExpertRoomName.gameObject.SetActive(false);
                MasterRoomName.gameObject.SetActive(true);
                FindRoomScene.Instance.controllPanelView.curState = ControllPanelView.State.Master;
                break;
        }
    }
}
