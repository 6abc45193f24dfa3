using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts a card's picture on an Image. The pictures come from the active card pack's sheet under
/// Images/InRoom/CardImages, indexed by the card's PlayingCards value; each sheet is loaded once.
/// </summary>
public class CardManager
{
	private Dictionary<string, Sprite[]> _sheets = new Dictionary<string, Sprite[]>();

	public void AssignCardSprite(Image image, string cardCode)
	{
		image.sprite = GetSheet()[(int)CapsaUtilities.GetEnumFromString(typeof(PlayingCards), cardCode)];
	}

	private Sprite[] GetSheet()
	{
		Sprite[] sheet;
		if (!_sheets.TryGetValue(GlobalVariables.cardImageName, out sheet))
		{
			sheet = Resources.LoadAll<Sprite>("Images/InRoom/CardImages/" + GlobalVariables.cardImageName);
			_sheets.Add(GlobalVariables.cardImageName, sheet);
		}
		return sheet;
	}
}
