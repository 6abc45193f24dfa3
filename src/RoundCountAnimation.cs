/*
 * Shows a round banner with the round number and the formatted bet, plays an effect sound and, 0.7
 * s later, a voice line. isPlaying ignores repeat calls until Hide resets it.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoundCountAnimation : MonoBehaviour {

	public Sprite bgResCN;
	public Image bg;
	public Text roundText;
	public Text betCoinText;
	private bool isPlaying;

	#region Start
	void Start() {

		// The CN background replaces the default only when that language is active at Start.
		if (StringDataManager.ActiveLanguages == Languages.CN) {
			bg.sprite = bgResCN;
		}
	}
	#endregion

	#region Playing
	public void PlayAnimation(int roundCount, long betCoin) {
		if (isPlaying == false) {
			gameObject.SetActive(true);
			isPlaying = true;
			roundText.text = roundCount.ToString();
			betCoinText.text = CapsaUtilities.ConvertDisplayNumber(betCoin);

			SoundManager.instance.Play(SoundManager.Channel.SFX, "next_round_effect");
			// Invoke finds the method by name, so PlayVoice must keep its name.
			Invoke("PlayVoice", 0.7f);
		}
	}

	public void PlayVoice() {
		SoundManager.instance.Play(SoundManager.Channel.VOICE, "next_round_voice");
	}
	#endregion
	
	public void Hide() {
		isPlaying = false;
		gameObject.SetActive(false);
	}
}
