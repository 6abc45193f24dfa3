/*
 * Holds the ActivateCardPack reply fields, which JsonConvert fills by name.
 */
using UnityEngine;
using UnityEngine.Events;

public class ActivateCardPackData
{
    public string ExpiredDate;
    public long TimeLeft;
    public string ProductName;
    public int ProductKey;
}
