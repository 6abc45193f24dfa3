/*
 * Sends a coupon code with the saved token and hands the deserialized UseCouponData to the
 * callback once, then clears it. A failed request is only logged, so the caller hears nothing in
 * that case and needs its own way to leave a waiting state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Message is the server's text for the player; RwdType is "coin" when coins were given.
/// </summary>
public class UseCouponData
{
    public string Message;
    public string RwdType;
    /// <summary>
    /// Read together with RwdType; held as long, like the coin amounts elsewhere.
    /// </summary>
    public long RwdAmount;
}

public class UseCoupon : ProtocolBase
{
    UnityAction<UseCouponData> callBack;

    public UseCoupon(UnityAction<UseCouponData> cb, string code)
    {
        SendObject = new JObject(
           new JProperty("Action", "UseCoupon"),
           new JProperty("Token", PlayerPrefs.GetString("CapsaSaveData")),
           new JProperty("Code", code)
        );

        callBack = cb;
    }

    public override void OnResponse(string json)
    {
        var data = JsonConvert.DeserializeObject<UseCouponData>(json);
        if (callBack != null)
        {
            callBack(data);
            callBack = null;
        }
    }

    public override void OnError(string json)
    {
        Debug.Log(json);
    }
}
