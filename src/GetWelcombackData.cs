/*
 * Holds the welcome-back response: the player's VIP grade and title, and a bonus amount.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;


public class GetWelcombackData
{
    public Vip vip;
    public class Vip
    {
        public int grade;
        public string title;
    }
    public long bonus;
}
