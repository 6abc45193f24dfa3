/*
 * Shows the VIP grade comparison table. Show activates it, localizes the header and grade-name
 * labels, then fills one row per vipGradeInfo entry. Each row list is indexed in step with
 * vipGradeInfo, so every list needs at least as many entries as the server sends. The user's own
 * grade row gets activeColor and a visible progress slider; the other rows alternate between two
 * colors and hide their slider.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VIPGrade : MonoBehaviour
{
    public Text VipBenefit;
    public Text ExpBonus;
    public Text VipRoom;
    public Text Purchase;
    public Text FreeCoin;
    public Text Welcomback;
    public Text Payback;
    public Text VipCS;

    public Text bronze;
    public Text silver;
    public Text gold;
    public Text platinum;
    public Text titanimum;
    public Text ruby;
    public Text diamond;
    public Text blackDiamond;

    public List<Image> backImageList;
    public List<Slider> sliderList;
    public List<Text> expTextList;
    public List<Text> roomTextList;
    public List<Text> purchaseTextList;
    public List<Text> freeTextList;
    public List<Text> welcomeTextList;
    public List<Text> paybackTextList;
    public List<Text> csTextList;

    /// <summary>
    /// normalColor1 colors even row indices, normalColor2 odd ones, and activeColor the user's
    /// grade row.
    /// </summary>
    public Color normalColor1;
    public Color normalColor2;
    public Color activeColor;

    //////////////////////////////

    public void Show( GetVipLoungeData data )
    {
        gameObject.SetActive(true);

        VipBenefit.text = StringDataManager.GetString("VIP", "VIP_GRADE_BENEFIT");
        ExpBonus.text = StringDataManager.GetString("VIP", "VIP_GRADE_EXP");
        VipRoom.text = StringDataManager.GetString("VIP", "VIP_GRADE_ROOM");
        Purchase.text = StringDataManager.GetString("VIP", "VIP_GRADE_PURCHASE");
        FreeCoin.text = StringDataManager.GetString("VIP", "VIP_GRADE_FREECOIN");
        Welcomback.text = StringDataManager.GetString("VIP", "VIP_GRADE_WELCOMEBACK");
        Payback.text = StringDataManager.GetString("VIP", "VIP_GRADE_PAYBACK");
        VipCS.text = StringDataManager.GetString("VIP", "VIP_GRADE_CS");
        bronze.text = StringDataManager.GetString("VIP", "VIP_GRADE_BRONZE");
        silver.text = StringDataManager.GetString("VIP", "VIP_GRADE_SILVER");
        gold.text = StringDataManager.GetString("VIP", "VIP_GRADE_GOLD");
        platinum.text = StringDataManager.GetString("VIP", "VIP_GRADE_PLATINUM");
        titanimum.text = StringDataManager.GetString("VIP", "VIP_GRADE_TITANIUM");
        ruby.text = StringDataManager.GetString("VIP", "VIP_GRADE_RUBY");
        diamond.text = StringDataManager.GetString("VIP", "VIP_GRADE_DIAMOND");
        blackDiamond.text = StringDataManager.GetString("VIP", "VIP_GRADE_BLACKDIAMOND");

        for (int i = 0; i < data.vipGradeInfo.Length; i++)
        {
            GetVipLoungeData.VipGradeInfo curInfo = data.vipGradeInfo[i];
            
            // Grade 0 never highlights a row, even when an entry has grade 0.
            if (data.user.vip.grade > 0 && curInfo.grade == data.user.vip.grade)
            {
                backImageList[i].color = activeColor;
                sliderList[i].gameObject.SetActive(true);

                //  grade bar
                sliderList[i].value = (float)data.user.vip.point / (float)data.user.vip.max;
            }
            else
            {
                if (i % 2 == 0)
                {
                    backImageList[i].color = normalColor1;
                }
                else
                {
                    backImageList[i].color = normalColor2;
                }

                sliderList[i].gameObject.SetActive(false);
            }

            expTextList[i].text = curInfo.expBonus.ToString() + "%";

            // A flag of 0 shows N, and any other value shows Y.
            if (curInfo.privateRoom == 0)
            {
                roomTextList[i].text = "N";
            }
            else
            {
                roomTextList[i].text = "Y";
            }

            purchaseTextList[i].text = curInfo.buyCoinAddBonus.ToString() + "%";

            freeTextList[i].text = curInfo.freeCoinAddBonus.ToString() + "%";

            // Welcome-back and payback amounts go through ConvertDisplayNumber, with "MAX" on a
            // second line.
            welcomeTextList[i].text = CapsaUtilities.ConvertDisplayNumber(curInfo.wellcomeBackBonus) + "\nMAX";

            paybackTextList[i].text = CapsaUtilities.ConvertDisplayNumber(curInfo.maxVipPayBack) + "\nMAX";

            // Uses the same vipCS flag that ChattingView.Setup reads for chat support; 0 shows N.
            if (curInfo.vipCS == 0)
            {
                csTextList[i].text = "N";
            }
            else
            {
                csTextList[i].text = "Y";
            }
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
