/*
 * Activates the tournament info bar and fills the round, base bet and coin labels from the given
 * values.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentInfo : MonoBehaviour
{
    public Text roundText;
    public Text baseBetText;
    public Text coinText;
    public void SetTournamentInfo(int roundCount, long baseBet, long coinUnit)
    {
        gameObject.SetActive(true);

        // For Languages.CN, the localized ROUND string is used as a format string with the round
        // count as its argument. Other languages append a space and the count.
        if (StringDataManager.ActiveLanguages == Languages.CN)
        {
            roundText.text = string.Format(StringDataManager.GetString("INROOM", "ROUND"), roundCount);
        }
        else
        {
            roundText.text = StringDataManager.GetString("INROOM", "ROUND") + " " + roundCount;
        }

        baseBetText.text = CapsaUtilities.ConvertDisplayNumber(baseBet) + " TABLE";
        coinText.text = CapsaUtilities.ConvertDisplayNumber(coinUnit);
    }
}
