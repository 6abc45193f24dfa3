/*
 * Shows one property's picture, name, description, up to five spec and value rows, bonus coins and
 * price, and offers buying, selling and gifting it. Show runs SetupString and SetPropertyParameter
 * for the given ID and turns the buy button on, and SetUpForProfilePopup and SetUpForProfileScene
 * then hide buy and bonus items. Buying goes through a guest check, a confirm dialog and a diamond
 * purchase for the player's own ID. Selling and gifting hand off to the server or to the gift
 * popup, and the sell reply updates the balance shown in the profile scene.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

//	Defines a popoup window that show Property Information
public class PropertyPopup : Popup 
{
	/*--------------------------------------------------
	// Properties
	/*------------------------------------------------*/
	public PropertyCategory propertyType;
	public int 		propertyID;
	public Text		txtName;
	public Image	thisImage;
	public Text		txtBonus;
	public GameObject bonusObject;
	public Text 	txtDesc;
	public Text		txtSpec1;
	public Text		txtSpec2;
	public Text		txtSpec3;
	public Text		txtSpec4;
	public Text		txtSpec5;
	public Text		txtVal1;
	public Text		txtVal2;
	public Text		txtVal3;
	public Text		txtVal4;
	public Text		txtVal5;
	public Text		txtPrice;
	public Text     txtGetBonus;

	public GameObject BuyButton;
	public Image	DimBG;
	public Text		GiftText;

	/*--------------------------------------------------
	// Methods
	/*------------------------------------------------*/
	private void SetupString() {
		GiftText.text	= StringDataManager.GetString (StringDataManager.Category.POPUPS, "GTF_GIFTTOFRIEND");
		txtGetBonus.text = StringDataManager.GetString (StringDataManager.Category.OTHER, "PROPERTY_GET_BONUS"); ;
	}
	
	void Awake()
	{
		// The popup's own Image is the dim background: fully clear in "RoomScene", and black at
		// alpha 200 of 255 in every other scene.
		DimBG = gameObject.GetComponent<Image>();
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "RoomScene") {
			DimBG.color = new Color32 (0, 0, 0, 0);
		} else {
			DimBG.color = new Color32 (0, 0, 0, 200);
		}
	}
	/*************** CALLBACK ***************/
	public void OnClick(){
		Hide();
	}
		
	public void SetPropertyParameter() {
		int propertyID = this.propertyID;

		thisImage.sprite = Resources.Load("Images/Property Icons/prop" + PropertyDataManager.Data[propertyID].ImageCode, typeof(Sprite)) as Sprite;
		thisImage.SetNativeSize();
		// Every text is looked up by a key built from the ID, such as "PROP5_NAME" or
		// "PROP5_SPEC1" for ID 5.
		txtName.text 	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_NAME");
		txtDesc.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_DESC");
		txtSpec1.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_SPEC1");
		txtSpec2.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_SPEC2");
		txtSpec3.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_SPEC3");
		txtSpec4.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_SPEC4");
		txtSpec5.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_SPEC5");
		txtVal1.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_VAL1");
		txtVal2.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_VAL2");
		txtVal3.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_VAL3");
		txtVal4.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_VAL4");
		txtVal5.text	= StringDataManager.GetString(StringDataManager.Category.PROPERTY, "PROP" + propertyID + "_VAL5");

		//防止多余东西
		if (txtVal1.text == string.Empty) {
			txtSpec1.text = string.Empty;
		}
		if (txtVal2.text == string.Empty) {
			txtSpec2.text = string.Empty;
		}
		if (txtVal3.text == string.Empty) {
			txtSpec3.text = string.Empty;
		}
		if (txtVal4.text == string.Empty) {
			txtSpec4.text = string.Empty;
		}
		if (txtVal5.text == string.Empty) {
			txtSpec5.text = string.Empty;
		}

		// The bonus row shows only when BonusCoin is above zero.
		if(PropertyDataManager.Data[propertyID].BonusCoin > 0) {
			bonusObject.SetActive(true);
			txtBonus.text = CapsaUtilities.ConvertDisplayNumber(PropertyDataManager.Data[propertyID].BonusCoin) + " " + StringDataManager.GetString(StringDataManager.Category.OTHER, "COINS");
		}
		else {
			bonusObject.SetActive(false);
		}
		// Only cash-priced items show a price; others clear the price text.
		if(PropertyDataManager.Data[propertyID].PriceType == PriceTagType.Cash) {
			txtPrice.text 		= PropertyDataManager.Data[propertyID].Price.ToString();
		} else {
			txtPrice.text 		= string.Empty;
		}
	}

	//显示对象
	public void Show(int Id) {
		SetupString ();
		propertyID 	= Id;
		// SetPropertyParameter reads propertyID, so the ID has to be set first.
		SetPropertyParameter();
		// Show always turns the buy button on, so the SetUpFor methods only take effect when
		// called after it.
		BuyButton.SetActive(true);
	}

	public void SetUpForProfilePopup() {
		BuyButton.SetActive(false);
		bonusObject.SetActive(false);
	}

	public void SetUpForProfileScene() {
		BuyButton.SetActive(false);
		bonusObject.SetActive(false);
	}

	public void GiftPropertyToFriends() {
		SoundManager.instance.PlayButtonSound();
		// Guests are sent to sign in instead of gifting; in both cases this popup closes.
		if (ServerManager.Instance.PlayerData.LoginType.Equals ("Guest")) {
			PopupManager.Instance.ShowPopup ("NeedSignInPanel");
		} else {
			PopupManager.Instance.ShowGiftToFriendPopup (propertyID, true);
		}
		Hide ();
	}

	public void BuyProperty() 
	{
		SoundManager.instance.PlayButtonSound();
			
		// When StoreAllOpen is false, guests can't buy and are sent to sign in; when it is true,
		// guests see a guest-account popup whose continue action runs BuyPurchase. Other players
		// go straight to BuyPurchase.
		if (!SpecialEventController.Instance.specialEventData.StoreAllOpen) {
			if (ServerManager.Instance.PlayerData.LoginType.Equals ("Guest")) {
				PopupManager.Instance.ShowPopup ("NeedSignInPanel");
				return;
			}
		} else {
			if (ServerManager.Instance.PlayerData.LoginType.Equals ("Guest")) {
				GuestAccountPopup popup = PopupManager.Instance.ShowPopup ("GuestAccountPopup") as GuestAccountPopup;
				popup.continueAction = BuyPurchase;
				return;
			}
		}

		BuyPurchase ();
	}

	void BuyPurchase() {
		PopupManager.Instance.ShowQuestionPopup(StringDataManager.GetString (StringDataManager.Category.POPUPS, "STORE_BUY_MSS"),StringDataManager.GetString (StringDataManager.Category.OTHER, "BUY"),StringDataManager.GetString (StringDataManager.Category.OTHER, "CANCEL"),this ,()=>{buyProperty();});
	}
	private void buyProperty() {
		Hide ();
		int propID = propertyID;
		List<int> targetIds = new List<int>();
		// The recipient list holds only the player's own ID, so this buys the property for the
		// player.
		targetIds.Add (ServerManager.Instance.PlayerID);
		ServerManager.Instance.BuyPropertyUseDiamond (propID , targetIds, OnBuyProperty);
	}

	public void OnBuyProperty() {
		if(SceneManager.CurrentScene as StoreScene) {
			StoreScene _store = SceneManager.CurrentScene as StoreScene;
			_store.DisplayDiamond();
		}
	}
	
	public void SellProperty() 
	{
		SoundManager.instance.PlayButtonSound();
		PopupManager.Instance.ShowPopup("LoadingTransactionPopup");

		// The handler is attached before the request and detaches itself in HandleSellProperty, so
		// each sale is handled once.
		ServerManager.Instance.OnSellProperty += HandleSellProperty;
		ServerManager.Instance.SellProperty(propertyID);		
	}

	public void HandleSellProperty(string jsonData)
	{
		PopupManager.Instance.HidePopups(new string[]{"LoadingTransactionPopup"});

		ServerManager.Instance.OnSellProperty -= HandleSellProperty;
		JObject o = JObject.Parse(jsonData);
		// The reply's "InHandMoney" is the new balance, not a change, so it replaces the stored
		// value.
		long inHandMoney = (long)o["InHandMoney"];

		// The result is used right away, so the sell reply is expected while a ProfileScene is
		// current.
		ProfileScene profileScene = SceneManager.CurrentScene as ProfileScene;

		ServerManager.Instance.PlayerData.InHandMoney = inHandMoney;
		profileScene.InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(inHandMoney);
		// One label gets the short display form, the other the full number with group separators,
		// for example 1234567 as "1,234,567" in English culture.
		profileScene.CurrentCoins.text = string.Format ("{0:n0}", inHandMoney);
		profileScene.CurrentItem.DecreaseItem();

		Hide();
	}

	public void GiftOwnedPropertyToFriends() {
		// Passing false opens the gift popup in owned-item mode, where the item is given rather
		// than bought.
		PopupManager.Instance.ShowGiftToFriendPopup(propertyID, false);
		Hide();
	}
}
