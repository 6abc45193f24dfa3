/// <summary>
/// Message-list reply: a total plus one Info per inbox message, with sender, text, read flag and
/// league rank fields for MessageItem.
/// </summary>
public class MessageData
{
	public int Total;

	public System.Collections.Generic.List<MessageData.Info> Data;

	public class Info
	{
		public int InboxID;

		public int SenderID;

		public string SentTime;

		public string Message;

		public int IsRead;

		public int IsCTCoupon;

		public int Gender;

		public string Nickname;

		public int LeagueGrade;

		public int LeagueDivision;
	}
}
