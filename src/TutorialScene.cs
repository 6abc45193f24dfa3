/*
 * Runs a fourteen-page tutorial in a Unity UI scene. OnEnable loads localized strings into a
 * page-text array, then calls StartTutorial with the static current page. StartTutorial hides
 * every panel and resets the label colours. It then turns on only the widgets for the requested
 * page and swaps sprites for the active language. Next, Prev and the three section buttons all
 * route through StartTutorial, which also saves the page in PlayerPrefs under "TutorialPage"
 * unless that key already holds 999. Finishing, or confirming the exit popup, writes 999, loads
 * the main menu scene and resets the page to 1.
 */
using UnityEngine;

using UnityEngine.UI;

public class TutorialScene : Scene
{
	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awoken TutorialScene.
	/// </summary>
	public static TutorialScene Instance;
	/// <summary>
	/// Static, so its value outlives the scene: re-entering the tutorial resumes here unless finish
	/// or exit has reset it to 1. StartTutorial turns 0 into 1, and OnClickNext caps it at 14.
	/// </summary>
	public static int _curTutorialPage = 1;

	/// <summary>
	/// Shown on every page except 11 and 13, which display full-panel images instead.
	/// </summary>
	public GameObject _girlPanel;
	public GameObject _handRank;
	public GameObject _instantWin;
	public GameObject _message;
	public GameObject _tit_01;
	public GameObject _tit_02;
    public GameObject _tit_03;
	public GameObject _img01;
	public GameObject _imgvs;
	public GameObject _img01_1;
	public GameObject _img02;
	/// <summary>
	/// Section indicator: pages 1 to 9 use navi_01, pages 10 and 11 use navi_02, and pages 12 to 14
	/// use navi_03.
	/// </summary>
	public Image _naviImage;
	/// <summary>
	/// The three section labels, each set from a string table entry in SetupString. StartTutorial
	/// colours the current section's label yellow and the other two orange.
	/// </summary>
	public Text _text1;
	public Text _text2;
	public Text _text3;

	public GameObject _nextButton;
	public GameObject _prevButton;
	public GameObject _finishexitButton;

	/// <summary>
	/// The un-suffixed sprites serve EN and are reused for ID wherever no _ind variant is declared.
	/// </summary>
	public Sprite _sprNavi01;
	public Sprite _sprNavi02;
	public Sprite _sprNavi03;
	public Sprite _sprImg01;
	public Sprite _sprImg01_1;
	public Sprite _sprImg02;
	public Sprite _sprImg02_ind;
	public Sprite _sprImg03;
	public Sprite _sprImg04;
	public Sprite _sprImg03_ind;
	public Sprite _sprImgVS;
	public Sprite _sprImgVS_ind;
	public Sprite _sprTit_01;
	public Sprite _sprTit_02;
    public Sprite _sprTit_03;

	//	CN
	public Sprite _sprImgVS_cn;
	public Sprite _sprImg01_cn;
	public Sprite _sprImg01_1_cn;
	public Sprite _sprImg02_cn;
	public Sprite _sprImg03_cn;
	public Sprite _sprImg04_cn;
	public Sprite _sprTit_01_cn;
	public Sprite _sprTit_02_cn;
    public Sprite _sprTit_03_cn;

    /// <summary>
    /// Holds 12 entries. Pages 1 to 10 read indices 0 to 9, page 12 reads index 10 and page 14
    /// reads index 11. Pages 11 and 13 show images only.
    /// </summary>
    private string[] _tutorialTexts;

    /// <summary>
    /// Reads the saved language (key "GameLanguage", default 0) before OnEnable runs. Because Unity
    /// calls Awake first, SetupString then fetches strings in that language.
    /// </summary>
    private void Awake()
    {
		Instance = this;
		SceneManager.CurrentScene = this;

		StringDataManager.ActiveLanguages = (Languages)PlayerPrefs.GetInt("GameLanguage", 0);
	}

	/// <summary>
	/// Runs on every enable, so the texts are refetched and the stored page is redrawn each time
	/// the object becomes active.
	/// </summary>
	void OnEnable()
    {
		Debug.Log("TutorialScene OnEnable()");

        SetupString();
		StartTutorial(_curTutorialPage);
    }

    private void SetupString()
    {
        // The keys skip XI and XIII because those pages carry no message text.
        _tutorialTexts = new string[12];

        _tutorialTexts[0] = StringDataManager.GetString("TUT", "TUT_PAGE_I");
        _tutorialTexts[1] = StringDataManager.GetString("TUT", "TUT_PAGE_II");
        _tutorialTexts[2] = StringDataManager.GetString("TUT", "TUT_PAGE_III");
        _tutorialTexts[3] = StringDataManager.GetString("TUT", "TUT_PAGE_IV");
        _tutorialTexts[4] = StringDataManager.GetString("TUT", "TUT_PAGE_V");
        _tutorialTexts[5] = StringDataManager.GetString("TUT", "TUT_PAGE_VI");
        _tutorialTexts[6] = StringDataManager.GetString("TUT", "TUT_PAGE_VII");
        _tutorialTexts[7] = StringDataManager.GetString("TUT", "TUT_PAGE_VIII");
        _tutorialTexts[8] = StringDataManager.GetString("TUT", "TUT_PAGE_IX");
        _tutorialTexts[9] = StringDataManager.GetString("TUT", "TUT_PAGE_X");
        _tutorialTexts[10] = StringDataManager.GetString("TUT", "TUT_PAGE_XII");
        _tutorialTexts[11] = StringDataManager.GetString("TUT", "TUT_PAGE_XIV");

        // The section labels are set once here, not per page. Only their colour changes in
        // StartTutorial.
        _text1.text = StringDataManager.GetString("TUT", "TUT_PLAY_RULE");
        _text2.text = StringDataManager.GetString("TUT", "TUT_HAND_RANK");
        _text3.text = StringDataManager.GetString("TUT", "TUT_INSTANT_WIN");
    }

	/// <summary>
	/// Central redraw: resets every widget, then applies one page's layout. A page outside 1 to 14
	/// falls to the default case and leaves only Next and Prev visible.
	/// </summary>
	public void StartTutorial(int page = 1)
	{
        Debug.Log("StartTutorial : "+ page);

		_curTutorialPage = page;

		if (_curTutorialPage == 0)
			_curTutorialPage = 1;

		Debug.Log("_curTutorialPage : " + _curTutorialPage);
		Debug.Log("saved TutorialPage : " + PlayerPrefs.GetInt("TutorialPage"));

		// 999 marks the tutorial as completed. Once it is stored, later pages never overwrite it.
		// For example, with 999 saved, opening page 5 leaves the key at 999.
		if (PlayerPrefs.GetInt("TutorialPage") != 999)
			PlayerPrefs.SetInt("TutorialPage", _curTutorialPage);

		// Everything is hidden first so each case only needs to enable its own widgets. Without
		// this step, panels from the previous page would stay on screen.
		_girlPanel.SetActive(false);
		_handRank.SetActive(false);
        _instantWin.SetActive(false);

		_finishexitButton.SetActive(false);
		_message.SetActive(false);
		_img01.SetActive(false);
		_imgvs.SetActive(false);
		_img01_1.SetActive(false);
		_img02.SetActive(false);

		_nextButton.SetActive(true);
		_prevButton.SetActive(true);

		// All three labels start orange on every call. The matching case then turns its section's
		// label yellow.
		Color lightOrange = new Color(1.0f, 0.5176471f, 0.0f);
		Color yellow = new Color(1.0f, 1.0f, 0.0f);
		_text3.color = _text2.color = _text1.color = lightOrange;


		switch (_curTutorialPage)
		{
			case 1:
				_girlPanel.SetActive(true);

				_message.SetActive(true);
                _message.GetComponentInChildren<Text>().text = _tutorialTexts[0];
                // EN and ID share one title sprite and CN has its own. For any other language both
                // branches fail and the current sprite is kept. The name check skips reassigning a
                // sprite that is already shown.
                if((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _tit_01.GetComponentInChildren<Image>().sprite.name != "tit_01")
				{
					_tit_01.GetComponentInChildren<Image>().sprite = _sprTit_01;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN
                    && _tit_01.GetComponentInChildren<Image>().sprite.name != "tit_01_cn")
                {
                    _tit_01.GetComponentInChildren<Image>().sprite = _sprTit_01_cn;
                }

                // Runs for every language, resizing the image to whichever sprite it now holds.
                _tit_01.GetComponentInChildren<Image>().SetNativeSize();

                // Compared by name so the sprite is only swapped when the page moves into another
                // section.
                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				// Hiding Prev on page 1 keeps the button from stepping below the first page.
				_prevButton.SetActive(false);
				break;

			case 2:
				_girlPanel.SetActive(true);
				_message.SetActive(true);

                _message.GetComponentInChildren<Text>().text = _tutorialTexts[1];

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 3:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[2];

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 4:
				_girlPanel.SetActive(true);

				_img01.SetActive(true);
                _img01.GetComponentInChildren<Text>().text = _tutorialTexts[3];

                if ((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _img01.GetComponentInChildren<Image>().sprite.name != "img01")
                {
					_img01.GetComponentInChildren<Image>().sprite = _sprImg01;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN
                    && _img01.GetComponentInChildren<Image>().sprite.name != "img01_cn")
                {
                    _img01.GetComponentInChildren<Image>().sprite = _sprImg01_cn;
                }

				_img01.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			//IMG_VS
			case 5:
				_girlPanel.SetActive(true);
				_imgvs.SetActive(true);
                _imgvs.GetComponentInChildren<Text>().text = _tutorialTexts[4];

				// Unlike the title sprites, this image has a separate ID variant, so each language
				// gets its own branch.
				if (StringDataManager.ActiveLanguages == Languages.EN && _imgvs.GetComponentInChildren<Image>().sprite.name != "img_vs_eng")
					_imgvs.GetComponentInChildren<Image>().sprite = _sprImgVS;
				else if (StringDataManager.ActiveLanguages == Languages.ID && _imgvs.GetComponentInChildren<Image>().sprite.name != "img_vs_ind")
					_imgvs.GetComponentInChildren<Image>().sprite = _sprImgVS_ind;
                else if (StringDataManager.ActiveLanguages == Languages.CN && _imgvs.GetComponentInChildren<Image>().sprite.name != "img_vs_cn")
                    _imgvs.GetComponentInChildren<Image>().sprite = _sprImgVS_cn;

                _imgvs.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 6:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[5];

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 7:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[6];

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 8:
				_girlPanel.SetActive(true);
				_img01_1.SetActive(true);
                _img01_1.GetComponentInChildren<Text>().text = _tutorialTexts[7];

                if ((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _img01_1.GetComponentInChildren<Image>().sprite.name != "img01_1")
                {
					_img01_1.GetComponentInChildren<Image>().sprite = _sprImg01_1;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN
                    && _img01_1.GetComponentInChildren<Image>().sprite.name != "img01_1_cn")
                {
                    _img01_1.GetComponentInChildren<Image>().sprite = _sprImg01_1_cn;
                }

                _img01_1.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			//IMG_02
			case 9:
				_girlPanel.SetActive(true);
				_img02.SetActive(true);
                _img02.GetComponentInChildren<Text>().text = _tutorialTexts[8];

                // Same three-way language choice as page 5, with a distinct ID image.
                if (StringDataManager.ActiveLanguages == Languages.EN
                    && _img02.GetComponentInChildren<Image>().sprite.name != "img02")
                {
					_img02.GetComponentInChildren<Image>().sprite = _sprImg02;
				}
                else if (StringDataManager.ActiveLanguages == Languages.ID
                    && _img02.GetComponentInChildren<Image>().sprite.name != "img02_ind")
                {
					_img02.GetComponentInChildren<Image>().sprite = _sprImg02_ind;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN
                    && _img02.GetComponentInChildren<Image>().sprite.name != "img02_cn")
                {
                    _img02.GetComponentInChildren<Image>().sprite = _sprImg02_cn;
                }

                _img02.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_01")
					_naviImage.sprite = _sprNavi01;

				_text1.color = yellow;
				break;

			case 10:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[9];

                if (_naviImage.sprite.name != "navi_02")
					_naviImage.sprite = _sprNavi02;

				_text2.color = yellow;
				break;

			case 11:
				// Page 11 shows the hand-rank chart alone, with no girl panel or message text.
				// Both its title and chart sprites are chosen by language.
				_handRank.SetActive(true);

                if((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _tit_02.GetComponentInChildren<Image>().sprite.name != "tit_02")
                {
					_tit_02.GetComponentInChildren<Image>().sprite = _sprTit_02;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN &&
                    _tit_02.GetComponentInChildren<Image>().sprite.name != "tit_02_cn")
                {
                    _tit_02.GetComponentInChildren<Image>().sprite = _sprTit_02_cn;
                }

				_tit_02.GetComponentInChildren<Image>().SetNativeSize();

				// The chart has an ID-specific sprite, while the title above shares the EN sprite
				// with ID.
				if (StringDataManager.ActiveLanguages == Languages.EN
                    && _handRank.GetComponentInChildren<Image>().sprite.name != "img03")
				{
					_handRank.GetComponentInChildren<Image>().sprite = _sprImg03;
				}
                else if (StringDataManager.ActiveLanguages == Languages.ID
                    && _handRank.GetComponentInChildren<Image>().sprite.name != "img03_ind")
				{
					_handRank.GetComponentInChildren<Image>().sprite = _sprImg03_ind;
				}
                else if(StringDataManager.ActiveLanguages == Languages.CN
                    && _handRank.GetComponentInChildren<Image>().sprite.name != "img03_cn")
                {
                    _handRank.GetComponentInChildren<Image>().sprite = _sprImg03_cn;
                }

				_handRank.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_02")
					_naviImage.sprite = _sprNavi02;

				_text2.color = yellow;
				break;

			case 12:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[10];

                if (_naviImage.sprite.name != "navi_03")
					_naviImage.sprite = _sprNavi03;

				_text3.color = yellow;
				break;

			//instant_win
			case 13:
                // Page 13 shows the instant-win panel alone. EN and ID share both of its sprites.
                _instantWin.SetActive(true);

                if((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _tit_03.GetComponentInChildren<Image>().sprite.name != "tit_03")
                {
                    _tit_03.GetComponentInChildren<Image>().sprite = _sprTit_03;
                }
                else if(StringDataManager.ActiveLanguages == Languages.CN &&
                    _tit_03.GetComponentInChildren<Image>().sprite.name != "tit_03_cn")
                {
                    _tit_03.GetComponentInChildren<Image>().sprite = _sprTit_03_cn;
                }

                _tit_03.GetComponentInChildren<Image>().SetNativeSize();

                if((StringDataManager.ActiveLanguages == Languages.EN || StringDataManager.ActiveLanguages == Languages.ID)
                    && _instantWin.GetComponentInChildren<Image>().sprite.name != "img04_instant_win")
                {
                    _instantWin.GetComponentInChildren<Image>().sprite = _sprImg04;
                }
                else if(StringDataManager.ActiveLanguages == Languages.CN &&
                    _instantWin.GetComponentInChildren<Image>().sprite.name != "img04_instant_win_cn")
                {
                    _instantWin.GetComponentInChildren<Image>().sprite = _sprImg04_cn;
                }

                _instantWin.GetComponentInChildren<Image>().SetNativeSize();

                if (_naviImage.sprite.name != "navi_03")
					_naviImage.sprite = _sprNavi03;

				_text3.color = yellow;
				break;

			case 14:
				_girlPanel.SetActive(true);
				_message.SetActive(true);
				_message.GetComponentInChildren<Text>().text = _tutorialTexts[11];

                if (_naviImage.sprite.name != "navi_03")
					_naviImage.sprite = _sprNavi03;

				_text3.color = yellow;
				// On the last page Next is replaced by the finish button, which marks completion.
				_nextButton.SetActive(false);
				_finishexitButton.SetActive(true);
				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Polls the back key every frame, so the device back button mirrors the on-screen navigation.
	/// </summary>
	void Update()
	{
		BackFunc();
	}

	public void BackFunc()
	{
		if (AndroidKeyFunction.isBackButton())
		{
			// Above page 1 the key acts as Prev. On page 1 it opens the exit flow, so it never
			// drives the page below 1.
			if (_curTutorialPage > 1)
				OnClickPrev();
			else
				OnClickExit();
		}
	}

	/// <summary>
	/// Leaves PlayerPrefs and the static page untouched, so the next visit resumes at the page left
	/// here.
	/// </summary>
	public void GoToMainMenuScene()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("MainMenuScene");
	}

	public void OnClickNext()
	{
		Debug.Log("OnClickNext");
		SoundManager.instance.PlayButtonSound();
		// Clamped at 14. For example, page 14 becomes 15, is clamped back to 14, and the same page
		// is redrawn.
		_curTutorialPage += 1;
		if (_curTutorialPage > 14)
			_curTutorialPage = 14;
		StartTutorial(_curTutorialPage);
	}

	public void OnClickPrev()
	{
		Debug.Log("OnClickPrev");
		SoundManager.instance.PlayButtonSound();

		// Clamped at 0, which StartTutorial turns into 1. For example, page 1 becomes 0 and then
		// 1, so page 1 is redrawn.
		_curTutorialPage -= 1;
		if (_curTutorialPage < 0)
			_curTutorialPage = 0;

		StartTutorial(_curTutorialPage);
	}

	public void OnClickFinishexit()
	{
		Debug.Log("OnClickFinishexit");
		SoundManager.instance.PlayButtonSound();
		// Stores the completion marker that StartTutorial checks before saving progress.
		PlayerPrefs.SetInt("TutorialPage", 999);

		SceneManager.LoadScene("MainMenuScene");
		// Reset after the load call. Because the field is static, the next tutorial visit starts
		// at page 1.
		_curTutorialPage = 1;
	}

	public void OnClickExit()
	{
		Debug.Log("OnClickExit");

		// On the last page, exiting counts as finishing: the popup is skipped and completion is
		// recorded.
		if (_curTutorialPage == 14)
		{
			OnClickFinishexit();
			return;
		}

		SoundManager.instance.PlayButtonSound();

		// The OnFinished callback repeats OnClickFinishexit's steps without the button sound: it
		// stores 999, loads the main menu and resets the page to 1.
		PopupManager.Instance.ShowQuestionPopup(StringDataManager.GetString("TUT", "TUT_EXIT_POPUP"),
            StringDataManager.GetString("TUT", "TUT_EXIT_YES"),
            StringDataManager.GetString("TUT", "TUT_EXIT_NO"),
            null,
                        new QuestionPopup.OnFinished(() =>
                        {
                            PlayerPrefs.SetInt("TutorialPage", 999);

                            SceneManager.LoadScene("MainMenuScene");
                            _curTutorialPage = 1;
                        })
        );
	}

	public void OnClickPlayRule()
	{
		Debug.Log("OnClickPlayRule");
		SoundManager.instance.PlayButtonSound();
		// Page 1 is the first page of the play-rule section, which uses navi_01.
		StartTutorial(1);
	}

	public void OnClickHandRank()
	{
		Debug.Log("OnClickHandRank");
		SoundManager.instance.PlayButtonSound();
		// Page 10 is the first page of the hand-rank section, which uses navi_02.
		StartTutorial(10);
	}

	public void OnClickInstantWin()
	{
		Debug.Log("OnClickInstantWin");
		SoundManager.instance.PlayButtonSound();
		// Page 12 is the first page of the instant-win section, which uses navi_03.
		StartTutorial(12);
    }
}
