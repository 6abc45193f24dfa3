/*
 * Shows a league ranking board filtered by league and week. Show and the combo handlers send a
 * GetTopPlayerRankList request with the selected league and week, and OnGetTopPlayerRankList, the
 * callback passed with it, fills the panel: the first entry becomes the highlighted top player
 * with a downloaded photo and the rest become list rows. The two combo lists toggle open, and
 * picking an entry stores it and requests the list again. Clicking the top player hides the
 * ranking popup while that player's profile popup is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TopPlayersPanel : MonoBehaviour {
	/// <summary>
	/// Current filter, reset to Legend and the current week by Show and sent with each request.
	/// </summary>
	public WeekType selectedWeek;
	public LeagueGrade selectedLeague = LeagueGrade.Legend;

	public Image leagueIcon;
	public Image topFrame;
	public RawImage topPhoto;

	public Text topLeagueText;
	public Text topRankText;
	public Text topPointText;

	public GameObject leagueComboListBG;
	public GameObject weekComboListBG;

	public Text leagueComboText;
	public Text weekComboText;
	public Text comboCurrentWeek;
	public Text comboWeek1;
	public Text comboWeek2;
	public Text comboWeek3;
	public Text comboWeek4;

	public GameObject topPlayerListContent;
	public GameObject leagueRankingItem;

	public Sprite _iconNo1;
	public Sprite _iconNo2;
	public Sprite _iconNo3;

	public GameObject topPlayerBG;
	public Text empptyText;
	public GameObject loadingCircle;

	public GameObject _RankingPopup;

	/// <summary>
	/// playerID of the first entry, used by OnClickTopPlayer.
	/// </summary>
	public int topPlayerId;

	public string currentWeek;
	public string weeksAgo;

	public void Show(){
		loadingCircle.SetActive (true);

		// Show only starts the loading indicator and the request; OnGetTopPlayerRankList activates
		// the panel and hides loadingCircle.
		selectedLeague = LeagueGrade.Legend;
		selectedWeek = WeekType.CurrentWeek;
		ServerManager.Instance.SendProtocol (new GetTopPlayerRankList (OnGetTopPlayerRankList, (int)selectedLeague, (int)selectedWeek));

		empptyText.text = StringDataManager.GetString ("LEAGUE", "RANK_EMPTYLEAGUE");

		// The week labels are cached here because OnGetTopPlayerRankList reuses them for the combo
		// caption.
		currentWeek = StringDataManager.GetString ("LEAGUE", "RANK_HISTORY_CURRENTWEEK");
		weeksAgo = StringDataManager.GetString ("LEAGUE", "RANK_HISTORY_WEEKAGO");

		comboCurrentWeek.text = currentWeek;
		comboWeek1.text = 1 + " " + weeksAgo;
		comboWeek2.text = 2 + " " + weeksAgo;
		comboWeek3.text = 3 + " " + weeksAgo;
		comboWeek4.text = 4 + " " + weeksAgo;
	}

	public void GetTopPlayerRankList()
	{
		ServerManager.Instance.SendProtocol (new GetTopPlayerRankList (OnGetTopPlayerRankList, (int)selectedLeague, (int)selectedWeek));
	}

	public void Hide(){
		gameObject.SetActive (false);
	}

	public void OnGetTopPlayerRankList(List<GetTopPlayerRankListData> topPlayerList)
	{
		gameObject.SetActive (true);
		loadingCircle.SetActive (false);

		// Cancels any Invoke calls still pending on this component.
		CancelInvoke ();

		topLeagueText.text = GetLeagueText (selectedLeague);
		leagueComboText.text = GetLeagueText (selectedLeague);

		// Any week value past ThreeWeek is shown as four weeks ago.
		if (selectedWeek == WeekType.CurrentWeek) {
			weekComboText.text = currentWeek;
		} else if (selectedWeek == WeekType.OneWeek) {
			weekComboText.text = 1 + " " + weeksAgo;
		} else if (selectedWeek == WeekType.TwoWeek) {
			weekComboText.text = 2 + " " + weeksAgo;
		} else if (selectedWeek == WeekType.ThreeWeek) {
			weekComboText.text = 3 + " " + weeksAgo;
		} else {
			weekComboText.text = 4 + " " + weeksAgo;
		}

		// Icon and frame indexes come from the league value divided by 10: a value of 20 gives
		// icon index 1 and frame index 2 * 3 - 1 = 5.
		int leagueNum = ((int)selectedLeague / 10) - 1;
		leagueIcon.sprite = SpriteResourceManager.Instance.leagueIconList [leagueNum];

		leagueNum = ((int)selectedLeague / 10) * 3 - 1;
		topFrame.enabled = true;
		topFrame.sprite = SpriteResourceManager.Instance.leagueFrameList [leagueNum];

		// Clears the old rows; Destroy takes effect at the end of the frame, so the child count
		// stays fixed during the loop.
		for (int i = 0; i < topPlayerListContent.transform.childCount; i++) {
			Destroy (topPlayerListContent.transform.GetChild (i).gameObject);
		}

		if (topPlayerList != null) {
			empptyText.gameObject.SetActive (false);
			topPlayerBG.SetActive (true);
			// Entry 0 fills the header: its photo loads in the background while nickname and
			// points appear at once.
			StartCoroutine(DownloadUserPhoto(topPlayerList [0].playerID));

			topRankText.text = topPlayerList [0].nickName;
			topPointText.text = CapsaUtilities.ConvertDisplayNumberForComma (topPlayerList [0].point) + " PTS";

			topPlayerId = topPlayerList [0].playerID;

			// Rows start at entry 1 and are named by rank, i + 1, so the second entry is named 2.
			for (int i = 1; i < topPlayerList.Count; ++i) {
				GameObject go = Instantiate (leagueRankingItem);
				LeagueRankingItem rankItem = go.GetComponent<LeagueRankingItem> ();
				rankItem.SetData (topPlayerList [i]);
				go.name = string.Empty + (i + 1);
				go.transform.SetParent (topPlayerListContent.transform);
				go.transform.localScale = new Vector3 (1, 1, 1);
				go.SetActive (true);
			}

			// Content height allows 38 units per entry, header entry included, e.g. 10 entries
			// give 380; the width is kept.
			float x = topPlayerListContent.GetComponent<RectTransform> ().sizeDelta.x;
			int itemHeight = 38;
			float y = itemHeight * topPlayerList.Count;
			topPlayerListContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (x, y);
		} else {
			// A null list shows the empty message and resets the header to the default photo with
			// no name.
			topPlayerBG.SetActive (false);
			empptyText.gameObject.SetActive (true);

			topPhoto.texture = SpriteResourceManager.Instance.profileManImage;
			topRankText.text = string.Empty;
			topPointText.text = "PTS";
		}
	}

	public string GetLeagueText(LeagueGrade type)
	{
		// Uses the enum name in upper case, e.g. Legend gives LEGEND LEAGUE.
		return type.ToString ().ToUpper () + " LEAGUE";
	}

	IEnumerator DownloadUserPhoto(int PlayerID) {
		// A random query value from 0 to 999 makes the URL differ between requests for the same
		// player.
		string photoURL = ServerManager.Instance.contentServerUrl + PlayerID.ToString () + ".jpg" + "?t=" + UnityEngine.Random.Range (0, 1000);
		WWW www = new WWW (photoURL);
		yield return www;

		// The downloaded texture is re-encoded to JPG at quality 100 and loaded into a new ARGB32
		// texture; an error or missing texture falls back to the default profile image.
		if (string.IsNullOrEmpty (www.error)) {
			if (www.texture != null) {
				Texture2D tex = new Texture2D (1, 1, TextureFormat.ARGB32, false);
				tex.LoadImage(www.texture.EncodeToJPG(100));
				topPhoto.texture = tex;
			} else {
				topPhoto.texture = SpriteResourceManager.Instance.profileManImage;
			}
		} else {
			topPhoto.texture = SpriteResourceManager.Instance.profileManImage;
		}
	}

	/// <summary>
	/// Toggles the league list open or closed; OnClickWeekList does the same for the week list.
	/// </summary>
	public void OnClickLeagueList()
	{
		if (leagueComboListBG.activeSelf) {
			leagueComboListBG.SetActive (false);
		} else {
			leagueComboListBG.SetActive (true);
		}
	}

	public void OnClickWeekList()
	{
		if (weekComboListBG.activeSelf) {
			weekComboListBG.SetActive (false);
		} else {
			weekComboListBG.SetActive (true);
		}
	}

	/// <summary>
	/// type comes from the UI and is cast straight to LeagueGrade, so entries must pass valid enum
	/// values; the list closes and new data is requested.
	/// </summary>
	public void OnClickLeagueType(int type)
	{
		leagueComboListBG.SetActive (false);

		selectedLeague = (LeagueGrade)type;
		GetTopPlayerRankList ();
	}

	/// <summary>
	/// Same as OnClickLeagueType for the week filter, using WeekType values.
	/// </summary>
	public void OnClickWeekType(int type)
	{
		weekComboListBG.SetActive (false);

		selectedWeek = (WeekType)type;
		GetTopPlayerRankList ();
	}

	public void OnClickTopPlayer()
	{
		SoundManager.instance.PlayButtonSound();
		// The ranking popup is hidden while the profile is open; the callback given to
		// ShowPlayerProfilePopup reactivates it.
		_RankingPopup.SetActive (false);
		PopupManager.Instance.ShowPlayerProfilePopup (topPlayerId, null, () => {
			_RankingPopup.SetActive (true);
		});
	}
}
