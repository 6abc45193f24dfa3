/*
 * Shows the paged tutorial and keeps its dots, arrows and title in step with the current page.
 * Show resets the panel to the first page's position and prepares every page. ResetPageIndicator,
 * which the pages call after each slide, records the current page and restyles the UI. The arrow
 * buttons forward to that page's PrevPage or NextPage.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialPopup : Popup
{
    public Text Title;
    public RectTransform TutorialPanel;
    public List<TutorialPage> Pages;
    public TutorialPage CurrentPage;
    public Image[] PageIndicator;
    public Image LeftArrow, RightArrow;

    public override void Show()
    {
        base.Show();
        ResetPageIndicator(0);
        // Starting anchor for page 0. Each later page sits a further 1000 units to the left of
        // this.
        TutorialPanel.anchoredPosition = new Vector2(-399.5f, 0);

        for (int t = 0; t < Pages.Count; t++)
        {
            Pages[t].SetUp();
        }
    }

    /// <summary>
    /// index must be valid for both PageIndicator and Pages.
    /// </summary>
    public void ResetPageIndicator(int index)
    {
        for (int t = 0; t < PageIndicator.Length; t++)
        {
            // Every dot is dimmed to alpha 100 first, then only the current dot is made opaque.
            PageIndicator[t].color = new Color32(255, 255, 255, 100);
        }

        PageIndicator[index].color = new Color32(255, 255, 255, 255);
        CurrentPage = Pages[index];

        // The title depends on the page: the last page gets special hands, index 2 hand rankings,
        // index 3 scoring, and any other page how to play. The last-page check comes first, so it
        // wins over 2 or 3. A dimmed arrow marks the end the player cannot go past.
        if (index == Pages.Count - 1)
        {
            Title.text = StringDataManager.GetString("TUTORIAL", "SPECIAL_HAND");
            LeftArrow.color = new Color32(255, 255, 255, 255);
            RightArrow.color = new Color32(255, 255, 255, 100);
        }
        else
        {
            if (index == 0)
            {
                LeftArrow.color = new Color32(255, 255, 255, 100);
                RightArrow.color = new Color32(255, 255, 255, 255);

            }
            else
            {
                LeftArrow.color = new Color32(255, 255, 255, 255);
                RightArrow.color = new Color32(255, 255, 255, 255);
            }

            if (index == 2)
            {
                Title.text = StringDataManager.GetString("TUTORIAL", "HAND_RANKINGS");
            }
            else if (index == 3)
            {
                Title.text = StringDataManager.GetString("TUTORIAL", "SCORING");
            }
            else
            {
                Title.text = StringDataManager.GetString("TUTORIAL", "HOW_TO_PLAY");
            }
        }
    }

    public void LeftButton_Click()
    {
        SoundManager.instance.PlayButtonSound();
        if (CurrentPage.PageNumber != 0)
        {
            CurrentPage.PrevPage();
        }
    }

    public void RightButton_Click()
    {
        SoundManager.instance.PlayButtonSound();
        if (CurrentPage.PageNumber != Pages.Count - 1)
        {
            CurrentPage.NextPage();
        }
    }
}
