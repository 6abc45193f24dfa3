/*
 * Fills a store entry for the item gameItemID from PropertyDataManager: its icon, localized title,
 * duration, description and price, plus the matching currency icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameItemsStoreObject : MonoBehaviour 
{
	public int gameItemID;
	public Image itemImg;
	public Text titleName;
	public Text useDay;
	public Text itemContent;
	public Text toolTipsText;
	public Text diaText;
	public Text coinText;
	public GameObject toolTips;
	public GameObject diaIcon;
	public GameObject coinIcon;

	// Use this for initialization
	void Start () 
	{

	}

	public void Init()
	{
		// Everything starts hidden, so an ID missing from the data leaves both icons and the
		// tooltip off and the texts unchanged.
		toolTips.SetActive(false);
		diaIcon.SetActive(false);
		coinIcon.SetActive(false);

		PropertyData pd;
		if(PropertyDataManager.Data.TryGetValue(gameItemID, out pd))
		{
			itemImg.sprite = Resources.Load ("Images/Property Icons/item" + pd.ImageCode, typeof(Sprite)) as Sprite;
			titleName.text = StringDataManager.GetString("PROPERTY", "GAMEITEM_TITLE"+pd.PropertyID);
			// Exactly 1 uses the singular day string; every other value, 0 included, uses the
			// plural.
			if(pd.UseDay == 1)
			{
				useDay.text = pd.UseDay + StringDataManager.GetString("PROPERTY", "GAMEITEM_DAY");
			} 
			else 
			{
				useDay.text = pd.UseDay + StringDataManager.GetString("PROPERTY", "GAMEITEM_DAYS");
			}
			itemContent.text = StringDataManager.GetString("PROPERTY", "GAMEITEM_CONTENT"+pd.PropertyID);
			diaText.text = pd.Price.ToString();
			coinText.text = pd.Price.ToString();

			// The same price is written to both texts, and only the icon for its type is shown:
			// diamond for Cash, coin otherwise.
			if(pd.PriceType == PriceTagType.Cash)
			{
				diaIcon.SetActive(true);
			} 
			else 
			{
				coinIcon.SetActive(true);
			}
		}
	}
}
