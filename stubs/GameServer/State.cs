// Stand-in for the game's servers (web API, lobby and game servers): the one state they share,
// kept in memory only. Players, their tokens, coins, diamonds, friends, inbox, gifts and so on.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    public class Player
    {
        public int Id;
        public string Token, Nick, LoginType = "Guest", LoginId = "", Password = "", Email = "", FacebookId = "";
        public string PersonalMessage = "";
        public int Gender, Level = 1, VipGrade, FreeNickname = 1, DailyLoginDay = 1, Wins, Played, SpinStreak, Tournaments, TournamentWins;
        public long Coins = 100000, Diamonds = 30, Exp, LeaguePoint, MostWin;
        public bool Bot, Blocked, Online, ReferralClaimed, LeveledUp;
        public int AdViews, BankruptHelps, HotTimePlays;
        public long WelcomeBack;
        public HashSet<string> CouponsUsed = new HashSet<string>();
        public DateTime Registered = DateTime.UtcNow, LastLogin = DateTime.UtcNow, NextFreeSpin = DateTime.MinValue;
        public List<int> Friends = new List<int>(), FriendRequests = new List<int>(), BlockList = new List<int>();
        public List<int> Properties = new List<int>(), Decorations = new List<int>(), Achievements = new List<int>();
        public List<Message> Inbox = new List<Message>();
        public List<Gift> Gifts = new List<Gift>();
        public List<CardPack> CardPacks = new List<CardPack>();
        public HashSet<int> MissionsClaimed = new HashSet<int>();
        public int ReferredBy;
        // Facebook ids this player invited (daily invite mission) and sent a mystery box to.
        public List<string> FbInvited = new List<string>(), FbGifted = new List<string>();
        // The code the client shows as the player's own (CapsaUtilities.playerReferralCode): the
        // registration month's letter pair around the digits of the id plus 123455.
        public string ReferralCode
        {
            get
            {
                string n = (Id + 123455).ToString(), m = new[] { "AZ", "BX", "CP", "DT", "EW", "FP", "GK", "HU", "IT", "JE", "KS", "LF" }[Registered.Month - 1];
                return m[0] + n.Substring(0, 3) + m[1] + n.Substring(3);
            }
        }
        public int TournamentGrade = -1;
        // The league grade the player was last told of (a promotion is told once), and the last
        // season's result not yet told.
        public int GradeTold = (int)LeagueGrade.Bronze;
        public Newtonsoft.Json.Linq.JObject SeasonResult;
        public int AyamGrade, ActiveCardPack, VipShown;
        public long VipPoint, Payback, AyamBalance;
        public bool OfferBought;
        public HashSet<string> Orders = new HashSet<string>();
    }

    public class Message { public int Id, SenderId; public string Sender, Text; public bool Read; public DateTime Time = DateTime.UtcNow; }
    public class Gift { public int Id, SenderId, Type, Achievement = -1; public long Value; public string Sender; public DateTime Time = DateTime.UtcNow; }
    public class CardPack { public int ProductKey; public DateTime Expires = DateTime.UtcNow.AddDays(30); }

    /// <summary>All the stand-in's data; every member is used under its lock.</summary>
    public class State
    {
        public readonly object Lock = new object();
        public readonly Dictionary<int, Player> Players = new Dictionary<int, Player>();
        public readonly Random Rng = new Random();
        int nextId = 10001, nextMsg = 1;
        // What GetVersion answers: the newest client version, whether the servers are in maintenance
        // and whether the lobby opens the news page by itself.
        public string Version = "0.0.0";
        public bool Maintenance, News;
        // Whether the day's tournament is closed (it opens again the next day).
        public bool TournamentClosed;
        // The hot-time event runs for two hours from the stand-in's start: every HotTimeTarget hands
        // played in it bring a hot-time box (a property) to the gift box.
        public DateTime HotTimeEnd = DateTime.UtcNow.AddHours(2), SpecialEventEnd = DateTime.UtcNow.AddDays(7);
        public const int HotTimeTarget = 5, HotTimeTax = 10, HotTimeProperty = 4;
        public bool HotTime => DateTime.UtcNow < HotTimeEnd;
        public readonly Dictionary<string, long> Coupons = new Dictionary<string, long> { ["CAPSA10K"] = 10000, ["SUSUN5K"] = 5000 };

        public State()
        {
            // A few people who are already here, to find, befriend and play beside.
            foreach (var (nick, g) in new[] { ("Budi", 0), ("Sari", 1), ("Ming", 0), ("Dewi", 1), ("Agus", 0), ("Lina", 1), ("Wei", 0), ("Putri", 1) })
            {
                var p = NewPlayer("Guest");
                p.Nick = nick; p.Gender = g; p.Bot = true; p.Level = 5 + p.Id % 7; p.Exp = WebApi.ExpFor(p.Level); p.Coins = 5000000;
            }
            ready = true;
        }

        bool ready;

        public Player NewPlayer(string loginType)
        {
            var p = new Player { Id = nextId++, Token = Guid.NewGuid().ToString("N"), LoginType = loginType };
            p.Nick = "Guest" + p.Id;
            Players[p.Id] = p;
            if (ready)
            {
                // A newcomer finds a message and a gift from the people already here, and a card pack.
                var bots = Bots.ToList();
                Send(p, bots[1], "Welcome to the tables! Good luck.");
                GiveGift(p, bots[2], (int)GiftType.Coins, 1000);
                p.CardPacks.Add(new CardPack { ProductKey = 301 });
            }
            return p;
        }

        public Player ByToken(string token) =>
            string.IsNullOrEmpty(token) ? null : Players.Values.FirstOrDefault(p => p.Token == token);

        public Player ById(int id) => Players.TryGetValue(id, out var p) ? p : null;

        public Player ByNick(string nick) =>
            Players.Values.FirstOrDefault(p => string.Equals(p.Nick, nick, StringComparison.OrdinalIgnoreCase));

        /// <summary>Each tournament grade's (1..3) biggest win: the winner and the coins won.</summary>
        public readonly Dictionary<int, (Player Winner, long Coins)> TournamentBest = new Dictionary<int, (Player, long)>();
        public IEnumerable<Player> Bots => Players.Values.Where(p => p.Bot);

        public void Send(Player to, Player from, string text)
        {
            to.Inbox.Add(new Message { Id = nextMsg++, SenderId = from.Id, Sender = from.Nick, Text = text });
        }

        public void GiveGift(Player to, Player from, int type, long value, string note = null, int achievement = -1)
        {
            to.Gifts.Add(new Gift { Id = nextMsg++, SenderId = from?.Id ?? 0, Sender = from?.Nick ?? note, Type = type, Value = value, Achievement = achievement });
        }

        /// <summary>League grade code 10, 20 .. 50 from the points (the client counts grades in tens); division 1..3 inside a grade.</summary>
        public static int Grade(Player p) => 10 * Math.Min(5, 1 + (int)(p.LeaguePoint / 1000));
        /// <summary>The week's league season ends: who reached a grade's promotion zone (700 points into
        /// it) moves up, who stayed under its relegation zone (300) moves down, the rest stay.</summary>
        public void EndSeason()
        {
            foreach (var p in Players.Values.Where(o => !o.Bot))
            {
                int g = Grade(p), rank = LeagueRank(p); long pt = p.LeaguePoint % 1000, point = p.LeaguePoint;
                bool up = pt >= 700 && g < (int)LeagueGrade.Diamond, down = pt < 300 && g > (int)LeagueGrade.Bronze;
                if (up) p.LeaguePoint = g / 10 * 1000L; else if (down) p.LeaguePoint = (g / 10 - 2) * 1000L + 500;
                p.GradeTold = Grade(p);
                p.SeasonResult = new Newtonsoft.Json.Linq.JObject(new Newtonsoft.Json.Linq.JProperty("has", "Y"),
                    new Newtonsoft.Json.Linq.JProperty("status", up ? "PRST0010" : down ? "PRST0030" : "PRST0020"), new Newtonsoft.Json.Linq.JProperty("grade", g),
                    new Newtonsoft.Json.Linq.JProperty("changedGrade", Grade(p)), new Newtonsoft.Json.Linq.JProperty("rank", rank), new Newtonsoft.Json.Linq.JProperty("point", point));
            }
        }

        public static int Division(Player p) => 3 - (int)(p.LeaguePoint % 1000 / 334);

        public int LeagueRank(Player p) =>
            1 + Players.Values.Count(o => Grade(o) == Grade(p) && LeagueOrder(o).CompareTo(LeagueOrder(p)) < 0);

        /// <summary>A league's order: more points first; on equal points people before computer players, then by id.</summary>
        public static (long, bool, int) LeagueOrder(Player p) => (-p.LeaguePoint, p.Bot, p.Id);
    }
}
