/*
 * Shows the pot: SetPotCoinText activates the view, keeps the raw amount for GetPotCoin, and
 * displays it formatted alongside a localized POT label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PotCoinView : MonoBehaviour {

	public Text potText;
	public Text potCoinText;
	public PotCoinAnimation[] potCoinAniArr;

	long potCoins;

	public void SetPotCoinText(long coin)
	{
		this.gameObject.SetActive(true);
		potCoins = coin;
		potCoinText.text = CapsaUtilities.ConvertDisplayNumber(coin);
		potText.text = StringDataManager.GetString("INROOM", "POT");
	}

	public long GetPotCoin()
	{
		return potCoins;
	}
}
