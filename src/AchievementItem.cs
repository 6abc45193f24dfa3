/*
 * Drives one achievement tile. Setup fills the icon, the name and a hidden tooltip from the
 * achievement data and localized strings, and greys them all when the achievement is locked. A
 * click either hides an open tooltip, or first calls the stored close callback and then starts a
 * coroutine that shows the tooltip, holds it, fades it and hides it. While shown, the tooltip sits
 * four parents up the hierarchy. It is moved back under the tile whenever it hides, including when
 * the tile is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : MonoBehaviour {

	public Image AchievementIcon;
	public Text AchievementName;
	public CanvasGroup AchievementTooltip;

	public Image TooltipIcon;
	public Text TooltipName;
	public Text TooltipDescription;
	public Text TooltipRewards;

	public RectTransform TooltipBG;
	public RectTransform rectTransform;

	public delegate void CloseCallback();
	/// <summary>
	/// Setup assigns this with =, so each Setup call replaces any earlier handler rather than
	/// adding one.
	/// </summary>
	public event CloseCallback closeCallback;

	/// <summary>
	/// Sets the tooltip background's x offset from the tile's x position in four bands. Tiles on
	/// the left shift it right and tiles on the right shift it left; for example, a tile at x 150
	/// falls in the second band and gets 40.
	/// </summary>
	void SetTooltipBGPostion () {
		if (rectTransform.anchoredPosition.x < 100f) {
			TooltipBG.anchoredPosition = new Vector2 (120f, TooltipBG.anchoredPosition.y);
		} else if (rectTransform.anchoredPosition.x < 200f) {
			TooltipBG.anchoredPosition = new Vector2 (40f, TooltipBG.anchoredPosition.y);
		} else if (rectTransform.anchoredPosition.x < 350f) {
			TooltipBG.anchoredPosition = new Vector2 (-40f, TooltipBG.anchoredPosition.y);
		} else {
			TooltipBG.anchoredPosition = new Vector2 (-120f, TooltipBG.anchoredPosition.y);
		}
	}

	public void Setup(UserAchievementData data, CloseCallback closeOnClick) {
		closeCallback = closeOnClick;
		// Icon numbers start at one and use two digits, so AchievementID 4 loads Arch05, or
		// Arch05_B when the achievement is locked.
		string resPath = string.Format("Images/Achievements/Arch{0:D2}", data.Data.AchievementID + 1);
		if (data.isLocked) {
			resPath += "_B";
			AchievementName.color = new Color (1f, 1f, 1f, 0.4f);
			AchievementIcon.color = new Color (1f, 1f, 1f, 0.4f);
			TooltipIcon.color = new Color (1f, 1f, 1f, 0.4f);
		} else {
			AchievementName.color = Color.white;
			AchievementIcon.color = Color.white;
			TooltipIcon.color = Color.white;
		}
		// The tooltip starts fully transparent, while its active state stays as the prefab has it.
		AchievementTooltip.alpha = 0f;
		AchievementIcon.sprite = Resources.Load<Sprite> (resPath);
		AchievementName.text = StringDataManager.GetString ("ACHIEVEMENT", string.Format("NAME_{0}", data.Data.AchievementID));
		TooltipIcon.sprite = Resources.Load<Sprite> (resPath);
		TooltipName.text = StringDataManager.GetString ("ACHIEVEMENT", string.Format ("NAME_{0}", data.Data.AchievementID));
		TooltipDescription.text = StringDataManager.GetString ("ACHIEVEMENT", string.Format ("DESC_{0}", data.Data.AchievementID));
		// Builds "<REWARDS> : a, b, c"; with no rewards, the reward text keeps whatever it already
		// held.
		if (data.Data.Rewards.Count > 0) {
			string rewards = StringDataManager.GetString ("OTHER", "REWARDS") + " : " + GetRewardString (data.Data.Rewards [0]);
			for (int i = 1; i < data.Data.Rewards.Count; ++i) {
				rewards += string.Format (", {0}", GetRewardString (data.Data.Rewards [i]));
			}
			TooltipRewards.text = rewards;
		}
	}

	/// <summary>
	/// Coins give the formatted amount plus the coin label, and properties give the localized name
	/// looked up by RewardValue. Any other type returns an empty string, which still takes its own
	/// comma slot in the list.
	/// </summary>
	private string GetRewardString(RewardData rData) {
		if (rData.RewardType == GiftType.Coin) {
			return string.Format ("{0} " + StringDataManager.GetString ("TOR", "TOR_COINS"), CapsaUtilities.ConvertDisplayNumber(rData.RewardValue));
		} else if (rData.RewardType == GiftType.Property) {
			return StringDataManager.GetString ("PROPERTY", string.Format ("PROP{0}_NAME", rData.RewardValue));
		}
		return string.Empty;
	}

	public void OnItem_Click() {
		SoundManager.instance.PlayButtonSound ();

		if (AchievementTooltip.gameObject.activeSelf) {
			ForceHideTooltip ();
		} else {
			// When this is the page navigation's CloseAllTooltip, it calls ForceHideTooltip on
			// every tile, this one included. It must run before StartCoroutine, or that
			// StopAllCoroutines would kill the new fade.
			closeCallback ();
			StartCoroutine (DisplayTooltip ());
		}
	}

	IEnumerator DisplayTooltip() {
		AchievementTooltip.gameObject.SetActive (true);
		SetTooltipBGPostion ();
		AchievementTooltip.transform.SetParent (this.transform.parent.parent.parent.parent);
		float alpha = 1f;
		AchievementTooltip.alpha = alpha;
		// The tooltip stays fully visible for two seconds, then drops by 0.01 in 100 steps at
		// least 0.01 s apart, so the fade takes a second or more before the tooltip is reparented
		// and deactivated.
		yield return new WaitForSeconds (2f);
		for (int i = 0; i < 100; ++i) {
			alpha -= 0.01f;
			AchievementTooltip.alpha = alpha;
			yield return new WaitForSeconds (0.01f);
		}
		AchievementTooltip.transform.SetParent (this.transform);
		AchievementTooltip.gameObject.SetActive (false);
	}

	public void ForceHideTooltip() {
		StopAllCoroutines ();
		AchievementTooltip.alpha = 0f;
		AchievementTooltip.transform.SetParent (this.transform);
		AchievementTooltip.gameObject.SetActive (false);
	}

	public void OnHideTooltip() {
		ForceHideTooltip ();
	}

	/// <summary>
	/// Returns the tooltip under the tile so it is destroyed with it rather than left under the
	/// distant ancestor.
	/// </summary>
	void OnDestroy() {
		ForceHideTooltip ();
	}

}
