using UnityEngine.Events;

/// <summary>
/// The daily spin paid with diamonds: sent and answered as UseFreeSpin, under its own action.
/// </summary>
public class UsePremiumSpin : UseFreeSpin
{
    public UsePremiumSpin(UnityAction<GetSpinResultData> cb, UnityAction<string> errorCb) : base("UsePremiumSpin", cb, errorCb)
    {
    }
}
