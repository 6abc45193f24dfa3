/*
 * Labels a voucher type entry with localized text whose key is "VOUCHER_" followed by the enum
 * value's name. The click handler only checks whether the store scene is current.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreDiamondVoucherTypeObject : MonoBehaviour
{
    public void Init(VoucherType type)
    {
        this._voucherType = type;
        this._text.text = StringDataManager.GetString("OTHER", "VOUCHER_" + this._voucherType);
    }

    public void OnClick()
    {
        StoreScene storeScene = SceneManager.CurrentScene as StoreScene;
        if (storeScene == null)
        {
            return;
        }
    }

    [SerializeField]
    private Text _text;

    private VoucherType _voucherType;
}
