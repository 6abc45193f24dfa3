/*
 * Shows a tips panel through a static instance, with a PlayerPrefs switch "GameTips" that gates
 * every show or hide request; the hide button turns the switch off.
 */
using UnityEngine;
using UnityEngine.UI;
public class GameTips : MonoBehaviour {

    private static GameTips instance;

	public Image tipsBG;
	public Text tipsTitle;
	public Text tipsContent;
	public Text tipsHideBtn;

    public static GameTips Instance
    {
        get
        {
            return instance;
        }
    }
	// Use this for initialization
	void Start () {
        // Instance stays null until Start has run, so earlier callers get null.
        instance = this;
		tipsHideBtn.text = StringDataManager.GetString ("TOOLTIPS", "TOOLTIPS_OFF_BTN_TEXT");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    public void gameTipsShow(bool show)
    {

        // A missing key counts as on; once OnHideTips has stored 0, later show and hide calls both
        // do nothing.
        if(PlayerPrefs.GetInt("GameTips", 1)  == 1){
            this.tipsBG.gameObject.SetActive(show);
        }
    }
    public void setTipsMessage(string title, string content){
		tipsTitle.text = title;
		tipsContent.text = content;
	}
	public void OnHideTips()
	{
		// Hiding must come before the pref is cleared, or the panel would stay up.
		this.gameTipsShow(false);
		PlayerPrefs.SetInt("GameTips",0);
	}
}
