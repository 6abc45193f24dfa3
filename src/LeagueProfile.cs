/*
 * Fills the player's league profile card from one MyRank record and then activates it. Text fields
 * get the grade title, rank, reward ratio and a top-percent figure, and the grade code picks the
 * frame and the icon, text and line sprites. The zone thresholds rp, gp and ep feed both the zone
 * labels and a progress slider. The mypos value chooses which one of the red, yellow or green
 * sliders is visible and what range it covers. The displayType value chooses which bars and zone
 * labels appear and how wide the yellow bar is.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LeagueProfile : MonoBehaviour
{
    public Text gradeText;
    public Text rankText;
    public Text topText;
    public Text bonusText;
    public Text rewardText;
    public Slider yellowProgress;
    public Slider redProgress;
    public Slider greenProgress;
    public Text myYellowPoint;
    public Text myRedPoint;
    public Text myGreenPoint;
    public RawImage photo;
    public Image frame;
    public Text redZone;
    public Text yellowZone;
    public Text greenZone;
    public Text promoteText;
    public GameObject redBar;
    public GameObject yellowBar;
    public GameObject greenBar;

    public Image icon;
    public Image text;
    public Image line;

    /// <summary>
    /// iconList, textList and lineList are indexed in parallel by the same grade index, so each
    /// needs an entry for every grade in use.
    /// </summary>
    public List<Sprite> iconList;
    public List<Sprite> textList;
    public List<Sprite> lineList;

    public void Show(GetLeagueLoungeData.MyRank data)
    {
        gradeText.text = data.grade.title.ToUpper();
        rankText.text = CapsaUtilities.GetRankNumberText(data.rank);
        bonusText.text = StringDataManager.GetString("OTHER", "STORE_BONUS").ToUpper();
        rewardText.text = data.grade.rewardRatio + "%";

        // A rank of zero or less leaves the top-percent label blank.
        if (data.rank > 0)
        {
            float top;
            // Rank over the grade's player count as a percentage, e.g. rank 5 of 200 gives 2.5 and
            // the label "(Top2.5%)".
            top = ((float)data.rank / (float)data.grade.totalPlayer) * 100;
            topText.text = "(Top" + top.ToString("#.##") + "%)";
        }
        else
        {
            topText.text = string.Empty;
        }

        // The same point total goes into all three labels, so whichever slider is shown carries
        // it.
        myYellowPoint.text = CapsaUtilities.ConvertDisplayNumber(data.point);
        myRedPoint.text = CapsaUtilities.ConvertDisplayNumber(data.point);
        myGreenPoint.text = CapsaUtilities.ConvertDisplayNumber(data.point);
        photo.texture = ServerManager.Instance.PlayerPhoto;

        // With grade code zero, the frame and grade sprites keep whatever they showed before.
        if (data.grade.code > 0)
        {
            int index = CapsaUtilities.GetLeagueFrameIndex(data.grade.code, data.division);
            frame.sprite = SpriteResourceManager.Instance.leagueFrameList[index];

            // Grade codes step by ten, e.g. code 20 gives index 1 into the three sprite lists.
            index = (data.grade.code / 10) - 1;
            icon.sprite = iconList[index];
            text.sprite = textList[index];
            line.sprite = lineList[index];
        }

        redZone.text = CapsaUtilities.ConvertDisplayNumber(data.grade.zone.rp);
        yellowZone.text = CapsaUtilities.ConvertDisplayNumber(data.grade.zone.gp);
        greenZone.text = CapsaUtilities.ConvertDisplayNumber(data.grade.zone.ep);

        // The red range runs from zero up to the rp threshold.
        if (data.grade.zone.mypos == "relegation")
        {
            redProgress.gameObject.SetActive(true);
            yellowProgress.gameObject.SetActive(false);
            greenProgress.gameObject.SetActive(false);

            redProgress.minValue = 0;
            redProgress.maxValue = (float)data.grade.zone.rp;
            redProgress.value = (float)data.point;

            promoteText.text = StringDataManager.GetString("LEAGUE", "PROFILE_RELEGATION");
            promoteText.color = Color.red;
        }
        else if (data.grade.zone.mypos == "safe")
        {
            redProgress.gameObject.SetActive(false);
            yellowProgress.gameObject.SetActive(true);
            greenProgress.gameObject.SetActive(false);
            // When a threshold is zero or less, the yellow range falls back, e.g. rp 0, gp 0 and
            // ep 5000 give a range of 0 to 5000.
            if (data.grade.zone.rp > 0)
            {
                yellowProgress.minValue = (float)data.grade.zone.rp;
            }
            else
            {
                yellowProgress.minValue = 0;
            }

            if (data.grade.zone.gp > 0)
            {
                yellowProgress.maxValue = (float)data.grade.zone.gp;
            }
            else
            {
                yellowProgress.maxValue = (float)data.grade.zone.ep;
            }

            yellowProgress.value = (float)data.point;

            promoteText.text = StringDataManager.GetString("LEAGUE", "PROFILE_SAFETY");
            promoteText.color = Color.yellow;
        }
        else // Promote
        {
            redProgress.gameObject.SetActive(false);
            yellowProgress.gameObject.SetActive(false);
            greenProgress.gameObject.SetActive(true);
            greenProgress.minValue = (float)data.grade.zone.gp;
            greenProgress.maxValue = (float)data.grade.zone.ep;
            greenProgress.value = (float)data.point;

            promoteText.text = StringDataManager.GetString("LEAGUE", "PROFILE_PROMOTION");
            promoteText.color = Color.green;
        }

        // The yellow bar widens as fewer of the red and green bars are shown: 132 with both, 176
        // with one and 220 with neither. A displayType that matches none of the four codes leaves
        // the bars and labels as they were.
        if (data.grade.zone.displayType == "RSPS0010")
        {
            redBar.SetActive(true);
            greenBar.SetActive(true);
            yellowBar.GetComponent<LayoutElement>().preferredWidth = 132;

            redZone.gameObject.SetActive(true);
            yellowZone.gameObject.SetActive(true);
            greenZone.gameObject.SetActive(true);
        }
        else if (data.grade.zone.displayType == "RSPS0020")
        {
            redBar.SetActive(true);
            greenBar.SetActive(false);
            yellowBar.GetComponent<LayoutElement>().preferredWidth = 176;

            redZone.gameObject.SetActive(false);
            yellowZone.gameObject.SetActive(false);
            greenZone.gameObject.SetActive(true);
        }
        else if (data.grade.zone.displayType == "RSPS0030")
        {
            redBar.SetActive(false);
            greenBar.SetActive(false);
            yellowBar.GetComponent<LayoutElement>().preferredWidth = 220;

            redZone.gameObject.SetActive(false);
            yellowZone.gameObject.SetActive(false);
            greenZone.gameObject.SetActive(true);
        }
        else if (data.grade.zone.displayType == "RSPS0040")
        {
            redBar.SetActive(false);
            greenBar.SetActive(true);
            yellowBar.GetComponent<LayoutElement>().preferredWidth = 176;
            
            redZone.gameObject.SetActive(false);
            yellowZone.gameObject.SetActive(true);
            greenZone.gameObject.SetActive(true);
        }

        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
