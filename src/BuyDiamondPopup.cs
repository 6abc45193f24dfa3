/*
 * Purchase confirmation that shows a price and runs the caller's buyButtonAction, if set, before
 * hiding.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDiamondPopup : Popup {
	public UnityEngine.Events.UnityAction buyButtonAction;
	public Text title, price;
	
	public override void Show() {
		base.Show();
	}
	
	public override void Hide() {
		base.Hide();
	}

	public void SetData(GetDiaItemData data)
	{
		// IDR amounts use comma grouping; other currencies get two decimals, so 4.5 USD shows as
		// "USD 4.50".
		if(data.items.price.currency == "IDR")
		{
			price.text = data.items.price.currency + " " + data.items.price.org.ConvertDisplayNumberForComma();
		}
		else
		{
			price.text = data.items.price.currency + " " + data.items.price.org.ToString("0.00");
		}
	}
	
	public void BuyClick()
	{
		SoundManager.instance.PlayButtonSound();
		
		if(buyButtonAction != null)
			buyButtonAction();
		
		Hide();
	}
}
