/*
 * Popup whose OnClick handler hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsPopup : Popup
{
	public void OnClick()
	{
		Hide();
	}
}
