/*
 * Requests the VIP lounge contents and opens the VIPLounge popup with them. GetVipLoungeData holds
 * the player's VIP status, a recommended product, the payback state and a new CS message flag,
 * plus an array of VipGradeInfo entries that describe the grade benefits.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GetVipLoungeData
{
	public User user;
	public class User
	{
		public Vip vip;
		public class Vip
		{
			public int grade;
			public string title;
			public string nextGradeTitle;
			public long max;
			public long point;
			public string promotedDate;
		}
		public RecommendProduct recommendProduct;
		public class RecommendProduct
		{
			public string productCode;
			public int productKey;
			public string productName;
		}
		public PayBack payBack;
		public class PayBack
		{
			/// <summary>
			/// In this response canTake, max and balance are ints, while in SpecialEventData max
			/// and balance are strings.
			/// </summary>
			public int canTake;
			public int max;
			public int balance;
			/// <summary>
			/// leftSec is a float here, while the other responses use long.
			/// </summary>
			public float leftSec;
		}
		public int hasCSNewMessage;
	}

	public VipGradeInfo[] vipGradeInfo;
	public class VipGradeInfo
	{
		public int grade;
		public string title;
        public int displayMark;
		public int expBonus;
		public int privateRoom;
		public int wellcomeBackBonus;
		public int buyCoinAddBonus;
		public int freeCoinAddBonus;
        public int maxVipPayBack;
        public int vipCS;
    }
}

public class GetVipLounge : ProtocolBase
{
	public GetVipLounge()
    {
		// Sends the language as the enum's number, together with the OS.
		SendObject = new JObject(
		new JProperty("Action", "GetVipLounge"),
        new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
        new JProperty("Lang", (int)StringDataManager.ActiveLanguages),
        new JProperty("LoginOs", ServerManager.Instance.loginOS)
        );
    }

    public override void OnResponse(string json)
    {
        Debug.Log(json);
        var data = JsonConvert.DeserializeObject<GetVipLoungeData>(json);

        // Each successful response opens the popup directly instead of going through a callback,
        // and the popup is then filled with the data.
        var popup = PopupManager.Instance.ShowPopup("VIPLounge") as VIPLounge;
        popup.SetData(data);
    }

    /// <summary>
    /// Errors are ignored without being logged.
    /// </summary>
    public override void OnError(string json)
    {
    }
}
