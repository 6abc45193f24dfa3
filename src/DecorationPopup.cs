/*
 * Lets the player buy a decoration for one seat or for everyone in the room. Show localizes the
 * labels and opens the Recent category. SetCategory clears LowerGrid, and PopulateDecorationItem
 * fills it with DecorationItem prefabs from the recent ID list or from DecorationDataManager
 * entries of that category. SelectItem swaps the list for a confirmation panel with item, price
 * and recipient. Give_Click or All_Click then check the player's money and send a BuyDeco request
 * with the recipient IDs.
 */
using UnityEngine;
using UnityEngine.UI;

using Sfs2X.Requests;
using Sfs2X.Entities.Data;


using DrasariaUtil;
using System.Collections.Generic;


public class DecorationPopup : Popup
{
	public DecorationCategory CurrentCategory;
	public DecorationCategoryItem[] CategoryList;
	public Transform UpperGrid;
	public Transform LowerGrid;
	public ScrollRect Scrollview;
	public GameObject ConfirmationPanel;
	public Image SelectedItem;
	public Text SelectedItemName;
	public Text SelectedItemPrice;
	public Text Message;
	public Image GiveButton;
	public Image AllButton;
	public Text GiveText;
	public Text AllText;
	public GameObject LoadingIcon;
	public Image titleImage;

	/// <summary>
	/// Set by SelectItem and read by the buy handlers; SeatIndex picks the recipient in
	/// RoomScene.Instance.Players, and seat 0 gets the plain confirmation message.
	/// </summary>
	public int SelectedItemID;
	public int SeatIndex;

	public Text RecentText;
	public Text ItemText;
	public Text PetText;
	public Text FoodText;
	public Text GiftText;

	private void SetupString()
	{
		RecentText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.DECORATION_RECENT);
		ItemText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.DECORATION_ITEM);
		PetText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.DECORATION_PET);
		FoodText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.DECORATION_FOOD);
		GiftText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.DECORATION_GIFT);
		GiveText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.RESTRICT_OK);
		AllText.text = StringDataManager.GetString(StringDataManager.Category.POPUPS, PKEY.TO_ALL);

		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			titleImage.sprite = RoomScene.Instance.decorationTitleResCN;
		}
		else
		{
			titleImage.sprite = RoomScene.Instance.decorationTitleRes;
		}
	}

	public override void Show()
	{
		base.Show();
		SetupString();
		SetCategory(DecorationCategory.Recent);
		// SetCategory deactivates every category tab, so the Recent tab has to be activated after
		// it.
		CategoryList[0].Activate();
		LowerGrid.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
	}

	public void UpdateArrowState()
	{
	}

	public void SetCategory(DecorationCategory category)
	{
		ConfirmationPanel.SetActive(false);
		Scrollview.gameObject.SetActive(true);
		CurrentCategory = category;
		for (int i = 0; i < CategoryList.Length; i++)
		{
			CategoryList[i].Deactivate();
		}
		ClearGrid();
		PopulateDecorationItem();
	}

	public void PopulateDecorationItem()
	{
		if (CurrentCategory == DecorationCategory.Recent)
		{
			List<int> RecentItem = TemporaryDataManager.Instance.RecentDecorationItem;
			// Walks the list from its end, so the last stored ID is created first and appears at
			// the start of the grid.
			for (int i = RecentItem.Count - 1; i >= 0; i--)
			{
				GameObject TempItem = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/DecorationItem"));
				TempItem.transform.SetParent(LowerGrid);
				TempItem.transform.localScale = new Vector3(1, 1, 1);
				DecorationItem TempDecorationItem = TempItem.GetComponent<DecorationItem>();
				TempDecorationItem.Initialize(RecentItem[i]);
			}
			// Scrolling is turned off for the recent view and back on for the other categories.
			Scrollview.enabled = false;
		}
		else
		{
			foreach (KeyValuePair<int, DecorationData> Data in DecorationDataManager.Data)
			{
				if (Data.Value.Category == CurrentCategory)
				{
					GameObject TempItem = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/DecorationItem"));
					TempItem.transform.SetParent(LowerGrid);
					TempItem.transform.localScale = new Vector3(1, 1, 1);
					DecorationItem TempDecorationItem = TempItem.GetComponent<DecorationItem>();
					TempDecorationItem.Initialize(Data.Value.ID);
				}
			}
			Scrollview.enabled = true;
		}
	}

	public void ClearGrid()
	{
		// Destroy is deferred to the end of the frame, so items added in the same frame sit beside
		// the old ones until then.
		for (int i = LowerGrid.childCount - 1; i >= 0; i--)
		{
			Destroy(LowerGrid.GetChild(i).gameObject);
		}
	}

	public void SelectItem(int ID)
	{
		SelectedItemID = ID;
		Scrollview.gameObject.SetActive(false);
		ConfirmationPanel.SetActive(true);
		// Path built from the entry's File and aFrame, e.g. File Cake and aFrame 2 give
		// Images/Decoration/Cake/Cake_2.
		SelectedItem.sprite = Resources.Load<Sprite>("Images/Decoration/" + DecorationDataManager.Data[ID].File + "/" + DecorationDataManager.Data[ID].File + "_" + DecorationDataManager.Data[ID].aFrame);
		string Name = string.Empty;
		// English and the ID language use their own names; any other language falls back to the CN
		// name.
		if (StringDataManager.ActiveLanguages == Languages.EN)
		{
			Name = DecorationDataManager.Data[ID].Name.EN;
		}
		else if (StringDataManager.ActiveLanguages == Languages.ID)
		{
			Name = DecorationDataManager.Data[ID].Name.ID;
		}
		else
		{
			Name = DecorationDataManager.Data[ID].Name.CN;
		}
		SelectedItemName.text = Name;
		SelectedItemPrice.text = DecorationDataManager.Data[ID].Price.ToString();
		if (SeatIndex == 0)
		{
			Message.text = StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, NKEY.CONFIRM_BUY_DECO);

		}
		else
		{
			// For another seat the message template is filled with that player's name label.
			Message.text = string.Format(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, NKEY.CONFIRM_BUY_DECO_TO_FRIEND), RoomScene.Instance.Players[SeatIndex].NameLabel.text);
		}

	}

	public void Give_Click()
	{
		SoundManager.instance.PlayButtonSound();
		// One recipient costs the listed price; with too little money only a notification is shown
		// and the confirmation panel stays open.
		if (ServerManager.Instance.PlayerData.InHandMoney >= DecorationDataManager.Data[SelectedItemID].Price)
		{
			ConfirmationPanel.SetActive(false);
			Scrollview.gameObject.SetActive(true);
			ClearGrid();
			LoadingIcon.SetActive(true);

			// The grid is cleared and the loading icon shown before the request, which carries the
			// item ID and a one-entry UserList.
			ISFSObject TempObj = new SFSObject();
			TempObj.PutInt("DecoID", SelectedItemID);
			TempObj.PutIntArray("UserList", new int[] { RoomScene.Instance.Players[SeatIndex].PlayerID });

			ServerManager.Instance.SendGameRequest(new ExtensionRequest("BuyDeco", TempObj, ServerManager.Instance.GameServer.LastJoinedRoom));

			Debug.Log(ServerManager.Instance.GameServer.LastJoinedRoom);
		}
		else
		{
			PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, NKEY.NO_COIN_TO_BUY));
		}
	}

	public void All_Click()
	{
		SoundManager.instance.PlayButtonSound();
		List<int> TempList = new List<int>();
		// Checks the four seats; a PlayerID of -1 marks an empty seat and is left out.
		for (int i = 0; i < 4; i++)
		{
			if (RoomScene.Instance.Players[i].PlayerID != -1)
			{
				TempList.Add(RoomScene.Instance.Players[i].PlayerID);
			}
		}


		// Total cost scales with the recipients, e.g. price 50 with three occupied seats needs at
		// least 150.
		if (ServerManager.Instance.PlayerData.InHandMoney >= DecorationDataManager.Data[SelectedItemID].Price * TempList.Count)
		{
			ConfirmationPanel.SetActive(false);
			Scrollview.gameObject.SetActive(true);
			ClearGrid();
			LoadingIcon.SetActive(true);

			ISFSObject TempObj = new SFSObject();
			TempObj.PutInt("DecoID", SelectedItemID);
			TempObj.PutIntArray("UserList", TempList.ToArray());

			ServerManager.Instance.SendGameRequest(new ExtensionRequest("BuyDeco", TempObj, ServerManager.Instance.GameServer.LastJoinedRoom));

			Debug.Log(ServerManager.Instance.GameServer.LastJoinedRoom);
		}
		else
		{
			PopupManager.Instance.ShowNotificationPopup(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, NKEY.NO_COIN_TO_BUY));
		}
	}
}
