/*
 * Static helpers for a card-game client, centred on turning card codes such as a suit letter plus
 * a rank number into values, suits and 0-51 indexes, and on scoring and listing poker-style hands.
 * GetComboValue scores one hand by calling IsStraight, IsFlush and IsFullHouse (or HighCardmax),
 * and these calls leave the cards of the detected combination in the shared static
 * _comboCandidate, which every scoring call overwrites. The Get...List and GetPairs-style finders
 * return lists of candidate hands, or null when none exist, and most of them sort the caller's
 * list in place, so the caller's card order changes. The rest formats numbers and times, derives
 * levels from a lazily built experience table, builds a referral code, reaches the clipboard
 * through reflection, and stores invite dictionaries as JSON in PlayerPrefs.
 */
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

	/// <summary>
	/// Cumulative experience thresholds with 101 entries; index 0 is 0. Null until MakeExpTable
	/// runs from ExpTable or GetLevel.
	/// </summary>
	private static List<long> _expTable;

	/// <summary>
	/// Loaded and saved as JSON under a PlayerPrefs key by readFaceBookData and writeFaceBookData;
	/// reading replaces the instance rather than refilling it.
	/// </summary>
	public static Dictionary<string, int> _fbInviteData = new Dictionary<string, int>();

	/// <summary>
	/// Same JSON round trip as _fbInviteData, through the bankrupt read and write pair and its own
	/// key.
	/// </summary>
	public static Dictionary<string, int> _fbBankruptInviteData = new Dictionary<string, int>();

	/// <summary>
	/// Filled only by readFaceBookMyData in this class.
	/// </summary>
	public static Dictionary<string, int> _fbmysterData = new Dictionary<string, int>();

	public static GameResultType g_resultWinType = GameResultType.Normal;

	public static int MINIMUM_BET = 5000;

	/// <summary>
	/// Cards that make up the last combination detected by GetComboValue and its helpers. Each
	/// scoring call replaces or refills it, so read it right after the call that set it.
	/// </summary>
	public static List<CardObject> _comboCandidate = new List<CardObject>();

	/// <summary>
	/// Indexed by registration month minus one in playerReferralCode. The first letter of the entry
	/// goes before the first three digits and the second letter goes before the rest.
	/// </summary>
	private static readonly string[] REGISTER_MONTH_ID_TABLE = new string[12]
	{
		"AZ", "BX", "CP", "DT", "EW", "FP", "GK", "HU", "IT", "JE",
		"KS", "LF"
	};

	/// <summary>
	/// Builds the table on first access, so callers never see null.
	/// </summary>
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

	/// <summary>
	/// Grade 0 maps to frame 0. Otherwise each ten-step of grade spans three frames, picked by
	/// division 1-3 with integer division. Example: grade 20, division 3 gives (2-1)*3+2 = 5. Grade
	/// 10, division 1 also gives 0.
	/// </summary>
	public static int GetLeagueFrameIndex(int grade, int division)
	{
		if (grade == 0)
		{
			return 0;
		}
		return (grade / 10 - 1) * 3 + (division - 1);
	}

	/// <summary>
	/// Treats the input as whole seconds since 1970-01-01. It scales them to 100 ns ticks
	/// (10,000,000 per second) and adds the epoch's tick count, so the result can be passed to new
	/// DateTime(ticks).
	/// </summary>
	public static long ConvertServerTicksToClientTicks(long serverTicks)
	{
		long ticks = serverTicks * TimeSpan.TicksPerSecond;
		return ticks + new DateTime(1970, 1, 1).Ticks;
	}

	/// <summary>
	/// Runs callback once after delay seconds, using a DOTween sequence made of an interval
	/// followed by a callback.
	/// </summary>
	public static void CallDelayedMethod(float delay, TweenCallback callback)
	{
		Sequence sequence = DOTween.Sequence();
		sequence.AppendInterval(delay);
		sequence.AppendCallback(callback);
		sequence.Play();
	}

	/// <summary>
	/// Parsing ignores case. On failure it logs the type and name, then parses again, and that
	/// second Parse fails the same way, so the exception still reaches the caller after the
	/// logging.
	/// </summary>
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

	/// <summary>
	/// Short display form: the sign is dropped, values below 1000 keep group separators, and larger
	/// values are cut down (floored, not rounded) to two decimals of K, M or B, then trimmed to
	/// four characters. Example: 12345 becomes 1234/100 = 12.34, then "12.3K". 123456 becomes
	/// "123.45", cut to "123.", then "123K". 2000 becomes "2.00", then "2K".
	/// </summary>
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
			string thousands = $"{Math.Round(Mathf.Floor(number / 10f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (thousands.Substring(0, Mathf.Min(4, thousands.Length)) + "K").Replace(".K", "K");
		}
		else if (number < 1000000000)
		{
			string millions = $"{Math.Round(Mathf.Floor(number / 10000f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (millions.Substring(0, Mathf.Min(4, millions.Length)) + "M").Replace(".M", "M");
		}
		else
		{
			string billions = $"{Math.Round(Mathf.Floor(number / 10000000f) / 100.0, 2):N2}".Replace(".00", string.Empty);
			result = (billions.Substring(0, Mathf.Min(4, billions.Length)) + "B").Replace(".B", "B");
		}
		return result;
	}

	/// <summary>
	/// Negative values show as "0"; others are grouped with thousands separators.
	/// </summary>
	public static string ConvertDisplayNumberForComma(long number)
	{
		if (number < 0)
		{
			number = 0L;
		}
		return $"{number:N0}";
	}

	/// <summary>
	/// Only the exact values 1, 2 and 3 get st, nd and rd; every other non-zero number gets th, for
	/// example 21 gives "21th". Zero shows "-" and negatives show "0th" because of the clamp in
	/// ConvertDisplayNumberForComma.
	/// </summary>
	public static string GetRankNumberText(int number)
	{
		string suffix = "th";
		if (number == 1)
		{
			suffix = "st";
		}
		else if (number == 2)
		{
			suffix = "nd";
		}
		else if (number == 3)
		{
			suffix = "rd";
		}
		if (number == 0)
		{
			return "-";
		}
		return ConvertDisplayNumberForComma(number) + suffix;
	}

	/// <summary>
	/// Each level step grows by 17% from a first step of 300, and entries hold the running total
	/// truncated to long. Example: entry 1 = 300, entry 2 = 300+351 = 651, entry 3 = 651+410.67,
	/// stored as 1061.
	/// </summary>
	private static void MakeExpTable()
	{
		double step = 300.0;
		double total = 0.0;
		_expTable = new List<long>();
		_expTable.Add(0L);
		for (int i = 0; i < 100; i++)
		{
			// The first step is left at 300, so growth starts from the second level.
			if (i > 0)
			{
				step += step * 0.17f;
			}
			total += step;
			_expTable.Add((long)total);
		}
	}

	/// <summary>
	/// timeLeft is in seconds. Any whole day shows only the day count, for example 90000 gives "1
	/// Days". Zero or less shows "00:00:00". Otherwise the form is hh:mm:ss, for example 3725 gives
	/// "01:02:05".
	/// </summary>
	public static string TimeLeftToString(long timeLeft)
	{
		string timeText = string.Empty;
		long seconds = timeLeft % 60;
		long minutes = timeLeft / 60 % 60;
		long hours = timeLeft / 3600 % 24;
		long days = timeLeft / 3600 / 24;
		if (days > 0)
		{
			timeText = days + " Days";
		}
		else if (timeLeft <= 0)
		{
			timeText = "00:00:00";
		}
		else
		{
			timeText = hours.ToString("00") + ":" + minutes.ToString("00") + ":" + seconds.ToString("00");
		}
		return timeText;
	}

	/// <summary>
	/// Finds the last of the first 100 thresholds that exp reaches and returns its index plus one.
	/// Example: exp 0 gives level 1, and exp 651 reaches index 2, giving level 3. Entry 100 is
	/// never checked, so the top level is 100. A negative exp gives 0.
	/// </summary>
	public static int GetLevel(long exp)
	{
		if (_expTable == null)
		{
			MakeExpTable();
		}
		int reached = -1;
		for (int i = 0; i < 100; i++)
		{
			if (exp >= _expTable[i])
			{
				reached = i;
				continue;
			}
			break;
		}
		return reached + 1;
	}

	/// <summary>
	/// Maps level bands to texture ids 0-12; the bands are uneven in the 30s and 40s, and level 100
	/// and above gives 12.
	/// </summary>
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

	/// <summary>
	/// Combines value and suit into a 0-51 index ordered by value first and then by suit. Example:
	/// "D2" gives 0*4+0 = 0, and "S1" (ace of spades) gives 12*4+3 = 51. The result is -1 when
	/// either part cannot be read.
	/// </summary>
	public static int GetCardEnum(string cardCode)
	{
		int cardSuit = GetCardSuit(cardCode);
		int cardValue = GetCardValue(cardCode);
		if (cardSuit >= 0 && cardValue >= 0)
		{
			return cardValue * 4 + cardSuit;
		}
		return -1;
	}

	/// <summary>
	/// Shifts rank numbers so that 2 is the lowest value and ace is the highest: 1 (ace) gives
	/// (1+11)%13 = 12, 2 gives 0, and 13 gives 11. Any parse failure, including a null code, gives
	/// -1.
	/// </summary>
	public static int GetCardValue(string cardCode)
	{
		try
		{
			return (int.Parse(cardCode.Substring(1)) + 11) % 13;
		}
		catch
		{
			return -1;
		}
	}

	/// <summary>
	/// Suit order is D=0, C=1, H=2, S=3, without regard to case; another letter gives -1. An empty
	/// code makes Substring throw instead.
	/// </summary>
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
	/// Score bands from high to low: royal 300+suit from IsStraight, straight flush as straight
	/// score plus 208, four of a kind 156-207, full house 104-155, flush 52-103, and straight as
	/// the top card's 0-51 index. The remaining combinations are negative: triple -37+value, two
	/// pairs -84+sum of the pair values, pair -107+value, and high card -162+value+suit*13.
	/// Example: a pair of kings (value 11) gives -96.
	/// </summary>
	public static int GetComboValue(List<CardObject> playerHand)
	{
		_comboCandidate = new List<CardObject>();
		int straight = IsStraight(playerHand);
		int flush = IsFlush(playerHand);
		// Only the diamond royal (300) returns here; a royal in another suit also counts as a
		// flush and takes the straight+208 branch.
		if (straight == 300)
		{
			return straight;
		}
		if (straight > -1 && flush > -1)
		{
			return straight + 208;
		}
		int sameValue = IsFullHouse(playerHand);
		// Any positive score means a five-card combination, which outranks the negative small-hand
		// scores, so Max picks it.
		if (sameValue > 0 || flush > 0 || straight > 0)
		{
			return Mathf.Max(straight, flush, sameValue);
		}
		// -1 means no repeated values, so the hand is scored by its best single card.
		if (sameValue == -1)
		{
			return -162 + HighCardmax(playerHand);
		}
		return sameValue;
	}

	/// <summary>
	/// Checks only the first five value-sorted cards, which must rise by exactly one value each. A
	/// wrap from the fourth to the fifth card is allowed only when an ace is present and the lowest
	/// card is a two (value 0), so A-2-3-4-5 qualifies.
	/// </summary>
	public static int IsStraight(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			List<CardObject> sorted = playerHand.Copy();
			sorted.Sort(new ValueCardOrder());
			bool hasAce = IsAsExist(playerHand);
			bool isRun = true;
			for (int i = 0; i < 4; i++)
			{
				if (GetCardValue(sorted[i + 1].CardCode) - GetCardValue(sorted[i].CardCode) != 1)
				{
					if (i == 3 && hasAce && GetCardValue(sorted[0].CardCode) == 0)
					{
						continue;
					}
					isRun = false;
					break;
				}
			}
			if (isRun)
			{
				_comboCandidate = playerHand;
				// The values 8+9+10+11+12 = 50 are the 10 through ace, so a same-suit ace-high run
				// is scored as a royal by its first card's suit.
				if (hasAce && IsSameSuit(playerHand) && GetRowValue(sorted) == 50)
				{
					return 300 + GetCardSuit(playerHand[0].CardCode);
				}
				// When an ace is present the ace is not treated as the top card; sorted[3] is the
				// fourth sorted card, e.g. the 5 in A-2-3-4-5.
				if (hasAce)
				{
					return GetCardEnum(sorted[3].CardCode);
				}
				return GetCardEnum(sorted[4].CardCode);
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Looks at the first five cards in the caller's order. Score is 52+suit*13+value of the fifth
	/// card. Example: all hearts with a king (value 11) fifth gives 52+26+11 = 89.
	/// </summary>
	public static int IsFlush(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			if (IsSameSuit(playerHand))
			{
				_comboCandidate = playerHand;
				return 52 + GetCardSuit(playerHand[4].CardCode) * 13 + GetCardValue(playerHand[4].CardCode);
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Groups card indexes by value, then uses the number of distinct values and the hand size to
	/// tell quads, full house, triple, two pairs and pair apart. Example: K,K,K,4,4 has two groups,
	/// and the kings' third index plus 104 is returned.
	/// </summary>
	public static int IsFullHouse(List<CardObject> playerHand)
	{
		Dictionary<int, List<int>> byValue = new Dictionary<int, List<int>>();
		for (int i = 0; i < playerHand.Count; i++)
		{
			if (byValue.ContainsKey(GetCardValue(playerHand[i].CardCode)))
			{
				byValue[GetCardValue(playerHand[i].CardCode)].Add(GetCardEnum(playerHand[i].CardCode));
			}
			else
			{
				byValue.Add(GetCardValue(playerHand[i].CardCode), new List<int>());
				byValue[GetCardValue(playerHand[i].CardCode)].Add(GetCardEnum(playerHand[i].CardCode));
			}
		}
		// Two distinct values means four plus one, three plus two, or, in a three-card hand, a
		// pair plus one card.
		if (byValue.Count == 2)
		{
			foreach (KeyValuePair<int, List<int>> group in byValue)
			{
				if (group.Value.Count > 3)
				{
					SetSameCardCombo(playerHand);
					return group.Value[3] + 156;
				}
				if (group.Value.Count == 3)
				{
					_comboCandidate = playerHand;
					return group.Value[2] + 104;
				}
				if (group.Value.Count == 2 && playerHand.Count == 3)
				{
					SetSameCardCombo(playerHand);
					return -107 + group.Key;
				}
			}
			return -1;
		}
		// Three distinct values is a triple with two singles or two pairs with one single in five
		// cards; one value in three cards is a three-card triple.
		if (byValue.Count == 3 || (byValue.Count == 1 && playerHand.Count == 3))
		{
			int pairValueSum = 0;
			int pairCount = 0;
			foreach (KeyValuePair<int, List<int>> group in byValue)
			{
				if (group.Value.Count == 3)
				{
					SetSameCardCombo(playerHand);
					return -37 + group.Key;
				}
				if (group.Value.Count == 2 && playerHand.Count == 5)
				{
					pairValueSum += group.Key;
					pairCount++;
					if (pairCount == 2)
					{
						SetSameCardCombo(playerHand);
						return -84 + pairValueSum;
					}
				}
			}
			return -1;
		}
		// Four distinct values can only be one pair with three singles.
		if (byValue.Count == 4)
		{
			foreach (KeyValuePair<int, List<int>> group in byValue)
			{
				if (group.Value.Count == 2)
				{
					SetSameCardCombo(playerHand);
					return -107 + group.Key;
				}
			}
			return -1;
		}
		return -1;
	}

	/// <summary>
	/// Keeps the first card with the highest value, since ties do not replace it, and adds 13 per
	/// suit step. Example: a king of hearts gives 11+2*13 = 37. It also makes that single card the
	/// combo candidate.
	/// </summary>
	private static int HighCardmax(List<CardObject> playerHand)
	{
		int highValue = 0;
		int index = -1;
		for (int i = 0; i < playerHand.Count; i++)
		{
			int cardValue = GetCardValue(playerHand[i].CardCode);
			if (highValue < cardValue)
			{
				highValue = cardValue;
				index = i;
			}
		}
		highValue += GetCardSuit(playerHand[index].CardCode) * 13;
		_comboCandidate = new List<CardObject>();
		_comboCandidate.Add(playerHand[index]);
		return highValue;
	}

	/// <summary>
	/// Sorts the caller's list, then takes addExtra cards from the end, highest value first; 0 is
	/// treated as 1, and a negative count returns an empty list.
	/// </summary>
	public static List<CardObject> GetHighCard(List<CardObject> playerHand, int addExtra)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> highCards = new List<CardObject>();
		if (addExtra == 0)
		{
			addExtra = 1;
		}
		int index = playerHand.Count - 1;
		while (addExtra > 0)
		{
			highCards.Add(playerHand[index]);
			addExtra--;
			index--;
		}
		return highCards;
	}

	/// <summary>
	/// For each start card it collects one card per value across five consecutive values, skipping
	/// cards that repeat a value and extending the window by one for each. Example: values
	/// 3,4,4,5,6,7 give one run 3-4-5-6-7. A start card whose value repeats can produce the same
	/// values again with different cards. The result is null when no run is found.
	/// </summary>
	public static List<List<CardObject>> GetStraightList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool isRun;
			List<CardObject> run = new List<CardObject>();
			List<List<CardObject>> runs = null;
			playerHand.Sort(new ValueCardOrder());
			for (int i = 0; i < playerHand.Count - 4; i++)
			{
				isRun = true;
				run.Add(playerHand[i]);
				int end = i + 4;
				int repeatedValue = -1;
				for (int j = i; j < end; j++)
				{
					if (repeatedValue != -1)
					{
						if (GetCardValue(playerHand[j + 1].CardCode) - repeatedValue != 1)
						{
							// repeatedValue holds a value just seen twice; the next card is
							// compared with it rather than with the previous card.
							if (GetCardValue(playerHand[j + 1].CardCode) == repeatedValue)
							{
								if (end < playerHand.Count - 1)
								{
									end++;
								}
								continue;
							}
							isRun = false;
							break;
						}
						repeatedValue = -1;
						run.Add(playerHand[j + 1]);
					}
					else if (GetCardValue(playerHand[j + 1].CardCode) - GetCardValue(playerHand[j].CardCode) != 1)
					{
						if (GetCardValue(playerHand[j + 1].CardCode) == GetCardValue(playerHand[j].CardCode))
						{
							repeatedValue = GetCardValue(playerHand[j + 1].CardCode);
							if (end < playerHand.Count - 1)
							{
								end++;
							}
							continue;
						}
						isRun = false;
						break;
					}
					else
					{
						run.Add(playerHand[j + 1]);
					}
				}
				if (isRun && run.Count == 5)
				{
					if (runs == null)
					{
						runs = new List<List<CardObject>>();
					}
					runs.Add(new List<CardObject>(run));
				}
				run.Clear();
			}
			return runs;
		}
		return null;
	}

	/// <summary>
	/// Buckets card indexes by suit after the suit sort and yields the first five cards of every
	/// suit with at least five cards, so there is at most one flush per suit. The result is null
	/// when none is found.
	/// </summary>
	public static List<List<CardObject>> GetFlushList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			List<List<CardObject>> flushes = null;
			playerHand.Sort(new SuitCardOrder());
			List<int> diamonds = new List<int>();
			List<int> clubs = new List<int>();
			List<int> hearts = new List<int>();
			List<int> spades = new List<int>();
			for (int i = 0; i < playerHand.Count; i++)
			{
				if (GetCardSuit(playerHand[i].CardCode) == 0)
				{
					diamonds.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 1)
				{
					clubs.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 2)
				{
					hearts.Add(i);
				}
				else if (GetCardSuit(playerHand[i].CardCode) == 3)
				{
					spades.Add(i);
				}
			}
			if (diamonds.Count >= 5)
			{
				List<CardObject> flush = new List<CardObject>();
				for (int j = 0; j < 5; j++)
				{
					flush.Add(playerHand[diamonds[j]]);
				}
				if (flushes == null)
				{
					flushes = new List<List<CardObject>>();
				}
				flushes.Add(flush);
			}
			if (clubs.Count >= 5)
			{
				List<CardObject> flush = new List<CardObject>();
				for (int k = 0; k < 5; k++)
				{
					flush.Add(playerHand[clubs[k]]);
				}
				if (flushes == null)
				{
					flushes = new List<List<CardObject>>();
				}
				flushes.Add(flush);
			}
			if (hearts.Count >= 5)
			{
				List<CardObject> flush = new List<CardObject>();
				for (int l = 0; l < 5; l++)
				{
					flush.Add(playerHand[hearts[l]]);
				}
				if (flushes == null)
				{
					flushes = new List<List<CardObject>>();
				}
				flushes.Add(flush);
			}
			if (spades.Count >= 5)
			{
				List<CardObject> flush = new List<CardObject>();
				for (int m = 0; m < 5; m++)
				{
					flush.Add(playerHand[spades[m]]);
				}
				if (flushes == null)
				{
					flushes = new List<List<CardObject>>();
				}
				flushes.Add(flush);
			}
			return flushes;
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list by value and looks for three equal values from index start. On a
	/// mismatch start jumps past the mismatching card, so the same cards are not tried again.
	/// </summary>
	public static List<List<CardObject>> GetFullHouseList(List<CardObject> playerHand)
	{
		if (playerHand.Count < 5)
		{
			return null;
		}
		List<CardObject> fullHouse = new List<CardObject>();
		List<List<CardObject>> fullHouses = null;
		playerHand.Sort(new ValueCardOrder());
		int start = 0;
		// start stops two short of the end so that start+2 stays inside the list.
		int lastStart = playerHand.Count - 2;
		while (start < lastStart)
		{
			bool isTriple = true;
			fullHouse.Add(playerHand[start]);
			int next = start + 1;
			int last = start + 2;
			while (next <= last)
			{
				if (GetCardValue(playerHand[next].CardCode) != GetCardValue(playerHand[start].CardCode))
				{
					isTriple = false;
					start = next - 1;
					break;
				}
				fullHouse.Add(playerHand[next]);
				next++;
			}
			if (isTriple)
			{
				// The pair is the lowest pair of a different value. A triple with no such pair is
				// dropped.
				List<CardObject> lowestPairCard = GetLowestPairCard(playerHand, new List<int> { GetCardValue(fullHouse[0].CardCode) });
				if (lowestPairCard != null)
				{
					fullHouse.AddRange(lowestPairCard);
					if (fullHouses == null)
					{
						fullHouses = new List<List<CardObject>>();
					}
					fullHouses.Add(new List<CardObject>(fullHouse));
					// Together with the start++ below this moves past all three cards of the triple.
					start += 2;
				}
			}
			fullHouse.Clear();
			start++;
		}
		return fullHouses;
	}

	/// <summary>
	/// i stops three short of the end so that i+3 stays in range. On a mismatch, i jumps to the
	/// mismatching card. Each quad gets the lowest card of another value as its fifth card, which
	/// exists unless more than four cards share one value.
	/// </summary>
	public static List<List<CardObject>> GetFourOfAKindList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool isQuad;
			List<CardObject> quad = new List<CardObject>();
			List<List<CardObject>> quads = null;
			playerHand.Sort(new ValueCardOrder());
			for (int i = 0; i < playerHand.Count - 3; i++)
			{
				isQuad = true;
				quad.Add(playerHand[i]);
				for (int j = i + 1; j <= i + 3; j++)
				{
					if (GetCardValue(playerHand[j].CardCode) != GetCardValue(playerHand[i].CardCode))
					{
						isQuad = false;
						i = j - 1;
						break;
					}
					quad.Add(playerHand[j]);
				}
				if (isQuad)
				{
					quad.Add(GetLowestSingleCard(playerHand, GetCardValue(quad[0].CardCode)));
					if (quads == null)
					{
						quads = new List<List<CardObject>>();
					}
					quads.Add(new List<CardObject>(quad));
					// With the loop's i++ this skips all four cards of the quad.
					i += 3;
				}
				quad.Clear();
			}
			return quads;
		}
		return null;
	}

	/// <summary>
	/// Requires five neighbouring entries after the suit sort that share a suit and rise by exactly
	/// one value. This depends on the sort keeping each suit together in rising value. A wrap from
	/// ace to two is never matched because their values are 12 and 0.
	/// </summary>
	public static List<List<CardObject>> GetStraightFlushList(List<CardObject> playerHand)
	{
		if (playerHand.Count >= 5)
		{
			bool isRun;
			List<CardObject> run = new List<CardObject>();
			List<List<CardObject>> runs = null;
			playerHand.Sort(new SuitCardOrder());
			for (int i = 0; i < playerHand.Count - 4; i++)
			{
				isRun = true;
				run.Add(playerHand[i]);
				for (int j = i; j < i + 4; j++)
				{
					if (GetCardSuit(playerHand[j].CardCode) != GetCardSuit(playerHand[j + 1].CardCode) || GetCardValue(playerHand[j + 1].CardCode) - GetCardValue(playerHand[j].CardCode) != 1)
					{
						isRun = false;
						break;
					}
					run.Add(playerHand[j + 1]);
				}
				if (isRun)
				{
					if (runs == null)
					{
						runs = new List<List<CardObject>>();
					}
					runs.Add(new List<CardObject>(run));
				}
				run.Clear();
			}
			return runs;
		}
		return null;
	}

	/// <summary>
	/// Sorts the caller's list and returns the lowest card whose value is not restrictedValue, or
	/// null if every card has that value.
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
	/// Sorts the caller's list and returns the first two neighbouring cards of equal value whose
	/// value is not restricted, so it gives the lowest such pair, or null.
	/// </summary>
	public static List<CardObject> GetLowestPairCard(List<CardObject> playerHand, List<int> restrictedValue)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> pair = null;
		for (int i = 0; i < playerHand.Count - 1; i++)
		{
			if (!restrictedValue.Contains(GetCardValue(playerHand[i].CardCode)))
			{
				if (GetCardValue(playerHand[i + 1].CardCode) == GetCardValue(playerHand[i].CardCode))
				{
					pair = new List<CardObject>();
					pair.AddMany(playerHand[i], playerHand[i + 1]);
					break;
				}
			}
			else
			{
				continue;
			}
		}
		return pair;
	}

	/// <summary>
	/// Collects every card that shares its value with another card. Cards are mapped back to
	/// playerHand by RowIndex, or by the number after the comma in CardName when IsDestroyed is true,
	/// so those indexes must point into playerHand.
	/// </summary>
	public static void SetSameCardCombo(List<CardObject> playerHand)
	{
		_comboCandidate = new List<CardObject>();
		List<CardObject> sorted = playerHand.Copy();
		sorted.Sort(new ValueCardOrder());
		// A card is added when it starts or continues a run of equal values, and a card that ends
		// a run is added once more, through the branch below.
		for (int i = 0; i < sorted.Count - 1; i++)
		{
			if (GetCardValue(sorted[i].CardCode) != GetCardValue(sorted[i + 1].CardCode))
			{
				if (i > 0 && GetCardValue(sorted[i].CardCode) == GetCardValue(sorted[i - 1].CardCode))
				{
					if (sorted[i].IsDestroyed())
					{
						_comboCandidate.Add(playerHand[int.Parse(sorted[i].CardName.Split(',')[1])]);
					}
					else
					{
						_comboCandidate.Add(playerHand[sorted[i].RowIndex]);
					}
				}
				continue;
			}
			if (sorted[i].IsDestroyed())
			{
				_comboCandidate.Add(playerHand[int.Parse(sorted[i].CardName.Split(',')[1])]);
			}
			else
			{
				_comboCandidate.Add(playerHand[sorted[i].RowIndex]);
			}
			if (GetCardValue(sorted[i].CardCode) == GetCardValue(sorted[i + 1].CardCode))
			{
				if (sorted[i + 1].IsDestroyed())
				{
					_comboCandidate.Add(playerHand[int.Parse(sorted[i + 1].CardName.Split(',')[1])]);
				}
				else
				{
					_comboCandidate.Add(playerHand[sorted[i + 1].RowIndex]);
				}
			}
		}
	}

	/// <summary>
	/// Compares only the first five cards, so it needs at least five.
	/// </summary>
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
	/// Every neighbouring equal pair is listed, so a triple yields two overlapping pairs. With
	/// addExtra, up to that many cards of other values are appended, scanning from the start (the
	/// lowest cards when sorted). The result is null when there is no pair.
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
		List<List<CardObject>> pairs = new List<List<CardObject>>();
		for (int i = 0; i < hand.Count - 1; i++)
		{
			if (GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 1].CardCode))
			{
				List<CardObject> pair = new List<CardObject>();
				pair.Add(hand[i]);
				pair.Add(hand[i + 1]);
				if (addExtra > 0)
				{
					int cardValue = GetCardValue(pair[0].CardCode);
					int extraCount = 0;
					for (int j = 0; j < hand.Count; j++)
					{
						if (extraCount == addExtra)
						{
							break;
						}
						if (GetCardValue(hand[j].CardCode) != cardValue)
						{
							pair.Add(hand[j]);
							extraCount++;
						}
					}
				}
				pairs.Add(pair);
			}
		}
		return (pairs.Count > 0) ? pairs : null;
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
		// Pairs come out in hand order, so on a value-sorted hand the last two are the highest.
		// The last entry is extended with the second-to-last and then with kickers of neither
		// value, while the other entries stay plain pairs.
		List<List<CardObject>> pairs = GetPairs(hand, false, 0);
		if (pairs == null)
		{
			return null;
		}
		if (pairs.Count >= 2)
		{
			pairs[pairs.Count - 1].AddMany(pairs[pairs.Count - 2]);
			if (addExtra > 0)
			{
				int topPairValue = GetCardValue(pairs[pairs.Count - 1][0].CardCode);
				int secondPairValue = GetCardValue(pairs[pairs.Count - 1][2].CardCode);
				int extraCount = 0;
				for (int i = 0; i < hand.Count; i++)
				{
					if (extraCount == addExtra)
					{
						break;
					}
					int cardValue = GetCardValue(hand[i].CardCode);
					if (cardValue != topPairValue && cardValue != secondPairValue)
					{
						pairs[pairs.Count - 1].Add(hand[i]);
						extraCount++;
					}
				}
			}
		}
		else
		{
			return null;
		}
		return (pairs.Count > 0) ? pairs : null;
	}

	/// <summary>
	/// Finds every three neighbouring equal cards. With needFive, the first two cards of another
	/// value are added to make five. The result is null when there is none.
	/// </summary>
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
		List<List<CardObject>> triples = new List<List<CardObject>>();
		for (int i = 0; i < hand.Count - 2; i++)
		{
			if (GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 1].CardCode) && GetCardValue(hand[i].CardCode) == GetCardValue(hand[i + 2].CardCode))
			{
				List<CardObject> triple = new List<CardObject>();
				triple.Add(hand[i]);
				triple.Add(hand[i + 1]);
				triple.Add(hand[i + 2]);
				if (needFive)
				{
					int cardValue = GetCardValue(triple[0].CardCode);
					int extraCount = 0;
					for (int j = 0; j < hand.Count; j++)
					{
						if (extraCount == 2)
						{
							break;
						}
						if (GetCardValue(hand[j].CardCode) != cardValue)
						{
							triple.Add(hand[j]);
							extraCount++;
						}
					}
				}
				triples.Add(triple);
			}
		}
		return (triples.Count > 0) ? triples : null;
	}

	/// <summary>
	/// Pairs every triple with every pair that shares no card with it. A found triple always
	/// contains a neighbouring pair, so pairs is not null here.
	/// </summary>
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
		List<List<CardObject>> fullHouses = new List<List<CardObject>>();
		for (int i = 0; i < triples.Count; i++)
		{
			for (int j = 0; j < pairs.Count; j++)
			{
				if (triples[i].Intersect(pairs[j]).Count() == 0)
				{
					List<CardObject> fullHouse = new List<CardObject>();
					fullHouse.AddRange(triples[i]);
					fullHouse.AddRange(pairs[j]);
					fullHouses.Add(fullHouse);
				}
			}
		}
		return (fullHouses.Count > 0) ? fullHouses : null;
	}

	/// <summary>
	/// Like GetLowestPairCard but for three equal neighbours: it sorts the caller's list and
	/// returns the lowest unrestricted triple, or null.
	/// </summary>
	public static List<CardObject> GetLowestTripleCard(List<CardObject> playerHand, List<int> restrictedValue)
	{
		playerHand.Sort(new ValueCardOrder());
		List<CardObject> triple = null;
		for (int i = 0; i < playerHand.Count - 2; i++)
		{
			if (!restrictedValue.Contains(GetCardValue(playerHand[i].CardCode)))
			{
				if (GetCardValue(playerHand[i].CardCode) == GetCardValue(playerHand[i + 1].CardCode) && GetCardValue(playerHand[i].CardCode) == GetCardValue(playerHand[i + 2].CardCode))
				{
					triple = new List<CardObject>();
					triple.AddMany(playerHand[i], playerHand[i + 1], playerHand[i + 2]);
					break;
				}
			}
			else
			{
				continue;
			}
		}
		return triple;
	}

	/// <summary>
	/// Indexes 0-10 map to localized combo names from the INROOM table; any other index gives an
	/// empty string.
	/// </summary>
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

	/// <summary>
	/// Sum of card values; IsStraight uses it to recognise the 10-to-ace run (8+9+10+11+12 = 50).
	/// </summary>
	private static int GetRowValue(List<CardObject> cg)
	{
		int sum = 0;
		foreach (CardObject card in cg)
		{
			sum += GetCardValue(card.CardCode);
		}
		return sum;
	}

	/// <summary>
	/// An ace is a code whose text after the suit letter is exactly "1".
	/// </summary>
	private static bool IsAsExist(List<CardObject> playerHand)
	{
		bool result = false;
		foreach (CardObject card in playerHand)
		{
			if (card.CardCode.Substring(1) == "1")
			{
				result = true;
			}
		}
		return result;
	}

	/// <summary>
	/// Empty when the registration time cannot be parsed. Otherwise the player id plus 123455 gives
	/// at least six digits for ids from zero up, so the three-digit cut is in range. Example: id 1
	/// gives "123456", and the code is first letter + "123" + second letter + "456".
	/// </summary>
	public static string playerReferralCode
	{
		get
		{
			ServerManager instance = ServerManager.Instance;
			if (!DateTime.TryParse(instance.PlayerData.RegistrationTime, out var registered))
			{
				return string.Empty;
			}
			string digits = (instance.PlayerID + 123455).ToString();
			string letters = REGISTER_MONTH_ID_TABLE[registered.Month - 1];
			return letters[0] + digits.Substring(0, 3) + letters[1] + digits.Substring(3, digits.Length - 3);
		}
	}

	/// <summary>
	/// Looks up a non-public static property on GUIUtility by reflection, caches it, and throws if
	/// the lookup finds nothing.
	/// </summary>
	private static PropertyInfo GetSystemCopyBufferProperty()
	{
		if (_systemCopyBufferProperty == null)
		{
			_systemCopyBufferProperty = typeof(GUIUtility).GetProperty("systemCopyBuffer", BindingFlags.Static | BindingFlags.NonPublic);
			if (_systemCopyBufferProperty == null)
			{
				throw new Exception("Can't access internal member 'GUIUtility.systemCopyBuffer' it may have been removed / renamed");
			}
		}
		return _systemCopyBufferProperty;
	}

	/// <summary>
	/// Reads and writes the clipboard text through the cached property, passing null because the
	/// property is static.
	/// </summary>
	public static string clipboard
	{
		get
		{
			return (string)GetSystemCopyBufferProperty().GetValue(null, null);
		}
		set
		{
			GetSystemCopyBufferProperty().SetValue(null, value, null);
		}
	}

	/// <summary>
	/// Cache for GetSystemCopyBufferProperty; null until the first clipboard access.
	/// </summary>
	private static PropertyInfo _systemCopyBufferProperty;

	/// <summary>
	/// Scales 0-255 channels to Unity's 0-1 range, and the three-argument Color sets alpha to 1.
	/// </summary>
	public static Color MakeColor(byte red, byte green, byte blue)
	{
		return new Color(red / 255f, green / 255f, blue / 255f);
	}

	public static Color MakeColor(byte red, byte green, byte blue, byte alpha)
	{
		return new Color(red / 255f, green / 255f, blue / 255f, alpha / 255f);
	}

	/// <summary>
	/// A null list is ignored; otherwise every card's CardMiddle is tinted.
	/// </summary>
	public static void ColorCardList(List<CardObject> playerHand, Color color)
	{
		if (playerHand == null)
		{
			return;
		}
		foreach (CardObject card in playerHand)
		{
			card.CardMiddle.color = color;
		}
	}

	/// <summary>
	/// Cash prices are multiplied by 10000. Other price types lose 10%, floored. Example: 250
	/// becomes 250-25 = 225.
	/// </summary>
	public static int CalculatePropertySellPrice(PropertyData data)
	{
		int price = data.Price;
		if (data.PriceType == PriceTagType.Cash)
		{
			price *= 10000;
		}
		else
		{
			price -= Mathf.FloorToInt(0.1f * price);
		}
		return price;
	}

	public static string pathForDocumentsFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			string folder = Application.persistentDataPath;
			// On iOS the file goes in the Documents folder.
			return Path.Combine(folder, filename);
		}
		// Goes one folder up from persistentDataPath by cutting at the last '/'.
		if (Application.platform == RuntimePlatform.Android)
		{
			string folder = Application.persistentDataPath;
			folder = folder.Substring(0, folder.LastIndexOf('/'));
			return Path.Combine(folder, filename);
		}
		// Other platforms use the folder that contains dataPath.
		string dataFolder = Application.dataPath;
		dataFolder = dataFolder.Substring(0, dataFolder.LastIndexOf('/'));
		return Path.Combine(dataFolder, filename);
	}

	public static void writeFaceBookData()
	{
		string value = JsonConvert.SerializeObject(_fbInviteData);
		PlayerPrefs.SetString("InviteFacebookUser", value);
	}

	/// <summary>
	/// Clears the current dictionary, then swaps in a new one parsed from the stored JSON, which
	/// defaults to "{}" when the key is absent. A stored "null" leaves the cleared dictionary in
	/// place.
	/// </summary>
	public static void readFaceBookData()
	{
		_fbInviteData.Clear();
		string json = PlayerPrefs.GetString("InviteFacebookUser", "{}");
		if (!json.Equals("null") && json.Length > 0)
		{
			_fbInviteData = JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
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
		string json = PlayerPrefs.GetString("InviteBankruptFacebookUser", "{}");
		if (!json.Equals("null") && json.Length > 0)
		{
			_fbBankruptInviteData = JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
		}
	}

	public static void readFaceBookMyData()
	{
		_fbmysterData.Clear();
		string json = PlayerPrefs.GetString("MysterFacebookUser", "{}");
		if (!json.Equals("null") && json.Length > 0)
		{
			_fbmysterData = JsonConvert.DeserializeObject<Dictionary<string, int>>(json);
		}
	}

	/// <summary>
	/// A SKU starting with "ld" is read from index 2, any other from index 3, and both drop the
	/// last character before parsing; the number is then divided by 100. Example: "ld499x" gives
	/// 4.99. A failed parse leaves 0, and SKUs shorter than the prefix make Substring throw.
	/// </summary>
	public static float GetTapjoyPrice(string SKU)
	{
		float result = 0f;
		if (SKU.Substring(0, 2).Equals("ld"))
		{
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

	/// <summary>
	/// IDR amounts are divided by 13000; any other currency is returned unchanged.
	/// </summary>
	public static float GetUSDPrice(string currency, float money)
	{
		Debug.Log("GetUSDPrice : " + currency + " " + money);
		float usdPrice = ((!currency.Equals("IDR")) ? money : (money / 13000f));
		Debug.Log("price  : " + usdPrice);
		return usdPrice;
	}

	/// <summary>
	/// Cancels any notification with the same id before scheduling, so repeated calls replace one
	/// another instead of stacking.
	/// </summary>
	public static void SetLocalPush(int id, string title, string message, int leftsec)
	{
		Debug.Log("SetLocalPush : " + id + " " + title + " " + message + " " + leftsec);
		SA_Singleton<AndroidNotificationManager>.instance.CancelLocalNotification(id, true);
		AndroidNotificationBuilder notification = new AndroidNotificationBuilder(id, title, message, leftsec);
		SA_Singleton<AndroidNotificationManager>.instance.ScheduleLocalNotification(notification);
	}
}
