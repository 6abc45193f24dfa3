/*
 * Shows a message in the given colour, holds it for fadeTime seconds, then fades the canvas group
 * out and hides the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FadeMessagePopup : Popup {
	public Text Message;
	public Image BG;
	public CanvasGroup canvasGroup;

	public override void Show () {
		Show(string.Empty, Color.white, 2);
	}

	public void Show( string notificationMessage, Color textColor, float fadeTime = 2) {

		Message.text = notificationMessage;
		Message.color = textColor;
		BG.color = Color.white;		
		canvasGroup.alpha = 1; 
		
		base.Show ();
		StartCoroutine (Fade (fadeTime));
	}

	IEnumerator Fade(float fadeTime = 2){

		float alpha = 1;

		yield return new WaitForSeconds (fadeTime);

		// Alpha drops by 0.01 per wait, about 100 steps, so the fade lasts at least one second.
		while (alpha > 0) {

			yield return new WaitForSeconds (0.01f);

			alpha -= 0.01f;
			canvasGroup.alpha = alpha;		
		}

		Hide ();
	}
}
