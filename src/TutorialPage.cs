/*
 * Represents one tutorial page. It turns a horizontal drag, or a call from the popup's arrow
 * buttons, into a 1000-unit slide of the shared tutorial panel. SetUp must run before any drag or
 * page call, because it caches the owning TutorialPopup and loads the page text;
 * TutorialPopup.Show calls SetUp for every page.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : MonoBehaviour
{
    public int PageNumber;
    public Text TutorialLabel;
    public float x;

    private TutorialPopup p;

    public void SetUp()
    {
        p = PopupManager.Instance.GetPopup("TutorialPopup", false) as TutorialPopup;
        // The text key is built from the page number, so page 2 reads TUTORIAL_2.
        TutorialLabel.text = StringDataManager.GetString("TUTORIAL", "TUTORIAL_" + PageNumber);
    }

    public void OnBeginDrag()
    {
        x = Input.mousePosition.x;
    }

    public void OnEndDrag()
    {
        if (Input.mousePosition.x > x)
        {
            //drag right
            if (PageNumber != 0)
            {
                PrevPage();
            }
        }
        else
        {
            //drag left
            if (PageNumber != p.Pages.Count - 1)
            {
                NextPage();
            }
        }
    }

    public void PrevPage()
    {
        // Input is ignored while the panel is still moving, so each slide starts from a resting
        // position and the panel stays aligned to whole pages.
        if (DOTween.IsTweening(p.TutorialPanel)) return;

        p.TutorialPanel.DOAnchorPos(p.TutorialPanel.anchoredPosition + new Vector2(1000, 0), .5f);
        p.ResetPageIndicator(PageNumber - 1);
    }

    public void NextPage()
    {
        if (DOTween.IsTweening(p.TutorialPanel)) return;

        p.TutorialPanel.DOAnchorPos(p.TutorialPanel.anchoredPosition + new Vector2(-1000, 0), .5f);
        p.ResetPageIndicator(PageNumber + 1);
    }
}
