/*
 * Colors two labels by slider value: above zero makes "off" yellow and "on" gray, zero or below
 * does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSlider : MonoBehaviour {

    public Text on;
    public Text off;
    public Slider toggler;

    public void ToggleOnOff() {
        if (toggler.value > 0f) {
            off.color = Color.yellow;
            on.color = Color.gray;
        } else {
            on.color = Color.yellow;
            off.color = Color.gray;
        }
    }
}
