// Stand-in for the game's lobby ("master") and game SmartFox servers: one TCP port on 127.0.0.1
// for both, one JSON line per message (COMMON.md contract 3), SFSObjects through Sfs2X.Core.Wire.
// The lobby answers the extension commands that MasterServerResponse parses (rooms, friends,
// invitations, customer service chat); a room seats plain computer players beside a person, deals,
// times the arranging and sends the results in the formats GameServerResponse parses.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sfs2X.Core;
using Sfs2X.Entities.Data;

namespace GameServerStandIn
{
    /// <summary>Builds an SFSObject (the Sfs2X stand-in's, sent through its Wire) in a line.</summary>
    public class P
    {
        public readonly SFSObject O = new SFSObject();
        public P I(string k, int v) { O.PutInt(k, v); return this; }
        public P L(string k, long v) { O.PutLong(k, v); return this; }
        public P B(string k, bool v) { O.PutBool(k, v); return this; }
        public P S(string k, string v) { O.PutUtfString(k, v ?? ""); return this; }
        public P SA(string k, IEnumerable<string> v) { O.PutUtfStringArray(k, v.ToArray()); return this; }
        public P IA(string k, IEnumerable<int> v) { O.PutIntArray(k, v.ToArray()); return this; }
        public P Obj(string k, P v) { O.PutSFSObject(k, v.O); return this; }
        public P A(string k, IEnumerable<P> v) { var a = new SFSArray(); foreach (var x in v) a.AddSFSObject(x.O); O.PutSFSArray(k, a); return this; }
        public P Err(string code, string en, string id, string cn) => S("ErrorCode", code).SA("ErrorMessage", new[] { en, id, cn });

        // Request values, with a default when the client left the key out.
        public static int Int(SFSObject o, string k, int d = 0) => o.ContainsKey(k) ? o.GetInt(k) : d;
        public static long Long(SFSObject o, string k) => o.GetLong(k);
        public static bool Bool(SFSObject o, string k) => o.GetBool(k);
        public static string Str(SFSObject o, string k) => o.GetUtfString(k);
        public static int[] Ints(SFSObject o, string k) => o.GetIntArray(k) ?? new int[0];
    }

    public class Conn
    {
        public TcpClient Tcp; public StreamWriter W; public Player Player; public string Zone = ""; public Room Room; public bool IsLobby; public long FindBet = -1;
        public void Send(JObject m)
        {
            try { lock (this) { W.Write(m.ToString(Formatting.None) + "\n"); W.Flush(); } } catch { }
        }
        public void Ext(string cmd, P p, int room = -1) =>
            Send(new JObject(new JProperty("t", "ext"), new JProperty("cmd", cmd), new JProperty("params", Wire.Write(p.O)), new JProperty("room", room)));
    }

    public partial class SfsServer
    {
        readonly State st;
        TcpListener listener;
        readonly List<Conn> conns = new List<Conn>();
        readonly Dictionary<int, Room> rooms = new Dictionary<int, Room>();
        public IEnumerable<Room> Rooms => rooms.Values;
        int nextRoom = 1;
        volatile bool running;
        public int Port { get; private set; }
        public string Address => "127.0.0.1:" + Port;

        public SfsServer(State state) { st = state; }
        public State State => st;

        public int Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(Accept) { IsBackground = true, Name = "standin-sfs" }.Start();
            new Thread(Clock) { IsBackground = true, Name = "standin-rooms" }.Start();
            return Port;
        }

        public void Stop()
        {
            running = false;
            try { listener?.Stop(); } catch { }
            lock (st.Lock) foreach (var c in conns.ToList()) c.Tcp.Close();
        }

        void Accept()
        {
            while (running)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); } catch { return; }
                var c = new Conn { Tcp = tcp, W = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) };
                lock (st.Lock) conns.Add(c);
                new Thread(() => Read(c)) { IsBackground = true }.Start();
            }
        }

        void Read(Conn c)
        {
            try
            {
                var r = new StreamReader(c.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = r.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    JObject m;
                    try { m = JObject.Parse(line); } catch { continue; }
                    lock (st.Lock)
                    {
                        try { Handle(c, m); }
                        catch (Exception e) { Console.Error.WriteLine("sfs: " + e); }
                    }
                }
            }
            catch { }
            lock (st.Lock) Drop(c);
        }

        void Drop(Conn c)
        {
            if (!conns.Remove(c)) return;
            // A connection lost during a hand keeps its seat until the hand ends, so the player can come back.
            var seat = c.Room?.SeatOf(c.Player);
            if (seat != null && seat.Conn == c && c.Room.Phase == Phase.Play && seat.Cards != null) { seat.Conn = null; seat.LeaveAfter = true; }
            else if (c.Room != null) Leave(c, c.Room);
            if (c.Player != null && !conns.Any(o => o.Player == c.Player)) c.Player.Online = false;
            try { c.Tcp.Close(); } catch { }
        }

        /// <summary>The lobby connection of a player, if signed in.</summary>
        Conn Lobby(Player p) => conns.LastOrDefault(c => c.Player == p && c.Room == null) ?? conns.LastOrDefault(c => c.Player == p);

        /// <summary>Sends a server announcement to everyone in the lobby.</summary>
        public void Announce(string text)
        {
            lock (st.Lock) foreach (var c in conns.Where(c => c.Player != null)) c.Ext("ServerAnnouncement", new P().S("msg", text));
        }

        void Handle(Conn c, JObject m)
        {
            string t = (string)m["t"];
            var prm = Wire.Read(m["params"] as JObject);
            switch (t)
            {
                case "login": Login(c, (string)m["user"], (string)m["pass"], prm); break;
                case "logout":
                    if (c.Room != null) Leave(c, c.Room);
                    c.Send(new JObject(new JProperty("t", "logout")));
                    break;
                case "join": Join(c, m["room"]); break;
                case "leave": if (c.Room != null) Leave(c, c.Room); break;
                case "ext":
                    if (c.Player == null) return;
                    string cmd = (string)m["cmd"];
                    if (c.Room != null && RoomCommand(c, c.Room, cmd, prm)) return;
                    LobbyCommand(c, cmd, prm);
                    break;
            }
        }

        void Login(Conn c, string user, string pass, SFSObject prm)
        {
            // The player is found by the web token (in the params, the password or the user name),
            // else by the player id as user name.
            string token = P.Str(prm, "Token") ?? P.Str(prm, "token");
            var p = st.ByToken(token) ?? st.ByToken(pass) ?? st.ByToken(user)
                ?? (string.IsNullOrEmpty(pass) && int.TryParse(user, out var id) ? st.ById(id) : null);
            if (p == null || p.Bot)
            {
                c.Send(new JObject(new JProperty("t", "loginError"), new JProperty("code", 2), new JProperty("message", "Unknown player")));
                return;
            }
            if (p.Blocked)
            {
                c.Send(new JObject(new JProperty("t", "loginError"), new JProperty("code", 207), new JProperty("message", "This account is blocked.")));
                return;
            }
            c.Player = p; p.Online = true;
            var info = new P().I("user_id", p.Id).S("nick", p.Nick).L("Coins", p.Coins).I("Gender", p.Gender).I("Lvl", p.Level)
                .L("Exp", p.Exp).L("TotalDiamond", p.Diamonds).I("TotalFriends", p.Friends.Count).B("IsGuest", p.LoginType == "Guest")
                .S("ServerTime", DateTime.UtcNow.ToString("o"));
            c.Send(new JObject(new JProperty("t", "login"), new JProperty("user", p.Nick), new JProperty("id", p.Id), new JProperty("params", Wire.Write(info.O))));
        }

        // ---------------- lobby ----------------

        static readonly long[][] Bets = { new long[] { 500, 1000, 2000 }, new long[] { 5000, 10000, 20000 }, new long[] { 50000, 100000, 200000 } };
        static long MinHand(long bet) => bet * (bet == 500 ? 10 : 20);

        void LobbyCommand(Conn c, string cmd, SFSObject prm)
        {
            var p = c.Player;
            if (!c.IsLobby)
            {
                // A second lobby sign-in of the same player pushes the older one out; it is told not
                // to reconnect (MasterServerResponse "StopReconnect").
                c.IsLobby = true;
                foreach (var old in conns.Where(o => o != c && o.Player == p && o.IsLobby).ToList())
                {
                    old.Ext("StopReconnect", new P());
                    try { old.Tcp.Close(); } catch { }
                }
            }
            switch (cmd)
            {
                case "KeepAlive": c.Ext("KeepAlive", new P().L("Time", Now)); break;
                case "getHotTime":
                    c.Ext("getHotTime", new P().B("isHotTime", st.HotTime).I("HotTimeRewardTimes", State.HotTimeTarget).I("HotTimeTaxReduce", State.HotTimeTax)
                        .I("HotTimeCurrent", c.Player?.HotTimePlays ?? 0).L("HotTimeTimeleft", Math.Max(0L, (long)(st.HotTimeEnd - DateTime.UtcNow).TotalSeconds)));
                    break;
                case "GetAllRoomParams":
                    {
                        // RecomandedRoom is the client's index into the rooms listed in order
                        // (RoomTypeManager.Data), which counts a room when MinHandCoin < coins.
                        int id = 0, recommended = 0;
                        var lists = Bets.Select(level => level.Select(bet =>
                        {
                            if (p.Coins > MinHand(bet)) recommended = id;
                            id++;
                            return new P().I("Id", id).L("BaseBet", bet).L("MinHandCoin", MinHand(bet));
                        }).ToList()).ToList();
                        c.Ext("GetAllRoomParams", new P().A("BeginnerRoom", lists[0]).A("ExpertRoom", lists[1]).A("MasterRoom", lists[2]).I("RecomandedRoom", recommended));
                        break;
                    }
                case "PlayNow":
                case "CreateRoom":
                    {
                        long bet = P.Long(prm, "BaseBet");
                        if (bet <= 0) bet = 500;
                        if (p.Coins < MinHand(bet))
                        {
                            c.Ext("RoomToEnter", new P().Err("E301", "You do not have enough coins for this table.", "Koin Anda tidak cukup untuk meja ini.", "你的金币不足以进入此桌。"));
                            break;
                        }
                        bool mission = P.Bool(prm, "HasMission"), fast = P.Bool(prm, "FastRoom");
                        Room room = cmd == "PlayNow"
                            ? rooms.Values.FirstOrDefault(r => !r.Vip && !r.Tournament && r.BaseBet == bet && r.Mission == mission && r.Fast == fast && r.Free > 0)
                            : null;
                        room ??= NewRoom(bet, mission, fast, P.Bool(prm, "IsVip"), false, cmd == "PlayNow" ? 3 : 1, p);
                        c.Ext("RoomToEnter", new P().I("RoomKey", room.Id).S("GameServerAddress", Address).B("IsTournament", false).B("RoomNotLikeRequest", false));
                        break;
                    }
                case "JoinTournament":
                    {
                        // Grades 1..3 cost the low, middle and high base bets that GetCurrentTournametInfoCoroutine names.
                        int grade = Math.Clamp(P.Int(prm, "TournamentGrade"), 1, 3);
                        long fee = 1000L * grade;
                        if (p.Coins < fee)
                        {
                            c.Ext("RoomToEnter", new P().Err("E301", "You do not have enough coins for the tournament.", "Koin Anda tidak cukup untuk turnamen.", "你的金币不足以参加锦标赛。"));
                            break;
                        }
                        // An entrant starts at round 1: a table whose rounds began (a player knocked out left it) takes no one.
                        var room = rooms.Values.FirstOrDefault(r => r.Tournament && r.Grade == grade && r.Free > 0 && r.Phase == Phase.Wait && r.Round == 0)
                            ?? NewRoom(fee / 10, false, false, false, true, 3, null);
                        room.Grade = grade;
                        c.Ext("RoomToEnter", new P().I("RoomKey", room.Id).S("GameServerAddress", Address).B("IsTournament", true).B("RoomNotLikeRequest", false));
                        break;
                    }
                case "FindRoom":
                    {
                        long bet = P.Long(prm, "BaseBet");
                        int mission = P.Int(prm, "MissionType", -1), speed = P.Int(prm, "SearchSpeedType", -1);
                        // Two tables of computer players are always open at the asked stake and filters.
                        while (rooms.Values.Count(r => r.BaseBet == bet && !r.Tournament && !r.Vip
                            && (mission < 0 || r.Mission == (mission == 1)) && (speed < 0 || r.Fast == (speed == 1))) < 2)
                        {
                            var r = NewRoom(bet, mission == 1, speed == 1, false, false, 0, null);
                            r.FillWithBots(2, st);
                        }
                        var list = rooms.Values.Where(r => r.BaseBet == bet && !r.Tournament && !r.Vip
                            && (mission < 0 || r.Mission == (mission == 1)) && (speed < 0 || r.Fast == (speed == 1))).Select(TableInfo).ToList();
                        c.Ext("FindRoom", new P().A("RoomList", list));
                        c.FindBet = bet;
                        break;
                    }
                case "ExitFindRoom": c.FindBet = -1; break;
                case "CheckIsInGameRoom":
                    {
                        var room = rooms.Values.FirstOrDefault(r => r.Seats.Any(s => s?.Player == p));
                        c.Ext("CheckIsInGameRoom", new P().I("RoomKey", room?.Id ?? -1).S("GameServerAddress", Address).B("IsTournament", room?.Tournament ?? false));
                        break;
                    }
                case "ListMyFriends":
                    {
                        var o = new P(); int i = 0;
                        foreach (var f in p.Friends.Select(st.ById).Where(x => x != null))
                            o.Obj((i++).ToString(), new P().I("user_id", f.Id).S("nick", f.Nick).B("IsOnline", f.Online || f.Bot).B("IsPlayingGame", InRoom(f)));
                        c.Ext("ListMyFriends", o);
                        break;
                    }
                case "SearchUser":
                    {
                        var f = st.ByNick(P.Str(prm, "nick") ?? "");
                        c.Ext("SearchUser", new P().I("user_id", f?.Id ?? -1).S("nick", f?.Nick).B("IsOnline", f != null && (f.Online || f.Bot)).B("IsPlayingGame", f != null && InRoom(f)));
                        // No screen of the client asks anyone to be friends; a computer player found by a
                        // search asks the searcher instead, so friend requests and friends come about.
                        if (f != null && f.Bot && !p.Friends.Contains(f.Id) && !p.FriendRequests.Contains(f.Id))
                        {
                            p.FriendRequests.Add(f.Id);
                            c.Ext("GetFriendRequest", new P().I("user_id", f.Id).S("nick", f.Nick));
                        }
                        break;
                    }
                case "ResultFriendRequest":
                case "AcceptAllFriendRequest":
                    {
                        var ids = cmd == "AcceptAllFriendRequest" ? p.FriendRequests.ToList() : new List<int> { P.Int(prm, "user_id") };
                        bool approved = cmd == "AcceptAllFriendRequest" || P.Bool(prm, "IsApproved");
                        foreach (var f in ids.Select(st.ById).Where(x => x != null))
                        {
                            p.FriendRequests.Remove(f.Id);
                            if (!approved) continue;
                            MakeFriends(p, f);
                            if (f.Online) Lobby(f)?.Ext("ApprovedFriendRequest", FriendInfo(p));
                        }
                        c.Ext(cmd, new P().B("IsApproved", approved).I("TotalFriends", p.Friends.Count));
                        break;
                    }
                case "InviteGetUsers":
                    {
                        bool friendsOnly = P.Bool(prm, "FriendRoomOnly");
                        var users = st.Players.Values.Where(o => o != p && (o.Online || o.Bot) && !InRoom(o) && (!friendsOnly || p.Friends.Contains(o.Id))).Take(20).ToList();
                        var o = new P().IA("UserList", users.Select(u => u.Id));
                        foreach (var u in users) o.Obj(u.Id.ToString(), FriendInfo(u).B("IsTournament", false));
                        c.Ext("InviteGetUsers", o);
                        break;
                    }
                case "InviteToGame":
                    {
                        var f = st.ById(P.Int(prm, "user_id"));
                        rooms.TryGetValue(P.Int(prm, "RoomKey"), out var room);
                        if (f == null || room == null) break;
                        if (f.Bot) { if (room.Free > 0 && !room.Seats.Any(s => s?.Player == f)) room.Sit(f, null, this); break; }
                        if (f.BlockList.Contains(p.Id) || !f.Online) break;
                        Lobby(f)?.Ext("InviteToGame", FriendInfo(p).I("RoomKey", room.Id).S("GameServerAddress", Address).L("BaseBet", room.BaseBet)
                            .B("HasMission", room.Mission).B("FastRoom", room.Fast).B("IsVip", room.Vip).B("IsFriend", f.Friends.Contains(p.Id))
                            .B("IsTournament", room.Tournament).I("TournamentGrade", room.Grade));
                        break;
                    }
                case "ClientCSServiceStatus":
                    c.Ext(cmd, new P().S("cs_service_stage", "on").S("cs_service_message", "Customer service is open. How can we help?")
                        .S("empty_history_message", "No messages yet.").S("created_at", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")));
                    break;
                case "ClientCSHistory":
                    c.Ext(cmd, new P().A("msgs", Cs(p)));
                    break;
                case "ClientCSReadCheck":
                    c.Ext(cmd, new P().B("has_new", false).L("last_msg_id", Cs(p).Count));
                    break;
                case "ClientCSChat":
                    {
                        var list = Cs(p);
                        var msg = CsMessage(list.Count + 1, p.Id, p.Nick, P.Str(prm, "msg"));
                        list.Add(msg);
                        c.Ext(cmd, new P().Obj("msg", msg));
                        // The stand-in's game master answers every message once, plainly.
                        var reply = CsMessage(list.Count + 1, 0, "game_master", "Thank you, your message has been received.");
                        list.Add(reply);
                        c.Ext(cmd, new P().Obj("msg", reply));
                        break;
                    }
                default:
                    Console.Error.WriteLine("sfs: unknown lobby command " + cmd);
                    break;
            }
        }

        readonly Dictionary<int, List<P>> cs = new Dictionary<int, List<P>>();
        List<P> Cs(Player p) => cs.TryGetValue(p.Id, out var l) ? l : cs[p.Id] = new List<P>();
        static P CsMessage(long id, int sender, string nick, string text) => new P().L("msg_id", id).I("sender_user_id", sender)
            .S("sender", nick).S("msg", text).S("created_at", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")).B("game_master", sender == 0);

        void MakeFriends(Player a, Player b)
        {
            if (!a.Friends.Contains(b.Id)) a.Friends.Add(b.Id);
            if (!b.Friends.Contains(a.Id)) b.Friends.Add(a.Id);
        }

        P FriendInfo(Player f) => new P().I("user_id", f.Id).S("nick", f.Nick).I("Gender", f.Gender).I("Lvl", f.Level)
            .I("LeagueGrade", State.Grade(f)).I("LeagueDivision", State.Division(f));

        bool InRoom(Player p) => rooms.Values.Any(r => r.HasHumans && r.Seats.Any(s => s?.Player == p));

        P TableInfo(Room r)
        {
            var o = new P().S("GameServerAddress", Address).I("RoomKey", r.Id).L("BaseBet", r.BaseBet).B("HasMission", r.Mission)
                .B("FastRoom", r.Fast).B("IsPlayingGame", r.Phase != Phase.Wait).B("IsRoomPlaying", r.Phase != Phase.Wait).B("IsVip", r.Vip);
            for (int i = 0; i < 4; i++)
            {
                var q = r.Seats[i]?.Player; string n = (i + 1).ToString();
                o.I("UserSeat" + n, q?.Id ?? -1).S("NicknameSeat" + n, q?.Nick ?? "").I("GenderSeat" + n, q?.Gender ?? 0).I("LevelSeat" + n, q?.Level ?? 0)
                    .I("VipGrade" + n, q?.VipGrade ?? 0).I("LeagueGrade" + n, q == null ? 0 : State.Grade(q)).I("LeagueDivision" + n, q == null ? 0 : State.Division(q));
            }
            return o;
        }

        static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        Room NewRoom(long bet, bool mission, bool fast, bool vip, bool tournament, int bots, Player creator)
        {
            var r = new Room { Id = nextRoom++, BaseBet = bet, Mission = mission, Fast = fast, Vip = vip, Tournament = tournament, BotsToAdd = bots, Creator = creator };
            rooms[r.Id] = r;
            return r;
        }

        // ---------------- game server side ----------------

        void Join(Conn c, JToken which)
        {
            if (c.Player == null) return;
            Room room = null;
            if (which != null && int.TryParse(which.ToString(), out var id)) rooms.TryGetValue(id, out room);
            room ??= rooms.Values.FirstOrDefault(r => r.Id.ToString() == which?.ToString());
            if (room == null || (room.Free == 0 && !room.Seats.Any(s => s?.Player == c.Player)))
            {
                c.Send(new JObject(new JProperty("t", "roomJoinError"), new JProperty("code", 20), new JProperty("message", "Room is not available")));
                c.Ext("JoinRoom", new P().Err("E302", "This table is no longer available.", "Meja ini sudah tidak tersedia.", "此桌已不可用。"));
                return;
            }
            if (c.Room != null && c.Room != room) Leave(c, c.Room);
            c.Room = room; c.FindBet = -1;
            c.Send(new JObject(new JProperty("t", "roomJoin"), new JProperty("room", new JObject(new JProperty("id", room.Id), new JProperty("name", room.Id.ToString())))));
            bool again = room.SeatOf(c.Player) != null;
            room.Sit(c.Player, c, this);
            c.Ext("RoomInfo", room.Info(again), room.Id);
        }

        void Leave(Conn c, Room room)
        {
            c.Room = null;
            room.Stand(c.Player, this);
            if (!room.HasHumans && room.Phase != Phase.Wait) room.Phase = Phase.Wait;
            if (!room.HasHumans && room.Seats.All(s => s == null || s.Player.Bot) && room.Creator != null) { rooms.Remove(room.Id); RoomChanged(room, true); }
        }

        /// <summary>Commands sent inside a room; false when the lobby should take it.</summary>
        bool RoomCommand(Conn c, Room room, string cmd, SFSObject prm)
        {
            var p = c.Player;
            switch (cmd)
            {
                case "CurrentRoomInfo": room.Ready(c, this); c.Ext("CurrentRoomInfo", room.Info(false), room.Id); return true;
                case "CurrentGameInfo": c.Ext("CurrentGameInfo", room.GameInfo(p), room.Id); return true;
                case "GameReady":
                    c.Ext(room.Submit(p, P.Ints(prm, "UserMakeDeck"), P.Ints(prm, "UserDeckCombo"), this) ? "AcceptResultDone" : "LateResultWarn", new P(), room.Id);
                    return true;
                case "ResortDeck":
                    {
                        var s = room.SeatOf(p);
                        if (s?.Cards != null) { s.Done = false; room.Broadcast("ReadyInfo", room.ReadyInfo()); c.Ext("ResortCard", new P().SA("Cards", s.Cards), room.Id); }
                        return true;
                    }
                case "SendRoomMessage":
                    room.Broadcast("GetRoomMessage", new P().I("SenderID", p.Id).S("nick", p.Nick).S("Time", DateTime.Now.ToString("HH:mm")).S("msg", P.Str(prm, "msg")));
                    return true;
                case "SendRoomExpresion":
                    room.Broadcast("GetRoomExpresion", new P().I("SenderID", p.Id).I("ExpresionID", P.Int(prm, "ExpresionID")));
                    return true;
                case "BuyDeco":
                    {
                        // A decoration costs what DecorationData lists: 100 coins for 101, 200 for 102, ...
                        var to = P.Ints(prm, "UserList"); long price = 100L * Math.Max(1, P.Int(prm, "DecoID") - 100) * Math.Max(1, to.Length);
                        if (p.Coins < price)
                        {
                            c.Ext("BuyDeco", new P().Err("E301", "You do not have enough coins.", "Koin Anda tidak cukup.", "你的金币不足。"), room.Id);
                            return true;
                        }
                        p.Coins -= price;
                        foreach (var q in to.Select(st.ById).Where(x => x != null)) q.Decorations.Add(P.Int(prm, "DecoID"));
                        room.Broadcast("GetDeco", new P().I("DecoID", P.Int(prm, "DecoID")).I("SenderID", p.Id).IA("UserList", to).L("Coins", p.Coins));
                        return true;
                    }
                case "RequestLeaveRoom":
                    {
                        // Leaving is granted at once outside a hand; during a hand it is refused, and the
                        // client's leave mark asks again in the next countdown.
                        c.Ext("RequestLeaveRoom", new P().B("RequestResult", room.Phase != Phase.Play), room.Id);
                        return true;
                    }
                case "KeepAlive": c.Ext("TestTick", new P().L("Time", Now), room.Id); return true;
            }
            return false;
        }

        /// <summary>Once a second: every room with a person in it moves on; connections in rooms get a tick.</summary>
        void Clock()
        {
            int tick = 0;
            while (running)
            {
                Thread.Sleep(1000);
                lock (st.Lock)
                {
                    try
                    {
                        foreach (var r in rooms.Values.ToList()) r.Second(this, st);
                        if (++tick % 5 == 0)
                            foreach (var c in conns.Where(c => c.Room != null)) c.Ext("TestTick", new P().L("Time", Now), c.Room.Id);
                    }
                    catch (Exception e) { Console.Error.WriteLine("rooms: " + e); }
                }
            }
        }

        internal void Closed(Room r) => rooms.Remove(r.Id);

        /// <summary>Live table list: who searches this stake in the lobby hears of a table's change.</summary>
        internal void RoomChanged(Room r, bool deleted)
        {
            if (r.Tournament || r.Vip) return;
            foreach (var c in conns.Where(c => c.IsLobby && c.FindBet == r.BaseBet))
                c.Ext("RoomInfoChanged", new P().I("RoomKey", r.Id).B("IsRoomDeleted", deleted).Obj("RoomInfo", TableInfo(r)));
        }
        internal Conn ConnOf(Player p, Room r) => conns.FirstOrDefault(c => c.Player == p && c.Room == r);
        internal IEnumerable<Conn> ConnsIn(Room r) => conns.Where(c => c.Room == r);
    }
}
