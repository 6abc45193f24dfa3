/*
 * Popup with one action: clickFinishOrder closes every popup, sets ServerManager.nowLauncher,
 * calls ServerManager.RemoveGameObject and loads LoadingScene.
 */
using UnityEngine;
using UnityEngine.UI;

using Sfs2X.Requests;
using Sfs2X.Entities.Data;


public class ExceptionPopup : Popup {
    [SerializeField] Text titleText;
    [SerializeField] Text sub1Text;
    [SerializeField] Text sub2Text;
    [SerializeField] Text descText;
    [SerializeField] Text fnsBtnText;

    [HideInInspector] public string inAppOrderId = string.Empty;
    private void SetupString()
    {
       
    }

    public override void Show()
    {
        base.Show();
        SetupString();
    }
    public override void Hide()
    {
        base.Hide();
    }

    public void initException()
    {
        
    }


    
    public void clickFinishOrder()
    {
        // Every popup is hidden before the scene changes, and the flag is set before
        // RemoveGameObject runs.
        PopupManager.Instance.HideAllPopups(string.Empty);
        ServerManager.nowLauncher = true;
        ServerManager.RemoveGameObject();
        SceneManager.LoadScene("LoadingScene");
    }
}
