using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store screen. Its lists come from the store requests: the coin products bought with money
/// (getStoreInformation, one Prefabs/StoreItem each), the coin products bought with diamonds
/// (getCoinItemList, one Prefabs/CoinItemNew each) and the diamond product (getDiaItem, bought
/// through the BuyDiamondPopup). Purchases and popups refresh it through Refresh, UpdateCoin and
/// DisplayDiamond. Its windows sit behind its tabs: the coin products' and the property window, with
/// one Prefabs/PropertyInStoreObject for each property the shop sells (PropertyDataManager).
/// </summary>
public class StoreScene : Scene
{
	public Text coinText;
	public DiamondDisplay diamondDisplay;
	public GameObject loadingScreen;

	public Transform storeItemRoot;
	public Transform coinItemRoot;
	public GameObject coinShopClosed;
	public Text coinShopClosedText;

	public StoreTab coinTab;
	public StoreTab propertyTab;
	public Transform propertyItemRoot;

	public ConvertCoinPopup convertCoinPopup;
	public Button convertButton;
	public ThirdPartyListView thirdPartyListView;

	private GetDiaItemData diaItemData;

	void Start()
	{
		ServerManager.Instance.OnGetUserData += OnGetUserData;
		diamondDisplay.getDiaCount = OnGetDiaCount;
		convertCoinPopup.gameObject.SetActive(false);

		ShowCoin();
		DisplayDiamond();
		Refresh();
		ShowProperties();
		SelectTab(coinTab);

		// Set by SpecialOfferTipPopup when it sends the player here.
		if (GlobalVariables.openTip)
		{
			GlobalVariables.openTip = false;
			PopupManager.Instance.ShowPopup("ThirdPartyTipPopup");
		}
	}

	public override void OnLeaveScene()
	{
		base.OnLeaveScene();
		ServerManager.Instance.OnGetUserData -= OnGetUserData;
	}

	/// <summary>
	/// Asks again for every list; the loading screen shows until the store information arrives.
	/// </summary>
	public void Refresh()
	{
		loadingScreen.SetActive(true);
		ServerManager.Instance.SendProtocol(new GetStoreInformation(OnGetStoreInformation));
		ServerManager.Instance.SendProtocol(new GetCoinItemList(OnGetCoinItemList));
		ServerManager.Instance.SendProtocol(new GetDiaItem(OnGetDiaItem));
	}

	void OnGetStoreInformation(GetStoreInfoData data)
	{
		loadingScreen.SetActive(false);
		PopupManager.Instance.CloseLoadingTransactionPopup();

		coinText.text = CapsaUtilities.ConvertDisplayNumberForComma(data.InHandMoney);

		ClearChildren(storeItemRoot);
		foreach (GetStoreInfoData.Item item in data.items)
		{
			StoreItem storeItem = (Instantiate(Resources.Load("Prefabs/StoreItem"), storeItemRoot) as GameObject).GetComponent<StoreItem>();
			storeItem.thirdPartyListView = thirdPartyListView;
			storeItem.loadingScreen = loadingScreen;
			storeItem.SetItem(item);
		}

		// The diamond coin shop can be closed by the server, which then says why.
		bool open = data.coinShop.openYN == "Y";
		coinItemRoot.gameObject.SetActive(open);
		coinShopClosed.SetActive(!open);
		coinShopClosedText.text = open ? string.Empty : data.coinShop.openMessage;
	}

	void OnGetCoinItemList(GetCoinItemListData data)
	{
		ClearChildren(coinItemRoot);
		for (int i = 0; i < data.items.Length; i++)
		{
			CoinItemNew coinItem = (Instantiate(Resources.Load("Prefabs/CoinItemNew"), coinItemRoot) as GameObject).GetComponent<CoinItemNew>();
			coinItem.coinText = coinText;
			coinItem.diamondDisplay = diamondDisplay;
			coinItem.SetData(data.items[i], i);
		}
	}

	void OnGetDiaItem(GetDiaItemData data)
	{
		diaItemData = data;
	}

	void ShowProperties()
	{
		foreach (PropertyData data in PropertyDataManager.Data.Values)
		{
			if (data.ShopOpen)
			{
				PropertyInStoreObject property = (Instantiate(Resources.Load("Prefabs/PropertyInStoreObject"), propertyItemRoot) as GameObject).GetComponent<PropertyInStoreObject>();
				property.propertyId = data.PropertyID;
				property.propertyPrice.text = data.Price.ToString();
				// The bonus badge stays active: the tile's Start looks for its Image.
				if (data.BonusCoin > 0)
				{
					property.propertyBonus.text = CapsaUtilities.ConvertDisplayNumber(data.BonusCoin) + " " + StringDataManager.GetString(StringDataManager.Category.OTHER, "COINS");
				}
			}
		}
	}

	/// <summary>
	/// Shows the chosen tab's window and hides the other one.
	/// </summary>
	public void OnClickTab(StoreTab tab)
	{
		SoundManager.instance.PlayButtonSound();
		SelectTab(tab);
	}

	void SelectTab(StoreTab tab)
	{
		foreach (StoreTab storeTab in new StoreTab[] { coinTab, propertyTab })
		{
			if (storeTab == tab)
			{
				storeTab.LightStore();
			}
			else
			{
				storeTab.UnlightStore();
			}
		}
	}

	/// <summary>
	/// Opens the popup that buys the diamond product; buying goes through the payment methods like
	/// the coin products.
	/// </summary>
	public void BuyDiamondClick()
	{
		SoundManager.instance.PlayButtonSound();
		if (diaItemData == null)
		{
			return;
		}

		BuyDiamondPopup popup = PopupManager.Instance.ShowPopup("BuyDiamondPopup") as BuyDiamondPopup;
		popup.SetData(diaItemData);
		popup.buyButtonAction = () =>
		{
			PurchaseData purchase = new PurchaseData();
			purchase.productCode = diaItemData.items.productCode;
			purchase.productKey = diaItemData.items.productKey;
			purchase.promotionKey = 0;
			purchase.productName = diaItemData.items.productName;
			ServerManager.Instance.SendProtocol(new GetPayMethodList(purchase, thirdPartyListView));
		};
	}

	public void ConvertCoinClick()
	{
		SoundManager.instance.PlayButtonSound();
		convertCoinPopup.Show();
	}

	/// <summary>
	/// Reloads the user data; the coin text follows when it arrives.
	/// </summary>
	public void UpdateCoin()
	{
		ServerManager.Instance.GetUserData();
	}

	void OnGetUserData()
	{
		ShowCoin();
		DisplayDiamond();
	}

	public void DisplayDiamond()
	{
		diamondDisplay.diamondValue = StringDataManager.GetString("OTHER", "DIAMOND_LOADING");
		diamondDisplay.UpdateValue();
	}

	/// <summary>
	/// Diamonds convert to coins 100 at a time, so converting needs at least 100.
	/// </summary>
	public void OnGetDiaCount(long count)
	{
		convertButton.interactable = count >= 100;
	}

	public void GoToMainMenuScene()
	{
		SoundManager.instance.PlayButtonSound();
		SceneManager.LoadScene("MainMenuScene");
	}

	void ShowCoin()
	{
		coinText.text = CapsaUtilities.ConvertDisplayNumberForComma(ServerManager.Instance.PlayerData.InHandMoney);
	}

	void ClearChildren(Transform root)
	{
		for (int i = root.childCount - 1; i >= 0; i--)
		{
			Destroy(root.GetChild(i).gameObject);
		}
	}
}
