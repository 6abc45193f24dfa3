/*
 * Shows the league rules text, loaded from localized strings each time the popup opens.
 */
using UnityEngine.UI;

public class LeagueSystemPopup : Popup
{
    public Text content;

    public override void Show()
    {
        base.Show();
        content.text = StringDataManager.GetString("LEAGUE", "LEAGUE SYSTEM");
    }

    public override void Hide()
    {
        base.Hide();
    }
}
