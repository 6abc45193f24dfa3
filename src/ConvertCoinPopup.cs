/*
 * Converts diamonds to coins in steps of 100. The popup asks DiamondDisplay for the diamond count
 * and sizes the slider from it, and each slider value previews the diamonds spent, the coins
 * gained and both balances afterward. ConvertClick sends the chosen amount to the server, and
 * OnConvertDia2Coin writes the returned balances into the store scene and closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConvertCoinPopup : MonoBehaviour
{
	public DiamondDisplay beforeDiaDisplay;
	public Text beforeCoinText;
	public Text afterDiaText;
	public Text afterCoinText;
	public Text consumeDiaText;
	public Text rewardCoinText;
	public Slider controlBar;
	public Text title;
	public Text beforeText;
	public Text afterText;
	public Text convertText;
	private long diaCount;

	public void Show()
	{
		gameObject.SetActive (true);
		beforeCoinText.text = CapsaUtilities.ConvertDisplayNumberForComma (ServerManager.Instance.PlayerData.InHandMoney);

		title.text = StringDataManager.GetString ("STORE", "STORE_CONVERT_TITLE");
		beforeText.text = StringDataManager.GetString ("STORE", "STORE_BEFORE");
		afterText.text = StringDataManager.GetString ("STORE", "STORE_AFTER");
		convertText.text = StringDataManager.GetString ("STORE", "STORE_CONVERT");

		DisplayDiamond ();
	}
		
	public void DisplayDiamond()
	{
		beforeDiaDisplay.diamondValue = StringDataManager.GetString ("OTHER", "DIAMOND_LOADING");
		beforeDiaDisplay.OnRequestDiamonds ();

		// OnGetDiaCount runs when the count arrives and sets up the slider.
		beforeDiaDisplay.getDiaCount = OnGetDiaCount;
	}

	public void OnGetDiaCount(long count)
	{
		diaCount = count;

		// With at least 100 diamonds the minimum step is 1, so any conversion spends some
		// diamonds.
		controlBar.minValue = count < 100 ? 0f : 1f;
		// Slider counts hundreds by integer division, e.g. 1,250 diamonds gives 12 steps; below
		// 100 the min and max are both 0.
		controlBar.maxValue = count / 100;
		// Starts at the maximum, which converts every whole hundred.
		controlBar.value = count / 100;

		OnChangedValue ();
	}

	/// <summary>
	/// Each 100 diamonds yields 1,000,000 coins: a slider value of 3 spends 300 diamonds and adds
	/// 3,000,000 coins to the in-hand balance.
	/// </summary>
	public void OnChangedValue()
	{
		long consumeDia =  (long)(controlBar.value * 100);
		consumeDiaText.text = CapsaUtilities.ConvertDisplayNumberForComma (consumeDia);
		rewardCoinText.text = CapsaUtilities.ConvertDisplayNumberForComma (consumeDia * 10000);

		long beforeCoin = ServerManager.Instance.PlayerData.InHandMoney + consumeDia * 10000;
		long restDia = diaCount - consumeDia;

		afterCoinText.text = CapsaUtilities.ConvertDisplayNumberForComma (beforeCoin);
		afterDiaText.text = CapsaUtilities.ConvertDisplayNumberForComma (restDia);
	}

	public void OnPlusClick()
	{
		SoundManager.instance.PlayButtonSound();
		// The Slider clamps the stepped value to its min and max.
		controlBar.value ++;
	}

	public void OnMinusClick()
	{
		SoundManager.instance.PlayButtonSound();
		controlBar.value --;
	}

	public void ConvertClick()
	{
		SoundManager.instance.PlayButtonSound();
		// Same amount that OnChangedValue previewed.
		long consumeDia =  (long)(controlBar.value * 100);
		ServerManager.Instance.SendProtocol (new ExchangeDia2Coin (OnConvertDia2Coin, consumeDia));
	}

	public void OnConvertDia2Coin(ExchangeDia2CoinData data)
	{
		// Requires the store scene to be current, since the as-cast gives null otherwise.
		StoreScene sc =  SceneManager.CurrentScene as StoreScene;
		ServerManager.Instance.PlayerData.InHandMoney = data.InHandMoney;
		sc.coinText.text = CapsaUtilities.ConvertDisplayNumberForComma (data.InHandMoney);
		sc.diamondDisplay._text.text = CapsaUtilities.ConvertDisplayNumberForComma (data.TotalDiamond);
		sc.OnGetDiaCount (data.TotalDiamond);

		PopupManager.Instance.ShowFadeMessagePopup (data.Message, Color.white, 2f);
		gameObject.SetActive (false);
	}


	public void OnCloseClick()
	{
		gameObject.SetActive (false);
	}
}
