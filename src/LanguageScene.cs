/*
 * Sets the UI language before the game loads. Start picks a default from the device language:
 * Indonesian gives ID, any Chinese variant gives CN, and everything else gives EN. SetText then
 * colors the matching entry under _list white, colors the others orange, and refreshes the
 * localized bottom text. Each language button passes its own GameObject to SelectLanguage. ClickOk
 * saves the choice under "GameLanguage", which LoadingScene reads back, and then loads
 * LoadingScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LanguageScene : MonoBehaviour 
{
    public Text _bottomText;
    public Text[] _languageTexts;
    public GameObject _list;

    private void Start()
    {
        _languageTexts = new Text[System.Enum.GetNames(typeof(Languages)).Length];
        _languageTexts = _list.GetComponentsInChildren<Text>();
        Debug.Log("Application.systemLanguage : "+Application.systemLanguage);
		StringDataManager.ActiveLanguages = Languages.EN;
		if(Application.systemLanguage == SystemLanguage.Indonesian)
		{
			StringDataManager.ActiveLanguages = Languages.ID;
		}
        else if(Application.systemLanguage == SystemLanguage.Chinese || 
            Application.systemLanguage == SystemLanguage.ChineseSimplified|| 
            Application.systemLanguage == SystemLanguage.ChineseTraditional)
        {
            StringDataManager.ActiveLanguages = Languages.CN;
        }
        SetText();
    }
    private void SetText()
    {
        for (int i = 0; i < _languageTexts.Length; i++)
        {
			_languageTexts[i].color = new Color(1.0f, 0.5f, 0.0f, 1.0f);
        }
        // The child Text array is indexed by the enum value, so the children under _list must
        // follow the Languages enum order.
        _languageTexts[(int)StringDataManager.ActiveLanguages].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        _bottomText.text = StringDataManager.GetString("TUTORIAL", "LANGUAGE_TEXT");
    }
    public void SelectLanguage(GameObject obj)
    {
        Debug.Log("SelectLanguage : "+obj.name);
        SoundManager.instance.PlayButtonSound();
        // The clicked object's name must match a Languages member, ignoring case; otherwise
        // Enum.Parse throws and the active language is left as it was.
        StringDataManager.ActiveLanguages = (Languages)System.Enum.Parse(typeof(Languages), obj.name, true);
        SetText();
    }

    public void ClickOk()
    {
        Debug.Log("ClickOk");
        SoundManager.instance.PlayButtonSound();
        PlayerPrefs.SetInt("GameLanguage", (int)StringDataManager.ActiveLanguages);

        PlayerPrefs.SetInt("LanguageSelect", 999);

        SceneManager.LoadScene("LoadingScene");
    }
}
