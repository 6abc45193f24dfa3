/*
 * Shows a timed notice: Show makes it fully visible and schedules Hide after duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class InRoomMessageBox : MonoBehaviour {

	public Text text;
	public CanvasGroup canvasGroup;
	public float duration = 3f;

	void Start()
	{
		text.text = StringDataManager.GetString("INROOM", "NOT_FIND_PLAYNOW");
	}

	public void Show()
	{
		canvasGroup.alpha = 1f;
		Invoke("Hide", duration);
	}

	public void Hide()
	{
		// Cancelling first drops a pending timed Hide when Hide is called directly.
		CancelInvoke("Hide");
		GetComponent<Animation>().Play();
	}

	public void HideNow()
	{
		canvasGroup.alpha = 0f;
	}
}
