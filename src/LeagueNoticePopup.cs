/*
 * Shows a popup comparing the player's league standing before and after, with icon, league name
 * and rank on each side. SetData fills both sides, then picks promoted, relegated or rank-change
 * styling by comparing grade codes first and ranks second, and starts RankAnimation to count the
 * rank text between the two values. Every call to SetData also starts HideDelay, so the popup
 * hides itself five seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LeagueNoticePopup : Popup
{
    public Text promotedText;

    public Image beforeIcon;
    public Text beforeGrageText;

    public Image icon;
    public Text grageText;
    public Text rankText;

    public Image arrow;

    public Animator ani;
    public Sprite arrowUp;
    public Sprite arrowDown;

    public Sprite unrankerRes;

    /// <summary>
    /// Number of steps RankAnimation splits a rank change into; it is also the loop bound, compared
    /// as a float.
    /// </summary>
    private float division = 5f;

    public override void Hide()
    {
        base.Hide();
    }

    public override void Show()
    {
        base.Show();
    }

    public void SetData(GetMyLeagueInfoData before, GetMyLeagueInfoData current)
    {
        Debug.Log("bebore: " + before.grade.code + " rank: " + before.rank);
        Debug.Log("current: " + current.grade.code + " rank: " + current.rank);
        int index = 0;
        // Grade codes above zero map to an icon slot by tens: code 30 gives index 30 / 10 - 1 = 2.
        // A code of zero or less uses the unranked sprite and name instead.
        if (before.grade.code > 0)
        {
            index = before.grade.code / 10 - 1;
            beforeIcon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            beforeGrageText.text = ((LeagueGrade)before.grade.code).ToString().ToUpper() + " LEAGUE";        
        }
        else
        {
            beforeIcon.sprite = unrankerRes;
            beforeGrageText.text = LeagueGrade.Unranked.ToString().ToUpper() + " LEAGUE";     
        }

        if (current.grade.code > 0)
        {
            index = current.grade.code / 10 - 1;
            icon.sprite = SpriteResourceManager.Instance.leagueIconList[index];
            grageText.text = ((LeagueGrade)current.grade.code).ToString().ToUpper() + " LEAGUE";        
        }
        else
        {
            icon.sprite = unrankerRes;
            grageText.text = LeagueGrade.Unranked.ToString().ToUpper() + " LEAGUE";          
        }

        // This is the final rank; the rank-change branches below overwrite it at once with the
        // start value through RankAnimation.
        rankText.text = CapsaUtilities.GetRankNumberText(current.rank);
        // Grade comparison takes priority: ranks are only compared when both grade codes match.
        if (current.grade.code > before.grade.code)
        {
            promotedText.text = StringDataManager.GetString("LEAGUE", "PROMOTED") + "!";
            promotedText.color = Color.green;
            arrow.enabled = true;
            arrow.sprite = arrowUp;
            ani.Play("LeagueGradeUp");
        }
        else if(current.grade.code < before.grade.code)
        {
            promotedText.text = StringDataManager.GetString("LEAGUE", "RELEGATE") + "!";
            promotedText.color = Color.red;
            arrow.enabled = true;
            arrow.sprite = arrowDown;
            ani.Play("LeagueGradeDown");
        }
        else
        {
            promotedText.text = string.Empty;

            // A before-rank of zero is replaced with one ten places lower, so the popup animates
            // an improvement: current rank 7 gives a start of 17 and the up arrow.
            if(before.rank == 0)
            {
                before.rank = current.rank + 10;
            }

            // A larger rank number is the lower position, so it gets the down arrow.
            if(current.rank > before.rank)
            {
                arrow.enabled = true;
                arrow.sprite = arrowDown;
                StartCoroutine(RankAnimation(before.rank, current.rank));
                ani.Play("LeagueRankUpDown");
            }
            else if(current.rank < before.rank)
            {
                arrow.enabled = true;
                arrow.sprite = arrowUp;
                StartCoroutine(RankAnimation(before.rank, current.rank));
                ani.Play("LeagueRankUpDown");
            }
            else
            {
                arrow.enabled = false;
            }
        }

        StartCoroutine(HideDelay());
    }

    /// <summary>
    /// Waits 0.5 s, then counts the rank text from before to cur in division steps 0.1 s apart,
    /// clamping at cur and ending on cur. Downward, before 17 and cur 7 step by 3.4: 13.6, 10.2,
    /// then 6.8 clamped to 7, shown as 13, 10, 7, 7, 7. Upward the step is cur / division: before 3
    /// and cur 8 step by 1.6, shown as 4, 6, 7, 8, 8.
    /// </summary>
    private IEnumerator RankAnimation(float before, float cur)
    {
        rankText.text = CapsaUtilities.GetRankNumberText((int)before);

        yield return new WaitForSeconds(0.5f);

        if (before > cur)
        {
            float div = before / division;
            for (int i = 0; i < division; i++)
            {
                before -= div;
                if (before < cur)
                {
                    before = cur;
                }
                rankText.text = CapsaUtilities.GetRankNumberText((int)before);

                yield return new WaitForSeconds(0.1f);
            }
            rankText.text = CapsaUtilities.GetRankNumberText((int)cur);
        }
        else
        {
            float div = cur / division;
            for (int i = 0; i < division; i++)
            {
                before += div;
                if (before > cur)
                {
                    before = cur;
                }
                rankText.text = CapsaUtilities.GetRankNumberText((int)before);
                yield return new WaitForSeconds(0.1f);
            }
            rankText.text = CapsaUtilities.GetRankNumberText((int)cur);
        }      
    }

    private IEnumerator HideDelay()
    {
        yield return new WaitForSeconds(5f);
        Hide();
    }
}
