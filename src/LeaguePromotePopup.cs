/*
 * Fills a promotion reward popup from one promote record: the new league icon beside the one below
 * it, and either a prize block with total and promotion bonus or a free-spin block. Show sets the
 * fixed strings, and SetData activates the object itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaguePromotePopup : Popup
{
    public GameObject prize;
    public GameObject nonPrize;

    public Text Title;
    public Text Info;
    public Text Noti;

    public Text prizeTotal;
    public Text prizeBonus;
    public Text nonPrizeBonus;
    public Text continueText;

    public Image promotedIcon;
    public Image promotedIconChanged;

    public Sprite unrankIcon;

    public override void Show()
    {
        Title.text = StringDataManager.GetString("LEAGUE", "CONGRATULATIONS");
        Noti.text = StringDataManager.GetString("Popups", "GIFT DELIVERED");
        // Noti is also cleared by SetData in the no-bonus case, so calling Show after SetData
        // brings the notice text back.
        continueText.text = StringDataManager.GetString("POPUPS", "RESTRICT_OK");
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void SetData(SpecialEventData.PopupData.League.Promote data)
    {
        gameObject.SetActive(true);

        // With a grade of zero or less, the icons and Info keep whatever they showed before.
        if(data.grade > 0)
        {
            int index = data.grade / 10 -1;
            promotedIcon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            
            // The earlier icon is the next lower slot: grade 20 gives index 1 and shows slot 0,
            // while grade 10 gives index 0, which has no lower slot, so the unranked icon is used.
            if(index > 0)
            {
                promotedIconChanged.sprite = SpriteResourceManager.Instance.leagueIconList[index - 1];
            }
            else
            {
                promotedIconChanged.sprite = unrankIcon;
            }
            string str = StringDataManager.GetString("LEAGUE", "ADVANCED LEAGUE");
            Info.text = string.Format(str, (LeagueGrade)data.grade);

        }

       
        //Bonus
        if (data.bonus > 0)
        {
            prize.SetActive(true);
            nonPrize.SetActive(false);
            // The total adds the VIP bonus to the base bonus, so 1000 and 200 pass 1200 to the
            // comma formatter.
            prizeTotal.text = StringDataManager.GetString("LEAGUE", "TOTAL")  + " " + CapsaUtilities.ConvertDisplayNumberForComma(data.bonus + data.vipBous);
            string str = StringDataManager.GetString("LEAGUE", "PROMOTION PRIZE");
            string total = CapsaUtilities.ConvertDisplayNumberForComma(data.bonus);
            // The prize line and amount are shown in the bonus label, beside the total set just above.
            prizeBonus.text = str + "\n" + total;

        }
        else
        {
            prize.SetActive(false);
            nonPrize.SetActive(true);
            string str = StringDataManager.GetString("LEAGUE", "FREE SPIN");
            nonPrizeBonus.text = string.Format(str, data.bonusRatio);
            Noti.text = string.Empty;
        }
    }

    public void Close()
    {
        Hide();
    }

    public void OnContinue()
    {
        SoundManager.instance.PlayButtonSound();
        Close();
    }
}
