/*
 * One diamond pack entry in the store UI. Init keeps the DiamondData and fills the icon, diamond
 * count, price and bonus coin texts. Private builders produce those texts, and all of them reuse
 * one static StringBuilder. Each builder empties the shared buffer first and returns a new string,
 * so a returned string stays valid after the buffer is reused.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class StoreDiamondObject : MonoBehaviour
{
    public DiamondData data
    {
        get
        {
            return this._data;
        }
    }

    public void Init(DiamondData data, int iconIndex)
    {
        this._data = data;
        this._icon.sprite = (Resources.Load(this.GetIconPath(iconIndex), typeof(Sprite)) as Sprite);
        this._icon.SetNativeSize();
        this._diamondsText.text = this.diamondText;
        this._priceText.text = this.priceText;
        // The bonus row is hidden when bonusCoins is zero or negative; bonusCoinText is then an
        // empty string.
        this._bonusCoinsRoot.SetActive(this._data.bonusCoins > 0);
        this._bonusCoinsText.text = this.bonusCoinText;
    }

    public void OnClick()
    {
        StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
        if (storeScene == null)
        {
            return;
        }
    }

    private string GetIconPath(int iconIndex)
    {
        // Remove(0, Length) empties the shared builder before it is reused.
        StoreDiamondObject._stringBuilder.Remove(0, StoreDiamondObject._stringBuilder.Length);
        StoreDiamondObject._stringBuilder.Append("Images/Diamonds/topup_diamond");
        // The index is appended as digits, so index 2 gives "Images/Diamonds/topup_diamond2".
        StoreDiamondObject._stringBuilder.Append(iconIndex);
        return StoreDiamondObject._stringBuilder.ToString();
    }

    private string diamondText
    {
        get
        {
            StoreDiamondObject._stringBuilder.Remove(0, StoreDiamondObject._stringBuilder.Length);
            // 15000 diamonds becomes "15,000", followed by a space and the localized diamonds
            // word.
            StoreDiamondObject._stringBuilder.AppendFormat("{0:#,##0}", this._data.diamonds);
            StoreDiamondObject._stringBuilder.AppendFormat(" ", new object[0]);
            StoreDiamondObject._stringBuilder.AppendFormat(StringDataManager.GetString("OTHER", "DIAMONDS"), new object[0]);
            return StoreDiamondObject._stringBuilder.ToString();
        }
    }

    private string priceText
    {
        get
        {
            StoreDiamondObject._stringBuilder.Remove(0, StoreDiamondObject._stringBuilder.Length);
            StoreDiamondObject._stringBuilder.Append(StringDataManager.GetString("OTHER", "CURRENCY"));
            StoreDiamondObject._stringBuilder.Append(" ");
            // Shows up to three decimals with no trailing zeros: 1.5 shows "1.5", and 12000 shows
            // "12,000".
            StoreDiamondObject._stringBuilder.AppendFormat("{0:#,##0.###}", this._data.price);
            return StoreDiamondObject._stringBuilder.ToString();
        }
    }

    private string bonusCoinText
    {
        get
        {
            StoreDiamondObject._stringBuilder.Remove(0, StoreDiamondObject._stringBuilder.Length);
            if (this._data.bonusCoins > 0)
            {
                StoreDiamondObject._stringBuilder.Append(CapsaUtilities.ConvertDisplayNumber(this._data.bonusCoins));
                StoreDiamondObject._stringBuilder.Append(" ");
                StoreDiamondObject._stringBuilder.Append(StringDataManager.GetString("OTHER", "STORE_BONUS"));
            }
            return StoreDiamondObject._stringBuilder.ToString();
        }
    }

    [SerializeField]
    private Image _icon;

    [SerializeField]
    private Text _diamondsText;

    [SerializeField]
    private Text _priceText;

    [SerializeField]
    private GameObject _bonusCoinsRoot;

    [SerializeField]
    private Text _bonusCoinsText;

    /// <summary>
    /// Static, so all entries share this one buffer.
    /// </summary>
    private static StringBuilder _stringBuilder = new StringBuilder();

    private RectTransform _myRectTransform;

    private DiamondData _data;
}
