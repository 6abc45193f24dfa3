/*
 * Drives one owned-property tile on a profile screen, its tooltip, and the sale of that property
 * through the server. Initialize fills the tile from PropertyDataManager and the string tables. It
 * must run before any click, because it caches the RectTransform that tooltip placement reads.
 * Property_Click opens the tooltip and records this tile as the ProfileScene's CurrentItem.
 * OnSellButtonClick sends the sale, and HandleSellProperty applies the new balance from the server
 * and decrements that recorded item. Quantity is the shared count that DecreaseItem lowers until
 * the tile hides itself.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ProfilePropertyItem : MonoBehaviour
{
    public Image PropertyImage;
    public Text SellingPriceText;
    public GameObject WonIcon;

    public GameObject PropertyNumber;
    public Text PropertyNumberText;

    public GameObject TooltipRoot;
    public RectTransform TooltipBG;
    public Image TooltipIcon;
    public Text TooltipSellPrice;
    public Text TooltipName;
    public Text TooltipDescription;
    public Button TooltipSellButton;
    public Text TooltipSellButtonText;

    private RectTransform rectTransform;

    public int ID;
    public long Price;
    public int Quantity;

    /// <summary>
    /// propertyNumber is the owned count. The badge shows only for counts above 1, though its text
    /// is always set. When isFriend is true the sell button is hidden, so the tooltip offers no
    /// sale.
    /// </summary>
    public void Initialize( int id, int propertyNumber, bool isFriend )
    {
        if (isFriend == true)
        {
            TooltipSellButton.gameObject.SetActive(false);
        }
        ID = id;
        Quantity = propertyNumber;
        if ( propertyNumber > 1 )
        {
            PropertyNumber.SetActive( true );
        }
        else
        {
            PropertyNumber.SetActive( false );
        }

        PropertyNumberText.text = propertyNumber.ToString();
        PropertyData propertydata = PropertyDataManager.Data[ID];

		TooltipName.text = StringDataManager.GetString("PROPERTY", "PROP" + ID + "_NAME");

        PropertyImage.sprite = Resources.Load<Sprite>("Images/Property Icons/prop" + propertydata.ImageCode);
        TooltipIcon.sprite = Resources.Load<Sprite>("Images/Property Icons/prop" + propertydata.ImageCode);

        Price = propertydata.Price;
        Debug.Log("ID: " + propertydata.PropertyID.ToString() + " - " + Price.ToString());
        // A catalogue price of 0 shows WonIcon instead of a price and leaves Price at 0. Otherwise
        // Price is replaced by CapsaUtilities.CalculatePropertySellPrice, so after Initialize it
        // holds the sell price rather than the catalogue price.
        if(Price == 0)
        {
            SellingPriceText.gameObject.SetActive(false);
            WonIcon.SetActive(true);
            SellingPriceText.text = string.Format("{0}", 0);
            TooltipSellPrice.text = string.Format("{0}", 0);
        }
        else
        {
            SellingPriceText.gameObject.SetActive(true);
            WonIcon.SetActive(false);

            Price = CapsaUtilities.CalculatePropertySellPrice(propertydata);
            string strPrice = CapsaUtilities.ConvertDisplayNumberForComma(Price);
            SellingPriceText.text = strPrice;
            TooltipSellPrice.text = strPrice;
        }
        TooltipDescription.text = StringDataManager.GetString("PROPERTY", "PROP" + ID + "_DESC");
        rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Picks the tooltip's horizontal offset from this tile's anchored x. At or below 80 it shifts
    /// right by 155, up to 300 it is centred, and beyond that it shifts left by 155. For example, x
    /// = 250 gives 0 and x = 420 gives -155; y is kept.
    /// </summary>
    private void SetTooltipBGPostion()
    {
        if (this.rectTransform.anchoredPosition.x <= 80)
        {
            this.TooltipBG.anchoredPosition = new Vector2(155, this.TooltipBG.anchoredPosition.y); ;
        }
        else if (this.rectTransform.anchoredPosition.x <= 300)
        {
            this.TooltipBG.anchoredPosition = new Vector2(0, this.TooltipBG.anchoredPosition.y); ;
        }
        else
        {
            this.TooltipBG.anchoredPosition = new Vector2(-155, this.TooltipBG.anchoredPosition.y); ;
        }
    }

    public void Property_Click()
    {
        SoundManager.instance.PlayButtonSound();
        TooltipRoot.SetActive(true);
        // Moves the tooltip four levels up the hierarchy so it is no longer laid out inside this
        // tile; OnCloseTooltip, OnSellButtonClick and HandleSellProperty parent it back to this
        // tile.
        this.TooltipRoot.transform.SetParent(this.transform.parent.parent.parent.parent);
        SetTooltipBGPostion();
		this.TooltipSellButtonText.text = StringDataManager.GetString("POPUPS", "PROPERTY_SELL");

        if ((SceneManager.CurrentScene).GetType() == typeof(ProfileScene))
        {
            (SceneManager.CurrentScene as ProfileScene).CurrentItem = this;
        }
    }   

    public void OnCloseTooltip()
    {
        TooltipRoot.SetActive(false);
        this.TooltipRoot.transform.SetParent(this.transform);
    }

    public void OnSellButtonClick()
    {
        SoundManager.instance.PlayButtonSound();
        PopupManager.Instance.ShowPopup("LoadingTransactionPopup");
        // The handler is attached before the request is sent so it is in place when the reply
        // arrives. HandleSellProperty detaches it, giving one handling per click.
        ServerManager.Instance.OnSellProperty += HandleSellProperty;
        ServerManager.Instance.SellProperty(ID);

        this.TooltipRoot.SetActive(false);
        this.TooltipRoot.transform.SetParent(this.transform);
    }

    public void HandleSellProperty(string jsonData)
    {
        PopupManager.Instance.HidePopups("LoadingTransactionPopup");
        ServerManager.Instance.OnSellProperty -= HandleSellProperty;
        JObject jObject = JObject.Parse(jsonData);
        long inHandMoney = (long)jObject["InHandMoney"];

        ProfileScene currentScene = SceneManager.CurrentScene as ProfileScene;

        ServerManager.Instance.PlayerData.InHandMoney = inHandMoney;
        currentScene.InHandMoney.text = CapsaUtilities.ConvertDisplayNumber(inHandMoney);
        // {0:n0} groups thousands, so 1234567 shows as 1,234,567 under a comma-grouping culture.
        currentScene.CurrentCoins.text = string.Format("{0:n0}", inHandMoney);

        // Decrements the scene's CurrentItem, which Property_Click set to the tile whose tooltip
        // was opened.
        currentScene.CurrentItem.DecreaseItem();
        this.TooltipRoot.SetActive(false);
        this.TooltipRoot.transform.SetParent(this.transform);
    }

    public void DecreaseItem()
    {
        Quantity--;
        PropertyNumberText.text = Quantity.ToString();
        TooltipName.text = Quantity.ToString();
        // At zero the tile is hidden, and the profile scene's property tab handler runs again with
        // CheckProperty cleared.
        if (Quantity == 0)
        {
            this.gameObject.SetActive(false);
            ProfileScene currentScene = SceneManager.CurrentScene as ProfileScene;
            currentScene.CheckProperty = false;
            currentScene.PropertyTab_Click(false);
        }
    }
}
