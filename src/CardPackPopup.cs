/*
 * Runs the card pack store: a scrolling list of CardPackItem slots plus a preview page. Show
 * subscribes to server logins and requests the user's packs, but base.Show waits until
 * OnGetUserCardPack arrives. That method fills the slots in order and reselects the pack in use.
 * The arrows and two page dots follow the scroll position. The preview deals 14 distinct random
 * cards from the pack's sprite sheet. Buying stores the pack and then either sends the
 * payment-method request or, for guest logins, first opens GuestAccountPopup with Continue as its
 * follow-up.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class CardPackPopup : Popup {
	public List<CardPackItem> itemList;
	public ScrollRect scrollRect;
	public Image leftArrow;
	public Image rightArrow;
	public List<Image> dotList;
	public GameObject bg;
	public GameObject preview;
	public List<Image> previewCardList;
	public Text cardPackName;
	public Text previewCardPack;
	public Text previewMessage;
	public Text bonusText;
	public Text priceText;
	public Text buyText;
	public Text freeText;
	public GameObject loading;
	public string[] messages;
	public Text notiText;

	/// <summary>
	/// Full white marks an active arrow or dot; the half-transparent colour marks an inactive one.
	/// </summary>
	private Color whiteColor = new Color(1f, 1f ,1f, 1f);
	private Color alpahColor = new Color(1f, 1f, 1f, 0.5f);
	/// <summary>
	/// The pack last previewed or bought, read later by Continue and the parameterless BuyPurchase.
	/// </summary>
	private CardPackData cardPackData;
	public ThirdPartyListView thirdPartyListView;
	public override void Show()
	{
		// A new server login reloads the packs through OnServerLogin; Hide removes this
		// subscription.
		ServerManager.Instance.ServerLoginAction += OnServerLogin;

		GetUserCardPack();

		previewCardPack.text = StringDataManager.GetString("CARDPACK", "CARD PACK PREVIEW");
		notiText.text = StringDataManager.GetString("CARDPACK", "NOTI");

		// messages needs at least five slots; the preview text is then picked from the whole
		// array.
		messages[0] = StringDataManager.GetString("CARDPACK", "PREVIEW MESSAGE 1");
		messages[1] = StringDataManager.GetString("CARDPACK", "PREVIEW MESSAGE 2");
		messages[2] = StringDataManager.GetString("CARDPACK", "PREVIEW MESSAGE 3");
		messages[3] = StringDataManager.GetString("CARDPACK", "PREVIEW MESSAGE 4");
		messages[4] = StringDataManager.GetString("CARDPACK", "PREVIEW MESSAGE 5");

		previewMessage.text = messages[UnityEngine.Random.Range(0, messages.Length)];

		buyText.text = StringDataManager.GetString("CARDPACK", "BUY NOW");
		freeText.text = StringDataManager.GetString("OTHER", "FREE");
	}
	public override void Hide()
	{
		ServerManager.Instance.ServerLoginAction -= OnServerLogin;

		// previewCardList needs at least 14 entries; each draggable card is reset so the next
		// preview starts fresh.
		for(int i = 0; i < 14; i ++)
		{
			DragMe dragMe = previewCardList[i].GetComponent<DragMe>();
			if(dragMe != null)
			{
				dragMe.Init();
			}
		}

		base.Hide();
	}

	public void OnServerLogin(string jsonString)
	{
		GetUserCardPack();
	}

	public void OnClose()
	{
		thirdPartyListView.Close();
		loading.SetActive(false);
		Hide();
	}

	public void GetUserCardPack()
	{
		ServerManager.Instance.SendProtocol(new GetUserCardPack(OnGetUserCardPack));
		thirdPartyListView.Close();
	}

	public void OnGetUserCardPack(GetUserCardPackData data)
	{
		// The popup only becomes visible once data has arrived; there must be at least as many
		// itemList slots as returned packs.
		base.Show();
		bg.SetActive(true);
		preview.SetActive(false);
		loading.SetActive(false);
		for(int i = 0; i < data.Data.Count; i ++)
		{
			itemList[i].SetData(data.Data[i]);
			if(data.Data[i].IsUsed == 1)
			{
				itemList[i].OnSelectItem();
			}
		}

		// Every load starts at the left page, so the left arrow is dimmed.
		scrollRect.horizontalNormalizedPosition = 0;
		leftArrow.color = alpahColor;
		rightArrow.color = whiteColor;
	}

	public void OnClickLeftArrow()
	{
		SoundManager.instance.PlayButtonSound();
		StartCoroutine(LeftScrollAni());
	}

	IEnumerator LeftScrollAni()
	{
		// Moves 0.1 every 0.01 seconds; float steps rarely land exactly on 0, so the final
		// assignment snaps the position there.
		for(float i = scrollRect.horizontalNormalizedPosition; i >= 0; i -= 0.1f)
		{
			scrollRect.horizontalNormalizedPosition = i;
			yield return new WaitForSeconds(0.01f);
		}

		scrollRect.horizontalNormalizedPosition = 0;
		leftArrow.color = alpahColor;
		rightArrow.color = whiteColor;
	}

	public void OnClickRightArrow()
	{
		SoundManager.instance.PlayButtonSound();
		StartCoroutine(RightScrollAni());
	}
	
	IEnumerator RightScrollAni()
	{
		// Same stepping to the right, ending exactly at 1.
		for(float i = scrollRect.horizontalNormalizedPosition; i < 1; i += 0.1f)
		{
			scrollRect.horizontalNormalizedPosition = i;
			yield return new WaitForSeconds(0.01f);
		}
		
		scrollRect.horizontalNormalizedPosition = 1;
		leftArrow.color = whiteColor;
		rightArrow.color = alpahColor;
	}

	public void OnValueChanged(Vector2 delta)
	{
		// Within 0.1 of an end the arrow pointing that way is dimmed; between 0.1 and 0.9 both
		// arrows are bright.
		if(scrollRect.horizontalNormalizedPosition >= 0.9f)
		{
			leftArrow.color = whiteColor;
			rightArrow.color = alpahColor;
		}
		else if(scrollRect.horizontalNormalizedPosition <= 0.1f)
		{
			leftArrow.color = alpahColor;
			rightArrow.color = whiteColor;
		}
		else
		{
			leftArrow.color = whiteColor;
			rightArrow.color = whiteColor;
		}

		// Two pages: the second dot lights from the halfway point.
		if(scrollRect.horizontalNormalizedPosition >= 0.5f)
		{
			dotList[0].color = alpahColor;
			dotList[1].color = whiteColor;
		}
		else
		{
			dotList[0].color = whiteColor;
			dotList[1].color = alpahColor;
		}
	}

	public void OnSelectItem(CardPackType cardPackType)
	{
		for(int i = 0; i < itemList.Count; i ++)
		{
			// Every item of another type is unselected, so at most one pack of a given type stays
			// highlighted.
			if(itemList[i].cardPackType != cardPackType)
			{
				itemList[i].UnSelectItem();
			}
		}
	}

	public void ShowPreview(CardPackType cardPackType, CardPackData data)
	{
		cardPackData = data;

		cardPackName.text = data.productName.Replace(" Card Pack", string.Empty).ToUpper();

		bg.SetActive(false);
		preview.SetActive(true);
		Sprite[] tempList = Resources.LoadAll<Sprite> ("Images/InRoom/CardImages/"+cardPackType.ToString());
		// Partial shuffle: slot i takes a random sprite from positions i to 51, and sprite i moves
		// into the taken position. Each of the 14 cards is therefore distinct, and the sheet must
		// hold at least 52 sprites.
		for(int i = 0; i < 14; i ++)
		{
			int index = UnityEngine.Random.Range(i, 52);
			previewCardList[i].sprite = tempList[index];
			tempList[index] = tempList[i];

			DragMe dragMe = previewCardList[i].GetComponent<DragMe>();
			if(dragMe != null)
			{
				dragMe.Init();
			}
		}

		bonusText.text = "+" + data.rewardCoinBonus.ConvertDisplayNumber();
		priceText.text = data.priceCurrency + " " + data.priceSale.ConvertDisplayNumberForComma();

	}

	public void OnDropCard()
	{
		previewMessage.text = messages[UnityEngine.Random.Range(0, messages.Length)];
	}

	public void OnClosePreview()
	{
		bg.SetActive(true);
		preview.SetActive(false);
	}

	/// <summary>
	/// Preview's buy button; it relies on cardPackData having been set by ShowPreview.
	/// </summary>
	public void BuyPurchase()
	{
		SoundManager.instance.PlayButtonSound();
		BuyPurchase(cardPackData);
	}

	/// <summary>
	/// Builds the purchase from the stored pack with no promotion; thirdPartyListView receives the
	/// payment method list.
	/// </summary>
	public void Continue(){
		PurchaseData param = new PurchaseData();
		param.productCode = cardPackData.productCode;
		param.productKey = cardPackData.productKey;
		param.promotionKey = 0;
		param.productName = cardPackData.productName;

		ServerManager.Instance.SendProtocol(new GetPayMethodList(param, thirdPartyListView));
	}

	public void BuyPurchase(CardPackData data)
	{
		// Stored before branching so that Continue, called later by the guest popup, still sees
		// this pack.
		cardPackData = data;

		if(ServerManager.Instance.PlayerData.LoginType.Equals("Guest")){
			GuestAccountPopup p = PopupManager.Instance.ShowPopup("GuestAccountPopup") as GuestAccountPopup;
			p.continueAction = Continue;
		}
		else{
			Continue();
		}
	}
}
