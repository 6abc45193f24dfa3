using UnityEngine;

/// <summary>
/// Base of every popup that PopupManager loads from "Popups/" and keeps under itself. A popup is
/// visible while its object is active: Show activates it, Hide deactivates it.
/// </summary>
public class Popup : MonoBehaviour
{
	public bool IsShow
	{
		get { return gameObject.activeSelf; }
	}

	public virtual void Show()
	{
		gameObject.SetActive(true);
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
