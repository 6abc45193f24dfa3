using UnityEngine;

public static class MoneyUtility
{
    /// <summary>
    /// Shortens large amounts with a B, M or K suffix; amounts below 1000 print as they are. No
    /// rounding is applied, so 2000 becomes "2K" and 1234 keeps its decimals.
    /// </summary>
    public static string MoneyToString(long money)
    {
        string str = string.Empty;

        if (money >= 1000000000)
        {
            str = (money * 0.000000001).ToString() + "B";
        }
        else if (money >= 1000000)
        {
            str = (money * 0.000001).ToString() + "M";
        }
        else if (money >= 1000)
        {
            str = (money * 0.001).ToString() + "K";
        }
        else
        {
            str = money.ToString();
        }

        return str;
    }
}
