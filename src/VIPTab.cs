/*
 * A lounge tab: tints its label when its toggle is on and, on click, asks the lounge to show this
 * tab's panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class VIPTab : MonoBehaviour 
{
    public Color selectTextColor;
	public Text tabName;
	public VIPLounge vipLounge;
	public VIPLounge.VIPTabType type;
    public Toggle toggle;

    public void OnValueChanged()
    {
        if (toggle.isOn)
        {
            tabName.color = selectTextColor;
        }
        else
        {
            // Unselected tabs always return to white.
            tabName.color = Color.white;
        }
    }

	public void OnClick()
	{
        SoundManager.instance.PlayButtonSound();
		vipLounge.OnClickTab(type);
	}
}
