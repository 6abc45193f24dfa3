/*
 * Fills one row of the round result from ResultPlayerData (photo, flags, signed score, win bonus,
 * level-up) and later animates it; Init must run before PlayAnimation, which reads the stored data
 * and offset.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ResultPlayer : MonoBehaviour {

	ResultPlayerData m_Data;

	public RawImage photo;
	public GameObject bankrupt;
	public GameObject badArrange;
	public Text nickname;
	public Text score;
	/// <summary>
	/// Vertical offset the score moves to in PlayAnimation: 70 for a win, -80 for a loss.
	/// </summary>
	float y;

	public GameObject winBonusImage;
	public Text winBonusText;

	public GameObject levelUpArrowImage;
	public Text levelUpText;

	public void Init(ResultPlayerData data)
	{
		// A userID of -1 marks an empty slot, which is hidden with nothing else touched.
		if (data.userID == -1)
		{
			this.gameObject.SetActive(false);
			return;
		}
		else
			this.gameObject.SetActive(true);

		m_Data = data;

		// Matches the user against the four room seats; with no match the photo keeps its previous
		// texture.
		for (int i = 0; i < 4; ++i)
		{
			if (data.userID == RoomScene.Instance.Players[i].PlayerID)
			{
				photo.texture = RoomScene.Instance.Players[i].Photo.material.mainTexture;
				break;
			}
		}

		bankrupt.SetActive (data.isBankrupt);
		
		badArrange.SetActive (data.isBadArrange);

		nickname.text = data.nickname;

		// Positive scores get a "+" prefix in yellow and move up; negatives get "-" in pink and
		// move down.
		if (data.score > 0)
		{
			y = 70f;
			score.text = "+" + CapsaUtilities.ConvertDisplayNumber(data.score);
			score.color = Color.yellow;
		}
		else if (data.score < 0)
		{
			y = -80f;
			score.text = "-" + CapsaUtilities.ConvertDisplayNumber(data.score);
			score.color = new Color(1f, 0.7f, 0.8f);
		}
		else
		{
			// For a score of 0, y is not assigned, so the score moves to the value left from an
			// earlier call (0 on a fresh object).
			score.color = new Color(1f, 0.7f, 0.8f);
			score.text = "0";
		}

		if (data.winBonus > 0) {
			winBonusImage.SetActive(true);
			winBonusText.text = "x" + data.winBonus;

		}
		else {
			winBonusImage.SetActive(false);
		}

		if (data.isLevelUp) {
			levelUpText.text = "Lv." + data.userLevel;

			for (int i = 0; i < 4; ++i)
			{
				if (data.userID == RoomScene.Instance.Players[i].PlayerID)
				{
					// Levels under 100 update the seat's level label to the new level; 100 and
					// above clear it.
					if (data.userLevel < 100) {
						RoomScene.Instance.Players[i].LevelLabel.text = levelUpText.text;
					} else {
						RoomScene.Instance.Players[i].LevelLabel.text = string.Empty;
					}
					break;
				}
			}

			levelUpArrowImage.SetActive(true);
		} else {
			levelUpArrowImage.SetActive(false);
		}
	}

	public void PlayAnimation()
	{
		// Timeline: the score resets to the centre, waits 0.6s, then slides to y over 0.5s,
		// reaching it at 1.1s.
		score.rectTransform.localPosition = new Vector3(0f, 0f, 0f);

		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(0.6f);
		sequence.Append(score.rectTransform.DOLocalMove(new Vector3(0, y, 0), 0.5f));
		sequence.Play();

		// For a level-up the arrow turns from 90° to 0 over 1.2s, then the level text appears 0.7s
		// later, at 1.9s.
		if (m_Data.isLevelUp) {
			levelUpArrowImage.transform.localEulerAngles = new Vector3(0,0,90f);
			Sequence sequence1 = DOTween.Sequence();
			sequence1.Append(levelUpArrowImage.transform.DOLocalRotate(Vector2.zero, 1.2f));
			sequence1.AppendInterval(0.7f);
			sequence1.AppendCallback(()=>levelUpText.gameObject.SetActive(true));
			sequence1.Play();
		}
	}

	public void Hide()
	{
		this.gameObject.SetActive(false);
	}
}
