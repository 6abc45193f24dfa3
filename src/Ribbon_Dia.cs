/// <summary>
/// Activates the ribbon and shows the offer's tagRefText as the sale label.
/// </summary>
public class Ribbon_Dia : RibbonBase
{
	public UnityEngine.UI.Text  saleText;
	
	public override void Show (GetLimitedOfferInfoData data)
	{
		base.Show (data);
		saleText.text = data.tagRefText;
	}
}
