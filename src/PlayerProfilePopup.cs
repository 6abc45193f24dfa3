/*
 * Shows another player's profile in three steps. Show clears every field, shows the loading
 * circle, subscribes to two ServerManager reply events and requests that player's data and
 * properties by ID. OnGetPlayerData fills the text only when the reply's PlayerID matches, and
 * OnGetPlayerProperty rebuilds the property pages. Hide detaches both handlers and runs the close
 * callback at most once. _playerID and _closeAction are the state that Show sets and the other
 * methods read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Another player's profile over the current screen: photo, nickname, level, coins, games, and the
/// properties they own in pages of nine that ProfilePropertyContainer swipes through, as on
/// ProfileScene. The callback given to Show runs when the popup closes.
/// </summary>
public class PlayerProfilePopup : Popup
{
	public RawImage Photo;
	public Text Nickname;
	public Text Level;
	public Text InHandMoney;
	public Text WinCount;
	public Text PersonalMessage;
	public GameObject LoadingCircle;
	public GameObject notification;

	public RectTransform PropertyPanel;
	public int PropertyGridCount;
	public List<ProfilePropertyContainer> PropertyGrid;
	public ProfilePropertyContainer FirstPropertyGrid;
	public Image[] PageIndicator;

	/// <summary>
	/// Compared against every data reply, and passed on when the player is reported.
	/// </summary>
	private int _playerID;
	private Action _closeAction;

	public void Show(int playerID, Texture photo, Action callback)
	{
		_playerID = playerID;
		_closeAction = callback;

		Photo.texture = photo;
		Nickname.text = string.Empty;
		Level.text = string.Empty;
		InHandMoney.text = string.Empty;
		WinCount.text = string.Empty;
		PersonalMessage.text = string.Empty;
		LoadingCircle.SetActive(true);

		ServerManager.Instance.OnGetPlayerData += OnGetPlayerData;
		ServerManager.Instance.OnGetPlayerProperty += OnGetPlayerProperty;
		ServerManager.Instance.GetPlayerData(playerID);
		ServerManager.Instance.GetPlayerPropertyData(playerID);
	}

	public override void Hide()
	{
		ServerManager.Instance.OnGetPlayerData -= OnGetPlayerData;
		ServerManager.Instance.OnGetPlayerProperty -= OnGetPlayerProperty;
		base.Hide();

		// The callback is copied and cleared before it runs, so a Hide reached again from inside
		// it, or repeated later, does not run it a second time.
		if (_closeAction != null)
		{
			Action action = _closeAction;
			_closeAction = null;
			action();
		}
	}

	public void OnCloseClick()
	{
		SoundManager.instance.PlayButtonSound();
		Hide();
	}

	public void Report_Click()
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowReportPlayerPopup(_playerID, Nickname.text);
	}

	/// <summary>
	/// The reply event is shared, so replies about other players are ignored.
	/// </summary>
	void OnGetPlayerData(string json)
	{
		UserProfileData data = JsonConvert.DeserializeObject<UserProfileData>(json);
		if (data.PlayerID != _playerID)
		{
			return;
		}

		Nickname.text = data.Nickname;
		Level.text = data.PlayerLevel.ToString();
		InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(data.InHandMoney);
		PersonalMessage.text = data.PersonalMessage;
		// The ratio is taken in floats and guarded against zero matches: 3 wins of 12 matches
		// gives "3 (25.00%)", while 0 matches gives the fixed text instead of dividing by zero.
		if (data.TotalMatchPlayed > 0)
			WinCount.text = string.Format("{0:N0} ({1:N2}%)", data.WinCount, ((float)data.WinCount / (float)data.TotalMatchPlayed) * 100f);
		else
			WinCount.text = "0 (0%)";

		// A photo passed to Show is kept; the gender default applies only when Show got no
		// texture.
		if (Photo.texture == null)
		{
			Photo.texture = data.Gender == GenderType.Male ? SpriteResourceManager.Instance.profileManImage : SpriteResourceManager.Instance.profileWomanImage;
		}
	}

	/// <summary>
	/// Same paging as ProfileScene.InitializeProperty: nine properties a page, the first page being
	/// the container already in the popup.
	/// </summary>
	void OnGetPlayerProperty(string jsonData)
	{
		// Only the first property reply after Show is handled, because the handler detaches
		// itself; later replies wait until Show subscribes again.
		ServerManager.Instance.OnGetPlayerProperty -= OnGetPlayerProperty;
		LoadingCircle.SetActive(false);

		// Removes the pages left from an earlier load, keeping FirstPropertyGrid, which is cleared
		// and reused as page one.
		for (int i = PropertyPanel.childCount - 1; i >= 0; i--)
		{
			if (PropertyPanel.GetChild(i) != FirstPropertyGrid.transform)
			{
				Destroy(PropertyPanel.GetChild(i).gameObject);
			}
		}
		FirstPropertyGrid.Clear();
		// Scrolls back to the first page.
		PropertyPanel.anchoredPosition = Vector2.zero;

		JObject json = JObject.Parse(jsonData);
		int totalAmount = (int)json["Total"];
		notification.SetActive(totalAmount == 0);

		int itemPerGrid = 9;
		// With 20 properties this gives ceil(20/9) = 3 pages, and with 0 properties Max keeps 1
		// page, so the empty first page still shows beside the notification.
		PropertyGridCount = Mathf.Max(1, Mathf.CeilToInt(totalAmount / (float)itemPerGrid));
		PropertyGrid = new List<ProfilePropertyContainer>();
		PropertyGrid.Add(FirstPropertyGrid);
		for (int i = 0; i < PropertyGridCount - 1; i++)
		{
			GameObject temp = Instantiate((GameObject)Resources.Load("Prefabs/ProfilePropertyContainer"));
			temp.transform.SetParent(PropertyPanel);
			temp.transform.localScale = Vector3.one;
			PropertyGrid.Add(temp.GetComponent<ProfilePropertyContainer>());
		}

		JArray array = totalAmount > 0 ? JArray.Parse(json["Data"].ToString()) : new JArray();
		for (int i = 0; i < totalAmount; i++)
		{
			// i / 9 picks the page, so items 0 to 8 fill page 0 and item 9 starts page 1.
			PropertyGrid[i / itemPerGrid].AddNewProperty((int)array[i]["PropertyID"], (int)array[i]["Quantity"], true);
		}

		for (int i = 0; i < PageIndicator.Length; i++)
		{
			// Shows one indicator per page and hides the rest.
			PageIndicator[i].gameObject.SetActive(i < PropertyGridCount);
		}
		ResetPageIndicator(0);
	}

	/// <summary>
	/// Dims every indicator to alpha 100, then lights the one at index at full alpha. The index
	/// must lie within PageIndicator.
	/// </summary>
	public void ResetPageIndicator(int index)
	{
		for (int i = 0; i < PageIndicator.Length; i++)
		{
			PageIndicator[i].color = new Color32(255, 255, 255, 100);
		}
		PageIndicator[index].color = new Color32(255, 255, 255, 255);
	}
}
