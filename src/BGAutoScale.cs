/*
 * Widens the parent Image to the Text's RectTransform width plus 15, checking every frame. Widths
 * at or below minSize are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class BGAutoScale : MonoBehaviour {

	Text text;
	Image background;
	RectTransform rectTransform;
	RectTransform backgroundRectTransform;
	float size;

	public float minSize = 15f;
    // Use this for initialization
    void Start () {
		text = GetComponent<Text>();
		background = transform.parent.GetComponent<Image>();
		rectTransform = text.GetComponent<RectTransform>();
		backgroundRectTransform = background.GetComponent<RectTransform>();
    }
    
	void Update () {
		// Only a changed width above minSize is stored and applied. For example, a text width of
		// 100 makes the background 115, while a width of 10 leaves it unchanged.
		if (rectTransform.sizeDelta.x != size) {
			if (rectTransform.sizeDelta.x > minSize) {
				size = rectTransform.sizeDelta.x;
				backgroundRectTransform.sizeDelta = new Vector2(size + 15f, backgroundRectTransform.sizeDelta.y);
			}
		}
	}
}
