/*
 * Shows a server message in a banner that slides from startY to endY, scrolls its text sideways,
 * waits 15 seconds, fades out and hides itself. The close button stops both coroutines before
 * hiding.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class ServerAnnouncementPopup : Popup {

    public Text AnnouncementText;

    public float startY;
    public float endY;

    public CanvasGroup AnnouncementObject;

    public override void Show()
    {
		Show("Test Text");
    }

    public void Show(string serverMessage)
    {
        AnnouncementText.text = serverMessage;
        AnnouncementText.rectTransform.localPosition = new Vector3(358, 0, 0);

        Vector3 targetPos = new Vector3(0, startY, 0);
        AnnouncementObject.transform.localPosition = targetPos;

        base.Show();

        StartCoroutine(AutoHide());
    }

    public override void Hide()
    {
        base.Hide();
    }

    IEnumerator AutoHide()
    {
        float alpha = 1;
        AnnouncementObject.alpha = alpha;

        Vector3 startingPos = new Vector3(0, startY, 0);
        Vector3 destinationPos = new Vector3(0, endY, 0);

        // 100 steps from startY to endY, each waiting at least 0.002 seconds, so the slide takes
        // at least 100 frames.
        for (int i = 0; i < 100; ++i)
        {
            AnnouncementObject.gameObject.transform.localPosition = Vector3.Lerp(startingPos, destinationPos, (i + 1) / 100f);
            yield return new WaitForSeconds(0.002f);
        }

        // The scrolling text runs in its own loop and stops only when coroutines are stopped or
        // the object is disabled.
        StartCoroutine(PlayRunningText());

        yield return new WaitForSeconds(15);

        // Alpha drops from 1 by 0.01 per step, reaching about 0 after 100 steps.
        for (int i = 0; i < 100; ++i)
        {
            alpha -= 0.01f;
            AnnouncementObject.alpha = alpha;
            yield return new WaitForSeconds(0.01f);
        }

        Hide();
    }

    private IEnumerator PlayRunningText()
    {
        AnnouncementText.rectTransform.anchoredPosition = new Vector3(358, 0);

        while (true)
        {
            yield return new WaitForSeconds(0.01f);

            Vector2 newPos = AnnouncementText.rectTransform.anchoredPosition;
            newPos.x -= 4;   // magic number

            // Once the text's right edge passes -358, it restarts at 358 on the right side.
            if (newPos.x + AnnouncementText.rectTransform.sizeDelta.x < -358)
            {
                newPos.x = 358;
            }

            AnnouncementText.rectTransform.anchoredPosition = newPos;
        }
    }

    public void CloseButton_Click()
    {
        StopAllCoroutines();
        Hide();
        return;
    }
}
