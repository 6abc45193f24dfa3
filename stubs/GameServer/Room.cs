// Stand-in for a game server's table: seats, the countdown, the deal of 13 cards to each seat, the
// arranging time, the hands taken (or the time-out) and the results, in the formats that
// GameServerResponse parses. A person's rows are ranked by the combination ranks the client itself
// sends with its hand (UserDeckCombo), a computer player's rows plainly on the client's scale
// (RowRank), and equal ranks are decided plainly by the sum of card values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// Seat holds one player's place at a table and Room holds up to four seats, with a state
    /// machine that Second drives: Phase together with the counter T, which each call steps down,
    /// moves a table from Wait through Countdown, Play and Result and back to Wait. Sit and Stand
    /// fill and empty seats and tell the other seated connections, Deal hands 13 cards to each
    /// occupied seat or ends the hand at once through Dragon, and Submit stores a person's rows.
    /// Results scores every pair of playing seats row by row into units worth BaseBet each, and
    /// EndHand then pays out a finished tournament or removes seats that are broke or marked to
    /// leave.
    /// </summary>
    public enum Phase { Wait, Countdown, Play, Result }

    public class Seat
    {
        public Player Player; public Conn Conn;
        public bool Waiting, Done, LeaveAfter, Salah, TimedOut, InRoom;
        public string[] Cards, Hand; public int[] Combo;
        public long TableCoins;
        public int Mission, MissionObtain;
    }

    public class Room
    {
        public int Id, Grade = -1, BotsToAdd, Round, T;
        public long BaseBet, Pot;
        public bool Mission, Fast, Vip, Tournament;
        public Player Creator;
        public Phase Phase = Phase.Wait;
        public readonly Seat[] Seats = new Seat[4];
        string[] lastTotal = Enumerable.Repeat(Empty, 4).ToArray();
        const string Empty = "-1:0:0:-1:0:0:0:0";
        static readonly Random rng = new Random();
        const int Rounds = 3; // a tournament's rounds

        public int Free => Seats.Count(s => s == null);
        public bool HasHumans => Seats.Any(s => s != null && !s.Player.Bot);
        public Seat SeatOf(Player p) => Seats.FirstOrDefault(s => s?.Player == p);
        int ArrangeTime => Fast ? 30 : 60;

        int PlayingStatus => (int)(Phase == Phase.Play ? global::PlayingStatus.GAME_PLAY
            : Phase == Phase.Result ? global::PlayingStatus.RESULT : global::PlayingStatus.WAIT_START_GAME);

        int TournamentStatus => (int)(Phase == Phase.Play ? TournamentPlayingStatus.GAME_PLAY
            : Phase == Phase.Result ? TournamentPlayingStatus.RESULT
            : Phase == Phase.Countdown ? TournamentPlayingStatus.COUNTDOWN_START_ROUND : TournamentPlayingStatus.WAIT_FOR_PLAYER);

        public void FillWithBots(int upTo, State st)
        {
            foreach (var b in st.Bots.Where(b => SeatOf(b) == null).OrderBy(_ => rng.Next()).Take(Math.Max(0, upTo - Seats.Count(s => s != null))).ToList())
                Sit(b, null, null);
        }

        public void Sit(Player p, Conn c, SfsServer srv)
        {
            var seat = SeatOf(p);
            if (seat == null)
            {
                int i = Array.IndexOf(Seats, null);
                seat = Seats[i] = new Seat { Player = p, Waiting = Phase == Phase.Play || Phase == Phase.Result };
                if (Tournament) { long fee = BaseBet * 10; p.Coins -= Math.Min(p.Coins, fee); seat.TableCoins = fee; p.Tournaments++; Pot += fee; }
                if (srv != null) { Broadcast("UserEnterRoom", EnterInfo(seat, i), p); srv.RoomChanged(this, false); }
            }
            if (c != null && BotsToAdd > 0)
            {
                // The stand-in seats computer players beside the first person, so a game can start
                // (that person sees them in RoomInfo).
                foreach (var b in srv.State.Bots.Where(b => SeatOf(b) == null).OrderBy(_ => rng.Next()).Take(Math.Min(BotsToAdd, Free)).ToList()) Sit(b, null, srv);
                BotsToAdd = 0;
            }
            seat.Conn = c;
            if (c != null) seat.LeaveAfter = false;
        }

        P EnterInfo(Seat s, int index) => new P()
            .Obj("UserData", new P().I("user_id", s.Player.Id).L("Coins", s.Player.Coins).S("nick", s.Player.Nick).I("Gender", s.Player.Gender)
                .I("Lvl", s.Player.Level).I("DecoID", s.Player.Decorations.LastOrDefault()).L("TableCoins", s.TableCoins))
            .I("SeatIndex", index).B("isWaitNextGame", s.Waiting).B("IsTournament", Tournament).B("CanInvitePlayer", !Tournament && Free > 0);

        public void Stand(Player p, SfsServer srv)
        {
            int i = Array.FindIndex(Seats, s => s?.Player == p);
            if (i < 0) return;
            Seats[i] = null;
            Broadcast("UserLeaveRoom", new P().I("user_id", p.Id).B("IsTournament", Tournament).L("TournamentAddPot", 0));
            srv?.RoomChanged(this, false);
            if (!HasHumans) Phase = Phase.Wait;
        }

        /// <summary>The client has loaded its room scene (it asked for CurrentRoomInfo).</summary>
        public void Ready(Conn c, SfsServer srv) { var s = SeatOf(c.Player); if (s != null) s.InRoom = true; }

        public void Broadcast(string cmd, P p, Player except = null)
        {
            foreach (var s in Seats) if (s?.Conn != null && s.Player != except) s.Conn.Ext(cmd, p, Id);
        }

        public P Info(bool reconnect)
        {
            var o = new P().I("PlayingStatus", PlayingStatus).B("IsReconnect", reconnect).L("BaseBet", BaseBet).B("IsVip", Vip).B("FastRoom", Fast)
                .B("HasMission", Mission).B("IsTournament", Tournament).I("TournamentGrade", Grade).L("PotCoins", Pot)
                .I("TournamentCurrentRound", Round).L("TournamentCurrentCardValue", BaseBet);
            for (int i = 0; i < 4; i++)
            {
                var s = Seats[i]; var q = s?.Player;
                o.Obj(i.ToString(), new P().I("user_id", q?.Id ?? -1).B("isWaitNextGame", s?.Waiting ?? false).L("Coins", q?.Coins ?? 0)
                    .L("TableCoins", s?.TableCoins ?? 0).S("nick", q?.Nick ?? "").I("Gender", q?.Gender ?? 0).I("Lvl", q?.Level ?? 0)
                    .L("Exp", q?.Exp ?? 0).I("DecoID", q?.Decorations.LastOrDefault() ?? 0)
                    .B("CanInvitePlayer", !Tournament && Free > 0).I("VipGrade", q?.VipGrade ?? 0));
            }
            return o;
        }

        public P GameInfo(Player p)
        {
            var s = SeatOf(p); int mine = Array.IndexOf(Seats, s);
            var o = new P().I("MySeat", mine).B("IsPlayingGame", s?.Done ?? false).SA("MyCards", s?.Hand ?? s?.Cards ?? new string[0])
                .B("HasMission", Mission).I("CurrMission", s?.Mission ?? 0).I("MissionObtain", s?.MissionObtain ?? 0)
                .SA("LastTotalResult", lastTotal).B("IsTournament", Tournament).L("ServerTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds())
                .I("Time", Phase == Phase.Play ? Math.Max(0, T) : 0).I("LastResultID", (int)GameResultType.Normal).I("PlayingStatus", Tournament ? TournamentStatus : PlayingStatus)
                .I("TournamentCurrentRound", Round).L("TournamentCurrentBaseBet", BaseBet).L("TournamentCurrentCardValue", BaseBet)
                .L("TableCoins", s?.TableCoins ?? 0).L("MyCoins", p.Coins);
            for (int i = 0; i < 4; i++)
            {
                var q = Seats[i];
                var seat = new P().I("user_id", q?.Player.Id ?? -1).S("PlayerStatus", q == null ? "EMPTY" : q.Waiting ? "WAIT_OTHER_PLAYER" : q.Done ? "PLAYING_DONE" : "PLAYING");
                o.Obj("Seat" + i, seat).Obj(i.ToString(), seat);
            }
            return o;
        }

        public P ReadyInfo() => new P().SA("ReadyPlayer", Seats.Select(s => s == null || s.Waiting ? "-1:0" : s.Player.Id + ":" + (s.Done ? 1 : 0)));

        /// <summary>A person's hand: the 13 card ids (back, middle, front rows) and the rows' combination ranks;
        /// false when it comes too late.</summary>
        public bool Submit(Player p, int[] deck, int[] combo, SfsServer srv)
        {
            var s = SeatOf(p);
            if (s == null || Phase != Phase.Play || s.Cards == null || s.Waiting) return false;
            var names = deck.Select(CardName).ToArray();
            bool same = names.Length == 13 && names.All(n => n != null) && names.OrderBy(n => n).SequenceEqual(s.Cards.OrderBy(n => n));
            s.Hand = same ? names : s.Cards;
            s.Salah = !same;
            s.Combo = combo.Length == 3 ? combo : new[] { 0, 0, 0 };
            s.Done = true;
            Broadcast("ReadyInfo", ReadyInfo());
            return true;
        }

        /// <summary>A card id of the client's PlayingCards enum as its code ("S6"), or null.</summary>
        static string CardName(int id) => Enum.IsDefined(typeof(PlayingCards), id) ? ((PlayingCards)id).ToString() : null;

        static readonly string[] Suits = { "D", "C", "H", "S" };
        static int Value(string card) { int r = int.Parse(card.Substring(1)); return r == 1 ? 14 : r; }

        /// <summary>One second of the table's life.</summary>
        public void Second(SfsServer srv, State st)
        {
            if (!HasHumans) return;
            switch (Phase)
            {
                case Phase.Wait:
                    if (Seats.Any(s => s != null && !s.Player.Bot && s.InRoom) && Seats.Count(s => s != null) >= 2)
                    {
                        Phase = Phase.Countdown; T = 10;
                        foreach (var s in Seats.Where(s => s != null)) { s.Waiting = false; s.Done = false; s.Salah = false; s.TimedOut = false; s.Hand = s.Cards = null; }
                        if (Tournament) { Round++; Broadcast("WaitForNextRound", RoundInfo()); }
                    }
                    else if (Seats.Count(s => s != null) < 2) Broadcast("WaitForOtherUser", new P());
                    break;
                case Phase.Countdown:
                    // Time 10 down to 1: the client shows one less, and its last tick at 0.
                    Broadcast("CountdownStartGame", new P().I("Time", T));
                    if (--T < 1) Deal();
                    break;
                case Phase.Play:
                    Broadcast("CountdownPlayGameWeb", new P().I("Time", Math.Max(0, T)));
                    foreach (var s in Seats.Where(s => s != null && s.Player.Bot && !s.Done && s.Cards != null))
                        if (ArrangeTime - T >= 3 + s.Player.Id % 5) { BotHand(s); Broadcast("ReadyInfo", ReadyInfo()); }
                    if (Seats.All(s => s == null || s.Waiting || s.Done) || T <= -5) Results(srv);
                    T--;
                    break;
                case Phase.Result:
                    if (Tournament && Round < Rounds) Broadcast(T > 1 ? "TournamentCountdownBet" : "TournamentResultBet", T > 1 ? new P().I("Time", T) : BetResult());
                    if (--T > 0) break;
                    EndHand(srv);
                    break;
            }
        }

        P RoundInfo() => new P().I("TournamentCurrentRound", Round).L("TournamentCurrentBaseBet", BaseBet)
            .L("TournamentCurrentCardValue", BaseBet).L("PotCoins", Pot);

        /// <summary>The next deal's cards in seat order, 13 a seat (a test's own deck); shuffled when null.</summary>
        public List<string> NextDeck;

        void Deal()
        {
            var deck = NextDeck ?? Suits.SelectMany(s => Enumerable.Range(1, 13).Select(r => s + r)).OrderBy(_ => rng.Next()).ToList();
            NextDeck = null;
            int k = 0;
            foreach (var s in Seats.Where(s => s != null)) s.Cards = deck.Skip(13 * k++).Take(13).ToArray();
            var dragon = Seats.FirstOrDefault(s => s != null && s.Cards.Select(Value).Distinct().Count() == 13);
            foreach (var s in Seats.Where(s => s != null))
            {
                if (dragon != null) { s.Conn?.Ext("ShuffleCard", new P().SA("Cards", s.Cards), Id); continue; }
                if (Mission) { s.Mission = 1 + rng.Next(9); s.MissionObtain = 2; }
                if (s.Conn == null) continue;
                s.Conn.Ext("ShuffleCard", new P().SA("Cards", s.Cards), Id);
                if (Mission) s.Conn.Ext("Mission", new P().I("MissionID", s.Mission).I("MissionObtain", s.MissionObtain), Id);
                s.Conn.Ext("CountdownPlayGame", new P().L("ServerTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()).I("Time", ArrangeTime), Id);
            }
            Phase = Phase.Play; T = ArrangeTime;
            if (dragon != null) Dragon(dragon);
        }

        /// <summary>Thirteen different values (a dragon) win at once: each other player pays 13 stakes.</summary>
        void Dragon(Seat winner)
        {
            const int modifier = 13;
            var total = Enumerable.Repeat("-1:0:0:0:0:0", 4).ToArray();
            var playing = Seats.Where(s => s != null && !s.Waiting).OrderBy(s => s == winner ? 0 : 1).ToList();
            long won = 0;
            for (int i = playing.Count - 1; i >= 0; i--)
            {
                var s = playing[i]; var p = s.Player;
                long pay = s == winner ? won : Math.Min(p.Coins, BaseBet * modifier);
                if (s != winner) { won += pay; p.Coins -= pay; } else p.Coins += pay;
                p.Played++; s.Done = true; s.Hand = s.Cards;
                total[i] = string.Join(":", p.Id, pay, s == winner ? 1 : p.Coins == 0 ? 2 : 0, p.Coins, 0, p.Level, s == winner ? modifier : 0);
            }
            Broadcast("DragonResult", new P().I("DragonModifier", modifier).SA("DragonCards", winner.Cards.OrderBy(Value).ToArray()).SA("TotalResult", total));
            Phase = Phase.Result; T = 8;
        }

        /// <summary>A computer player lays its cards out plainly: highest five at the back, lowest three in front.</summary>
        static void BotHand(Seat s)
        {
            s.Hand = s.Cards.OrderByDescending(Value).ToArray();
            s.Combo = new[] { RowRank(Row(s, 2)), RowRank(Row(s, 1)), RowRank(Row(s, 0)) };
            s.Done = true;
        }

        /// <summary>A row's rank on the client's scale (CapsaUtilities.GetComboName): 1 high card, 2 pair,
        /// 3 two pairs, 4 triple, 5 straight (A-2-3-4-5 too), 6 flush, 7 full house, 8 four of a kind,
        /// 9 straight flush, 10 royal flush; a front row of three has only high card, pair and triple.</summary>
        static int RowRank(string[] row)
        {
            var n = row.GroupBy(Value).Select(g => g.Count()).OrderByDescending(c => c).ToArray();
            var v = row.Select(Value).OrderBy(x => x).ToArray();
            bool flush = row.Length == 5 && row.Select(c => c[0]).Distinct().Count() == 1;
            bool straight = n.Length == 5 && (v[4] - v[0] == 4 || v.SequenceEqual(new[] { 2, 3, 4, 5, 14 }));
            if (straight && flush) return v[0] == 10 ? 10 : 9;
            if (n[0] == 4) return 8;
            if (n[0] == 3 && n.Length == 2) return 7;
            if (flush) return 6;
            if (straight) return 5;
            if (n[0] == 3) return 4;
            return n[0] == 2 ? (n[1] == 2 ? 3 : 2) : 1;
        }

        static string[] Row(Seat s, int row) => row == 0 ? s.Hand.Take(5).ToArray() : row == 1 ? s.Hand.Skip(5).Take(5).ToArray() : s.Hand.Skip(10).ToArray();
        // Combination rank of a row (back 0, middle 1, front 2); the client sends them front first.
        static int ComboOf(Seat s, int row) => s.Combo[2 - row];
        static (int, int) Strength(Seat s, int row) => s.Salah ? (-1, 0) : (ComboOf(s, row), Row(s, row).Sum(Value));

        static int Compare(Seat a, Seat b, int row) => Strength(a, row).CompareTo(Strength(b, row));

        void Results(SfsServer srv)
        {
            var playing = Seats.Where(s => s != null && !s.Waiting && s.Cards != null).ToList();
            foreach (var s in playing.Where(s => !s.Done))
            {
                // The time ran out: a person's cards stay as dealt and count as set wrongly.
                if (s.Player.Bot) BotHand(s);
                else { s.Hand = s.Cards; s.Combo = new[] { 0, 0, 0 }; s.Salah = true; s.TimedOut = true; s.Done = true; }
            }
            var units = playing.ToDictionary(s => s, s => 0);
            for (int a = 0; a < playing.Count; a++)
                for (int b = a + 1; b < playing.Count; b++)
                    for (int row = 0; row < 3; row++)
                    {
                        int c = Compare(playing[a], playing[b], row);
                        units[playing[a]] += Math.Sign(c); units[playing[b]] -= Math.Sign(c);
                    }

            // Rounds as the client reads them: the first player against each other, back row first;
            // an entry's column counts from the front (CardResultAni stores it reversed). Each person
            // is sent them with that person first (one waiting the hand out: the table's first).
            List<string> RoundsOf(Seat A)
            {
                var round = new List<string>();
                for (int row = 0; row < 3; row++)
                    foreach (var B in playing.Where(s => s != A))
                    {
                        int c = Compare(A, B, row);
                        var winner = c >= 0 ? A : B;
                        round.Add(string.Join(":", 2 - row, A.Player.Id, B.Player.Id, c > 0 ? 1 : 2, 0, Math.Sign(c) * BaseBet,
                            Cards(A, row), Digits(A, row), Cards(B, row), Digits(B, row), ComboOf(winner, row), 0));
                    }
                return round;
            }

            var total = new string[4];
            for (int i = 0; i < 4; i++)
            {
                var s = Seats[i];
                if (s == null || !playing.Contains(s)) { total[i] = Empty; continue; }
                var p = s.Player;
                long money = units[s] * BaseBet;
                long before = Tournament ? s.TableCoins : p.Coins;
                long after = Math.Max(0, before + money);
                money = after - before;
                if (Tournament) s.TableCoins = after; else p.Coins = after;
                if (!Tournament && money < 0) p.AyamBalance = Math.Min(1000000, p.AyamBalance - money / 10); // the Ayam bank saves a tenth of a loss
                p.Played++; p.Exp += money > 0 ? 20 : 10; if (money > 0) { p.Wins++; p.MostWin = Math.Max(p.MostWin, money); }
                p.LeaguePoint += Math.Max(0, units[s]) * 10;
                // The first achievement of the game's data (one game played): its coins go to the gift box.
                if (!p.Bot && !p.Achievements.Contains(0)) { p.Achievements.Add(0); srv.State.GiveGift(p, null, (int)GiftType.Coins, 1000, "Achievement", 0); }
                bool up = false;
                while (p.Exp >= WebApi.ExpFor(p.Level + 1)) { p.Level++; up = true; p.LeveledUp = true; srv.State.GiveGift(p, null, (int)GiftType.Coins, 1000L * p.Level, "Level " + p.Level + " reward"); }
                if (srv.State.HotTime && !Tournament)
                {
                    if (++p.HotTimePlays >= State.HotTimeTarget) { p.HotTimePlays = 0; srv.State.GiveGift(p, null, (int)GiftType.HotTimeReward, State.HotTimeProperty, "Hot time box"); }
                    s.Conn?.Ext("GameHotTime", new P().I("HotTimeCurrent", p.HotTimePlays).I("HotTimeTarget", State.HotTimeTarget), Id);
                }
                total[i] = string.Join(":", p.Id, money, s.Salah ? 1 : 0, -1, after, 0, up ? 1 : 0, p.Level, Math.Max(0, units[s]) * 10);
            }
            lastTotal = total;
            foreach (var s in Seats.Where(s => s?.Conn != null))
                s.Conn.Ext("GameResult", new P().SA("RoundResult", RoundsOf(playing.Contains(s) ? s : playing[0])).SA("TotalResult", total).B("TimeoutSalahSusun", s.TimedOut), Id);
            // The client's result display (the three rows, the total, then the scores) takes about 14 s:
            // no seat is given up before it ends.
            Phase = Phase.Result; T = 15;
            // Between a tournament's rounds: the next round's stakes, the betting time and everyone's call.
            if (Tournament && Round < Rounds)
                foreach (var s in Seats.Where(s => s?.Conn != null))
                    s.Conn.Ext("TournamentDisplayBet", new P().I("TournamentLastRound", Round).L("TournamentLastBaseBet", BaseBet).I("TournamentLastRoundStatus", 1)
                        .I("TournamentBankruptCoin", 0).I("TournamentBankruptDia", 0).I("TournamentCurrentRound", Round + 1).L("TournamentCurrentBaseBet", BaseBet)
                        .L("TournamentCurrentCardValue", BaseBet).I("TournamentNextRound", Round + 1).L("TournamentNextBaseBet", BaseBet)
                        .L("TableCoins", s.TableCoins).I("TotalDiamond", (int)s.Player.Diamonds).L("Coins", s.Player.Coins)
                        .L("TournamentContinueCoin", 0).I("TournamentContinueDia", 0).I("Time", T).B("IsTournament", true), Id);
        }

        P BetResult()
        {
            var o = new P();
            for (int i = 0; i < 4; i++)
                o.Obj(i.ToString(), new P().I("user_id", Seats[i]?.Player.Id ?? -1).L("TableCoins", Seats[i]?.TableCoins ?? 0)
                    .B("TournamentContinueUseDia", false).I("TournamentBetStatus", Seats[i] == null ? -1 : 1));
            return o;
        }

        static string Cards(Seat s, int row) => string.Concat(Row(s, row).Select(c => (s.Salah ? "B" : c) + "."));

        /// <summary>A row's combination rank as the digits the client splits (back may take two digits, front one).</summary>
        static string Digits(Seat s, int row)
        {
            int back = ComboOf(s, 0), v = ComboOf(s, row);
            if (row == 2 || (row == 1 && back < 10)) v = Math.Min(9, v);
            return Math.Max(0, v).ToString();
        }

        void EndHand(SfsServer srv)
        {
            Phase = Phase.Wait;
            if (Tournament && Round >= Rounds)
            {
                var best = Seats.Where(s => s != null).OrderByDescending(s => s.TableCoins).First();
                foreach (var s in Seats.Where(s => s?.Conn != null).ToList())
                {
                    if (s == best && (!srv.State.TournamentBest.TryGetValue(Grade, out var top) || top.Coins < s.TableCoins)) srv.State.TournamentBest[Grade] = (s.Player, s.TableCoins);
                    if (s == best) { s.Player.Coins += s.TableCoins; s.Player.TournamentWins++; s.Player.LeaguePoint += 100; s.Conn.Ext("TournamentWin", new P().L("TournamentTotalWin", s.TableCoins).L("TournamentRankPoint", 100), Id); }
                    else s.Conn.Ext("TournamentFailLeave", new P(), Id);
                }
                for (int i = 0; i < 4; i++) Seats[i] = null;
                srv.Closed(this);
                return;
            }
            foreach (var s in Seats.Where(s => s != null).ToList())
            {
                long left = Tournament ? s.TableCoins : s.Player.Coins;
                bool broke = left < (Tournament ? 1 : BaseBet * 5);
                if (broke && s.Conn != null) s.Conn.Ext("BankruptLeave", new P(), Id);
                if (broke && s.Player.Bot) s.Player.Coins = 5000000;
                if (s.LeaveAfter || (broke && s.Conn != null))
                {
                    if (s.Conn != null) s.Conn.Ext("RequestLeaveRoom", new P().B("RequestResult", true), Id);
                    Stand(s.Player, srv);
                }
            }
        }
    }
}
