/*
 * Settings popup that loads sound volume and the two block settings into sliders when shown, and
 * writes each slider change straight to the SoundManager or to PlayerPrefs. Cancelling writes back
 * the values captured at Show, so Show must run before CancelChange, because the _initial fields
 * it restores are only filled there. Saving compares the language picked in LanguageControl with
 * the active one; when they differ it stores the new one and reloads through LoadingScene. Labels
 * and the title and tutorial sprites are localised on each Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsPopup : Popup
{
	public Sprite titleRes;
	public Sprite titleResCN;
	public Image titleImage;
	
	public Sprite tutorialRes;
	public Sprite tutorialResCN;
	public Image tutorialImage;

	private const string VIBRATION_PREFS_KEY = "GameVibration";
	private const string BLOCK_ROOM_INVITATION_PREFS_KEY = "BlockInvite";
	private const string BLOCK_FRIEND_REQUEST_PREFS_KEY = "BlockRequest";

	[SerializeField] private Slider _volumeSlider;

	[SerializeField] private Slider _blockRoomInvitationSlider;
	[SerializeField] private Slider _blockFriendRequest;
	
	[SerializeField] private GameObject[] _hideInStandaloneOptions;
	
	[SerializeField] private LanguageControl _languageOption;
	
	public Text SoundText = null;
	public Text VibrationText = null;
	public Text BlockInviteText = null;
	public Text BlockRequestText = null;
	public Text LanguageText = null;
	public Text SaveText = null;

	// 인스펙터에서 연결 필요
	public Text blockRoomOnText = null;
	public Text blockRoomOffText = null;
	public Text blockfriendOnText = null;
	public Text blockfriendOffText = null;

	private float _initialVolume = 0.5f;

	private int _initialVibration;
	/// <summary>
	/// Matches the PlayerPrefs fallback used in Show, so a missing key reads as 1 both here and
	/// there.
	/// </summary>
	private int _initialBlockInvite = 1;
	private int _initialBlockRequest = 1;
	private int _initialLanguage;
	
	private void SetupString()
	{
		// Chinese gets its own title and tutorial sprites; every other language shares the default
		// pair.
		if (StringDataManager.ActiveLanguages == Languages.CN)
		{
			titleImage.sprite = titleResCN;
			tutorialImage.sprite = tutorialResCN;
		}
		else
		{
			titleImage.sprite = titleRes;
			tutorialImage.sprite = tutorialRes;
		}

		// 스트링 데이터에서 ON/OFF 텍스트 직접 가져오기
		string onText = StringDataManager.GetString("OTHER", "ON").ToUpper();
		string offText = StringDataManager.GetString("OTHER", "OFF").ToUpper();

		// 텍스트 컴포넌트에 직접 ON/OFF 텍스트 설정
		blockRoomOnText.text = onText;
		blockRoomOffText.text = offText;
		blockfriendOnText.text = onText;
		blockfriendOffText.text = offText;

		SoundText.text = StringDataManager.GetString("POPUPS", "SETTINGS_SOUND");
		BlockInviteText.text = StringDataManager.GetString("POPUPS", "SETTINGS_BLOCKINVITE");
		BlockRequestText.text = StringDataManager.GetString("POPUPS", "SETTINGS_BLOCKREQUEST");
		LanguageText.text = StringDataManager.GetString("POPUPS", "SETTINGS_LANGUAGE");
		SaveText.text = StringDataManager.GetString("POPUPS", "SETTINGS_SAVE");
	}

	public override void Show()
	{
		base.Show();

		Debug.Log("SettingPopup Show");
		CrashlyticsLog.SetKeyValue("TEST", "SettingPopup");
		CrashlyticsLog.RecordCustomException("TEST", "Test", System.Environment.StackTrace);

		SetupString();

		// The current volume is kept as the value CancelChange restores, then pushed to the
		// slider.
		_initialVolume = SoundManager.instance.volume;
		_volumeSlider.value = _initialVolume;

		// load data from prefs
		_initialVibration = PlayerPrefs.GetInt(VIBRATION_PREFS_KEY, 0);
		
		// Both block settings fall back to 1 when their key has never been written, and the stored
		// int is shown on the slider as a float.
		_initialBlockInvite = PlayerPrefs.GetInt(BLOCK_ROOM_INVITATION_PREFS_KEY, 1);
		_blockRoomInvitationSlider.value = (float)_initialBlockInvite;
		
		_initialBlockRequest = PlayerPrefs.GetInt(BLOCK_FRIEND_REQUEST_PREFS_KEY, 1);
		_blockFriendRequest.value = (float)_initialBlockRequest;

		_languageOption.Setup();
	}

	public void OnVolumeValueChange(float value)
	{
		SoundManager.instance.volume = value;
	}

	public void OnVibrationValueChange(float value)
	{
		// The slider value is rounded before storing, so 0.4 stores 0 and 0.6 stores 1. Save
		// flushes at once, so the change persists even if the save button is never pressed, and
		// only CancelChange undoes it.
		PlayerPrefs.SetInt(VIBRATION_PREFS_KEY, Mathf.RoundToInt(value));
		PlayerPrefs.Save();
	}

	public void OnBlockRoomInvitationValueChange(float value)
	{
		PlayerPrefs.SetInt(BLOCK_ROOM_INVITATION_PREFS_KEY, Mathf.RoundToInt(value));
		PlayerPrefs.Save();
	}

	public void OnBlockFriendRequestValueChange(float value)
	{
		PlayerPrefs.SetInt(BLOCK_FRIEND_REQUEST_PREFS_KEY, Mathf.RoundToInt(value));
		PlayerPrefs.Save();
	}

	public void PlayTestSound()
	{
		SoundManager.instance.PlayButtonSound();
	}
	
	/// <summary>
	/// Undoes the live edits by writing back the values read in Show. Language is only written to
	/// PlayerPrefs in OnSaveButton, so there is no language value to restore here.
	/// </summary>
	public void CancelChange()
	{
		SoundManager.instance.volume = _initialVolume;
		
		PlayerPrefs.SetInt(VIBRATION_PREFS_KEY, _initialVibration);

		PlayerPrefs.SetInt(BLOCK_ROOM_INVITATION_PREFS_KEY, _initialBlockInvite);
		PlayerPrefs.SetInt(BLOCK_FRIEND_REQUEST_PREFS_KEY, _initialBlockRequest);
		
		PlayerPrefs.Save();

		Hide();
	}

	public void OnSaveButton()
	{
		SoundManager.instance.PlayButtonSound();

		// A changed language is stored under GameLanguage and the game is reloaded through
		// LoadingScene. Hide still runs afterwards in both cases, and with an unchanged language
		// the values already saved by the change handlers stand.
		if (StringDataManager.ActiveLanguages != _languageOption.cachedOption)
		{
			PlayerPrefs.SetInt("GameLanguage", (int)_languageOption.cachedOption);
			PlayerPrefs.Save();

			PopupManager.Instance.HidePopups("SettingsPopup");

			SceneManager.LoadScene("LoadingScene");
		}

		Hide();
	}
	
	public void OnTutorialButton()
	{
		SoundManager.instance.PlayButtonSound();
		// Loads the tutorial scene without hiding this popup first.
		SceneManager.LoadScene("TutorialScene");
	}
}
