/*
 * Moves six coins between entry 0 of targetPosArr and a seat's entry: gifts go out from entry 0
 * and gets come back to it, with a coroutine per coin that swaps the coin for an effect when it
 * lands.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class RollingCoinAnimation : MonoBehaviour {

	public int seat;
	public Transform[] targetPosArr;
	public Transform[] coins;

	float moveTime = 0.5f;

	/// <summary>
	/// Gift coins start after a 1.0s lead, staggered by 0.1s, so they leave between 1.0s and 1.5s
	/// and the last lands at 2.0s.
	/// </summary>
	public void PlayGiftAnimation(int toSeatIndex)
	{
		float delay = 1.0f;
		
		for (int i = 0; i < 6; ++i)
		{	
			coins[i].gameObject.SetActive(true);
			coins[i].position = targetPosArr[0].position;

			// A toSeatIndex of 0 makes start and end the same point, so the coins do not visibly
			// travel.
			var tween = coins[i].DOMove(targetPosArr [toSeatIndex].position, moveTime).SetDelay (delay).SetEase (Ease.InOutQuad);
			StartCoroutine(GiftAnimation(coins[i].gameObject, delay));

			delay += 0.1f;
		}
	}

	/// <summary>
	/// Keeps the Coin child visible from the start delay until arrival, then shows the Effect child
	/// at half the manager volume for 0.2s, then hides both.
	/// </summary>
	IEnumerator GiftAnimation(GameObject go, float delay)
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
		sound.volume = SoundManager.instance.volume * 0.5f;

		yield return new WaitForSeconds(0.2f);

		coin.gameObject.SetActive(false);
		effect.gameObject.SetActive (false);
	}

	/// <summary>
	/// Reverses the gift: coins start at the seat's entry and move to entry 0, with no lead delay,
	/// leaving at 0s to 0.5s.
	/// </summary>
	public void PlayGetAnimation(int fromSeatIndex)
	{
		float delay = 0.0f;
		for (int i = 0; i < 6; ++i)
		{
			coins[i].gameObject.SetActive(true);
			coins[i].position = targetPosArr[fromSeatIndex].position;
			var tween = coins[i].DOMove(targetPosArr [0].position, moveTime).SetDelay (delay).SetEase (Ease.InOutQuad);
			StartCoroutine(GetAnimation(coins[i].gameObject, delay));

			delay += 0.1f;
		}
	}

	/// <summary>
	/// Runs the same coin-then-effect timing as GiftAnimation, matched to the get tween's delays.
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
		sound.volume = SoundManager.instance.volume * 0.5f;

		yield return new WaitForSeconds(0.2f);

		coin.gameObject.SetActive(false);
		effect.gameObject.SetActive (false);
	}
}
