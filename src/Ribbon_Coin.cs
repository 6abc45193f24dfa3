/*
 * Shows the base ribbon for the offer, then puts the offer's tag text in saleText.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ribbon_Coin : RibbonBase
{
    public Text saleText;
    public override void Show(GetLimitedOfferInfoData data)
    {
        base.Show(data);
        saleText.text = data.tagRefText;
    }
}
