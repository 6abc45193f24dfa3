/*
 * Stores a playing card as indices into a fixed suit table and a fixed rank table, and can parse
 * those indices from a code whose first character is the suit. The IComparable implementation
 * orders cards by rank alone, while CardSort returns a comparer that orders by descending rank and
 * then by suit index.
 */
using UnityEngine;
using System.Collections;
using System;


public class Card : IComparable {

	private static String[] suits = { "B", "D", "C", "H", "S" };
	private static String[] ranks = {
		"1" , "2", "3", "4", "5", "6",
		"7", "8", "9", "10", "11",
		"12", "13"
	};

	private short rank;
	private short suit;

	public Card(short suit, short rank) {
		this.rank = rank;
		this.suit = suit;
	}
	/// <summary>
	/// For "H12", suit "H" becomes index 3 and rank "12" becomes index 11; text not found in the
	/// tables gives -1.
	/// </summary>
	public Card(String card) {
		string rank = card.Substring(1, card.Length-1);
		string suit = card.Substring(0, 1);
		this.rank = (short) Array.IndexOf(ranks, rank);
		this.suit = (short) Array.IndexOf(suits, suit);
	}

	public static String rankAsString(int __rank) {
		return ranks[__rank];
	}

	public String toString()
	{
		return suits[suit] + ranks[rank];
	}

	public short getRank() { return rank; }
	public short getSuit() { return suit; }

	int IComparable.CompareTo(object obj)
	{
		Card c = (Card)obj;

		// Orders by rank only; cards of equal rank compare as equal.
		if (getRank() > c.getRank())
			return 1;
		if (getRank() < c.getRank())
			return -1;

		return 0;
	}

		public static System.Collections.IComparer CardSort()
		{
			return new 	CardComparer();
		}

		/// <summary>
		/// Higher rank comes first. With equal ranks the higher suit index comes first, so "S5"
		/// (suit 4) sorts before "H5" (suit 3).
		/// </summary>
		private class CardComparer: System.Collections.IComparer
		{
			public int Compare(object x, object y)
			{
			Card a = (Card) x;
			Card b = (Card) y;

			short ar = a.getRank();
			short br = b.getRank();

			short asuit = a.getSuit();
			short bsuit = b.getSuit();

			if (ar > br) return -1;
			else if (ar < br) return 1;
			else if (asuit > bsuit) return -1;
				else return 1;


			}
		}
}
