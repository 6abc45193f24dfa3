/*
 * Passes a bet toggle's index to the control panel when it is switched on; switching off does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomToggle : MonoBehaviour
{
    public int _betType;
    public Text _label;
    public Text _countText;
    public GameObject _checkMark;

    public void OnBetToggle()
    {
        if (GetComponent<Toggle>().isOn)
            FindRoomScene.Instance.controllPanelView.OnBetToggle(_betType);
    }
}
