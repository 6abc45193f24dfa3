/*
 * Shows the VIP level-up popup with the medal and title for a grade the player has reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPLevelUpPopup : Popup
{
    public Image medalImage;
    public Text titleText;
    public Text infoText;

    public void SetData(SpecialEventData.Vip.Info data)
    {
        Debug.Log("Show");
        this.gameObject.SetActive(true);
        if (data.grade != 0)
        {
            // Grades step in tens: 10 maps to medal 0 and 20 to medal 1. Grade 25 also maps to 1,
            // because the product is truncated. Grade 0 leaves the medal and text unchanged.
            int idx = (int)(data.grade * 0.1f) - 1;
            medalImage.sprite = SpriteResourceManager.Instance.vipMedalList[idx];
            infoText.text = "You've achieved VIP " + data.title;
        }
    }
        
    public void Close()
    {
        Hide();
    }

    public void OKLounge()
    {
        SoundManager.instance.PlayButtonSound();
        Close();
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
