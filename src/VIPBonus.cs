/*
 * Shows the VIP bonus panel. Show activates it and writes localized names and descriptions for the
 * purchase, free-coin, experience and welcome-back bonuses, then fills their values. Grade 0 users
 * see only the plain bonus phrases, with all four medals hidden. VIP users get the percentages and
 * the welcome-back amount from the vipGradeInfo entry for their grade, and their grade's medal on
 * all four rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPBonus : MonoBehaviour
{
    public Text mainInfoText;
    public Text subInfoText;

    public Text purchaseBonusName;
    public Text purchaseBonusValue;
    public Image purchasemedal;
    public Text purchaseBonusInfoText;

    public Text freeCoinsBonusName;
    public Text freeCoinsBonusValue;
    public Image freeCoinsmedal;
    public Text freeCoinsBonusInfoText;

    public Text expBonusName;
    public Text expBonusValue;
    public Image expmedal;
    public Text expBonusInfoText;

    public Text welcombackBonusName;
    public Text welcombackBonusValue;
    public Image welcombackmedal;
    public Text welcombackBonusInfoText;

    ///////////////////////////////////////////////////////////////////////

    public void Show(GetVipLoungeData data)
    {
        gameObject.SetActive(true);

        mainInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_INFO");
        subInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_SUBINFO");

        purchaseBonusName.text = StringDataManager.GetString("VIP", "VIP_BONUS_PURCHASE_NAME");
        purchaseBonusInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_PURCHASE_INFO");

        freeCoinsBonusName.text = StringDataManager.GetString("VIP", "VIP_BONUS_FREECOIN_NAME");
        freeCoinsBonusInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_FREECOIN_INFO");

        expBonusName.text = StringDataManager.GetString("VIP", "VIP_BONUS_EXP_NAME");
        expBonusInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_EXP_INFO");

        welcombackBonusName.text = StringDataManager.GetString("VIP", "VIP_BONUS_WELCOMBACK_NAME");
        welcombackBonusInfoText.text = StringDataManager.GetString("VIP", "VIP_BONUS_WELCOMBACK_INFO");

        //
        string dPurchase = StringDataManager.GetString("VIP", "VIP_BONUS_MORECOIN");
        string dExp = StringDataManager.GetString("VIP", "VIP_BONUS_MOREEXP");
        string dWelcomback = StringDataManager.GetString("VIP", "VIP_BONUS_COINBONUS");
        string dCoin = StringDataManager.GetString("OTHER", "COIN");

        // Grade 0 shows the bonus phrases without numbers. The free-coin row reuses the purchase
        // phrase.
        if (data.user.vip.grade == 0)
        {
            purchaseBonusValue.text = dPurchase;
            freeCoinsBonusValue.text = dPurchase;
            expBonusValue.text = dExp;
            welcombackBonusValue.text = dWelcomback;
            purchasemedal.gameObject.SetActive(false);
            freeCoinsmedal.gameObject.SetActive(false);
            expmedal.gameObject.SetActive(false);
            welcombackmedal.gameObject.SetActive(false);
        }
        else
        {
            // If no entry matches the grade, the value texts keep whatever they showed before.
            // Example: buyCoinAddBonus 20 gives "+20% " followed by the purchase phrase.
            for (int i = 0; i < data.vipGradeInfo.Length; i++)
            {
                if (data.vipGradeInfo[i].grade == data.user.vip.grade)
                {
                    purchaseBonusValue.text = "+" + data.vipGradeInfo[i].buyCoinAddBonus + "% " + dPurchase;
                    freeCoinsBonusValue.text = "+" + data.vipGradeInfo[i].freeCoinAddBonus + "% " + dPurchase;
                    expBonusValue.text = "+" + data.vipGradeInfo[i].expBonus + "% " + dExp;
                    // The welcome-back amount is formatted by ConvertDisplayNumber and followed by
                    // the localized coin word.
                    welcombackBonusValue.text = CapsaUtilities.ConvertDisplayNumber(data.vipGradeInfo[i].wellcomeBackBonus) + " " + dCoin;
                    break;
                }
            }

            
            purchasemedal.gameObject.SetActive(true);
            freeCoinsmedal.gameObject.SetActive(true);
            expmedal.gameObject.SetActive(true);
            welcombackmedal.gameObject.SetActive(true);

            // Same grade-to-medal index as GradeInfo. Example: grade 50 picks index 4, and grade
            // 10 picks index 0.
            int midx = (int)(data.user.vip.grade * 0.1f) - 1;
            purchasemedal.sprite = SpriteResourceManager.Instance.vipMedalList[midx];
            freeCoinsmedal.sprite = SpriteResourceManager.Instance.vipMedalList[midx];
            expmedal.sprite = SpriteResourceManager.Instance.vipMedalList[midx];
            welcombackmedal.sprite = SpriteResourceManager.Instance.vipMedalList[midx];
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
