/// <summary>
/// Reply of GetSpinResult, UseFreeSpin and UsePremiumSpin. ResultValue is the wheel slot won;
/// TotalReward is the base reward with its streak, VIP and league bonuses (percent) and multiplier
/// applied; NewBalance is the coin balance afterwards.
/// </summary>
public class GetSpinResultData
{
    public int ResultValue;
    public float BaseReward;
    public int Multiplier;
    public int StreakBonus;
    public int VipBonus;
    public int LeagueBonus;
    public long TotalReward;
    public long NewBalance;
    public int NextSpinSeconds;
}
