/*
 * Nudges this object's RectTransform by a fixed step in one of four directions. Each call adds to
 * the current anchored position, so repeated calls keep moving it.
 */
using UnityEngine;

public class MoveScrollRect : MonoBehaviour {

	/// <summary>
	/// Step size in anchored-position units; a negative value reverses every direction.
	/// </summary>
	public float distance;

	RectTransform thisRect;

	// Use this for initialization
	void Start () {
	
		// Cached here, so calling any Move method before Start has run throws.
		thisRect = GetComponent<RectTransform>();
	}

	public void MoveUp()
	{
		Vector2 pos = new Vector2(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y + distance);
		thisRect.anchoredPosition = pos;
	}

	public void MoveDown()
	{
		Vector2 pos = new Vector2(thisRect.anchoredPosition.x, thisRect.anchoredPosition.y - distance);
		thisRect.anchoredPosition = pos;
	}

	public void MoveLeft()
	{
		Vector2 pos = new Vector2(thisRect.anchoredPosition.x - distance, thisRect.anchoredPosition.y);
		thisRect.anchoredPosition = pos;
	}


	public void MoveRight()
	{
		Vector2 pos = new Vector2(thisRect.anchoredPosition.x + distance, thisRect.anchoredPosition.y);
		thisRect.anchoredPosition = pos;
	}
}
