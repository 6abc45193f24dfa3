/*
 * Chat bubble that writes the same string into a hidden measuring Text and a visible one, then,
 * after layout, caps both widths at 400 so long messages wrap.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ChatTalkBubble : MonoBehaviour {
	public Text hideText;
	public Text displayText;
	public Text timeText;

	public LayoutElement hideLayout;
	public LayoutElement displayLayout;

	/// <summary>
	/// テキストをセットする
	/// </summary>
	public void SetText(string str)
	{
		hideText.text = str;
		displayText.text = str;
		StartCoroutine (SetTextCo());
	}

	/// <summary>
	/// 時刻をセットする
	/// </summary>
	public void SetTime(string str)
	{
		timeText.text = str;
	}

	IEnumerator SetTextCo()
	{
		// Waits until the end of the frame so layout has already sized the hidden text before its
		// width is read.
		yield return new WaitForEndOfFrame ();
		RectTransform hideTrans = hideText.GetComponent<RectTransform> ();
		RectTransform disTrans = displayText.GetComponent<RectTransform> ();
		// Narrower text keeps its measured width.
		if (hideTrans.sizeDelta.x > 400f) {
			Vector2 rSize = hideTrans.sizeDelta;
			rSize.x = 400f;
			hideTrans.sizeDelta = rSize;
			disTrans.sizeDelta = rSize;
			hideLayout.preferredWidth = 400f;
			displayLayout.preferredWidth = 400f;
		}
	}
}
