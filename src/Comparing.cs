/*
 * Runs card effects on a Canvas object: raising its sorting order, a pick sound, a combo voice
 * clip chosen by row, and briefly showing the sibling three places after this one.
 */
using UnityEngine;

public class Comparing : MonoBehaviour {

	[SerializeField]
	private int row;
	int cardInRow;

	[SerializeField]
	Animator _resultAnim;

	void ChangeThis()
	{		
		this.GetComponent<Canvas>().sortingOrder += 3;
	}

	void PlaySound()
	{ 
		// For row 0 a counter grows on every call and is never reset here, so calls 1 to 3 play
		// the sound and every later call is silent.
		if (row == 0) { 
			cardInRow++;

			if (cardInRow > 3) {
				return;
			} 
		} 
		SoundManager.instance.Play(SoundManager.Channel.SFX, "Pick Card"); 
	}

	void PlayComboSound()
	{
		SoundManager.instance.Play(SoundManager.Channel.VOICE, RoomScene.Instance.comboSoundName[row]);
	}

	void ShowCombo()
	{
		this.transform.parent.GetChild(this.transform.GetSiblingIndex() + 3).gameObject.SetActive(true);
		// Hide runs after one second and turns the same sibling (index + 3) off again.
		this.Invoke("Hide", 1.0f);
	}

	void Hide()
	{
		this.transform.parent.GetChild(this.transform.GetSiblingIndex() + 3).gameObject.SetActive(false);
	}
}
