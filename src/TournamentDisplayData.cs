/// <summary>
/// Plain data for a previous, current and next tournament round, with fees, balances and times; it
/// has no behaviour, so every field starts at its type's default.
/// </summary>
public class TournamentDisplayData
{
    // LAST tournament
    public int lastRound;
    public long lastBaseBet;

    public int lastRoundStatus;

    public int bankruptCoinStatus;
    public int bankruptDiaStatus;

    // CUR tournament
    public long currentRound;
    public long currentBaseBet;
    public long currentCardValue;

    // NEXT tournament
    public int nextRound;
    public long nextBaseBet;

    public int talbeDia;
    public long talbeCoins;

    public long coins;
    public long continueCoinFEE;
    public int countiueDiaFEE;

    public int time;
    public long serverTime;
    public bool isTournament;
}
