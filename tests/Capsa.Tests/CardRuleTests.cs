using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Capsa Susun's card rules as the table uses them: Hand rates and compares a row (ArrangeCard's
// order check, combo names and mission effects), CapsaUtilities' combo lists rebuild each row when
// the hand is sent, and card codes map to values and suits.
[Collection("Engine")]
public class CardRuleTests
{
    static List<CardObject> Cards(string codes) =>
        codes.Split(' ').Select(c => { var o = new GameObject(c).AddComponent<CardObject>(); o.CardCode = c; return o; }).ToList();

    static Hand H(string codes) => new Hand(Cards(codes));

    static string Codes(IEnumerable<CardObject> cards) => string.Join(" ", cards.Select(c => c.CardCode));

    // Five-card rows from weakest to strongest, each beating the one before; names as shown.
    [Fact]
    public void FiveCardRowsRankFromHighCardToRoyalFlush()
    {
        var rows = new[]
        {
            ("D7 C8 H9 S10 H1", 1),
            ("H3 S4 D5 C6 S1", 1),   // ace with 3-4-5-6 is no straight; the spade ace beats the heart
            ("S13 H13 D7 C8 S5", 2),
            ("S1 H1 D7 C8 S5", 2),
            ("S13 H13 D7 C7 S5", 3),
            ("S1 H1 D7 C7 S5", 3),
            ("S5 H5 D5 C3 S9", 4),
            ("D2 C3 H4 S5 D6", 5),
            ("S9 H13 S12 S11 S10", 5),
            ("S1 H2 S3 S4 S5", 5),   // ace-to-five ranks under ten-to-ace only
            ("H1 H13 S12 S11 S10", 5),
            ("S1 H13 S12 S11 S10", 5),   // the spade ace beats the heart
            ("H3 H6 H9 H12 H1", 6),
            ("S2 S4 S6 S8 S10", 6),  // a flush is rated by its suit first
            ("S3 H3 D3 C5 S5", 7),
            ("S5 H5 D5 C3 S3", 7),
            ("S2 H2 D2 C2 S5", 8),
            ("S9 S13 S12 S11 S10", 9),
            ("D1 D2 D3 D4 D5", 9),
            ("H1 H13 H12 H11 H10", 10),
            ("S1 S13 S12 S11 S10", 10),
        };
        for (int i = 0; i < rows.Length; i++)
        {
            Hand h = H(rows[i].Item1);
            Assert.True(rows[i].Item2 == h.value[0], rows[i].Item1 + " rated " + h.value[0]);
            Assert.Equal(CapsaUtilities.GetComboName(rows[i].Item2), h.display());
            Assert.Equal(0, h.compareTo(H(rows[i].Item1)));
            if (i > 0) Assert.True(h.compareTo(H(rows[i - 1].Item1)) == 1, rows[i].Item1 + " should beat " + rows[i - 1].Item1);
        }
        // Straights and flushes use all five cards; pairs mark only the paired cards.
        Assert.Equal("S9 H13 S12 S11 S10", Codes(H("S9 H13 S12 S11 S10").candidate()));
        Assert.Equal("S13 H13 D7 C7", Codes(H("S13 H13 D7 C7 S5").candidate()));
    }

    // The front row holds three cards: high card, pair or triple, below any two pairs of the middle
    // row; its pairs name the mission they meet (jacks, queens, kings, aces, any pair).
    [Fact]
    public void FrontRowsRankPairsAndMeetTheirMissions()
    {
        var fronts = new[]
        {
            ("S13 D5 H7", 1, MissionType.None),
            ("S1 D5 H7", 1, MissionType.None),
            ("S2 H2 D5", 2, MissionType.Pair),
            ("S10 H10 D5", 2, MissionType.Pair),
            ("S11 H11 D5", 2, MissionType.PairJack),
            ("S12 H12 D5", 2, MissionType.PairQueen),
            ("S13 H13 D5", 2, MissionType.PairKing),
            ("C1 D1 S5", 2, MissionType.PairAce),
            ("S1 H1 D5", 2, MissionType.PairAce),
            ("S4 H4 D4", 4, MissionType.Triple),
        };
        for (int i = 0; i < fronts.Length; i++)
        {
            Hand h = H(fronts[i].Item1);
            Assert.Equal(fronts[i].Item2, h.value[0]);
            Assert.True(fronts[i].Item3 == h.missionType, fronts[i].Item1 + " meets " + h.missionType);
            if (i > 0) Assert.True(h.compareTo(H(fronts[i - 1].Item1)) == 1, fronts[i].Item1 + " should beat " + fronts[i - 1].Item1);
        }
        Assert.Equal(1, H("D2 C3 H3 S4 D4").compareTo(H("S1 H1 D5")));
        Assert.Equal(1, H("D2 C3 H4 S5 D6").compareTo(H("S4 H4 D4")));
        Assert.Equal("S1 H1", Codes(H("S1 H1 D5").candidate()));
        Assert.Equal("S1", Codes(H("S1 D5 H7").candidate()));
    }

    // When the hand is sent, each row is rebuilt from its strongest combo list; every list keeps
    // the row's own cards, so the 13 cards sent are the 13 dealt.
    [Fact]
    public void ComboListsFindEachCombinationWithItsCards()
    {
        Assert.Equal("S6 S7 S8 S9 S10", Codes(CapsaUtilities.GetStraightFlushList(Cards("H2 S9 S7 S10 S8 S6 D4")).Last()));
        Assert.Equal("D7 C7 H7 S7 D3", Codes(CapsaUtilities.GetFourOfAKindList(Cards("S7 D3 H7 C7 D7 S12")).Last()));
        var house = CapsaUtilities.GetFullHouses(Cards("S9 D9 H9 C4 S4 D12").OrderBy(c => CapsaUtilities.GetCardEnum(c.CardCode)).ToList(), false).Last();
        Assert.Equal(new[] { 2, 2, 7, 7, 7 }, house.Select(c => CapsaUtilities.GetCardValue(c.CardCode)).OrderBy(v => v));
        Assert.Equal("H2 H5 H9 H11 H13", Codes(CapsaUtilities.GetFlushList(Cards("H13 S3 H5 H2 H11 D4 H9")).Last()));
        Assert.Equal("H3 D4 C5 S6 H7", Codes(CapsaUtilities.GetStraightList(Cards("S6 D4 H3 C4 C5 H7")).Last()));
        Assert.Null(CapsaUtilities.GetStraightList(Cards("S6 D4 H3 C4 C5 H8")));
        Assert.Equal("D13 H13 H8 S8 C3", Codes(CapsaUtilities.GetTwoPairs(Cards("H8 C3 D13 S8 H13"), true, 1).Last()));
        Assert.Equal("H4 S4 C2 D6", Codes(CapsaUtilities.GetPairs(Cards("D6 S4 C2 H4"), true, 2).Last()));
        Assert.Equal("H1 S13 D9", Codes(CapsaUtilities.GetHighCard(Cards("D9 S13 C3 H1"), 3)));
        // Card codes: a suit letter then 1 (ace) .. 13 (king); values run two 0 .. ace 12, suits D C H S.
        Assert.Equal(new[] { 0, 8, 11, 12 }, new[] { "D2", "S10", "H13", "C1" }.Select(CapsaUtilities.GetCardValue));
        Assert.Equal(new[] { 0, 1, 2, 3, -1 }, new[] { "D5", "C5", "H5", "S5", "X5" }.Select(CapsaUtilities.GetCardSuit));
        Assert.Equal(-1, CapsaUtilities.GetCardEnum("SX"));
    }
}
