/*
 * Drives a turn countdown: a fill that grows as time runs out, plus a number that switches to a
 * red watch face at five or below when asked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	//turn Time
	public Image Alpha;
	public Image Watch;
	public Text Number;

    public Image WatchRed;
	public Text NumberWhite;

	public void InitTime(){
		Number.text = string.Empty;
		Alpha.fillAmount = 0.0f;

		Watch.gameObject.SetActive(true);
		Number.gameObject.SetActive(true);

		WatchRed.gameObject.SetActive(false);
		NumberWhite.gameObject.SetActive(false);
	}

	public void SetTime(int val, int max, bool changeColor){
		// val 3 of max 10 gives a fill of 0.7, and a max of 0 makes the division non-finite.
		Alpha.fillAmount = 1.0f - ((float)val / (float)max);
		Number.text = val.ToString();

		// Once the red face is shown it stays until InitTime restores the normal face.
		if (val <= 5 && changeColor)
		{
			Watch.gameObject.SetActive(false);
			Number.gameObject.SetActive(false);

			WatchRed.gameObject.SetActive(true);
			NumberWhite.gameObject.SetActive(true);
			NumberWhite.text = val.ToString();
		}
	}
}
