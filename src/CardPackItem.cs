/*
 * Shows one card pack in the store carousel. SetData works out the pack type from the product
 * name, loads a sample card sprite for it and applies the selected, countdown or sale look. A
 * running countdown reschedules itself every second and calls popup.Show when it expires, which
 * reloads the pack data. Selecting a Standard or still-owned pack tells the popup to unselect the
 * other items and activates the pack on the server. Any other pack opens the popup's preview
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CardPackItem : MonoBehaviour {
	public CardPackType cardPackType;

	public CardPackPopup popup;
	public Image bg;
	public Image titleBG;
	public Text titleText;
	public Image titleChecker;
	public Text productName;
	public Animation ani;
	public Image cardImage;
	public GameObject coinInfo;
	public Text coinValue;
	public Text bonusCoins;
	public GameObject freeButton;
	public GameObject buyButton;
	public Text buyText;
	public Text priceText;
	public Image statusImage;

	public Sprite BGRes;
	public Sprite activeBGRes;
	public Sprite standardTitleBGRes;
	public Sprite saleTitleBGRes;
	public Sprite useArrowRes;
	public Sprite previewArrowRes;
	public Color orangeColor;

	private CardPackData cardPackData;
	public void SetData(CardPackData data) {
		cardPackData = data;

		cardPackType = GetCardPackType();

		Sprite[] loadedCard = Resources.LoadAll<Sprite> ("Images/InRoom/CardImages/"+cardPackType.ToString());
		// The sprite index depends on the pack type; the loaded sheet needs more entries than that
		// index, for example at least 52 for the default of 51.
		int index = 51;
		if(cardPackType == CardPackType.Animal)
		{
			index = 25;
		}
		else if(cardPackType == CardPackType.Myth)
		{
			index = 10;
		}
		else if(cardPackType == CardPackType.Fantasy)
		{
			index = 11;
		}
		cardImage.sprite = loadedCard[index];

		// IsUsed == 1 marks the active pack: it shows the checker and the active background, and
		// the status arrow is hidden.
		if(data.IsUsed ==1)
		{
			titleChecker.enabled = true;
			bg.sprite = activeBGRes;
			statusImage.enabled = false;
		}
		else
		{
			titleChecker.enabled = false;
			bg.sprite = BGRes;
			statusImage.enabled = true;
		}

		titleText.text = data.productName.Replace(" Card Pack", string.Empty).ToUpper();
		coinValue.text = data.rewardCoinBonus.ConvertDisplayNumber();
		bonusCoins.text = StringDataManager.GetString("OTHER", "STORE_BONUS").ToUpper() + " " + StringDataManager.GetString("OTHER", "COINS").ToUpper();

		if(data.SecondsLeft > 0)
		{
			titleBG.sprite = standardTitleBGRes;

			// Stopping first keeps repeated SetData calls from running two countdowns on the same
			// label.
			StopAllCoroutines();
			StartCoroutine(UpdateTime(data.SecondsLeft));
			buyText.text = StringDataManager.GetString("CARDPACK", "BUY AGAIN");
			buyText.color = orangeColor;
			priceText.color = orangeColor;
			statusImage.sprite = useArrowRes;

		}
		else
		{
			titleBG.sprite = saleTitleBGRes;
			productName.text = StringDataManager.GetString("CARDPACK", "30 DAYS DURATION");
			buyText.text = StringDataManager.GetString("CARDPACK", "BUY NOW");
			buyText.color = Color.green;
			priceText.color = Color.green;
			if(cardPackType != CardPackType.Standard)
			{
				statusImage.sprite = previewArrowRes;
			}
		}

		// This comes after the sale branch, so Standard always ends up with the standard title
		// background even when it has no time left.
		if(cardPackType == CardPackType.Standard)
		{
			titleBG.sprite = standardTitleBGRes;
			productName.text = StringDataManager.GetString("CARDPACK", "UNLIMITED");
		}

		priceText.text = data.priceCurrency + " " + data.priceSale.ConvertDisplayNumberForComma();
	}

	/// <summary>
	/// Each run shows the time, waits one second, counts down by one and starts a fresh copy. For
	/// example, 2 shows "2 Left" and then "1 Left"; when the count reaches 0 the label is cleared
	/// and the popup reloads.
	/// </summary>
	IEnumerator UpdateTime(long leftTime)
	{
		productName.text = leftTime.TimeLeftToString() + " Left";
		yield return new WaitForSeconds(1f);
		leftTime--;
		if(leftTime > 0)
		{
			StopAllCoroutines();
			StartCoroutine(UpdateTime(leftTime));
		}
		else
		{
			productName.text = string.Empty;
			popup.Show();
		}
	}

	private CardPackType GetCardPackType()
	{
		CardPackType cardPackType = CardPackType.Standard;
		// Checks the enum values in declaration order up to Null. The first name found in
		// productName wins, and Standard is used when none matches.
		for(CardPackType i = CardPackType.Standard; i < CardPackType.Null; i ++)
		{
			if(cardPackData.productName.Contains(i.ToString()))
			{
				cardPackType = i;
				break;
			}
		}
		return cardPackType;
	}

	public void OnSelectItem()
	{
		SoundManager.instance.PlayButtonSound();
		// select
		if(cardPackType == CardPackType.Standard || cardPackData.SecondsLeft > 0)
		{
			popup.OnSelectItem(cardPackType);
			// The checker doubles as the selected flag, so activation is sent only when the pack
			// was not already selected; the popup's load calls this for the used pack after
			// SetData has set the checker, so no request is sent then.
			if(!titleChecker.enabled)
			{
				ani.Play("CardPackCardAni");
				titleChecker.enabled = true;
				bg.sprite = activeBGRes;
				statusImage.enabled = false;

				ServerManager.Instance.SendProtocol(new ActivateCardPack(OnActivateCardPack, cardPackData.productKey));
			}
		}
		else
		{
			// preview
			popup.ShowPreview(cardPackType, cardPackData);
		}
	}

	public void OnActivateCardPack(ActivateCardPackData data)
	{
        // The type name is the same string used as the card image resource folder.
        GlobalVariables.cardImageName = cardPackType.ToString();

        SpecialEventController.Instance.SetCardPackIcon(data.ProductKey);
	}

	public void UnSelectItem()
	{
		// The unselect animation plays only for an item that was selected; the visual reset
		// happens either way.
		if(titleChecker.enabled)
		{
			ani.Play("CardPackUnSelection");
		}
		titleChecker.enabled = false;
		bg.sprite = BGRes;
		statusImage.enabled = true;
	}

	public void BuyPurchase()
	{
		SoundManager.instance.PlayButtonSound();
		popup.BuyPurchase(cardPackData);
	}
}
