/*
 * Asks a guest player to continue as a guest, which runs the optional continueAction and closes,
 * or to sign up, which opens NeedSignInPanel and closes.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GuestAccountPopup : Popup
{
	public UnityAction continueAction;

	public override void Hide()
	{
		base.Hide();
	}

    public override void Show()
    {
        base.Show();
    }


    public void OnContinueClick()
    {
		SoundManager.instance.PlayButtonSound();
        // continueAction may be null; the popup hides either way.
        if (continueAction != null)
        {
            continueAction();
        }

        this.Hide();
    }

    public void OnSignupClick()
    {
		SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("NeedSignInPanel");
        this.Hide();
    }
}
