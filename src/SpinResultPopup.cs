/*
 * Shows the outcome of a spin: a reward breakdown when TotalReward is nonzero, otherwise a
 * blank-result panel. SpinPopup calls Show at the end of its result coroutine. Both OK buttons run
 * Close, which resets SpinPopup's effects, buttons and spinStarted flag and then refetches spin
 * info so the popup redraws for the next spin.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpinResultPopup : MonoBehaviour
{
    public SpinPopup spinPopup;
    public GameObject getCoinBG;
    public GameObject blankBG;

    public Text contentText;
    public Text getCoinsText;
    public Text coinInfoText;

    public Text blankTileText;
    public Text blankContentText;

    public GetSpinResultData resultData;

    public void Show(GetSpinResultData result)
    {
        resultData = result;
        this.gameObject.SetActive(true);
        // A zero TotalReward counts as a blank result and picks the sorry panel and sound below.
        if (result.TotalReward != 0)
        {
            contentText.text = StringDataManager.GetString("POPUPS", "SPIN_RESULT_CONTENT");
            string baseStr = StringDataManager.GetString("POPUPS", "SPIN_RESULT_SPINREWARD");
            string streakStr = StringDataManager.GetString("POPUPS", "SPIN_RESULT_STREAKBONUS");
            string vipStr = StringDataManager.GetString("POPUPS", "SPIN_RESULT_VIPBONUS");
            string leagueStr = "League Bonus";
            string free = StringDataManager.GetString("POPUPS", "SPIN_RESULT_FREE");
            string premium = StringDataManager.GetString("POPUPS", "SPIN_RESULT_PREMIUM");

            getCoinBG.SetActive(true);
            blankBG.SetActive(false);
            getCoinsText.text = CapsaUtilities.ConvertDisplayNumberForComma(result.TotalReward);

            coinInfoText.text = "";
            {
                // Example: BaseReward 1000 with Multiplier 2 on a free spin reads label:
                // 1000x2(free label). Multiplier 0 drops the x part.
                string baseText = baseStr + ": " + result.BaseReward;
                if (result.Multiplier != 0)
                    baseText += "x" + result.Multiplier;
                // spinPopup.spinInfo still holds the pre-spin status here, since it is only
                // refreshed after Close.
                if (spinPopup.spinInfo.FreeStatus == 1)
                {
                    baseText += "(" + free + ")";
                }
                else
                {
                    baseText += "(" + premium + ")";
                }
                if (result.StreakBonus != 0)
                {
                    // Each bonus percentage is relative to BaseReward and truncated: StreakBonus
                    // 255 on BaseReward 1000 gives 25%.
                    int streakRatio = (int)(result.StreakBonus * 1.0f / result.BaseReward * 100);
                    Debug.Log(streakRatio);
                    string streakRatioStr = "(" + streakRatio.ToString() + "%)";
                    baseText += "\n" + streakStr + ": " + result.StreakBonus + streakRatioStr;
                }

                if (result.VipBonus != 0)
                {
                    int vipRatio = (int)(result.VipBonus * 1.0f / result.BaseReward * 100);
                    Debug.Log(vipRatio);
                    string vipRatioStr = "(" + vipRatio.ToString() + "%)";
                    baseText += "\n" + vipStr + ": " + result.VipBonus + vipRatioStr;
                }
                if (result.LeagueBonus != 0)
                {
                    int leagueRatio = (int)(result.LeagueBonus * 1.0f / result.BaseReward * 100);
                    Debug.Log(leagueRatio);
                    string leagueRatioStr = "(" + leagueRatio.ToString() + "%)";
                    baseText += "\n" + leagueStr + ": " + result.LeagueBonus + leagueRatioStr;
                }
                // Every line is built into baseText and written once, replacing the empty text set
                // above.
                coinInfoText.text = baseText;
            }

            SoundManager.instance.Play(SoundManager.Channel.SFX, "Cheers", 0.3f);
        }
        else
        {
            blankTileText.text = StringDataManager.GetString("POPUPS", "SPIN_RESULT_BLANK_TITLE");
            blankContentText.text = StringDataManager.GetString("POPUPS", "SPIN_RESULT_BLANK_CONTENT");
            getCoinBG.SetActive(false);
            blankBG.SetActive(true);
            SoundManager.instance.Play(SoundManager.Channel.SFX, "sorry_popup");
        }
    }

    public void OnGetCoinOKButtonClick()
    {
        Close();
    }

    public void Close()
    {
        SoundManager.instance.PlayButtonSound();
        Debug.Log("Close");
        spinPopup.effect.StopAnimation();
        spinPopup.coinEffect.InitEffect();
        // Restores SpinPopup's idle controls; the spin button itself was already brought back by
        // the result coroutine.
        spinPopup.spinStarted = false;
        spinPopup.closeButton.gameObject.SetActive(true);
        spinPopup.stopButton.interactable = true;
        spinPopup.resultPopupBG.SetActive(false);
        // Refetching last lets OnGetSpinInfo redraw free status, gauge and countdown after the
        // spin.
        spinPopup.GetSpinInfo();
        this.gameObject.SetActive(false);
    }
    public void OnBlankOKButtonClick()
    {
        Close();
    }

}
