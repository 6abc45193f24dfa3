using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using DG.Tweening;
using Newtonsoft.Json;
using UnityEngine;

public class CapsaUtilities
{
	public enum CARD_RESULT_ANI_TYPE
	{
		NORMAL,
		ALPHAINIT,
		FADEOFF,
		MOVE,
		OVERCARD,
		RESULT,
		RESULTTEXT,
		RESULTWAIT,
		FADEIN
	}

	private static List<long> _expTable;

	public static Dictionary<string, int> _fbInviteData = new Dictionary<string, int>();

	public static Dictionary<string, int> _fbBankruptInviteData = new Dictionary<string, int>();

	public static Dictionary<string, int> _fbmysterData = new Dictionary<string, int>();

	public static GameResultType g_resultWinType = GameResultType.Normal;

	public static int MINIMUM_BET = 5000;

	public static List<CardObject> _comboCandidate = new List<CardObject>();

	private static readonly string[] REGISTER_MONTH_ID_TABLE = new string[12]
	{
		"AZ", "BX", "CP", "DT", "EW", "FP", "GK", "HU", "IT", "JE",
		"KS", "LF"
	};

	public static List<long> ExpTable
	{
		get
		{
			if (_expTable == null)
			{
				MakeExpTable();
			}
			return _expTable;
		}
	}

	public static int GetLeagueFrameIndex(int grade, int division)
	{
		if (grade == 0)
		{
			return 0;
		}
		// Grades come in steps of 10 with three divisions each; e.g. grade 20 division 2 gives
		// (2-1)*3+1 = 4. Grade 0 has its own frame 0.
		int num = (grade / 10 - 1) * 3 + (division - 1);
		return num;
	}

	public static long ConvertServerTicksToClientTicks(long serverTicks)
	{
		long num = serverTicks * 10000000L;
		// Server time is whole seconds since 1970-01-01; one second is 10,000,000 ticks.
		return num + new DateTime(1970, 1, 1).Ticks;
	}

	public static void CallDelayedMethod(float delay, TweenCallback callback)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(delay);
		sequence.AppendCallback(callback);
		sequence.Play();
	}

	public static object GetEnumFromString(Type type, string name)
	{
		try
		{
			return Enum.Parse(type, name, true);
		}
		catch
		{
			UnityEngine.Debug.Log(type);
			UnityEngine.Debug.Log(name);
			return Enum.Parse(type, name, true);
		}
	}

	public static string ConvertDisplayNumber(long number)
	{
		if (number < 0)
		{
			number *= -1;
		}
		string result = string.Empty;
		if (number < 1000)
		{
			result = $"{number:N0}";
		}
		else if (number < 1000000)
		{
			// Cuts down to hundredths of a thousand, then keeps at most 4 characters. E.g. 12345
			// gives "12.34"→"12.3K" and 1500 gives "1.50"→"1.5K". Negative input shows the same as
			// positive.
			string text = $"{Math.Round((double)Mathf.Floor((float)number / 10f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (text.Substring(0, Mathf.Min(4, text.Length)) + "K").Replace(".K", "K");
		}
		else if (number < 1000000000)
		{
			string text2 = $"{Math.Round((double)Mathf.Floor((float)number / 10000f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (text2.Substring(0, Mathf.Min(4, text2.Length)) + "M").Replace(".M", "M");
		}
		else
		{
			string text3 = $"{Math.Round((double)Mathf.Floor((float)number / 10000000f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (text3.Substring(0, Mathf.Min(4, text3.Length)) + "B").Replace(".B", "B");
		}
		return result;
	}

	public static string ConvertDisplayNumberForComma(long number)
	{
		if (number < 0)
		{
			number = 0L;
		}
		return $"{number:N0}";
	}

	public static string GetRankNumberText(int number)
	{
		string text = "th";
		if (number == 1)
		{
			text = "st";
		}
		else if (number == 2)
		{
			text = "nd";
		}
		else if (number == 3)
		{
			text = "rd";
		}
		if (number == 0)
		{
			return "-";
		}
		return ConvertDisplayNumberForComma(number) + text;
	}

	private static void MakeExpTable()
	{
		// Level step starts at 300 XP and grows 17% each level; entry n is the total XP for n
		// levels, e.g. [1]=300, [2]=651.
		double num = 300.0;
		double num2 = 0.0;
		_expTable = new List<long>();
		_expTable.Add(0L);
		for (int i = 0; i < 100; i++)
		{
			if (i > 0)
			{
				num += num * 0.17000000178813934;
			}
			num2 += num;
			_expTable.Add((long)num2);
		}
	}

	public static string TimeLeftToString(long timeLeft)
	{
		string empty = string.Empty;
		long num = timeLeft % 60;
		long num2 = timeLeft / 60 % 60;
		long num3 = timeLeft / 3600 % 24;
		// Shows whole days once at least one day is left; otherwise it is hh:mm:ss.
		long num4 = timeLeft / 3600 / 24;
		if (num4 > 0)
		{
			empty = num4 + " Days";
		}
		else if (timeLeft <= 0)
		{
			empty = "00:00:00";
		}
		else
		{
			empty = num3.ToString("00") + ":" + num2.ToString("00") + ":" + num.ToString("00");
		}
		return empty;
	}

	public static int GetLevel(long exp)
	{
		if (_expTable == null)
		{
			MakeExpTable();
		}
		int num = -1;
		// Only the first 100 entries are checked, so the top level is 100.
		for (int i = 0; i < 100; i++)
		{
			if (exp >= _expTable[i])
			{
				num = i;
				continue;
			}
			break;
		}
		return num + 1;
	}

	public static int GetLevelTextureID(int level)
	{
		if (level <= 9)
		{
			return 0;
		}
		if (level <= 19)
		{
			return 1;
		}
		if (level <= 29)
		{
			return 2;
		}
		if (level <= 37)
		{
			return 3;
		}
		if (level <= 43)
		{
			return 4;
		}
		if (level <= 47)
		{
			return 5;
		}
		if (level <= 49)
		{
			return 6;
		}
		if (level <= 59)
		{
			return 7;
		}
		if (level <= 69)
		{
			return 8;
		}
		if (level <= 79)
		{
			return 9;
		}
		if (level <= 89)
		{
			return 10;
		}
		if (level <= 99)
		{
			return 11;
		}
		return 12;
	}

	public static int GetCardEnum(string cardCode)
	{
		int cardSuit = GetCardSuit(cardCode);
		int cardValue = GetCardValue(cardCode);
		if (cardSuit >= 0 && cardValue >= 0)
		{
			// Card enum orders by value first, then suit D<C<H<S, so 0..51 with value*4+suit; e.g.
			// ace of spades is 12*4+3 = 51.
			int result = cardValue * 4 + cardSuit;
			return result;
		}
		return -1;
	}

	public static int GetCardValue(string cardCode)
	{
		try
		{
			// Card code is a suit letter then a rank number; rank 1 maps to 12 and 2 maps to 0, so
			// values run 0 (two) to 12 (ace), e.g. "S13" gives (13+11)%13 = 11. Unparsable ranks
			// return -1.
			return (int.Parse(cardCode.Substring(1)) + 11) % 13;
		}
		catch
		{
			return -1;
		}
	}

	public static int GetCardSuit(string cardCode)
	{
		if (cardCode.Substring(0, 1).ToUpper() == "D")
		{
			return 0;
		}
		if (cardCode.Substring(0, 1).ToUpper() == "C")
		{
			return 1;
		}
		if (cardCode.Substring(0, 1).ToUpper() == "H")
		{
			return 2;
		}
		if (cardCode.Substring(0, 1).ToUpper() == "S")
		{
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// Score bands: 300+suit for the ace-high same-suit straight, straight+flush adds 208 to the
	/// straight's enum, four of a kind 156+, full house 104+, flush 52..103, straight 0..51, then
	/// negative bands for trips (-37+value), two pairs (-84+sum), pair (-107+value) and high card
	/// (-162+...). Callers compare these numbers directly, so the offsets must keep the bands from
	/// overlapping.
	/// </summary>
	public static int GetComboValue(List<CardObject> playerHand)
	{
		// Reset first: each detector below overwrites _comboCandidate, and the last one that
		// matched decides what is highlighted.
		_comboCandidate = new List<CardObject>();
		int num = IsStraight(playerHand);
		int num2 = IsFlush(playerHand);
		// 300 is returned as is so the straight-flush offset of 208 is never added on top of it.
		if (num == 300)
		{
			return num;
		}
		if (num > -1 && num2 > -1)
		{
			return num + 208;
		}
		int num3 = IsFullHouse(playerHand);
		// Zero counts as "no combo" here, so a straight whose enum is 0 falls through to the lower
		// bands.
		if (num3 > 0 || num2 > 0 || num > 0)
		{
			return Mathf.Max(num, num2, num3);
		}
		// Only -1 from IsFullHouse means no pairs at all; any other negative value is a pair,
		// two-pair or trips score and is returned below.
		if (num3 == -1)
		{
			int num4 = -162 + HighCardmax(playerHand);
			return num4;
		}
		return num3;
	}

	/// <summary>
	/// Returns the enum of the straight's top card, or -1. Needs at least 5 cards but checks only
	/// the first 5 after sorting.
	/// </summary>
	public static int IsStraight(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			List<CardObject> list = playerHand.Copy();
			list.Sort(new ValueCardOrder());
			bool flag = IsAsExist(playerHand);
			bool flag2 = true;
			// With an ace present, the last gap (to the ace) may be broken, so A-2-3-4-5 counts:
			// sorted as 2,3,4,5,A it passes with i == 3 skipped.
			for (int i = 0; i < 4; i++)
			{
				if (GetCardValue(list[i + 1].CardCode) - GetCardValue(list[i].CardCode) != 1)
				{
					if (i == 3 && flag && GetCardValue(list[0].CardCode) == 0)
					{
						continue;
					}
					flag2 = false;
					break;
				}
			}
			if (flag2)
			{
				_comboCandidate = playerHand;
				// Values 8+9+10+11+12 sum to 50, so with an ace this picks out the ten-to-ace run
				// in one suit.
				if (flag && IsSameSuit(playerHand) && GetRowValue(list) == 50)
				{
					return 300 + GetCardSuit(playerHand[0].CardCode);
				}
				// When an ace is present the ace is not treated as the top card; list[3] is the
				// fourth sorted card, e.g. the 5 in A-2-3-4-5.
				if (flag)
				{
					return GetCardEnum(list[3].CardCode);
				}
				return GetCardEnum(list[4].CardCode);
			}
			return -1;
		}
		return -1;
	}

	public static int IsFlush(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			if (IsSameSuit(playerHand))
			{
				_comboCandidate = new List<CardObject>();
				_comboCandidate = playerHand;
				// Score uses the fifth card as given, not the highest one, so the result depends
				// on the caller's card order.
				return 52 + GetCardSuit(playerHand[4].CardCode) * 13 + GetCardValue(playerHand[4].CardCode);
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Groups cards by value and reads the hand's shape from the number of distinct values: 2
	/// groups is quads or a full house (or a pair in 3 cards), 3 is trips or two pairs, 4 is one
	/// pair.
	/// </summary>
	public static int IsFullHouse(List<CardObject> playerHand)
	{
		Dictionary<int, List<int>> dictionary = new Dictionary<int, List<int>>();
		for (int i = 0; i < playerHand.Count; i++)
		{
			GetCardValue(playerHand[i].CardCode);
			GetCardEnum(playerHand[i].CardCode);
			if (dictionary.ContainsKey(GetCardValue(playerHand[i].CardCode)))
			{
				dictionary[GetCardValue(playerHand[i].CardCode)].Add(GetCardEnum(playerHand[i].CardCode));
			}
			else
			{
				dictionary.Add(GetCardValue(playerHand[i].CardCode), new List<int>());
				dictionary[GetCardValue(playerHand[i].CardCode)].Add(GetCardEnum(playerHand[i].CardCode));
			}
		}
		if (dictionary.Count == 2)
		{
			using (Dictionary<int, List<int>>.Enumerator enumerator = dictionary.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<int, List<int>> current = enumerator.Current;
					if (current.Value.Count > 3)
					{
						SetSameCardCombo(playerHand);
						// Index 3 is the fourth card of that value, added in hand order.
						return current.Value[3] + 156;
					}
					if (current.Value.Count == 3)
					{
						_comboCandidate = new List<CardObject>();
						_comboCandidate = playerHand;
						return current.Value[2] + 104;
					}
					// A 3-card hand with two values is a pair plus a single.
					if (current.Value.Count == 2 && playerHand.Count == 3)
					{
						SetSameCardCombo(playerHand);
						return -107 + current.Key;
					}
				}
			}
			return -1;
		}
		// A single group in a 3-card hand means all three share a value, scored as trips.
		if (dictionary.Count == 3 || (dictionary.Count == 1 && playerHand.Count == 3))
		{
			int num = 0;
			int num2 = 0;
			foreach (KeyValuePair<int, List<int>> item in dictionary)
			{
				if (item.Value.Count == 3)
				{
					SetSameCardCombo(playerHand);
					return -37 + item.Key;
				}
				if (item.Value.Count == 2 && playerHand.Count == 5)
				{
					num += item.Key;
					num2++;
					if (num2 == 2)
					{
						SetSameCardCombo(playerHand);
						// Two pairs score by the sum of their values, e.g. kings (11) and fives
						// (3) give -84+14 = -70.
						return -84 + num;
					}
				}
			}
			return -1;
		}
		if (dictionary.Count == 4)
		{
			foreach (KeyValuePair<int, List<int>> item2 in dictionary)
			{
				if (item2.Value.Count == 2)
				{
					SetSameCardCombo(playerHand);
					return -107 + item2.Key;
				}
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Expects a non-empty hand: if every card has value 0 (all twos), index stays -1 and the
	/// lookup below throws.
	/// </summary>
	private static int HighCardmax(List<CardObject> playerHand)
	{
		int num = 0;
		int index = -1;
		for (int i = 0; i < playerHand.Count; i++)
		{
			int cardValue = GetCardValue(playerHand[i].CardCode);
			if (num < cardValue)
			{
				num = cardValue;
				index = i;
			}
		}
		num += GetCardSuit(playerHand[index].CardCode) * 13;
		_comboCandidate = new List<CardObject>();
		_comboCandidate.Add(playerHand[index]);
		return num;
	}

	/// <summary>
	/// Sorts the caller's list in place. Returns the top addExtra cards, at least one; asking for
	/// more than the hand holds runs past the start.
	/// </summary>
	public static List<CardObject> GetHighCard(List<CardObject> playerHand, int addExtra)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> list = new List<CardObject>();
		if (addExtra == 0)
		{
			addExtra = 1;
		}
		int num = playerHand.Count - 1;
		while (addExtra > 0)
		{
			list.Add(playerHand[num]);
			addExtra--;
			num--;
		}
		return list;
	}

	/// <summary>
	/// Sorts the caller's list by value. Each start index scans forward, skipping duplicate values
	/// by widening the window by one, and keeps a run only if it collects exactly 5 cards. Returns
	/// null, not empty, when nothing is found.
	/// </summary>
	public static List<List<CardObject>> GetStraightList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool flag;
			List<CardObject> list = new List<CardObject>();
			List<List<CardObject>> list2 = null;
			playerHand.Sort(new ValueCardOrder());
			for (int i = 0; i < playerHand.Count - 4; i++)
			{
				flag = true;
				list.Add(playerHand[i]);
				int num = i + 4;
				int num2 = -1;
				for (int j = i; j < num; j++)
				{
					if (num2 != -1)
					{
						if (GetCardValue(playerHand[j + 1].CardCode) - num2 != 1)
						{
							// num2 holds a value just seen twice; the next card is compared with
							// it rather than with the previous card.
							if (GetCardValue(playerHand[j + 1].CardCode) == num2)
							{
								if (num < playerHand.Count - 1)
								{
									num++;
								}
								continue;
							}
							flag = false;
							break;
						}
						num2 = -1;
						list.Add(playerHand[j + 1]);
					}
					else if (GetCardValue(playerHand[j + 1].CardCode) - GetCardValue(playerHand[j].CardCode) != 1)
					{
						if (GetCardValue(playerHand[j + 1].CardCode) == GetCardValue(playerHand[j].CardCode))
						{
							num2 = GetCardValue(playerHand[j + 1].CardCode);
							if (num < playerHand.Count - 1)
							{
								num++;
							}
							continue;
						}
						flag = false;
						break;
					}
					else
					{
						list.Add(playerHand[j + 1]);
					}
				}
				if (flag && list.Count == 5)
				{
					if (list2 == null)
					{
						list2 = new List<List<CardObject>>();
					}
					list2.Add(new List<CardObject>(list));
				}
				list.Clear();
			}
			return list2;
		}
		return null;
	}

	public static List<List<CardObject>> GetFlushList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			List<List<CardObject>> list = null;
			// Sorts the caller's list by suit, then takes the first five cards of each suit that
			// has five or more.
			playerHand.Sort(new SuitCardOrder());
			List<int> list2 = new List<int>();
			List<int> list3 = new List<int>();
			List<int> list4 = new List<int>();
			List<int> list5 = new List<int>();
			for (int i = 0; i < playerHand.Count; i++)
			{
				if (GetCardSuit(playerHand[i].CardCode) == 0)
				{
					list2.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 1)
				{
					list3.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 2)
				{
					list4.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 3)
				{
					list5.Add(i);
				}
			}
			if (list2.Count >= 5)
			{
				List<CardObject> list6 = new List<CardObject>();
				for (int j = 0; j < 5; j++)
				{
					list6.Add(playerHand[list2[j]]);
				}
				if (list == null)
				{
					list = new List<List<CardObject>>();
				}
				list.Add(list6);
			}
			if (list3.Count >= 5)
			{
				List<CardObject> list7 = new List<CardObject>();
				for (int k = 0; k < 5; k++)
				{
					list7.Add(playerHand[list3[k]]);
				}
				if (list == null)
				{
					list = new List<List<CardObject>>();
				}
				list.Add(list7);
			}
			if (list4.Count >= 5)
			{
				List<CardObject> list8 = new List<CardObject>();
				for (int l = 0; l < 5; l++)
				{
					list8.Add(playerHand[list4[l]]);
				}
				if (list == null)
				{
					list = new List<List<CardObject>>();
				}
				list.Add(list8);
			}
			if (list5.Count >= 5)
			{
				List<CardObject> list9 = new List<CardObject>();
				for (int m = 0; m < 5; m++)
				{
					list9.Add(playerHand[list5[m]]);
				}
				if (list == null)
				{
					list = new List<List<CardObject>>();
				}
				list.Add(list9);
			}
			return list;
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list by value and looks for three equal values starting at num. On a
	/// mismatch num jumps past the mismatching card, so the same cards are not tried again.
	/// </summary>
	public static List<List<CardObject>> GetFullHouseList(List<CardObject> playerHand)
	{
		if (playerHand.Count < 5)
		{
			return null;
		}
		List<CardObject> list = new List<CardObject>();
		List<List<CardObject>> list2 = null;
		playerHand.Sort(new ValueCardOrder());
		int num = 0;
		int num2 = playerHand.Count - 2;
		while (num < num2)
		{
			bool flag = true;
			list.Add(playerHand[num]);
			int num3 = num + 1;
			int num4 = num + 2;
			while (num3 <= num4)
			{
				if (GetCardValue(playerHand[num3].CardCode) != GetCardValue(playerHand[num].CardCode))
				{
					flag = false;
					num = num3 - 1;
					break;
				}
				list.Add(playerHand[num3]);
				num3++;
			}
			if (flag)
			{
				// The pair must not share the triple's value, or the triple's own cards would be
				// reused.
				List<CardObject> lowestPairCard = GetLowestPairCard(playerHand, new List<int> { GetCardValue(list[0].CardCode) });
				if (lowestPairCard != null)
				{
					list.AddRange(lowestPairCard);
					if (list2 == null)
					{
						list2 = new List<List<CardObject>>();
					}
					list2.Add(new List<CardObject>(list));
					// Together with the num++ below this moves past all three cards of the triple.
					num += 2;
				}
			}
			list.Clear();
			num++;
		}
		return list2;
	}

	public static List<List<CardObject>> GetFourOfAKindList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool flag;
			List<CardObject> list = new List<CardObject>();
			List<List<CardObject>> list2 = null;
			playerHand.Sort(new ValueCardOrder());
			for (int i = 0; i < playerHand.Count - 3; i++)
			{
				flag = true;
				list.Add(playerHand[i]);
				for (int j = i + 1; j <= i + 3; j++)
				{
					if (GetCardValue(playerHand[j].CardCode) != GetCardValue(playerHand[i].CardCode))
					{
						flag = false;
						i = j - 1;
						break;
					}
					list.Add(playerHand[j]);
				}
				if (flag)
				{
					// The kicker is the lowest card of another value. This call re-sorts the same
					// list, which stays in value order.
					list.Add(GetLowestSingleCard(playerHand, GetCardValue(list[0].CardCode)));
					if (list2 == null)
					{
						list2 = new List<List<CardObject>>();
					}
					list2.Add(new List<CardObject>(list));
					i += 3;
				}
				list.Clear();
			}
			return list2;
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list by suit and needs five consecutive entries of one suit with values
	/// rising by exactly 1. Ace-low runs are not found here.
	/// </summary>
	public static List<List<CardObject>> GetStraightFlushList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool flag;
			List<CardObject> list = new List<CardObject>();
			List<List<CardObject>> list2 = null;
			playerHand.Sort(new SuitCardOrder());
			for (int i = 0; i < playerHand.Count - 4; i++)
			{
				flag = true;
				list.Add(playerHand[i]);
				for (int j = i; j < i + 4; j++)
				{
					if (GetCardSuit(playerHand[j].CardCode) != GetCardSuit(playerHand[j + 1].CardCode) || GetCardValue(playerHand[j + 1].CardCode) - GetCardValue(playerHand[j].CardCode) != 1)
					{
						flag = false;
						break;
					}
					list.Add(playerHand[j + 1]);
				}
				if (flag)
				{
					if (list2 == null)
					{
						list2 = new List<List<CardObject>>();
					}
					list2.Add(new List<CardObject>(list));
				}
				list.Clear();
			}
			return list2;
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list in place; returns null when every card has the restricted value.
	/// </summary>
	public static CardObject GetLowestSingleCard(List<CardObject> playerHand, int restrictedValue)
	{
		playerHand.Sort(new ValueCardOrder());
		for (int i = 0; i < playerHand.Count; i++)
		{
			if (GetCardValue(playerHand[i].CardCode) != restrictedValue)
			{
				return playerHand[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list in place; returns the lowest adjacent equal pair whose value is not
	/// restricted, or null.
	/// </summary>
	public static List<CardObject> GetLowestPairCard(List<CardObject> playerHand, List<int> restrictedValue)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> list = null;
		for (int i = 0; i < playerHand.Count - 1; i++)
		{
			if (!restrictedValue.Contains(GetCardValue(playerHand[i].CardCode)))
			{
				if (GetCardValue(playerHand[i + 1].CardCode) == GetCardValue(playerHand[i].CardCode))
				{
					list = new List<CardObject>();
					list.AddMany(playerHand[i], playerHand[i + 1]);
					break;
				}
			}
			else
			{
				continue;
			}
		}
		return list;
	}

	/// <summary>
	/// Collects every card that shares its value with another card. Cards are mapped back to
	/// playerHand by RowIndex, or by the number after the comma in CardName when IsDestroyed is true,
	/// so those indexes must point into playerHand.
	/// </summary>
	public static void SetSameCardCombo(List<CardObject> playerHand)
	{
		_comboCandidate = new List<CardObject>();
		List<CardObject> list = playerHand.Copy();
		list.Sort(new ValueCardOrder());
		for (int i = 0; i < list.Count - 1; i++)
		{
			if (GetCardValue(list[i].CardCode) != GetCardValue(list[i + 1].CardCode))
			{
				// The last card of a run of equal values is added here, when the value changes
				// after it.
				if (i > 0 && GetCardValue(list[i].CardCode) == GetCardValue(list[i - 1].CardCode))
				{
					if (list[i].IsDestroyed())
					{
						_comboCandidate.Add(playerHand[int.Parse(list[i].CardName.Split(',')[1])]);
					}
					else
					{
						_comboCandidate.Add(playerHand[list[i].RowIndex]);
					}
				}
				continue;
			}
			if (list[i].IsDestroyed())
			{
				_comboCandidate.Add(playerHand[int.Parse(list[i].CardName.Split(',')[1])]);
			}
			else
			{
				_comboCandidate.Add(playerHand[list[i].RowIndex]);
			}
			if (GetCardValue(list[i].CardCode) == GetCardValue(list[i + 1].CardCode))
			{
				if (list[i + 1].IsDestroyed())
				{
					_comboCandidate.Add(playerHand[int.Parse(list[i + 1].CardName.Split(',')[1])]);
				}
				else
				{
					_comboCandidate.Add(playerHand[list[i + 1].RowIndex]);
				}
			}
		}
	}

	private static bool IsSameSuit(List<CardObject> playerHand)
	{
		bool result = true;
		for (int i = 0; i < 4; i++)
		{
			if (GetCardSuit(playerHand[i].CardCode) != GetCardSuit(playerHand[i + 1].CardCode))
			{
				result = false;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// Every adjacent equal pair becomes its own entry, so three of a kind gives two overlapping
	/// pairs. Kickers are the first cards of other values in hand order.
	/// </summary>
	public static List<List<CardObject>> GetPairs(List<CardObject> hand, bool needSort, int addExtra)
	{
		if (hand == null || hand.Count < 2)
		{
			return null;
		}
		if (needSort)
		{
			hand.Sort(new ValueCardOrder());
		}
		List<List<CardObject>> list = new List<List<CardObject>>();
		for (int i = 0; i < hand.Count - 1; i++)
		{
			if (GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 1].CardCode))
			{
				List<CardObject> list2 = new List<CardObject>();
				list2.Add(hand[i]);
				list2.Add(hand[i + 1]);
				if (addExtra > 0)
				{
					int cardValue = GetCardValue(list2[0].CardCode);
					int num = 0;
					for (int j = 0; j < hand.Count; j++)
					{
						if (num == addExtra)
						{
							break;
						}
						if (GetCardValue(hand[j].CardCode) != cardValue)
						{
							list2.Add(hand[j]);
							num++;
						}
					}
				}
				list.Add(list2);
			}
		}
		return (list.Count > 0) ? list : null;
	}

	public static List<List<CardObject>> GetTwoPairs(List<CardObject> hand, bool needSort, int addExtra)
	{
		if (hand == null || hand.Count < 2)
		{
			return null;
		}
		if (needSort)
		{
			hand.Sort(new ValueCardOrder());
		}
		List<List<CardObject>> list = new List<List<CardObject>>();
		list = GetPairs(hand, false, 0);
		if (list == null)
		{
			return null;
		}
		if (list.Count >= 2)
		{
			// The two highest pairs are merged into the last entry; earlier entries stay as single
			// pairs.
			list[list.Count - 1].AddMany(list[list.Count - 2]);
			if (addExtra > 0)
			{
				int cardValue = GetCardValue(list[list.Count - 1][0].CardCode);
				// Index 2 is the first card of the merged second pair.
				int cardValue2 = GetCardValue(list[list.Count - 1][2].CardCode);
				int num = 0;
				for (int i = 0; i < hand.Count; i++)
				{
					if (num == addExtra)
					{
						break;
					}
					int cardValue3 = GetCardValue(hand[i].CardCode);
					if (cardValue3 != cardValue && cardValue3 != cardValue2)
					{
						list[list.Count - 1].Add(hand[i]);
						num++;
					}
				}
			}
		}
		else
		{
			return null;
		}
		return (list.Count > 0) ? list : null;
	}

	public static List<List<CardObject>> GetTriples(List<CardObject> hand, bool needSort, bool needFive)
	{
		if (hand == null || hand.Count < 3)
		{
			return null;
		}
		if (needSort)
		{
			hand.Sort(new ValueCardOrder());
		}
		List<List<CardObject>> list = new List<List<CardObject>>();
		for (int i = 0; i < hand.Count - 2; i++)
		{
			if (GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 1].CardCode) && GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 2].CardCode))
			{
				List<CardObject> list2 = new List<CardObject>();
				list2.Add(hand[i]);
				list2.Add(hand[i + 1]);
				list2.Add(hand[i + 2]);
				if (needFive)
				{
					int cardValue = GetCardValue(list2[0].CardCode);
					int num = 0;
					for (int j = 0; j < hand.Count; j++)
					{
						if (num == 2)
						{
							break;
						}
						if (GetCardValue(hand[j].CardCode) != cardValue)
						{
							list2.Add(hand[j]);
							num++;
						}
					}
				}
				list.Add(list2);
			}
		}
		return (list.Count > 0) ? list : null;
	}

	public static List<List<CardObject>> GetFullHouses(List<CardObject> hand, bool needSort)
	{
		if (hand == null || hand.Count < 5)
		{
			return null;
		}
		if (needSort)
		{
			hand.Sort(new ValueCardOrder());
		}
		List<List<CardObject>> triples = GetTriples(hand, false, false);
		if (triples == null)
		{
			return null;
		}
		List<List<CardObject>> pairs = GetPairs(hand, false, 0);
		List<List<CardObject>> list = new List<List<CardObject>>();
		// Pairs that overlap the triple are skipped by reference, but a pair of the triple's value
		// taken from a fourth card can still be combined.
		for (int i = 0; i < triples.Count; i++)
		{
			for (int j = 0; j < pairs.Count; j++)
			{
				if (triples[i].Intersect(pairs[j]).Count() == 0)
				{
					List<CardObject> list2 = new List<CardObject>();
					list2.AddRange(triples[i]);
					list2.AddRange(pairs[j]);
					list.Add(list2);
				}
			}
		}
		return (list.Count > 0) ? list : null;
	}

	public static List<CardObject> GetLowestTripleCard(List<CardObject> playerHand, List<int> restrictedValue)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> list = null;
		for (int i = 0; i < playerHand.Count - 2; i++)
		{
			if (!restrictedValue.Contains(GetCardValue(playerHand[i].CardCode)))
			{
				if (GetCardValue(playerHand[i].CardCode) == GetCardValue(playerHand[i + 1].CardCode) && GetCardValue(playerHand[i].CardCode) == GetCardValue(playerHand[i + 2].CardCode))
				{
					list = new List<CardObject>();
					list.AddMany(playerHand[i], playerHand[i + 1], playerHand[i + 2]);
					break;
				}
			}
			else
			{
				continue;
			}
		}
		return list;
	}

	public static string GetComboName(int index)
	{
		string result = string.Empty;
		switch (index)
		{
		case 0:
			result = StringDataManager.GetString("INROOM", "BAD");
			break;
		case 1:
			result = StringDataManager.GetString("INROOM", "HIGH CARD");
			break;
		case 2:
			result = StringDataManager.GetString("INROOM", "PAIR");
			break;
		case 3:
			result = StringDataManager.GetString("INROOM", "TWO PAIRS");
			break;
		case 4:
			result = StringDataManager.GetString("INROOM", "TRIPLE");
			break;
		case 5:
			result = StringDataManager.GetString("INROOM", "STRAIGHT");
			break;
		case 6:
			result = StringDataManager.GetString("INROOM", "FLUSH");
			break;
		case 7:
			result = StringDataManager.GetString("INROOM", "FULL HOUSE");
			break;
		case 8:
			result = StringDataManager.GetString("INROOM", "FOUR OF A KIND");
			break;
		case 9:
			result = StringDataManager.GetString("INROOM", "STRAIGHT FLUSH");
			break;
		case 10:
			result = StringDataManager.GetString("INROOM", "ROYAL FLUSH");
			break;
		}
		return result;
	}

	private static int GetRowValue(List<CardObject> cg)
	{
		int num = 0;
		foreach (CardObject item in cg)
		{
			num += GetCardValue(item.CardCode);
		}
		return num;
	}

	private static bool IsAsExist(List<CardObject> playerHand)
	{
		bool result = false;
		foreach (CardObject item in playerHand)
		{
			if (item.CardCode.Substring(1) == "1")
			{
				result = true;
			}
		}
		return result;
	}

	public static string playerReferralCode
	{
		get
		{
			ServerManager instance = ServerManager.Instance;
			if (!DateTime.TryParse(instance.PlayerData.RegistrationTime, out var result))
			{
				return string.Empty;
			}
			// The offset is added before formatting, and the code is assumed to have at least 3
			// digits. The registration month picks a two-letter pair that goes around the first
			// three digits, e.g. id 100000 in January gives "A223X455".
			string text = (instance.PlayerID + 123455).ToString();
			string text2 = REGISTER_MONTH_ID_TABLE[result.Month - 1];
			return text2[0] + text.Substring(0, 3) + text2[1] + text.Substring(3, text.Length - 3);
		}
	}

	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (_systemCopyBufferProperty == null)
		{
			Type typeFromHandle = typeof(GUIUtility);
			// GUIUtility.systemCopyBuffer is read by reflection as a non-public static property;
			// the result is cached after the first lookup.
			_systemCopyBufferProperty = typeFromHandle.GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (_systemCopyBufferProperty == null)
			{
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
			}
		}
		return _systemCopyBufferProperty;
	}

	public static string clipboard
	{
		get
		{
			PropertyInfo systemCopyBufferProperty = GetSystemCopyBufferProperty();
			return (string)systemCopyBufferProperty.GetValue(null, null);
		}
		set
		{
			PropertyInfo systemCopyBufferProperty = GetSystemCopyBufferProperty();
			systemCopyBufferProperty.SetValue(null, value, null);
		}
	}

	private static PropertyInfo _systemCopyBufferProperty;

	public static Color MakeColor(byte red, byte green, byte blue)
	{
		return new Color((float)(int)red / 255f, (float)(int)green / 255f, (float)(int)blue / 255f);
	}

	public static Color MakeColor(byte red, byte green, byte blue, byte alpha)
	{
		return new Color((float)(int)red / 255f, (float)(int)green / 255f, (float)(int)blue / 255f, (float)(int)alpha / 255f);
	}

	public static void ColorCardList(List<CardObject> playerHand, Color color)
	{
		if (playerHand == null)
		{
			return;
		}
		foreach (CardObject item in playerHand)
		{
			item.CardMiddle.color = color;
		}
	}

	public static int CalculatePropertySellPrice(PropertyData data)
	{
		int num = data.Price;
		if (data.PriceType == PriceTagType.Cash)
		{
			// Cash prices are scaled by 10000; other price types sell for the price less 10%
			// rounded down, e.g. 95 gives 95-9 = 86.
			num *= 10000;
		}
		else
		{
			num -= Mathf.FloorToInt(0.1f * (float)num);
		}
		return num;
	}

	public static string pathForDocumentsFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string text = Application.persistentDataPath;
			// On iOS the file goes in the Documents folder.
			text = Path.Combine(text, filename);
			return text;
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			string text2 = Application.persistentDataPath;
			// On Android and in the editor, the file goes in the parent of the data folder.
			text2 = text2.Substring(0, text2.LastIndexOf('/'));
			return Path.Combine(text2, filename);
		}
		string text3 = Application.dataPath;
		text3 = text3.Substring(0, text3.LastIndexOf('/'));
		return Path.Combine(text3, filename);
	}

	public static void writeFaceBookData()
	{
		string value = JsonConvert.SerializeObject(_fbInviteData);
		PlayerPrefs.SetString("InviteFacebookUser", value);
	}

	public static void readFaceBookData()
	{
		_fbInviteData.Clear();
		string @string = PlayerPrefs.GetString("InviteFacebookUser", "{}");
		// A stored JSON "null" or an empty string leaves the dictionary empty after Clear.
		if (!@string.Equals("null") && @string.Length > 0)
		{
			_fbInviteData = JsonConvert.DeserializeObject<Dictionary<string, int>>(@string);
		}
	}

	public static void writeBankruptFaceBookData()
	{
		string value = JsonConvert.SerializeObject(_fbBankruptInviteData);
		PlayerPrefs.SetString("InviteBankruptFacebookUser", value);
	}

	public static void readBankruptFaceBookData()
	{
		_fbBankruptInviteData.Clear();
		string @string = PlayerPrefs.GetString("InviteBankruptFacebookUser", "{}");
		if (!@string.Equals("null") && @string.Length > 0)
		{
			_fbBankruptInviteData = JsonConvert.DeserializeObject<Dictionary<string, int>>(@string);
		}
	}

	public static void readFaceBookMyData()
	{
		_fbmysterData.Clear();
		string @string = PlayerPrefs.GetString("MysterFacebookUser", "{}");
		if (!@string.Equals("null") && @string.Length > 0)
		{
			_fbmysterData = JsonConvert.DeserializeObject<Dictionary<string, int>>(@string);
		}
	}

	public static float GetTapjoyPrice(string SKU)
	{
		float result = 0f;
		if (SKU.Substring(0, 2).Equals("ld"))
		{
			// The SKU is a 2-letter ("ld") or 3-letter prefix, digits in cents, then one trailing
			// character. E.g. "ld499x" gives 4.99. A parse failure gives 0.
			float.TryParse(SKU.Substring(2, SKU.Length - 1 - 2), out result);
			result /= 100f;
		}
		else
		{
			float.TryParse(SKU.Substring(3, SKU.Length - 1 - 3), out result);
			result /= 100f;
		}
		return result;
	}

	public static float GetUSDPrice(string currency, float money)
	{
		Debug.Log("GetUSDPrice : " + currency + " " + money);
		// Only IDR is converted, at a fixed 13000 per dollar; any other currency is returned
		// unchanged.
		float num = ((!currency.Equals("IDR")) ? money : (money / 13000f));
		Debug.Log("price  : " + num);
		return num;
	}

	public static void SetLocalPush(int id, string title, string message, int leftsec)
	{
		Debug.Log("SetLocalPush : " + id + " " + title + " " + message + " " + leftsec);
		// Any pending notification with this id is cancelled first, so scheduling again replaces
		// it.
		SA_Singleton<AndroidNotificationManager>.instance.CancelLocalNotification(id, true);
		AndroidNotificationBuilder notification = new AndroidNotificationBuilder(id, title, message, leftsec);
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(notification);
	}
}
