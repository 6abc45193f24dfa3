/*
 * These are plain shapes for a price (currency, with org and sale as floats) and a promo reward
 * entry.
 */
using UnityEngine;
using UnityEngine.Events;
using Newtonsoft.Json;

public class PriceData
{
    public string currency;
    public float org;
    public float sale;
}

public class PromoReward
{
    public string type;
    public long value;
    public int bonus;
    public int id;
}
