/*
 * Lists the player's blocked accounts and lets them unblock several at once. Show clears the grid
 * and selection, subscribes HandleLoadBlockList to the server's block-list event and then requests
 * the list. Each handler unsubscribes itself first, so one subscription serves one response. The
 * unblock path works the same way: the selected IDs in SelectedBlockID go to the server, and the
 * reply handler removes the matching rows through RemoveItem.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;

public class BlacklistPopup : Popup {

	public Sprite titleRes;
	public Sprite titleResCN;
	public Image titleImage;
	public Transform Grid;
	public Scrollbar BlacklistScrollbar;
	public GameObject UnblockButton;
	public GameObject LoadingCircle;
	public Text NoBlacklistNotification;
	public Text EmptyMessageText;
	public Text UnblockText;
	/// <summary>
	/// Blocked IDs picked for unblocking; the count decides whether the unblock button shows and
	/// fills the success message.
	/// </summary>
	public List<int> SelectedBlockID = new List<int>();
	
	/// <summary>
	/// Row components built from the last load, searched by BlockedID when rows are removed.
	/// </summary>
	private List< BlacklistItem > m_blacklistItem = new List< BlacklistItem >();

	private void SetupString()
	{
		EmptyMessageText.text = StringDataManager.GetString("POPUPS", "BLACKLIST_EMPTY");
		UnblockText.text = StringDataManager.GetString("POPUPS", "BLACKLIST_UNBLOCK");
		
		if(StringDataManager.ActiveLanguages == Languages.CN)
		{
			titleImage.sprite = titleResCN;
		}
		else
		{
			titleImage.sprite = titleRes;
		}
	}

	public override void Show () {
		base.Show ();
		SetupString();
		NoBlacklistNotification.gameObject.SetActive(false);
		UnblockButton.SetActive(false);
		ClearGrid();
		SelectedBlockID.Clear();
		m_blacklistItem.Clear();
		LoadingCircle.SetActive(true);

		// Subscribe before sending the request, so a reply that arrives straight away still
		// reaches the handler.
		ServerManager.Instance.OnLoadBlockList += HandleLoadBlockList;
		ServerManager.Instance.LoadBlockList();
	}

	public void ClearGrid(){
		// Destroy only takes effect at the end of the frame, so the backward loop still visits
		// every child while they remain in place.
		for(int i = Grid.childCount-1; i >= 0; i--){
			Destroy(Grid.GetChild(i).gameObject);
		}
	}
	
	public void HandleLoadBlockList(string jsonData){
		// Unsubscribing here keeps a later Show from adding a second handler that would build the
		// list twice.
		ServerManager.Instance.OnLoadBlockList -= HandleLoadBlockList;
		LoadingCircle.SetActive(false);
		ClearGrid();
		SelectedBlockID.Clear();
		m_blacklistItem.Clear();
		
		var json = JObject.Parse(jsonData);
		// The empty-state notice depends only on "Total"; the rows are built from however many
		// entries "Data" holds.
		int total = (int)json["Total"];
		
		if(total > 0){
			List<BlacklistData> datas = JsonConvert.DeserializeObject<List<BlacklistData>>(json["Data"].ToString());
			for(int i = 0; i < datas.Count; i++){
				GameObject item = (GameObject)Instantiate(Resources.Load("Prefabs/BlacklistItem"));
				item.transform.SetParent(Grid);
				// SetParent keeps world space by default, which can change the scale, so it is
				// reset to 1.
				item.transform.localScale = new Vector3(1,1,1);
				BlacklistItem itemScript = item.GetComponent<BlacklistItem>();
				itemScript.Initialize(datas[i]);
				m_blacklistItem.Add(itemScript);
			}
			
			// More than 8 rows turns the scrollbar on: 9 blocked players show it, 8 hide it.
			if(total > 8)
				BlacklistScrollbar.gameObject.SetActive(true);
			else
				BlacklistScrollbar.gameObject.SetActive(false);
		} else {
			NoBlacklistNotification.gameObject.SetActive(true);
		}
	}
	
	public void BackButton_Click(){
		SoundManager.instance.PlayButtonSound();
		Hide();
	}

	public void UnblockButton_Click(){
		SoundManager.instance.PlayButtonSound();
		LoadingCircle.SetActive(true);

		ServerManager.Instance.OnUnblockPlayer += HandleUnblockPlayer;
		ServerManager.Instance.UnblockPlayers(SelectedBlockID);
	}
	
	public void HandleUnblockPlayer(string jsonData){
		ServerManager.Instance.OnUnblockPlayer -= HandleUnblockPlayer;
		LoadingCircle.SetActive(false);
		var json = JObject.Parse(jsonData);
		if((bool)json["IsSucess"] == true){
			// This runs before SelectedBlockID is cleared further down, so the message count is
			// the number just sent.
			PopupManager.Instance.ShowFadeMessagePopup( string.Format(StringDataManager.GetString("NOTIFICATION", "PLAYERS_UNBLOCKED"), SelectedBlockID.Count) , new Color(0.4862745f, 0.9372549f, 1f), 2);
		}
		
		for(int i = 0; i < SelectedBlockID.Count; i++){
			RemoveItem(SelectedBlockID[i]);
		}
		
		SelectedBlockID.Clear();
		UpdateUnblockButtonState();
	}
	
	public void UpdateUnblockButtonState(){
		if (SelectedBlockID.Count>0){
			UnblockButton.SetActive(true);
		} else {
			UnblockButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Removes only the first row whose BlockedID matches and stops, because RemoveAt shifts later
	/// indices; an unknown ID removes nothing.
	/// </summary>
	public void RemoveItem(int blockID){
		for(int i = 0; i < m_blacklistItem.Count; i++){
			if(m_blacklistItem[i].BlockedID == blockID){
				Destroy(m_blacklistItem[i].gameObject);
				m_blacklistItem.RemoveAt(i);
				break;
			}
		}
		
		// Once the last row is gone, the empty-list notice replaces the list.
		if(m_blacklistItem.Count == 0)
			NoBlacklistNotification.gameObject.SetActive(true);
	}
}
