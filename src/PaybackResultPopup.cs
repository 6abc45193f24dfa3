/*
 * Shows a payback result. Show activates the popup and writes the amount followed by " Coins";
 * YesClick plays the button sound and hides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PaybackResultPopup : MonoBehaviour
{
    public Text coinsText;

    ////////////////////////////////////////////////////////////////////////////

    public void Show(string coins)
    {
        gameObject.SetActive(true);
        coinsText.text = coins + " Coins";
    }

    public void YesClick()
    {
        SoundManager.instance.PlayButtonSound();

        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
