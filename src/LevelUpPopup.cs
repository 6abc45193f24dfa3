/*
 * Fills a level-up reward popup with reward, VIP bonus, total, level and titles; SetData activates
 * the object itself.
 */
using UnityEngine.UI;

public class LevelUpPopup : Popup
{
    public Text rewardText;
    public Text bonusText;
    public Text totalText;

    public Text levelText;

    public Text titleText;
    public Text subTitleText;
    public Text buttonText;
    public Text notiText;

    public void SetData(SpecialEventData.PopupData.LevelUPInfo.Info data)
    {
        gameObject.SetActive(true);

        UnityEngine.Debug.Log("Show");

        long total = data.reward.value + data.reward.vipBonus;

        // Several labels here are fixed English text, unlike the localized title and notice.
        rewardText.text = "Level up Reward: " + CapsaUtilities.ConvertDisplayNumberForComma(data.reward.value);
        string text = "VIP Bonus: {0}({1}%)";
        // VIP bonus as a percentage of the base reward, truncated to a whole number: value 1000
        // with bonus 55 gives 5.5, shown as 5%.
        float ratio = ((float)data.reward.vipBonus / (float)data.reward.value ) * 100;
        bonusText.text = string.Format(text, CapsaUtilities.ConvertDisplayNumberForComma(data.reward.vipBonus), ((int)ratio).ToString());
        totalText.text = "Total: " + CapsaUtilities.ConvertDisplayNumberForComma(total);

        levelText.text = data.level.ToString();

        titleText.text = StringDataManager.GetString("LEAGUE", "CONGRATULATIONS");
        subTitleText.text = "You've leveled up to " + data.level;
        buttonText.text = "Continue";
        notiText.text = StringDataManager.GetString("Popups", "GIFT DELIVERED");

    }

    /// <summary>
    /// Button handler that plays the click sound before hiding; Close hides without it.
    /// </summary>
    public void OKClick()
    {
        SoundManager.instance.PlayButtonSound();
        Hide();
        
    }

    public void Close()
    {
        Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }
}
