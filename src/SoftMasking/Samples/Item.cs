/*
 * Fills one list entry's widgets from the given values, skipping any widget reference left
 * unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SoftMasking.Samples {
    public class Item : MonoBehaviour {
        public Image image;
        public Text title;
        public Text description;
        public RectTransform healthBar;
        public RectTransform damageBar;

        public void Set(string name, Sprite sprite, Color color, float health, float damage) {
            if (image) {
                image.sprite = sprite;
                image.color = color;
            }

            if (title) {
                title.text = name;
            }

            if (description) {
                description.text = "The short description of " + name;
            }

            if (healthBar) {
                // The value becomes the bar's right anchor, so 0.7 places that anchor at 70% of
                // the parent's width; the generator passes 0.4 to 1.
                healthBar.anchorMax = new Vector2(health, 1f);
            }

            if (damageBar) {
                damageBar.anchorMax = new Vector2(damage, 1f);
            }
        }
    }
}
