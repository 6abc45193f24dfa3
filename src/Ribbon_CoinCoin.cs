/// <summary>
/// After the base Show activates the ribbon, shows the COIN reward with a trailing plus and the
/// bonus, both formatted for display.
/// </summary>
public class Ribbon_CoinCoin : RibbonBase
{
	public UnityEngine.UI.Text valueText;

	public UnityEngine.UI.Text bonusText;

	public override void Show (GetLimitedOfferInfoData data)
	{
		base.Show (data);
		valueText.text = CapsaUtilities.ConvertDisplayNumber (data.GetRewardValue ("COIN")) + " +";
		bonusText.text = CapsaUtilities.ConvertDisplayNumber (data.GetBonus ());
	}
}
