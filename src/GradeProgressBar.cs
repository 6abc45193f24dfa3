/*
 * Animates a grade progress bar: PlayAnimation sets the fill to the previous grade's threshold,
 * Update raises it by 0.3 per second to the target grade's threshold, then shows that grade's
 * effect and hides it one second later through StopEffect.
 */
using UnityEngine;

using System.Collections.Generic;

using UnityEngine.UI;

public class GradeProgressBar : MonoBehaviour 
{
	public Image progressImage;
	public List<GameObject> effectList;

	/// <summary>
	/// Fill thresholds for grades 0 to 5; PlayAnimation's grade must stay in this range and within
	/// effectList.
	/// </summary>
	private float[] progressBarValues = new float[6]{0.18f, 0.34f, 0.50f, 0.66f, 0.82f, 1.0f};

	private bool playAni = false;

	private float targetValue = 0.0f;
	private float curValue = 0.0f;

	private int targetGrade = 0;

	void Start()
	{
	}

	void Update()
	{
		if(playAni == true)
		{
			// At 0.3 per second, grade 2 fills from 0.34 to 0.50 in about 0.53 seconds.
			curValue += Time.deltaTime * 0.3f;

			// Clamping makes the equality check below hold exactly when the target is reached.
			if(curValue >= targetValue) 
			{
				curValue = targetValue;
			}

			progressImage.fillAmount = curValue;

			if(targetValue == curValue)
			{
				playAni = false;
				effectList[targetGrade].SetActive(true);

				Invoke("StopEffect", 1.0f);
			}
		}
	}

	public void StopEffect()
	{
		effectList[targetGrade].SetActive(false);
	}

	public void PlayAnimation(int grade)
	{
		playAni = true;

		targetGrade = grade;
		targetValue = progressBarValues[grade];

		// Grade 0 starts from an empty bar; others start at the previous threshold.
		if(grade != 0) curValue = progressBarValues[grade - 1];
		else curValue = 0.0f;

		effectList[grade].SetActive(false);
	}
}
