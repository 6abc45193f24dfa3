/*
 * Switches one friends tab between a lit look and an unlit look. Each switch shows or hides the
 * tab's friends window and tints the label with the button's normal or disabled color.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBFriendTab : MonoBehaviour
{
	public int tabID;
	public Button thisButton;
	public Image unlightImage;
	public Image lightImage;
	public Text txtTab;
	public GameObject friendsWindow;


    public void UnlightFriendsWindow()
    {
        lightImage.gameObject.SetActive(false);
        unlightImage.gameObject.SetActive(true);
        txtTab.color = thisButton.colors.disabledColor;
        friendsWindow.SetActive(false);

    }

	/// <summary>
	/// Differs from OpenFriendsWindow only in playing the button sound before lighting the tab.
	/// </summary>
	public void LightFriendsWindow()
	{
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

    public void ActivateFriendsWindow()
    {

    }
}
