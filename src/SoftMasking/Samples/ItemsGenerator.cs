/*
 * Replaces all children of target with count new Items, named baseName plus a two-digit number,
 * with cycled colors and random bar lengths.
 */
using UnityEngine;

namespace SoftMasking.Samples {
    public class ItemsGenerator : MonoBehaviour {
        public RectTransform target;
        public Sprite image;
        public int count;
        public string baseName;
        public Item itemPrefab;
        static Color[] colors = {
            Color.red, Color.green, Color.blue,
            Color.cyan, Color.yellow, Color.magenta,
            Color.gray
        };

        public void Generate() {
            DestroyChildren();
            // Int Range excludes its upper bound, so the start offset is 0 to 5.
            var delta = Random.Range(0, colors.Length - 1);
            for (var i = 0; i < count; i += 1) {
                var item = Instantiate(itemPrefab);
                item.transform.SetParent(target, false);
                // Offset 2 gives blue, cyan, yellow first; the sixth item wraps to red.
                item.Set(
                    string.Format("{0} {1:D2}", baseName, i + 1),
                    image,
                    colors[(delta + i)%colors.Length],
                    Random.Range(0.4f, 1f),
                    Random.Range(0.4f, 1f));
            }
        }

        private void DestroyChildren() {
            while (target.childCount > 0) {
                // DestroyImmediate shrinks childCount each pass; a deferred Destroy would loop
                // forever.
                DestroyImmediate(target.GetChild(0).gameObject);
            }
        }
    }
}
