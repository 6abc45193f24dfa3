/*
 * Widens this background to follow the width of a text RectTransform, checking the width each
 * frame and resizing only when it changes.
 */
using UnityEngine;

public class TextBGStretch : MonoBehaviour
{
    public RectTransform text;

    Vector2 maxSize = new Vector2(200, 30);
    Vector2 startSize = new Vector2(230, 40);
    RectTransform rectTransform;
    float oldZ;
    
    public enum stretchDirection
    {
        Left,
        Center,
        Right
    }
    
    // Start is called before the first frame update
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        // Replaces the initializer value with the size set on the object.
        startSize = rectTransform.sizeDelta;
        oldZ = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (oldZ != text.sizeDelta.x)
        {
            oldZ = text.sizeDelta.x;
            if (text.sizeDelta.x > maxSize.x)
            {
                // Once the text is wider than 200, the result is the text width plus 100 (260
                // gives 360), kept at the start height.
                float dif = text.sizeDelta.x - startSize.x;
                rectTransform.sizeDelta = new Vector2(startSize.x + dif + 100, startSize.y);
            }
            else
            {
                rectTransform.sizeDelta = startSize;
            }
        }
    }
}
