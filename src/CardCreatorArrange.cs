using UnityEngine;

/// <summary>
/// Builds the local player's 13 cards (Prefabs/CardObject) for the arrange screen from the dealt
/// card codes: the first 3 go to the front row, the next 5 to the middle and the last 5 to the
/// back, each registered with the ArrangeCard screen under its row index; the rows are then rated.
/// </summary>
public class CardCreatorArrange : MonoBehaviour
{
	/// <summary>
	/// Front, middle and back rows, in ArrangeCard's group order.
	/// </summary>
	public Transform[] cardRoot;

	private static readonly int[] RowSizes = { 3, 5, 5 };

	public void CreateCard(CardManager cardManager, string[] cardCodes)
	{
		ArrangeCard arrangeCard = RoomScene.Instance.roomAnimation.arrangeCard;
		Object cardPrefab = Resources.Load("Prefabs/CardObject");
		int index = 0;
		for (int row = 0; row < RowSizes.Length; row++)
		{
			for (int i = cardRoot[row].childCount - 1; i >= 0; i--)
			{
				Destroy(cardRoot[row].GetChild(i).gameObject);
			}

			for (int i = 0; i < RowSizes[row]; i++)
			{
				CardObject card = (Instantiate(cardPrefab, cardRoot[row]) as GameObject).GetComponent<CardObject>();
				card.CardCode = cardCodes[index++];
				card.GroupIndex = row;
				cardManager.AssignCardSprite(card.CardFront, card.CardCode);
				arrangeCard.RegisterCard(card);
			}
		}
		// The dealt rows are rated and their order checked at once, as after each swap.
		arrangeCard.CheckCombo();
	}
}
