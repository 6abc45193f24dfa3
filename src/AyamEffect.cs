/*
 * Plays the bank-opening reward effect: InitEffect returns the light and each coin child to zero
 * scale at the centre and hides the object, and BankEffectShow grows the light, then spins it
 * forever, while each coin flies out to a random point in one of four quadrants in turn. Shown
 * positions are offsets from the reset centre, so InitEffect should run before each
 * BankEffectShow.
 */
using UnityEngine;

using UnityEngine.UI;

using DG.Tweening;

public class AyamEffect : MonoBehaviour 
{
	[SerializeField]
	private GameObject effCoinObj;

	[SerializeField]
	private RectTransform effLightObj;
	/// <summary>
	/// Kills only the light's tweens, then zeroes scale and restores fixed sizes so the next show
	/// starts from nothing.
	/// </summary>
	public void InitEffect()
	{
		effLightObj.DOKill();
		effLightObj.localScale = new Vector3(0f,0f,0f);
		effLightObj.sizeDelta = new Vector2(700f,700f);

		for(int i = 0;i < effCoinObj.transform.childCount; i++)
		{
			RectTransform childObj = effCoinObj.transform.GetChild(i).GetComponent<RectTransform>();

			childObj.localPosition = new Vector3(0f,0.0f,0f);
			childObj.localScale = new Vector3(0f,0.0f,0f);
			childObj.sizeDelta = new Vector2(60f,60f);
		}

		this.gameObject.SetActive(false);
	}

	public void BankEffectShow()
	{
        SoundManager.instance.Play(SoundManager.Channel.SFX2, "ayam_bank_open");

        this.gameObject.SetActive(true);		

		// After the 0.4-second grow, the light turns -360 degrees every 4 seconds at linear speed;
		// SetLoops(-1) repeats it until InitEffect kills it.
		effLightObj.DOScale(new Vector3(1f,1f,1f),0.4f).OnComplete( () => {
			effLightObj.DOLocalRotate(new Vector3(0,0,-360), 4f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
		});

		int count = 0;
		for(int i = 0;i < effCoinObj.transform.childCount; i++)
		{
			Transform childObj = effCoinObj.transform.GetChild(i);

			childObj.localRotation = Quaternion.Euler(new Vector3(0,0,Random.Range(0.0f, 360.0f)));
			Vector3 effPos = new Vector3(childObj.localPosition.x + Random.Range(30.0f,450.0f),childObj.localPosition.y + Random.Range(70.0f,350.0f),childObj.localPosition.z);

			// count cycles 0 to 3, choosing quadrants (+x,+y), (-x,+y), (-x,-y), (+x,-y); at 3 it
			// is set to -1 so the increment below wraps it to 0, and child 5 lands in the second
			// quadrant.
			if(count == 1)
			{
				effPos.x *= -1;
			}
			else if(count == 2)
			{
				effPos.x *= -1;
				effPos.y *= -1;
			}
			else if(count == 3)
			{
				effPos.y *= -1;
				count = -1;
			}

			float effScale = Random.Range(0.5f, 1.5f);

			Sequence _mySequence = DOTween.Sequence();
			_mySequence.Append(childObj.DOLocalMove(effPos, 0.4f));
			// Inserted at time 0 with the sequence's length (0.4 seconds), so each coin scales up
			// while it moves.
			_mySequence.Insert(0f, childObj.DOScale(new Vector3(effScale,effScale,effScale), _mySequence.Duration(true)));

			count++;
		}
	}
}
