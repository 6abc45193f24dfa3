/*
 * Comparers for sorting cards. GroupedCardOrder orders CardObjects by GroupIndex and then by the
 * integer value of CapsaUtilities.GetCardEnum of the card code. ValueCardOrder uses only that enum
 * value. SuitCardOrder orders by suit and then by card value. ValueCardOrderOffline applies the
 * enum comparison to PlayingCards, using their ToString text as the code. Each returns 0 on a full
 * tie, and List.Sort is not stable, so tied cards may end up in any order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 public class GroupedCardOrder : IComparer<CardObject>
    {
        public int Compare(CardObject x, CardObject y)
        {
            if (x.GroupIndex < y.GroupIndex)
                return -1;
            if (x.GroupIndex > y.GroupIndex)
                return 1;

            // Group decides first, so a card in group 1 sorts before any card in group 2; the enum
            // value only orders cards within one group.
            if ((int)CapsaUtilities.GetCardEnum(x.CardCode) < (int)CapsaUtilities.GetCardEnum(y.CardCode))
                return -1;
            if ((int)CapsaUtilities.GetCardEnum(x.CardCode) > (int)CapsaUtilities.GetCardEnum(y.CardCode))
                return 1;

            return 0;
        }
    }

public class ValueCardOrder : IComparer<CardObject>
{
    public int Compare(CardObject x, CardObject y)
    {
        if((int)CapsaUtilities.GetCardEnum(x.CardCode) < (int)CapsaUtilities.GetCardEnum(y.CardCode))
            return -1;
        if ((int)CapsaUtilities.GetCardEnum(x.CardCode) > (int)CapsaUtilities.GetCardEnum(y.CardCode))
            return 1;

        return 0;
    }
}


public class SuitCardOrder : IComparer<CardObject>
{
	public int Compare(CardObject x, CardObject y)
	{
        // Suit is the primary key and GetCardValue only breaks ties within a suit; both results
        // are compared directly, without the int casts the other comparers use.
        if (CapsaUtilities.GetCardSuit(x.CardCode) < CapsaUtilities.GetCardSuit(y.CardCode))
            return -1;
        if (CapsaUtilities.GetCardSuit(x.CardCode) > CapsaUtilities.GetCardSuit(y.CardCode))
            return 1;

        if (CapsaUtilities.GetCardValue(x.CardCode) < CapsaUtilities.GetCardValue(y.CardCode))
			return -1;
		if (CapsaUtilities.GetCardValue(x.CardCode) > CapsaUtilities.GetCardValue(y.CardCode))
			return 1;

		return 0;
	}
}

public class ValueCardOrderOffline : IComparer<PlayingCards>
{
    public int Compare(PlayingCards x, PlayingCards y)
    {
        // The card code is taken from the PlayingCards value's ToString text.
        if ((int)CapsaUtilities.GetCardEnum(x.ToString()) < (int)CapsaUtilities.GetCardEnum(y.ToString()))
            return -1;
        if ((int)CapsaUtilities.GetCardEnum(x.ToString()) > (int)CapsaUtilities.GetCardEnum(y.ToString()))
            return 1;

        return 0;
    }
}
