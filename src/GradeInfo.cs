/*
 * Fills the VIP grade card for one user. Grade 0 gets a language-specific banner and no grade
 * text; other grades get a progress bar, the current and next medal and a title. Both paths end by
 * writing either the points still needed for the next grade or, at grade 80, the top-grade text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GradeInfo : MonoBehaviour
{
    public Text gradeText;
    public Image curMedal;
    public Image nextMedal;
    public Slider progressBar;
    public Text infoText;
    public Image nonVipBanner;

    public Sprite nonVipCn;
    public Sprite nonVipId;


    public void SetGradeInfo(GetVipLoungeData.User.Vip gradeInfo)
    {
        // non vip일 때
        if (gradeInfo.grade == 0)
        {
            // For languages other than CN and ID, the banner keeps whatever sprite it already had.
            if (StringDataManager.ActiveLanguages == Languages.CN)
            {
                nonVipBanner.sprite = nonVipCn;
            }
            else if (StringDataManager.ActiveLanguages == Languages.ID)
            {
                nonVipBanner.sprite = nonVipId;
            }

            nonVipBanner.gameObject.SetActive(true);
            
            gradeText.text = string.Empty;
        }
        else
        {
            nonVipBanner.gameObject.SetActive(false);

            //  grade bar
            if (gradeInfo.point == 0 || gradeInfo.max == 0)
            {
                progressBar.value = 0.0f;
            }
            else
            {
                progressBar.value = (float)gradeInfo.point / (float)gradeInfo.max;
            }

            // medal
            int medalIdx = (int)(gradeInfo.grade * 0.1f) - 1;
            curMedal.sprite = SpriteResourceManager.Instance.vipMedalList[medalIdx];

            // 다음 등급 medal
            if (medalIdx < 7)
            {
                nextMedal.sprite = SpriteResourceManager.Instance.vipMedalList[medalIdx + 1];
            }
            else
            {
                nextMedal.gameObject.SetActive(false);
            }
            
            // text
            gradeText.text = gradeInfo.title + " " + StringDataManager.GetString("VIP", "VIP_INFO_GRADE");
        }

        // Example: max 5000 and point 3200 give 1800, formatted by ConvertDisplayNumberForComma
        // and placed into the format string with nextGradeTitle.
        long nextP = gradeInfo.max - gradeInfo.point;
        string nextFormat = StringDataManager.GetString("VIP", "VIP_INFO_NEXTGRADE");
        if (gradeInfo.grade == 80)
            infoText.text = StringDataManager.GetString("VIP", "HIGHEST VIP GRAD");
        else
            infoText.text = string.Format(nextFormat, CapsaUtilities.ConvertDisplayNumberForComma(nextP), gradeInfo.nextGradeTitle);
    }
}
