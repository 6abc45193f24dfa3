/*
 * Runs every frame while active and fades the two scroll arrows. When TargetPanel's sizeDelta.x is
 * below the scroll view's, both use alpha 40/255. Otherwise each is 100/255 except at its own end:
 * the left one near position 1, the right one near 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollRectArrowManager : MonoBehaviour
{
	public ScrollRect ScrollPanel;
	public RectTransform TargetPanel;
	public Image LeftArrow;
	public Image RightArrow;

	// Update is called once per frame
	void Update()
	{
		if (gameObject.activeInHierarchy)
		{
			if (TargetPanel.sizeDelta.x < ScrollPanel.GetComponent<RectTransform>().sizeDelta.x)
			{
				LeftArrow.color = new Color(0, 0, 0, 40 / 255.0f);
				RightArrow.color = new Color(0, 0, 0, 40 / 255.0f);
			}
			else
			{
				if (ScrollPanel.horizontalNormalizedPosition >= 0.9999f)
					LeftArrow.color = new Color(0, 0, 0, 40 / 255.0f);
				else
					LeftArrow.color = new Color(0, 0, 0, 100 / 255.0f);

				if (ScrollPanel.horizontalNormalizedPosition <= 0.0001f)
					RightArrow.color = new Color(0, 0, 0, 40 / 255.0f);
				else
					RightArrow.color = new Color(0, 0, 0, 100 / 255.0f);
			}
		}
	}
}
