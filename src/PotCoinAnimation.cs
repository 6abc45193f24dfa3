/*
 * Sends six coins from this object to endPostion in a staggered tween, and for each one a
 * coroutine swaps the coin image for an impact effect when it lands.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;

public class PotCoinAnimation : MonoBehaviour {

	public int seat;
	public Transform endPostion;
	public Transform[] coins;

	float moveTime = 0.5f;

	public void PlayGetAnimation(int fromSeatIndex)
	{
		float delay = 0.0f;

		// Start delays grow by 0.1s: coin 0 leaves at 0s and coin 5 at 0.5s, so the last one lands
		// at 1.0s.
		for (int i = 0; i < 6; ++i) {
			coins[i].gameObject.SetActive(true);
			coins[i].position = this.transform.position;
			var tween = coins[i].DOMove(endPostion.position, moveTime).SetDelay(delay).SetEase(Ease.InOutQuad);
			StartCoroutine(GetAnimation(coins[i].gameObject, delay));

			delay += 0.1f;
		}
	}

	/// <summary>
	/// Timing mirrors the tween: the Coin child shows from the coin's start delay until arrival,
	/// then the Effect child shows for 0.2s; e.g. delay 0.3 gives coin 0.3 to 0.8s and effect 0.8
	/// to 1.0s.
	/// </summary>
	IEnumerator GetAnimation(GameObject go, float delay)
	{
		yield return new WaitForSeconds(delay);

		Transform coin = go.transform.Find("Coin");
		Transform effect = go.transform.Find("Effect");

		coin.gameObject.SetActive(true);
		effect.gameObject.SetActive(false);

		yield return new WaitForSeconds(moveTime);

		coin.gameObject.SetActive(false);
		effect.gameObject.SetActive(true);

		AudioSource sound = effect.GetComponent<AudioSource>();
		// The effect's volume is half the manager volume, e.g. 0.8 becomes 0.4.
		sound.volume = SoundManager.instance.volume * 0.5f; 

		yield return new WaitForSeconds(0.2f);

		coin.gameObject.SetActive(false);
		effect.gameObject.SetActive(false);
	}
}
