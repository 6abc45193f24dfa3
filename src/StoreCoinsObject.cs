/*
 * One coin pack entry in the store UI. Init copies a CoinData into private fields, loads the icon
 * by ID and fills the coin, price and discount texts. The getters then expose those values, and
 * discountedPrice is computed from price and percentage. OnClick moves a shared highlighter under
 * this entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreCoinsObject : MonoBehaviour
{
    public int storeID
    {
        get
        {
            return this._storeID;
        }
    }

    public int coins
    {
        get
        {
            return this._coins;
        }
    }

    public int originalPrice
    {
        get
        {
            return this._price;
        }
    }

    public int discountedPrice
    {
        get
        {
            // Rounds down: price 1000 at 15% gives 1000 * 0.85 = 850, and price 999 at 10% gives
            // 899.1, floored to 899. A zero or negative percentage returns the full price.
            if (this._discountPercentage > 0)
            {
                return Mathf.FloorToInt((float)this._price * (1f - (float)this._discountPercentage / 100f));
            }
            return this._price;
        }
    }

    public int discountPercentage
    {
        get
        {
            return this._discountPercentage;
        }
    }

    public void Init(CoinData coinData, RectTransform highlighter)
    {
        if (this._myRectTransform == null)
        {
            this._myRectTransform = base.GetComponent<RectTransform>();
        }
        this._highlighterRectTransform = highlighter;
        // storeID is zero-based while the icon path uses the one-based coinData.ID, so ID 3 gives
        // storeID 2 and the path "Images/Coins/Coins3".
        this._storeID = coinData.ID - 1;
        this._coins = coinData.coins;
        this._price = coinData.price;
        this._discountPercentage = coinData.discountPercentage;
        // Resources.Load returns null when no sprite exists at the path, which leaves the icon
        // empty.
        this._icon.sprite = (Resources.Load("Images/Coins/Coins" + coinData.ID, typeof(Sprite)) as Sprite);
        this._icon.SetNativeSize();
        this._coinsText.text = CapsaUtilities.ConvertDisplayNumber(this._coins) + " " + StringDataManager.GetString("OTHER", "COINS");
        // The original price and the discount bubble show only for a positive discount; prices get
        // group separators, so 12500 shows as "12,500".
        if (coinData.discountPercentage > 0)
        {
            this._originalPriceText.gameObject.SetActive(true);
            this._originalPriceText.text = this._price.ToString("#,##0");
            this._priceText.text = this.discountedPrice.ToString("#,##0");
            this._discountBubble.SetActive(true);
            this._discountText.text = this._discountPercentage + "%";
        }
        else
        {
            this._originalPriceText.gameObject.SetActive(false);
            this._priceText.text = this._price.ToString("#,##0");
            this._discountBubble.SetActive(false);
        }
    }

    public void OnClick()
    {
        StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
        if (storeScene != null)
        {
        }
        if (this._highlighterRectTransform != null)
        {
            // Puts the highlighter at this entry's x position with y fixed at 16; Init must have
            // run first because it caches this entry's RectTransform.
            this._highlighterRectTransform.localPosition = new Vector3(this._myRectTransform.localPosition.x, 16f, 0f);
        }
    }

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _coinsText;

    [SerializeField]
    private Text _originalPriceText;

    [SerializeField]
    private Text _priceText;

    [SerializeField]
    private GameObject _discountBubble;

    [SerializeField]
    private Text _discountText;

    private RectTransform _myRectTransform;

    private RectTransform _highlighterRectTransform;

    private int _storeID;

    private int _coins;

    private int _price;

    private int _discountPercentage;
}
