/*
 * Shows the popup for a tournament win. SetWinPopup stores the coin and point totals and schedules
 * ShowWinPopup after 1.5 seconds. ShowWinPopup activates the popup, fills the localized labels and
 * the stored totals, plays the "Cheers" sound and the effect, and shows the backdrop. OnClose
 * loads the tournament scene and sets the room's bankrupt flag.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TournamentWinPopup : MonoBehaviour {

    public Text TitleText;

    public Text TotalCoinText;

    public Text winPointText;

    public Text totalCoin;

    public Text winPoint;

    public ResultPopupEffect effect;

    public GameObject bg;

    private long coin;

    private long point;

    public void SetWinPopup(long winCoin, long winPoint)
    {
        coin = winCoin;
        point = winPoint;
        // Invoke calls the method by name, so renaming ShowWinPopup breaks this delayed call.
        Invoke("ShowWinPopup", 1.5f);
    }

    public void ShowWinPopup()
    {
        gameObject.SetActive(true);
        TitleText.text = StringDataManager.GetString("INROOM", "CONGRATULATION");
        TotalCoinText.text = StringDataManager.GetString("INROOM", "TOTAL COIN");
        winPointText.text = StringDataManager.GetString("INROOM", "WIN POINT");
        totalCoin.text = CapsaUtilities.ConvertDisplayNumber(coin);
        winPoint.text = CapsaUtilities.ConvertDisplayNumber(point);
        SoundManager.instance.Play(SoundManager.Channel.SFX, "Cheers");
        effect.PlayAnimation();
        GlobalVariables.curResultType = GameResultType.Normal;
        bg.SetActive(true);
    }
    public void OnClose()
    {
        StopAllCoroutines();
        SceneManager.LoadScene("TournamentScene");
        RoomScene.Instance.isBankrupt = true;
        gameObject.SetActive(false);
    }
}
