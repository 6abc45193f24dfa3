/*
 * Lets the player report another player for profile photo, introduction or in-room behaviour, one
 * report of each kind per target. Show records the target and grays out each kind already found in
 * the matching GlobalVariables set; a click on a grayed kind plays its tooltip animation instead
 * of reporting. A fresh report stores a cooldown time in PlayerPrefs, hides the popup, sends the
 * report through ServerManager with its type constant and shows a thanks message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ReportPlayerPopup : Popup
{
    /// <summary>
    /// Byte codes passed to SendReportServer to tell the three report kinds apart.
    /// </summary>
    public const byte REPORT_TYPE_PICTURE = 1;
    public const byte REPORT_TYPE_INTRO = 2;
    public const byte REPORT_TYPE_BEHANIOUR = 3;

    public Image photoButton;
    public Image introButton;
    public Image behaviourButton;

    public CanvasGroup photoTooltip;
    public CanvasGroup introTooltip;
    public CanvasGroup behaviourTooltip;

    public Button photoTooltipButton;
    public Button introTooltipButton;
    public Button behaviourTooltipButton;

    /// <summary>
    /// Set by Show(int, string) and read by the click handlers, so those handlers act on whichever
    /// player was shown last.
    /// </summary>
    int targetID;
    string targetNickname;

    public Text DescriptionText;
    public Text ProfilePhotoText;
    public Text PlayerIntroText;
    public Text BehaviourText;
    public Text CancelText;
    public Text PhotoTooltipText;
    public Text IntroTooltipText;
    public Text BehaviourTooltipText;

    void SetupString()
    {
        ProfilePhotoText.text = StringDataManager.GetString("POPUPS", "REPORT_PROFILEPHOTO");
        PlayerIntroText.text = StringDataManager.GetString("POPUPS", "REPORT_PLAYERINTRODUCTION");
        BehaviourText.text = StringDataManager.GetString("POPUPS", "REPORT_BEHAVIOURINROOM");
        CancelText.text = StringDataManager.GetString("OTHER", "CANCEL");
        PhotoTooltipText.text = StringDataManager.GetString("POPUPS", "REPORT_TOOLTIP");
        IntroTooltipText.text = StringDataManager.GetString("POPUPS", "REPORT_TOOLTIP");
        BehaviourTooltipText.text = StringDataManager.GetString("POPUPS", "REPORT_TOOLTIP");
    }

    public override void Show()
    {
        // The parameterless Show forwards to the full one with player ID 0 and the nickname
        // TestMode.
        Show(0, "TestMode");
    }

    public void Show(int PlayerID, string nickname)
    {
        SetupString();

        photoTooltip.gameObject.SetActive(false);
        introTooltip.gameObject.SetActive(false);
        behaviourTooltip.gameObject.SetActive(false);

        // Gray marks a kind already reported for this player; white resets a kind left gray from
        // an earlier target.
        if (GlobalVariables.tryedPhotoReport.Contains(PlayerID))
        {
            photoButton.color = Color.gray;
            ProfilePhotoText.color = Color.gray;
        }
        else
        {
            photoButton.color = Color.white;
            ProfilePhotoText.color = Color.white;
        }
        if (GlobalVariables.tryedIntroReport.Contains(PlayerID))
        {
            introButton.color = Color.gray;
            PlayerIntroText.color = Color.gray;
        }
        else
        {
            introButton.color = Color.white;
            PlayerIntroText.color = Color.white;
        }

        if (GlobalVariables.tryedBehaviourReport.Contains(PlayerID))
        {
            behaviourButton.color = Color.gray;
            BehaviourText.color = Color.gray;
        }
        else
        {
            behaviourButton.color = Color.white;
            BehaviourText.color = Color.white;
        }

        targetID = PlayerID;
        targetNickname = nickname;
        // The localized description is a format string whose {0} receives the target's nickname.
        DescriptionText.text = string.Format(StringDataManager.GetString("POPUPS", "REPORT_DESCRIPTION"), targetNickname);

        // base.Show runs last, after every text and colour is set.
        base.Show();
    }

    public void ReportPicture_Click()
    {
        // Already reported: the tooltip and its button are switched on and the tooltip's Animation
        // component plays; nothing goes to the server.
        if (GlobalVariables.tryedPhotoReport.Contains(targetID))
        {
            photoTooltip.gameObject.SetActive(true);
            photoTooltipButton.gameObject.SetActive(true);
            photoTooltip.GetComponent<Animation>().Play();
        }
        else
        {
            SoundManager.instance.PlayButtonSound();

            SetReportTimer();
            Hide();

            // ServerManager adds targetID to the tryed set of this kind once the server takes it.
            ServerManager.Instance.SendReportServer(targetID, targetNickname, REPORT_TYPE_PICTURE);
            PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "REPORT_THANKS"), Color.red, 2.0f);
        }
    }

    /// <summary>
    /// Same flow as ReportPicture_Click, checked against tryedIntroReport and sent as
    /// REPORT_TYPE_INTRO.
    /// </summary>
    public void ReportIntro_Click()
    {
        if (GlobalVariables.tryedIntroReport.Contains(targetID))
        {
            introTooltip.gameObject.SetActive(true);
            introTooltipButton.gameObject.SetActive(true);
            introTooltip.GetComponent<Animation>().Play();
        }
        else
        {
            SoundManager.instance.PlayButtonSound();

            SetReportTimer();
            Hide();

            ServerManager.Instance.SendReportServer(targetID, targetNickname, REPORT_TYPE_INTRO);
            PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "REPORT_THANKS"), Color.red, 2.0f);
        }
    }

    /// <summary>
    /// Same flow again, checked against tryedBehaviourReport and sent as REPORT_TYPE_BEHANIOUR.
    /// </summary>
    public void ReportBehaviour_Click()
    {
        if (GlobalVariables.tryedBehaviourReport.Contains(targetID))
        {
            behaviourTooltip.gameObject.SetActive(true);
            behaviourTooltipButton.gameObject.SetActive(true);
            behaviourTooltip.GetComponent<Animation>().Play();
        }
        else
        {
            SoundManager.instance.PlayButtonSound();

            SetReportTimer();
            Hide();

            ServerManager.Instance.SendReportServer(targetID, targetNickname, REPORT_TYPE_BEHANIOUR);
            PopupManager.Instance.ShowFadeMessagePopup(StringDataManager.GetString("NOTIFICATION", "REPORT_THANKS"), Color.red, 2.0f);
        }

    }

    public void Cancel_Click()
    {
        SoundManager.instance.PlayButtonSound();
        Hide();
    }

    /// <summary>
    /// Saves UTC now plus 600,000,000 ticks as a decimal string under ReportTimer; at 100 ns per
    /// tick that is 60 seconds later. PlayerPrefs.Save writes it to disk at once rather than
    /// waiting for application exit.
    /// </summary>
    public void SetReportTimer()
    {
        PlayerPrefs.SetString("ReportTimer", (DateTime.UtcNow.Ticks + 600000000L).ToString());
        PlayerPrefs.Save();
    }
    /// <summary>
    /// The Stop*Tooltip methods only deactivate the tooltip object; its button, switched on by the
    /// click handler, is left as it is.
    /// </summary>
    public void StopPhotoTooltip()
    {
        Debug.Log("StopPhotoTooltip");
        photoTooltip.gameObject.SetActive(false);
    }
    public void StopIntroTooltip()
    {
        introTooltip.gameObject.SetActive(false);
    }
    public void StopBehaviourTooltip()
    {
        behaviourTooltip.gameObject.SetActive(false);
    }

}
