/*
 * Drives the in-room connection indicator, where each State shows only its own icon and text
 * image; Start picks localized text sprites and enters Normal.
 */
using UnityEngine;
using UnityEngine.UI;

public class InRoomConnectingView : MonoBehaviour {

	public enum State
	{
		Normal,
		Weak,
		Unstable
	}

	public Sprite weakResID;
	public Sprite unstableID;

	public Sprite weakResCN;
	public Sprite unstableCN;

	public Image normalIcon;

	public Image weakIcon;
	public Image weakTextImage;

	public Image unstableIcon;
	public Image unstableTextImage;

	public Animator normalAnimator;
	public Animator weakAnimator;

	void Start()
	{
		// For any language other than ID and CN the text images keep the sprites they already
		// have.
		if (StringDataManager.ActiveLanguages == Languages.ID) {
			weakTextImage.sprite = weakResID;	
			unstableTextImage.sprite = unstableID;	
		}
		else if(StringDataManager.ActiveLanguages == Languages.CN) {
			weakTextImage.sprite = weakResCN;	
			unstableTextImage.sprite = unstableCN;	
		}

		SetState(State.Normal);
	}

	public void SetState(State state)
	{
		// Each case switches on exactly one icon group and off the other two, so calling it again
		// with another state fully replaces what is shown.
		switch (state) {
		case State.Normal:
			normalIcon.gameObject.SetActive(true);

			weakIcon.gameObject.SetActive(false);
			weakTextImage.gameObject.SetActive(false);

			unstableIcon.gameObject.SetActive(false);
			unstableTextImage.gameObject.SetActive(false);

			// Rebind returns the animator to its default state before Play, so the clip restarts
			// from the beginning each time this state is entered.
			normalAnimator.Rebind();
			normalAnimator.Play("NewConnecting");
			break;

		case State.Weak:
			normalIcon.gameObject.SetActive(false);

			weakIcon.gameObject.SetActive(true);
			weakTextImage.gameObject.SetActive(true);

			unstableIcon.gameObject.SetActive(false);
			unstableTextImage.gameObject.SetActive(false);

			weakAnimator.Rebind();
			weakAnimator.Play("WeakConnection");
			break;

		// Unstable only swaps visibility and starts no animator clip.
		case State.Unstable:
			normalIcon.gameObject.SetActive(false);

			weakIcon.gameObject.SetActive(false);
			weakTextImage.gameObject.SetActive(false);

			unstableIcon.gameObject.SetActive(true);
			unstableTextImage.gameObject.SetActive(true);
			break;
		}
	}
}
