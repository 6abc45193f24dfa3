/*
 * Json.NET data models for server responses about free-charge state, coin recovery, banner image
 * URLs and hot-time events. Each JsonProperty name fixes the JSON key, so a C# field can be
 * renamed freely but the attribute string must match the server.
 */
using Newtonsoft.Json;
[JsonObject]
[System.Serializable]public class FreeChargeData
{
    [JsonProperty("status")]
    public bool status;
    [JsonProperty("FBInviteRemainCnt")]
    public int FBInviteRemainCnt;
    [JsonProperty("FBInviteReward")]
    public int FBInviteReward;
    /// <summary>
    /// Deserialized from the nested "RecoveryCoin" object.
    /// </summary>
    [JsonProperty("RecoveryCoin")]
    public RecoveryCoin RecoveryCoin;
}
[JsonObject]
[System.Serializable]public class RecoveryCoin
{
    [JsonProperty("Status")]
    public bool Status;
    [JsonProperty("Multiplier")]
    public int Multiplier;
    [JsonProperty("Amount")]
    public long Amount;
}
[JsonObject]
[System.Serializable]public class BannerImageUrlData
{
    [JsonProperty("en")]
    public string en = string.Empty;
    [JsonProperty("id")]
    public string id = string.Empty;
}
[JsonObject]
[System.Serializable]public class HotTimeEventData
{
    /// <summary>
    /// The JSON keys are capitalized while the fields are not; the attributes bridge the two.
    /// </summary>
    [JsonProperty("IsHotTime")]
    public bool isHotTime;
    [JsonProperty("RewardTime")]
    public int rewardTime;
    [JsonProperty("TaxReduce")]
    public int taxReduce;
    [JsonProperty("Current")]
    public int current;
    /// <summary>
    /// The start and end times are kept as raw strings, and nothing here parses them.
    /// </summary>
    [JsonProperty("StartTime")]
    public string startTime;
    [JsonProperty("EndTime")]
    public string endTime;
    [JsonProperty("TimeLeft")]
    public long timeLeft;
}
