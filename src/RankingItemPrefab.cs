/*
 * Clicking a ranking entry hides the ranking popup and opens that player's profile, passing a
 * callback that reactivates the ranking popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingItemPrefab : MonoBehaviour {

	public int _playerID;

	public GameObject _RankingPopup;

	public void OnClickRankingItem( GameObject obj )
	{
		Debug.Log("OnClickRankingItem : " + obj.name);

		SoundManager.instance.PlayButtonSound();
		
		_RankingPopup.SetActive(false);
		
		PopupManager.Instance.ShowPlayerProfilePopup(_playerID, null, () => {
			_RankingPopup.SetActive(true);
		});
	}
}
