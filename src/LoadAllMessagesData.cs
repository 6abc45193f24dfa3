/// <summary>
/// Holds a deserialized message-list reply: the messages, a count and one URL string.
/// </summary>
public class LoadAllMessagesData
{
	public System.Collections.Generic.List<MessageData> Data;

	public int Total;

	public string CTCouponURL;
}
