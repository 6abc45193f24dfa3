/*
 * Component holding a language label and a ToggleLanguages handler whose body is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleLanguage : MonoBehaviour {

    public Text languageTxt;

    public void ToggleLanguages() {
    }
}
