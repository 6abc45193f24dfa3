/*
 * Shows the coins granted for recovering from bankruptcy, with a breakdown into base help and the
 * optional VIP and league bonuses.
 */
using UnityEngine;
using UnityEngine.UI;
public class GetFreeCoinPopup : Popup 
{
	public Text tilte;
	public Text coin;
	public Text recovery;

	public override void Hide() 
	{
			base.Hide();
	}
	
	//-------------------------------------------------------------------------
	public override void Show()
	{
			base.Show();
	}

	public void SetData(FreeCoinsPopup.BankruptRecoveryCoinData data)
	{
		coin.text = CapsaUtilities.ConvertDisplayNumberForComma (data.TotalAmount);

		string bankruptHelper = CapsaUtilities.ConvertDisplayNumberForComma (data.BaseHelp);
		string text = "Bankrupt Helper Coin: " + bankruptHelper;
		// A bonus line is appended only when that bonus is positive.
		if (data.VipBonus > 0) {
			string VIPBonusStr = CapsaUtilities.ConvertDisplayNumberForComma (data.VipBonus);
			// Each bonus is shown as a percentage of the base help. For example, a VipBonus of 500
			// with a BaseHelp of 1000 gives "50%".
			string VIPBonusYizdStr = ((((float)data.VipBonus / (float)data.BaseHelp)*100f)).ToString() + "%";
			text = text + "\nVIP Bonus: " + VIPBonusStr + "(" + VIPBonusYizdStr + ")";
		}

		if (data.LeagueBonus > 0) {
			string LeagueBonusStr = CapsaUtilities.ConvertDisplayNumberForComma (data.LeagueBonus);
			string LeagueBonusYizdStr = ((((float)data.LeagueBonus / (float)data.BaseHelp)*100f)).ToString() + "%";
			text = text + "\nLeague Bonus: " + LeagueBonusStr + "(" + LeagueBonusYizdStr + ")";
		}
		recovery.text = text;
	}
}
