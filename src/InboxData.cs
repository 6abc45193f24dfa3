/// <summary>
/// Holds one inbox entry: sender profile details, send time, message, read state, coupon flag and
/// link, league grade and division.
/// </summary>
public class InboxData
{
    public int InboxID;
    public int SenderID;
    public string SentTime;
    public string Message;
    public int IsRead;
    public bool IsCTCoupon;
    public int Gender;
    public string Nickname;
    public string PersonalMessage;
    public long InHandMoney;
    public long PlayerEXP;
    public bool IsBlocked;
    public string CTCouponURL;

	public int LeagueGrade;
	public int LeagueDivision;
}
