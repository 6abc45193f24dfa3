/*
 * Shows one coin product that is bought with diamonds. SetData fills in the image, name and sale
 * price, and adds the original price with a drawn strike line when the item is discounted.
 * ClickBuyCoin checks guest accounts before a confirmation popup sends the purchase to the server,
 * and OnBuyCoin then refreshes the coin and diamond displays.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinItemNew : MonoBehaviour
{
	[SerializeField]private GameObject beforeBuyDia;
	[SerializeField]private Image mainImg;
	[SerializeField]private Text getCoinText;
	[SerializeField]private Text beforeBuyDiaLineText;
	[SerializeField]private Text beforeBuyDiaText;
	[SerializeField]private Text buyDiaText;
	public Sprite[] _sprStore;
	public Sprite _badgeSale;
	public Sprite _badgeSale_cn;
	public Sprite _badgeBonus;
	public Sprite _badgeBonus_cn;
	public Text coinText;
	public DiamondDisplay diamondDisplay;
	private string productCode;

	/// <summary>
	/// index picks the store sprite and must be within _sprStore; a null entry keeps the current
	/// sprite.
	/// </summary>
	public void SetData(GetCoinItemListData.Item data, int index)
	{
		productCode = data.productCode;
		if (_sprStore[index] != null)
		{
			mainImg.sprite = _sprStore[index];
		}
		mainImg.SetNativeSize();

		getCoinText.text = data.productName;
		buyDiaText.text = CapsaUtilities.ConvertDisplayNumberForComma (data.price.sale);


        if (data.price.sale != data.price.org)
		{
			beforeBuyDia.SetActive (true);
			beforeBuyDiaText.text = CapsaUtilities.ConvertDisplayNumberForComma (data.price.org);
			beforeBuyDiaLineText.text = string.Empty ;
			// The strike line has one box-drawing dash per character of the formatted original
			// price, e.g. "1,000" gives five dashes.
			for (int i = 0; i < beforeBuyDiaText.text.Length; i++) {
				beforeBuyDiaLineText.text += "─";
			}
		}
	}

	public void ClickBuyCoin()
	{
		SoundManager.instance.PlayButtonSound();
		// Guests never go straight to buying. With StoreAllOpen off they get the sign-in panel;
		// with it on, the guest popup receives BuyPurchase as its continue action.
		if(!SpecialEventController.Instance.specialEventData.StoreAllOpen)
		{
			if(ServerManager.Instance.PlayerData.LoginType.Equals("Guest")){
				PopupManager.Instance.ShowPopup("NeedSignInPanel");
				return;
			}
		} else {
			if(ServerManager.Instance.PlayerData.LoginType.Equals("Guest")){
				GuestAccountPopup goaccountPopup = PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup ;
				goaccountPopup.continueAction = BuyPurchase;
				return;
			}              
        }

		BuyPurchase ();
	}

	void BuyPurchase()
	{
		// The purchase is sent only from the callback passed last; the null slot gives the other
		// choice no action.
		PopupManager.Instance.ShowQuestionPopup (
			StringDataManager.GetString ("POPUPS", "STORE_BUY_MSS"), 
			StringDataManager.GetString ("OTHER", "BUY"), 
			StringDataManager.GetString ("OTHER", "CANCEL"),
			null, 
			() => {
				SendBuyCoinUseDiamond();
			}
		);
	}

	void SendBuyCoinUseDiamond()
	{
		ServerManager.Instance.BuyCoinUseDiamond (productCode.ToString(), OnBuyCoin);
	}

	public void OnBuyCoin()
	{
		coinText.text = CapsaUtilities.ConvertDisplayNumber (ServerManager.Instance.PlayerData.InHandMoney);
		diamondDisplay.diamondValue = StringDataManager.GetString ("OTHER", "DIAMOND_LOADING");
		diamondDisplay.OnRequestDiamonds ();
    }
    
}
