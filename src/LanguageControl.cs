/*
 * Drives a language picker: a label naming the current language, a drop-down item list and one
 * pointer image per language marking the selection. Setup fills these from the active language or
 * a given one and records it in cachedOption, while SwitchLanguage takes a list index from the UI
 * and runs the custom Setup. Choosing here does not change StringDataManager.ActiveLanguages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LanguageControl : MonoBehaviour
{
	[Header("Text")]
	public GameObject ItemListObject;
	public Text CurrentSelection;

	[Space(5)]
	[Header("Pointer Front Object")]
	public List<Image> Pointers;

	[Header("Debugger")]
	public Languages cachedOption;

	/// <summary>
	/// Setup Default Language
	/// </summary>
	public void Setup(){
		cachedOption = StringDataManager.ActiveLanguages;

		// Any language other than EN and ID is labelled as Chinese.
		if (StringDataManager.ActiveLanguages == Languages.EN) {
			CurrentSelection.text = "English";
		}
		else if(StringDataManager.ActiveLanguages == Languages.ID) {
			CurrentSelection.text = "Indonesian";
		}
		else {
			CurrentSelection.text = "中文";
		}

		// Hides every pointer and then shows only the one at the language's enum value, so
		// Pointers must follow the Languages enum order and cover each value.
		foreach (Image option in Pointers) {
			option.gameObject.SetActive (false);
		}

		ItemListObject.SetActive (false);

		Pointers [(int)StringDataManager.ActiveLanguages].gameObject.SetActive (true);
	}

	/// <summary>
	/// Setup Custom Language
	/// </summary>
	/// <param name="custom">Languages Enum.</param>
	public void Setup(Languages custom){
		cachedOption = custom;

		if (custom == Languages.EN) {
			CurrentSelection.text = "English";
		}
		else if(custom == Languages.ID) {
			CurrentSelection.text = "Indonesian";
		}
		else {
			CurrentSelection.text = "中文";
		}

		foreach (Image option in Pointers) {
			option.gameObject.SetActive (false);
		}

		ItemListObject.SetActive (false);

		Pointers [(int)custom].gameObject.SetActive (true);
	}

	/// <summary>
	/// Opening the Item List
	/// </summary>
	public void OpenItemList(){
		SoundManager.instance.PlayButtonSound ();
		ItemListObject.SetActive (true);
	}

	/// <summary>
	/// Close the Item List
	/// </summary>
	public void CloseItemList(){
		ItemListObject.SetActive (false);
	}

	/// <summary>
	/// Switching the language.
	/// </summary>
	public void SwitchLanguage(int languageIndex) {
		// The int from the UI is cast straight to Languages, so list entries must pass the enum
		// values.
		Languages languageSelection = (Languages)languageIndex;
		SoundManager.instance.PlayButtonSound ();
		CloseItemList ();
		Setup (languageSelection);
	}
}
