/*
 * Room tab panel: shows the create-VIP-room button only when the user's grade entry in
 * vipGradeInfo allows private rooms, and picks the info text by grade.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPRoom : MonoBehaviour
{
	public GameObject createVipRoomButton;
	public Text vipRoomInfo;
	public Text createRoom;

    public void Show(GetVipLoungeData data)
    {
        gameObject.SetActive(true);
        createRoom.text = StringDataManager.GetString("VIP", "VIP_ROOM_CREATE");
        
        if(data.user.vip.grade == 0)
        {
            createVipRoomButton.SetActive(false);
        }
        else
        {
            // Uses the first entry with the user's grade; if none matches, the button keeps
            // whatever state it had.
            for (int i = 0; i < data.vipGradeInfo.Length; i++){
                if(data.vipGradeInfo[i].grade == data.user.vip.grade)
                {
                    if(data.vipGradeInfo[i].privateRoom == 0)
                    {
                        createVipRoomButton.SetActive(false);
                    }
                    else
                    {
                        createVipRoomButton.SetActive(true);
                    }
                    break;
                }
            }   
        }

        // Grades above 20 get the VIP room text; 20 and below, including 0, get the non-VIP text.
        if (data.user.vip.grade > 20)
        {
            vipRoomInfo.text = StringDataManager.GetString("VIP", "VIP_ROOM_INFO");
        }
        else
        {
            vipRoomInfo.text = StringDataManager.GetString("VIP", "VIP_ROOM_NONVIPINFO");
        }
	}

	public void Hide()
	{        
		gameObject.SetActive(false);
	}

	public void OnCreateVipRoom()
	{
        SoundManager.instance.PlayButtonSound();
        // Opens the create-room popup and switches it to VIP room mode.
        CreateRoomPopup createRoomPopup = PopupManager.Instance.ShowPopup("CreateRoomPopup") as CreateRoomPopup;
		createRoomPopup.SetVipRoom(true);
	}
}
