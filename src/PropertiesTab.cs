/*
 * Store tab button that shows or hides its own window and moves a shared highlighter under itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropertiesTab : MonoBehaviour 
{
	public int propertiesID;
	public Button thisButton;
	public Image highlighter;
	public Text txtTab;
	public GameObject storeWindow;

	void Start () {
	
	}
	

	void Update () {
	
	}

	public void UnlightWindow()
	{
		// Dims the button image and label to the button's disabled color and hides the window.
		thisButton.image.color = thisButton.colors.disabledColor;
		txtTab.color = thisButton.colors.disabledColor;
		storeWindow.SetActive(false);
	}

	public void LightWindow()
	{
		SoundManager.instance.PlayButtonSound();
		// Only x follows this tab; the highlighter keeps its own y and z.
		highlighter.transform.position = new Vector3(transform.position.x, highlighter.transform.position.y, highlighter.transform.position.z);
		thisButton.image.color = thisButton.colors.normalColor;
		txtTab.color = thisButton.colors.normalColor;
		storeWindow.SetActive(true);
	}

	/// <summary>
	/// Shows the window and restores the label color, without sound, a highlighter move or a button
	/// image change.
	/// </summary>
	public void OpenWindow()
	{
		txtTab.color = thisButton.colors.normalColor;
		storeWindow.SetActive(true);
	}

	public void ActivateWindow()
	{

	}


}
