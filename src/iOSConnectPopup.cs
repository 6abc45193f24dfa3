/*
 * A popup that shows the localized iOS disconnect message each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

public class iOSConnectPopup : Popup
{
    public Text info;

    public override void Show()
    {
        base.Show();

        info.text = StringDataManager.GetString("POPUPS", "IOS_DISCONNECT_POPUP");
    }
}
