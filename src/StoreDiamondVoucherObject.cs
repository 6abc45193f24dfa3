/*
 * Shows a voucher's price and diamond count with thousands separators, so 50000 appears as
 * "50,000".
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreDiamondVoucherObject : MonoBehaviour
{
    public void Init(DiamondVoucherData data)
    {
        this._price.text = data.price.ToString("#,##0");
        this._diamonds.text = data.diamonds.ToString("#,##0");
    }

    [SerializeField]
    private Text _price;

    [SerializeField]
    private Text _diamonds;
}
