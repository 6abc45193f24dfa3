/*
 * Dropdown of sample scenes: preselects the active scene's entry, then loads whichever entry the
 * user picks, by its label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples {
    public class SoftMaskSampleChooser : MonoBehaviour {
        public Dropdown dropdown;
        public Text fallbackLabel;

        public void Start() {
            var sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
            dropdown.value = dropdown.options.FindIndex(x => x.text == sceneName);
            // Subscribed only after the initial selection, so setting that value loads no scene.
            dropdown.onValueChanged.AddListener(Choose);
        }

        public void Choose(int sampleIndex) {
            var sampleName = dropdown.options[sampleIndex].text;
            SceneManager.LoadScene(sampleName);
        }
    }
}
