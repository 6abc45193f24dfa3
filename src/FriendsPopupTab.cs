/*
 * One tab of the friends popup. It switches between a lit and an unlit image and shows or hides
 * its friends window. The tab text takes the tab button's normal color when lit and its disabled
 * color when unlit.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsPopupTab : MonoBehaviour {

	public int tabID;

	public Button thisButton;
	public Image unlightImage;
	public Image lightImage;
	public Text txtTab;
	public GameObject friendsWindow;

	public FriendsPopup friendsPopup;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UnlightFriendsWindow()
	{
		lightImage.gameObject.SetActive(false);
		unlightImage.gameObject.SetActive(true);
		txtTab.color = thisButton.colors.disabledColor;
		friendsWindow.SetActive(false);
	}

	public void LightFriendsWindow()
	{
		// Gives the same look as OpenFriendsWindow, but also plays the button sound.
		SoundManager.instance.PlayButtonSound();
		lightImage.gameObject.SetActive(true);
		unlightImage.gameObject.SetActive(false);
		txtTab.color = thisButton.colors.normalColor;
		friendsWindow.SetActive(true);
	}

	public void OpenFriendsWindow()
	{
		lightImage.gameObject.SetActive(true);
		unlightImage.gameObject.SetActive(false);
		txtTab.color = thisButton.colors.normalColor;
		friendsWindow.SetActive(true);
	}

	public void ActivateFriendsPopupTab()
	{
	}
}
