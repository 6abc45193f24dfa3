// Stand-in for the game's web API: one dispatcher from the request's `Action` to a small handler.
// Replies have the shape the client's request classes read (their OnResponse and data classes);
// a data class found in the client assembly is first filled with blank values by reflection
// (Shape), so no nested object the client reads is missing, and then the handler's values go on
// top. Errors carry ErrorCode and one ErrorMessage per language (EN, ID, CN).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class WebApi
    {
        readonly State st;
        readonly GameServerHost host;
        readonly Dictionary<string, Func<JObject, Player, JToken>> actions;
        // Actions that need no signed-in player.
        static readonly HashSet<string> open = new HashSet<string> {
            "GetVersion", "RegisterUser", "LoginUserWithAuthToken", "LoginUserWithFacebook",
            "LoginToServer", "RegisterToServer", "LoginToServerWithFacebook", "addClientPaymentErrorLog", "addGoogleCPGLog" };

        public WebApi(State state, GameServerHost h)
        {
            st = state; host = h;
            actions = new Dictionary<string, Func<JObject, Player, JToken>>(StringComparer.OrdinalIgnoreCase)
            {
                ["GetVersion"] = GetVersion,
                ["RegisterUser"] = (r, p) => Login(st.NewPlayer("Guest"), r),
                ["LoginUserWithAuthToken"] = LoginWithToken,
                ["LoginUserWithFacebook"] = LoginFacebook,
                ["LoginToServerWithFacebook"] = LoginFacebook,
                ["LoginToServer"] = LoginWithPassword,
                ["RegisterToServer"] = RegisterWithPassword,
                ["GetUserData"] = (r, p) => Profile(p, p),
                ["GetPlayerData"] = (r, p) => Profile(st.ById(Int(r, 0)) ?? p, p),
                ["GetMyLeagueInfo"] = (r, p) => Shape("GetMyLeagueInfoData", League(p)),
                ["GetLeagueInfos"] = GetLeagueInfos,
                ["GetMyLeagueRankList"] = (r, p) => Shape("GetMyLeagueRankListData", new JObject(
                    new JProperty("myRank", League(p)), new JProperty("myLeague", RankList(State.Grade(p))))),
                // The stand-in keeps no earlier weeks: their lists are empty, and the history holds only the highest grade.
                ["GetTopPlayerRankList"] = (r, p) => Int(r, 1, "WeekAgo") > 0 ? new JArray() : RankList(Int(r, 0, "Grade")),
                ["GetMyLeagueHistory"] = (r, p) => Shape("GetMyLeagueHistoryData", new JObject(new JProperty("highest", new JObject(new JProperty("rank", st.LeagueRank(p)),
                    new JProperty("grade", State.Grade(p)), new JProperty("seq", 1), new JProperty("seqText", "Season 1 week 1"))))),
                ["GetLeagueLounge"] = (r, p) => Shape("GetLeagueLoungeData", new JObject(
                    new JProperty("myRank", League(p)), new JProperty("season", Season()),
                    new JProperty("leagueInfos", new JArray(Enumerable.Range(1, 5).Select(g => new JObject(
                        new JProperty("grade", g * 10), new JProperty("gradeTitle", GradeTitle(g * 10)), new JProperty("rewardRatio", g * 10))))))),
                ["GetSpecialEventNumbers"] = SpecialEvents,
                ["ChangeUserNickname"] = ChangeNickname,
                ["ChangeNickname"] = ChangeNickname,
                ["ChangeUserPersonalMessage"] = (r, p) => { p.PersonalMessage = Str(r, 0, "NewPersonalMessage"); return Ok(p); },
                ["ChangePersonalMessage"] = (r, p) => { p.PersonalMessage = Str(r, 0, "NewPersonalMessage"); return Ok(p); },
                ["getDiaAmount"] = (r, p) => new JObject(new JProperty("totDia", p.Diamonds)),
                ["ExchangeDia2Coin"] = ExchangeDia2Coin,
                ["BuyCoinUseDiamond"] = (r, p) =>
                {
                    string code = Str(r, 0, "productCode") ?? "";
                    int i = code.StartsWith("coin_") && int.TryParse(code.Substring(5), out var n) && n >= 1 && n <= 4 ? n : 0;
                    if (i == 0) return Err("E301", "No such item.", "Barang tidak ada.", "没有此商品。");
                    if (p.Diamonds < i * 10L) return NotEnough("diamonds", "berlian", "钻石");
                    p.Diamonds -= i * 10L; p.Coins += CoinPack(i);
                    return Ok(p);
                },
                ["GetAdVideoReward"] = (r, p) =>
                {
                    if (p.AdViews >= AdViewsADay) return Err("E301", "No more videos today.", "Tidak ada video lagi hari ini.", "今天没有更多视频了。");
                    p.AdViews++; p.Coins += 500; return new JObject(new JProperty("reward", 500L));
                },
                ["GetSpinInfo"] = (r, p) => Shape("GetSpinInfoData", new JObject(new JProperty("PlayerID", p.Id),
                    new JProperty("FreeStatus", FreeSpin(p) ? 1 : 0), new JProperty("DiaUsage", 5), new JProperty("DailyStreak", p.SpinStreak),
                    new JProperty("NextSpinSeconds", Math.Max(0L, (long)(p.NextFreeSpin - DateTime.UtcNow).TotalSeconds)))),
                ["GetSpinResult"] = Spin, ["UseFreeSpin"] = Spin, ["UsePremiumSpin"] = Spin,
                ["GetFreeCoinInfo"] = FreeCoinInfo,
                ["GetBankruptRecoveryCoin"] = (r, p) =>
                {
                    if (p.Coins >= 5000) return Err("E301", "You can get help only when you are out of coins.", "Bantuan hanya saat koin Anda habis.", "金币用完时才能领取救济。");
                    if (p.BankruptHelps >= BankruptHelpsADay) return Err("E301", "No more help today.", "Tidak ada bantuan lagi hari ini.", "今天没有更多救济了。");
                    p.Coins += 10000; p.BankruptHelps++;
                    return new JObject(new JProperty("PlayerID", p.Id), new JProperty("InHandMoney", p.Coins), new JProperty("BaseHelp", 10000L),
                        new JProperty("VipBonus", 0L), new JProperty("LeagueBonus", 0L), new JProperty("TotalAmount", 10000L));
                },
                ["GetFacebookFriendByMe"] = (r, p) => new JObject(new JProperty("fbids", new JArray(p.FbInvited))),
                ["GetSentGiftFacebookFriend"] = (r, p) => new JObject(new JProperty("fbids", new JArray(p.FbGifted))),
                ["GetFacebookFriendSavingReward"] = (r, p) => new JObject(new JProperty("RewardValue", 0)),
                ["GetFacebookFriendsInfo"] = (r, p) => Shape("NewFaceBookInviteData", new JObject(new JProperty("total", 10000L), new JProperty("each", 1000L), new JProperty("max", InviteMax), new JProperty("invite", Math.Min(p.FbInvited.Count, InviteMax)))),
                ["GetReferralFriendsInfo"] = (r, p) => Shape("GetReferralData", new JObject(new JProperty("referralCode", p.ReferralCode),
                    new JProperty("rewardCoin", 10000L), new JProperty("referralCodeReward", 10000L))),
                ["CalimReferralRewardSaving"] = (r, p) => { long v = p.ReferralClaimed ? 0 : 10000; p.ReferralClaimed = true; p.Coins += v;
                    return new JObject(new JProperty("RewardValue", v), new JProperty("Message", Msg("Reward received.", "Hadiah diterima.", "已领取奖励。"))); },
                ["InputReferralCode"] = InputReferralCode,
                // RedeemCodePopup shows the reply's resultMsg alone, whether the code was taken or not.
                ["SaveReferralCode"] = (r, p) => { var o = InputReferralCode(r, p);
                    return new JObject(new JProperty("resultMsg", o["ErrorMessage"]?[0] ?? "The referral code was accepted: 10,000 coins.")); },
                // Diamonds are sold for money (the billing stand-ins leave them unpaid); coins for diamonds.
                ["getCoinItemList"] = (r, p) => Shape("GetCoinItemListData", new JObject(new JProperty("items", new JArray(Enumerable.Range(1, 4).Reverse().Select(i => Item("coin_", i, CoinPack(i), "DIA", i * 10L)))))),
                ["getDiaItem"] = (r, p) => Shape("GetDiaItemData", new JObject(new JProperty("items", Item("dia_", 1, 10L, "IDR", 15000L)))),
                ["getPromotionInfo"] = (r, p) => new JObject(),
                ["GetCSInfo"] = (r, p) => Shape("GetCSInfoData", new JObject(new JProperty("csInfo", new JObject(
                    new JProperty("Website", "http://127.0.0.1:" + host.HttpPort + "/"), new JProperty("Website_ST", "127.0.0.1:" + host.HttpPort),
                    new JProperty("Facebook", "http://127.0.0.1:" + host.HttpPort + "/fb"), new JProperty("Facebook_ST", "Capsa Susun"),
                    new JProperty("Email", "support@localhost"))))),
                // Ranking and tournament (ServerManager's coroutines)
                // The current tournament ranks players by their rank points (the stand-in's league
                // points); the stand-in keeps no earlier tournament, so the previous list is empty.
                ["GetRankListCoroutine"] = (r, p) => Int(r, 0, "current") == 1
                    ? Shape("RankingPopup+RankingList", new JObject(new JProperty("tournamentTitle", "Tournament"),
                        new JProperty("tournamentStart", Time(DateTime.UtcNow.Date)), new JProperty("tournamentEnd", Time(DateTime.UtcNow.Date.AddDays(1))),
                        new JProperty("timeLeft", (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds), new JProperty("tournamentTip", "Win tournament tables to earn rank points."),
                        new JProperty("myRank", TourRank(p)), new JProperty("myRankPoint", (int)p.LeaguePoint), new JProperty("myRankTierDisplayYN", "N"),
                        new JProperty("items", new JArray(TourRanked().Take(50).Select(o => new JObject(new JProperty("playerID", o.Id),
                            new JProperty("nickName", o.Nick), new JProperty("rankPoint", (int)o.LeaguePoint)))))))
                    : Shape("RankingPopup+RankingList", new JObject(new JProperty("tournamentTitle", "Tournament"),
                        new JProperty("tournamentStart", Time(DateTime.UtcNow.Date.AddDays(-1))), new JProperty("tournamentEnd", Time(DateTime.UtcNow.Date)))),
                ["GetRewardsListCoroutine"] = (r, p) => Shape("RankingPopup+RewardsList", new JObject(new JProperty("isSpecialTournament", "N"),
                    new JProperty("tournamentTitle", "Tournament"), new JProperty("tournamentStart", Time(DateTime.UtcNow.Date)), new JProperty("tournamentEnd", Time(DateTime.UtcNow.Date.AddDays(1))),
                    new JProperty("timeLeft", (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds),
                    new JProperty("items", new JArray(new[] { ("1st", "Diamond", 100), ("2nd", "Diamond", 50), ("3rd", "Diamond", 30), ("4th-10th", "Coin", 100000) }
                        .Select(t => new JObject(new JProperty("tierName", t.Item1), new JProperty("tierRewardType", t.Item2), new JProperty("tierRewardAmount", t.Item3))))))),
                ["GetCurrentTournametInfoCoroutine"] = (r, p) => Shape("TournamentScene+TournamentInfo", new JObject(new JProperty("tournamentStatus", st.TournamentClosed ? "Off" : "On"),
                    new JProperty("nextTournamentStartTime", Time(DateTime.UtcNow.Date.AddDays(1))),
                    new JProperty("tournamentTitle", "Tournament"), new JProperty("start", Time(DateTime.UtcNow.Date)), new JProperty("end", Time(DateTime.UtcNow.Date.AddDays(1))),
                    new JProperty("timeleft", (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds),
                    new JProperty("lowGradeBaseBet", 1000), new JProperty("midGradeBaseBet", 2000), new JProperty("highGradeBaseBet", 3000),
                    new JProperty("myRank", TourRank(p)), new JProperty("myRankPoint", (int)p.LeaguePoint),
                    new[] { "low", "mid", "high" }.SelectMany((g, i) => st.TournamentBest.TryGetValue(i + 1, out var b) ? new[] { new JProperty(g + "GradeHighWinPlayerID", b.Winner.Id),
                        new JProperty(g + "GradeHighWinNickname", b.Winner.Nick), new JProperty(g + "GradeHighWinCoin", b.Coins) } : new JProperty[0]))),
                // Profiles, friends, messages, gifts, blocking (ServerManager's own calls)
                ["GetPlayerProfileArray"] = (r, p) => new JArray(Ids(r).Select(st.ById).Where(o => o != null).Select(o => Trimmed(o, p))),
                ["ListAllMyFriends"] = (r, p) => { var l = List(p.Friends.Select(st.ById).Where(o => o != null).Select(o => Trimmed(o, p))); l["TotalFriend"] = l["Total"]; return l; },
                ["GetUserFriendRequest"] = (r, p) => new JArray(p.FriendRequests.Select(id => new JObject(new JProperty("PlayerID", id), new JProperty("UpdateTime", Time(DateTime.UtcNow))))),
                ["LoadAllMessages"] = (r, p) => List(p.Inbox.Select(InboxItem)),
                ["ReadMessage"] = (r, p) => { var m = p.Inbox.FirstOrDefault(x => x.Id == Int(r, 0)); if (m == null) return Err("E301", "Message not found.", "Pesan tidak ditemukan.", "找不到消息。");
                    m.Read = true; var o = InboxItem(m); o["IsCTCoupon"] = false; o["IsBlocked"] = p.BlockList.Contains(m.SenderId); return o; },
                ["DeleteMessages"] = (r, p) => { var ids = Ids(r); p.Inbox.RemoveAll(m => ids.Contains(m.Id)); return Ok(p); },
                ["ComposeMessageByNickname"] = ComposeMessage,
                ["ListMyGift"] = (r, p) => List(p.Gifts.Select(g => new JObject(new JProperty("GiftID", g.Id), new JProperty("SenderID", g.SenderId),
                    new JProperty("Nickname", g.Sender), new JProperty("Gender", st.ById(g.SenderId)?.Gender ?? 0), new JProperty("GiftType", g.Type),
                    new JProperty("Value", g.Value), new JProperty("SendTime", Time(g.Time)), new JProperty("CanShareFacebook", g.Achievement >= 0),
                    // Gifts from the game itself (sender 0) say what they are: 0 an achievement's reward (shareable), 7 a hot-time box, 1 a message.
                    new JProperty("ExtraMessage", g.SenderId != 0 ? null : new JObject(new JProperty("Type", g.Achievement >= 0 ? 0 : g.Type == (int)GiftType.HotTimeReward ? 7 : 1),
                        new JProperty("ID", Math.Max(0, g.Achievement)), new JProperty("Message", g.Sender)))))),
                ["AcceptGift"] = AcceptGift,
                ["SendGiftToFriend"] = SendGift,
                ["SendShare"] = (r, p) => { p.Coins += 1000; var o = Ok(p); o["BonusCoin"] = 1000L; return o; },
                ["BlockPlayer"] = (r, p) => { int id = Int(r, 0); if (!p.BlockList.Contains(id)) p.BlockList.Add(id); return Ok(p); },
                ["UnblockPlayers"] = (r, p) => { var ids = Ids(r); p.BlockList.RemoveAll(ids.Contains); return Ok(p); },
                ["LoadBlockList"] = (r, p) => List(p.BlockList.Select(st.ById).Where(o => o != null).Select(o => new JObject(
                    new JProperty("BlockID", o.Id), new JProperty("BlockTime", Time(DateTime.UtcNow)), new JProperty("Nickname", o.Nick), new JProperty("Gender", o.Gender),
                    new JProperty("LeagueGrade", State.Grade(o)), new JProperty("LeagueDivision", State.Division(o))))),
                ["SendReportServer"] = (r, p) => Ok(p),
                // Properties, decorations, achievements, missions
                ["GetUserPropertyList"] = (r, p) => Properties(p),
                ["GetPlayerPropertyData"] = (r, p) => Properties(st.ById(Int(r, 0)) ?? p),
                ["BuyPropertyUseDiamond"] = BuyProperty,
                // A property sells for the price ProfileScene shows (the game's own PropertyData and its sale price).
                ["SellProperty"] = (r, p) => { int id = Int(r, 0); if (!p.Properties.Remove(id)) return Err("E301", "You do not own this.", "Anda tidak memilikinya.", "你没有这个物品。");
                    PropertyDataManager.LoadData(); p.Coins += CapsaUtilities.CalculatePropertySellPrice(PropertyDataManager.Data[id]); return Ok(p); },
                ["GetPlayerAchievement"] = (r, p) => { var o = st.ById(Int(r, 0)) ?? p; return List(o.Achievements.Select(a => new JObject(
                    new JProperty("AchievementID", a), new JProperty("CompletionTime", Time(o.Registered))))); },
                // Status 0 is not yet claimed, 1 claimed; the client shows the claim button once Current reaches Target.
                ["GetDailyMission"] = (r, p) => new JArray(Enumerable.Range(1, 3).Select(i => new JObject(new JProperty("MissonID", (long)Missions[i - 1].type),
                    new JProperty("Status", p.MissionsClaimed.Contains(i) ? 1L : 0L), new JProperty("Target", (long)Missions[i - 1].target),
                    new JProperty("Current", Math.Min(Missions[i - 1].current(p), Missions[i - 1].target)), new JProperty("RewardType", 0L), new JProperty("RewardValue", 1000L * i)))),
                ["ClaimDailyMission"] = ClaimMission,
                ["GetDailyLoginCount"] = (r, p) => new JObject(new JProperty("DailyLoginGiftDay", p.DailyLoginDay), new JProperty("Reward", 1000L * p.DailyLoginDay)),
                ["UploadProfilePicture"] = (r, p) => Ok(p),
                ["SendFacebookInviteData"] = InviteFacebookFriends, ["InviteFacebookFriends_v15"] = InviteFacebookFriends,
                ["SendMysteriousBox"] = (r, p) => { p.FbGifted.AddRange(FbIds(r).Except(p.FbGifted)); return Ok(p); },
                ["UseCoupon"] = UseCoupon,
                ["ReceiveWelcombackBonus"] = (r, p) =>
                {
                    long from = p.Coins; p.Coins += p.WelcomeBack; p.WelcomeBack = 0;
                    return new JObject(new JProperty("inHandMoney", new JObject(new JProperty("from", from), new JProperty("to", p.Coins))));
                },
                // Payments: the stand-in takes none.
                ["IOSInApp"] = Unpaid, ["inAPPCheck"] = (r, p) => new JObject(new JProperty("Total", 0), new JProperty("Data", new JArray())),
                ["RequestPaymentWeltaNix"] = Unpaid,
                ["addClientPaymentErrorLog"] = (r, p) => new JObject(), ["addGoogleCPGLog"] = (r, p) => new JObject(),
                ["GetFacebookInvite"] = (r, p) => new JObject(),
            };
            AddStore();
        }

        /// <summary>Answers one decrypted request JSON with the reply JSON.</summary>
        public string Handle(string json)
        {
            JObject req;
            try { req = JObject.Parse(json); }
            catch { return Err("E002", "Bad request.", "Permintaan salah.", "请求错误。").ToString(Formatting.None); }
            string action = (string)req["Action"] ?? "";
            lock (st.Lock)
            {
                if (!actions.TryGetValue(action, out var f))
                {
                    Console.Error.WriteLine("web: unknown action " + action);
                    return Err("E003", "Unknown request: " + action, "Permintaan tidak dikenal: " + action, "未知请求: " + action).ToString(Formatting.None);
                }
                Player p = null;
                if (!open.Contains(action))
                {
                    // The stand-in keeps no disk: an unknown token (a restart) gets a new guest.
                    string token = (string)req["Token"];
                    p = st.ByToken(token);
                    if (p == null) { p = st.NewPlayer("Guest"); if (!string.IsNullOrEmpty(token)) p.Token = token; }
                    if (p.Blocked) return Blocked().ToString(Formatting.None);
                }
                return f(req, p).ToString(Formatting.None);
            }
        }

        // ---- replies ----

        public static JObject Err(string code, string en, string id, string cn) =>
            new JObject(new JProperty("ErrorCode", code), new JProperty("ErrorMessage", new JArray(en, id, cn)));

        static JObject Blocked() => Err("E207", "This account is blocked.", "Akun ini diblokir.", "此账号已被封停。");
        static JArray Msg(string en, string id, string cn) => new JArray(en, id, cn);
        static JObject List(IEnumerable<JToken> items) { var a = new JArray(items); return new JObject(new JProperty("Total", a.Count), new JProperty("Data", a)); }
        static string Time(DateTime t) => t.ToString("yyyy-MM-dd HH:mm:ss");

        JObject Ok(Player p) => new JObject(new JProperty("IsSucess", true), new JProperty("IsSuccess", true),
            new JProperty("InHandMoney", p.Coins), new JProperty("TotalDiamond", p.Diamonds));

        JObject Unpaid(JObject r, Player p) => Err("E932", "The payment was not made.", "Pembayaran tidak dilakukan.", "未完成付款。");

        JObject GetVersion(JObject r, Player p)
        {
            JObject Info(string proto, int port, string extra = "") => new JObject(new JProperty("protocol", proto),
                new JProperty("address", "127.0.0.1"), new JProperty("port", port), new JProperty("extrainfo", extra));
            return new JObject(
                new JProperty("Version", st.Version), new JProperty("URL", "http://127.0.0.1:" + host.HttpPort + "/"),
                new JProperty("MaintenanceStatus", st.Maintenance ? 1 : 0), new JProperty("MaintenanceMessage", st.Maintenance
                    ? Msg("The servers are under maintenance.", "Server sedang dalam pemeliharaan.", "服务器维护中。") : Msg("", "", "")),
                new JProperty("ShowNews", 0), new JProperty("ForceShowNews", st.News ? 1 : 0), new JProperty("CrashLog", 0),
                new JProperty("SignupBonus", new JObject(new JProperty("N", SignupBonus), new JProperty("F", FacebookBonus), new JProperty("G", 150000))),
                new JProperty("serverAddressInfo", new JObject(
                    new JProperty("webApi", Info("http", host.HttpPort, "/")),
                    new JProperty("fileUpload", Info("http", host.HttpPort, "/upload/")),
                    new JProperty("contentServer", Info("http", host.HttpPort, "/content/")),
                    new JProperty("masterServer", Info("tcp", host.SfsPort, "Capsa")),
                    new JProperty("_3rdPartyPayment", Info("http", host.HttpPort, "/pay/")),
                    new JProperty("portalApi", Info("http", host.HttpPort, "/")))));
        }

        JObject Login(Player p, JObject r)
        {
            if (p.Blocked) return Blocked();
            // Back after a week away: a welcome-back bonus. A login on the next day moves the daily login stamp on.
            if (DateTime.UtcNow - p.LastLogin > TimeSpan.FromDays(7)) p.WelcomeBack = 50000;
            if (p.LastLogin.Date < DateTime.UtcNow.Date) p.DailyLoginDay = p.LastLogin.Date == DateTime.UtcNow.Date.AddDays(-1) ? p.DailyLoginDay % 7 + 1 : 1;
            p.LastLogin = DateTime.UtcNow;
            string device = (string)r["DeviceID"];
            if (!string.IsNullOrEmpty(device) && string.IsNullOrEmpty(p.LoginId) && p.LoginType == "Guest") p.LoginId = device;
            return new JObject(new JProperty("Token", p.Token), new JProperty("PlayerID", p.Id), new JProperty("Nickname", p.Nick),
                new JProperty("LoginType", p.LoginType), new JProperty("LoginID", p.LoginId), new JProperty("Gender", p.Gender),
                new JProperty("IsNewUser", p.Played == 0 && p.LastLogin - p.Registered < TimeSpan.FromSeconds(2)));
        }

        JObject LoginWithToken(JObject r, Player _)
        {
            string token = (string)r["Token"];
            var p = st.ByToken(token);
            if (p == null) { p = st.NewPlayer("Guest"); if (!string.IsNullOrEmpty(token)) p.Token = token; }
            return Login(p, r);
        }

        JObject LoginFacebook(JObject r, Player _)
        {
            string fb = (string)r["FacebookID"] ?? Str(r, 0);
            var p = st.Players.Values.FirstOrDefault(o => o.FacebookId == fb) ?? Guest(r) ?? st.NewPlayer("Facebook");
            // A guest who links Facebook gets the Facebook sign-up bonus that GetVersion names, once.
            if (p.LoginType == "Guest") p.Coins += FacebookBonus;
            p.FacebookId = fb; p.LoginType = "Facebook"; p.LoginId = fb;
            string first = (string)r["FirstName"] ?? Str(r, 1);
            if (p.Nick.StartsWith("Guest") && !string.IsNullOrEmpty(first) && st.ByNick(first) == null) p.Nick = first;
            return Login(p, r);
        }

        JObject LoginWithPassword(JObject r, Player _)
        {
            string id = Str(r, 0, "LoginID"), pass = Str(r, 1, "Password");
            var p = st.Players.Values.FirstOrDefault(o => o.LoginId == id && o.LoginType != "Guest");
            if (p == null || p.Password != pass)
                return Err("E001", "Wrong ID or password.", "ID atau kata sandi salah.", "账号或密码错误。");
            return Login(p, r);
        }

        JObject RegisterWithPassword(JObject r, Player _)
        {
            string id = Str(r, 0, "LoginID"), pass = Str(r, 1, "Password"), email = Str(r, 3, "Email");
            if (st.Players.Values.Any(o => o.LoginId == id && o.LoginType != "Guest"))
                return Err("E201", "This ID is already in use.", "ID ini sudah digunakan.", "此账号已被使用。");
            // A guest who signs up keeps the account and gets the sign-up bonus that GetVersion names.
            var p = Guest(r) ?? st.NewPlayer("Email");
            if (p.LoginType == "Guest") p.Coins += SignupBonus;
            p.LoginType = "Email"; p.LoginId = id; p.Password = pass; p.Email = email; p.Gender = Int(r, 2, "Gender");
            return Login(p, r);
        }

        // The signed-in guest a sign-up links (LoginUserWithFacebook names its token GuestToken, the
        // ServerManager's calls Token); an account that is not a guest's is never taken over.
        Player Guest(JObject r)
        {
            var p = st.ByToken((string)r["GuestToken"] ?? (string)r["Token"]);
            return p != null && p.LoginType == "Guest" ? p : null;
        }

        JObject Profile(Player o, Player me)
        {
            long min = ExpFor(o.Level), max = ExpFor(o.Level + 1);
            return Shape("UserProfileData", new JObject(
                new JProperty("League", League(o)), new JProperty("Nickname", o.Nick), new JProperty("PersonalMessage", o.PersonalMessage),
                new JProperty("InHandMoney", o.Coins), new JProperty("PlayerEXP", o.Exp), new JProperty("PlayerLevel", o.Level),
                new JProperty("MaxExp", max), new JProperty("MinExp", min), new JProperty("WinCount", o.Wins), new JProperty("TotalMatchPlayed", o.Played),
                new JProperty("MostWinCoin", o.MostWin), new JProperty("TotalTournamentPlay", o.Tournaments), new JProperty("TournamentWinCount", o.TournamentWins), new JProperty("LoginID", o.LoginId), new JProperty("LoginType", o.LoginType),
                new JProperty("RegistrationTime", Time(o.Registered)), new JProperty("LastLogin", Time(o.LastLogin)), new JProperty("PlayerID", o.Id),
                new JProperty("Gender", o.Gender), new JProperty("IsFriend", me.Friends.Contains(o.Id) ? 1 : 0), new JProperty("TotalFriend", o.Friends.Count),
                new JProperty("FreeNickname", o.FreeNickname), new JProperty("DailyLoginGiftDay", o.DailyLoginDay), new JProperty("vipGrade", o.VipGrade),
                new JProperty("vipGradeTitle", VipTitle(o.VipGrade)), new JProperty("NextLevelReward", 1000L * (o.Level + 1)),
                new JProperty("TotalDiamond", o.Diamonds)));
        }

        const long SignupBonus = 100000, FacebookBonus = 200000;

        /// <summary>The experience a level starts at, from the client's own table (CapsaUtilities.GetLevel).</summary>
        public static long ExpFor(int level) => CapsaUtilities.ExpTable[level - 1];

        static string GradeTitle(int g) => new[] { "", "Bronze", "Silver", "Gold", "Platinum", "Diamond" }[Math.Max(0, Math.Min(5, g / 10))];
        static JObject Season() => new JObject(new JProperty("title", "Season"), new JProperty("week", "1"), new JProperty("status", "LSTS0010"),
            new JProperty("leftSec", (long)(7 * 24 * 3600)));

        int TourRank(Player p) => p.LeaguePoint > 0 ? TourRanked().IndexOf(p) + 1 : 0;
        List<Player> TourRanked() => st.Players.Values.Where(o => o.LeaguePoint > 0).OrderByDescending(o => o.LeaguePoint).ThenBy(o => o.Id).ToList();

        JObject League(Player p) => new JObject(new JProperty("rank", st.LeagueRank(p)), new JProperty("division", State.Division(p)),
            new JProperty("point", p.LeaguePoint), new JProperty("playerID", p.Id), new JProperty("season", Season()),
            new JProperty("grade", Grade(p)));

        // A grade spans 1000 points: under 300 is the relegation zone, from 700 the promotion zone
        // (the lowest grade relegates nobody, the highest promotes nobody).
        JObject Grade(Player p)
        {
            int g = State.Grade(p); long lo = (g / 10 - 1) * 1000L, pt = p.LeaguePoint - lo;
            string pos = pt < 300 && g > (int)LeagueGrade.Bronze ? "relegation" : pt >= 700 && g < (int)LeagueGrade.Diamond ? "promotion" : "safe";
            return new JObject(new JProperty("code", g), new JProperty("title", GradeTitle(g)), new JProperty("rewardRatio", g),
                new JProperty("totalPlayer", st.Players.Values.Count(o => State.Grade(o) == g)),
                new JProperty("zone", new JObject(new JProperty("rp", lo + 300), new JProperty("gp", lo + 700), new JProperty("ep", lo + 1000), new JProperty("mypos", pos),
                    new JProperty("promoted", pos == "promotion" ? "Y" : "N"), new JProperty("displayType", g == (int)LeagueGrade.Bronze ? "RSPS0040" : g == (int)LeagueGrade.Diamond ? "RSPS0020" : "RSPS0010"))));
        }

        JObject GetLeagueInfos(JObject r, Player p) => Shape("GetLeagueInfosData", new JObject(new JProperty("season", Season()),
            new JProperty("info", new JArray(Ids(r).Select(st.ById).Where(o => o != null).Select(League)))));

        JArray RankList(int grade) => new JArray(st.Players.Values.Where(o => State.Grade(o) == grade).OrderBy(State.LeagueOrder).Take(50)
            .Select((o, i) => new JObject(new JProperty("rank", i + 1), new JProperty("playerID", o.Id), new JProperty("nickName", o.Nick), new JProperty("point", o.LeaguePoint))));

        JObject Trimmed(Player o, Player me) => new JObject(new JProperty("PlayerID", o.Id), new JProperty("Nickname", o.Nick),
            new JProperty("Gender", o.Gender), new JProperty("InHandMoney", o.Coins), new JProperty("PlayerEXP", o.Exp), new JProperty("League", League(o)));

        JObject InboxItem(Message m)
        {
            var o = st.ById(m.SenderId);
            return new JObject(new JProperty("InboxID", m.Id), new JProperty("SenderID", m.SenderId), new JProperty("SentTime", Time(m.Time)),
                new JProperty("Message", m.Text), new JProperty("IsRead", m.Read ? 1 : 0), new JProperty("IsCTCoupon", 0), new JProperty("Gender", o?.Gender ?? 0),
                new JProperty("Nickname", m.Sender), new JProperty("LeagueGrade", o == null ? (int)LeagueGrade.Bronze : State.Grade(o)), new JProperty("LeagueDivision", o == null ? 3 : State.Division(o)),
                new JProperty("PersonalMessage", o?.PersonalMessage ?? ""), new JProperty("InHandMoney", o?.Coins ?? 0), new JProperty("PlayerEXP", o?.Exp ?? 0));
        }

        static JObject Properties(Player o) => List(o.Properties.GroupBy(id => id).Select(g => new JObject(
            new JProperty("PropertyID", g.Key), new JProperty("Quantity", g.Count()))));

        bool FreeSpin(Player p) => DateTime.UtcNow >= p.NextFreeSpin;

        JObject SpecialEvents(JObject r, Player p) => Shape("SpecialEventData", new JObject(
            new JProperty("season", new JObject(new JProperty("week", "1"), new JProperty("status", "LSTS0010"), new JProperty("store", "Y"), new JProperty("leftSec", 604800L), new JProperty("userGrade", State.Grade(p)))),
            new JProperty("DailySpin", new JObject(new JProperty("hasFreeSpin", FreeSpin(p)), new JProperty("hasEvent", false))),
            new JProperty("mission", new JObject(new JProperty("CanClaim1", CanClaim(p, 1)), new JProperty("CanClaim2", CanClaim(p, 2)), new JProperty("CanClaim3", CanClaim(p, 3)))),
            new JProperty("Freecoin", new JObject(new JProperty("isAvailable", p.AdViews < AdViewsADay ? "Y" : "N"), new JProperty("leftSec", 0L))),
            new JProperty("TotalGift", p.Gifts.Count), new JProperty("TotalFriendRequest", p.FriendRequests.Count),
            new JProperty("TotalNewMessage", p.Inbox.Count(m => !m.Read)), new JProperty("ActiveCardPack", p.ActiveCardPack),
            new JProperty("Bankrupt", p.Coins < 5000), new JProperty("DisplayCoupon", true), new JProperty("StoreAllOpen", true), new JProperty("inviteFriendEnable", "N"),
            new JProperty("vip", new JObject(new JProperty("info", new JObject(new JProperty("grade", p.VipGrade), new JProperty("title", VipTitle(p.VipGrade)), new JProperty("max", VipNext(p)), new JProperty("point", p.VipPoint))))),
            new JProperty("popup", new JObject(new JProperty("welcomeback", new JObject(new JProperty("available", p.WelcomeBack > 0 ? "Y" : "N"), new JProperty("reward", p.WelcomeBack))), new JProperty("vip", "N"),
                new JProperty("levelup", LevelUp(p)), new JProperty("suggest", new JObject(new JProperty("has", "N"))),
                new JProperty("league", new JObject(new JProperty("promote", Promote(p)), new JProperty("seasonResult", TakeSeasonResult(p)))))),
            new JProperty("ayam", Ayam(p)),
            // One special (superball) event, its page on the stand-in, for a week from the stand-in's start.
            new JProperty("special_event", new JObject(new JProperty("has", "Y"), new JProperty("name", "Superball"), new JProperty("icon", ""),
                new JProperty("path", "http://127.0.0.1:" + host.HttpPort + "/event/superball"), new JProperty("leftSec", (long)(st.SpecialEventEnd - DateTime.UtcNow).TotalSeconds)))));

        JObject FreeCoinInfo(JObject r, Player p) => Shape("GetFreeCoinInfoData", new JObject(
            new JProperty("unityAd", new JObject(new JProperty("viewCount", AdViewsADay - p.AdViews), new JProperty("maxReward", 500L), new JProperty("display", true))),
            new JProperty("fbDailyMission", new JObject(new JProperty("max", 10), new JProperty("rewardInfo", new JObject(new JProperty("total", 10000), new JProperty("each", 1000))))),
            new JProperty("bankruptHelper", new JObject(new JProperty("status", p.Coins < 5000), new JProperty("recoveryCoin", new JObject(
                new JProperty("leftHelpCount", BankruptHelpsADay - p.BankruptHelps), new JProperty("amount", 10000L), new JProperty("vipBonusRate", "0%"), new JProperty("vipGradeTitle", VipTitle(p.VipGrade)), new JProperty("leagueBonusRate", "0%"))))),
            new JProperty("referralCodeReward", 10000L)));

        JObject ChangeNickname(JObject r, Player p)
        {
            string nick = Str(r, 0, "NewNickname")?.Trim();
            if (string.IsNullOrEmpty(nick))
                return Err("E301", "Please enter a nickname.", "Silakan masukkan nama panggilan.", "请输入昵称。");
            var other = st.ByNick(nick);
            if (other != null && other != p)
                return Err("E301", "This nickname is already taken.", "Nama panggilan ini sudah dipakai.", "此昵称已被使用。");
            if (p.FreeNickname == 0)
            {
                if (p.Diamonds < 10) return NotEnough("diamonds", "berlian", "钻石");
                p.Diamonds -= 10;
            }
            p.Nick = nick; p.FreeNickname = 0;
            return Ok(p);
        }

        static JObject NotEnough(string en, string id, string cn) =>
            Err("E301", "You do not have enough " + en + ".", "Anda tidak memiliki cukup " + id + ".", cn + "不足。");

        JObject ExchangeDia2Coin(JObject r, Player p)
        {
            long dia = r["DiaAmount"] != null ? (long)r["DiaAmount"] : Int(r, 0);
            if (dia <= 0 || p.Diamonds < dia) return NotEnough("diamonds", "berlian", "钻石");
            p.Diamonds -= dia; p.Coins += dia * 10000;
            return new JObject(new JProperty("TotalDiamond", p.Diamonds), new JProperty("InHandMoney", p.Coins),
                new JProperty("Message", "Exchanged " + dia + " diamonds."), new JProperty("IsSucess", true));
        }

        // The wheel's slots 0..7: slot 0 is the blank, the others pay 1000 each step; a free spin's
        // streak adds 5% a day (up to 7 days).
        JObject Spin(JObject r, Player p)
        {
            bool premium = ((string)r["Action"]).Contains("Premium");
            if (!premium && !FreeSpin(p)) return Err("E301", "Your free spin is not ready yet.", "Putaran gratis Anda belum siap.", "免费转盘尚未就绪。");
            if (premium) { if (p.Diamonds < 5) return NotEnough("diamonds", "berlian", "钻石"); p.Diamonds -= 5; }
            else { p.NextFreeSpin = DateTime.UtcNow.AddDays(1); p.SpinStreak = Math.Min(7, p.SpinStreak + 1); }
            int slot = st.Rng.Next(8); long reward = 1000L * slot, streak = premium ? 0 : reward * 5 * p.SpinStreak / 100;
            p.Coins += reward + streak;
            return Shape("GetSpinResultData", new JObject(new JProperty("ResultValue", slot), new JProperty("BaseReward", reward),
                new JProperty("StreakBonus", streak), new JProperty("TotalReward", reward + streak), new JProperty("NewBalance", p.Coins),
                new JProperty("NextSpinSeconds", Math.Max(0L, (long)(p.NextFreeSpin - DateTime.UtcNow).TotalSeconds))));
        }

        // ReferralPopup shows the E5xx errors of this reply in its own text.
        JObject InputReferralCode(JObject r, Player p)
        {
            string code = Str(r, 0, "ReferralCode")?.Trim().ToUpperInvariant();
            var o = st.Players.Values.FirstOrDefault(x => x.ReferralCode == code);
            if (o == null || o == p) return Err("E501", "This referral code is not valid.", "Kode referensi ini tidak berlaku.", "此推荐码无效。");
            if (p.ReferredBy != 0) return Err("E502", "You have already entered a referral code.", "Anda sudah memasukkan kode referensi.", "你已经输入过推荐码。");
            p.ReferredBy = o.Id; p.Coins += 10000; o.Coins += 10000;
            return Ok(p);
        }

        const int InviteMax = 10;
        const long InviteEach = 1000;

        static IEnumerable<string> FbIds(JObject r) =>
            ((r["ToIDs"] ?? r["ids"]) as JArray ?? new JArray()).Select(x => (string)x).Where(x => !string.IsNullOrEmpty(x));

        // The daily invite mission: each newly invited Facebook friend is worth InviteEach coins, up
        // to InviteMax friends.
        JObject InviteFacebookFriends(JObject r, Player p)
        {
            var fresh = FbIds(r).Distinct().Except(p.FbInvited).ToList();
            if (!FbIds(r).Any()) return Err("E503", "Choose the friends to invite.", "Pilih teman yang akan diundang.", "请选择要邀请的好友。");
            if (fresh.Count == 0) return Err("E503", "These friends were already invited.", "Teman-teman ini sudah diundang.", "这些好友已经邀请过了。");
            int before = p.FbInvited.Count;
            p.FbInvited.AddRange(fresh);
            long reward = InviteEach * Math.Max(0, Math.Min(p.FbInvited.Count, InviteMax) - before);
            p.Coins += reward;
            var o = Ok(p);
            o["InvitedCnt"] = Math.Min(p.FbInvited.Count, InviteMax);
            o["Message"] = Msg("Invitations sent. Reward: " + reward + " coins.", "Undangan terkirim. Hadiah: " + reward + " koin.", "邀请已发送。奖励：" + reward + " 金币。");
            return o;
        }

        JObject ComposeMessage(JObject r, Player p)
        {
            var to = st.ByNick(Str(r, 0, "Nickname"));
            if (to == null) return new JObject(new JProperty("IsSucess", false), new JProperty("ErrorMessage", Msg("No player has this nickname.", "Tidak ada pemain dengan nama ini.", "没有此昵称的玩家。")));
            if (!to.BlockList.Contains(p.Id)) st.Send(to, p, Str(r, 1, "Message"));
            return new JObject(new JProperty("IsSucess", true));
        }

        JObject AcceptGift(JObject r, Player p)
        {
            var ids = Ids(r);
            foreach (var g in p.Gifts.Where(g => ids.Contains(g.Id) || ids.Count == 0).ToList())
            {
                if (g.Type >= (int)GiftType.Property) p.Properties.Add((int)g.Value);
                else if (g.Type == (int)GiftType.Diamond) p.Diamonds += g.Value; else p.Coins += g.Value;
                p.Gifts.Remove(g);
            }
            return Ok(p);
        }

        JObject SendGift(JObject r, Player p)
        {
            var to = st.ById(Int(r, 0));
            int type = Int(r, 1, "GiftType"); long value = Int(r, 2, "Value");
            if (to == null) return Err("E301", "No such player.", "Pemain tidak ada.", "没有此玩家。");
            if (type == (int)GiftType.Property)
            {
                // A property (its id as the value) leaves my properties for the friend's gift box.
                if (!p.Properties.Remove((int)value)) return Err("E301", "You do not own this.", "Anda tidak memilikinya.", "你没有这个物品。");
                st.GiveGift(to, p, type, value);
                return Ok(p);
            }
            if (value <= 0) value = type == (int)GiftType.Diamond ? 1 : 1000;
            if ((type == (int)GiftType.Diamond ? p.Diamonds : p.Coins) < value) return type == (int)GiftType.Diamond ? NotEnough("diamonds", "berlian", "钻石") : NotEnough("coins", "koin", "金币");
            if (type == (int)GiftType.Diamond) p.Diamonds -= value; else p.Coins -= value;
            st.GiveGift(to, p, type, value);
            return Ok(p);
        }

        JObject BuyProperty(JObject r, Player p)
        {
            int id = Int(r, 0);
            PropertyDataManager.LoadData();
            int price = PropertyDataManager.Data[id].Price;
            if (p.Diamonds < price) return NotEnough("diamonds", "berlian", "钻石");
            p.Diamonds -= price;
            foreach (var to in Ids(r, 1).Select(st.ById).Where(o => o != null).DefaultIfEmpty(p)) to.Properties.Add(id);
            return Ok(p);
        }

        // The three daily missions: play 1 hand, play 3 hands, win 1 hand (the client's mission types 1 and 2).
        static readonly (int type, int target, Func<Player, long> current)[] Missions = { (1, 1, p => p.Played), (1, 3, p => p.Played), (2, 1, p => p.Wins) };
        const int AdViewsADay = 5, BankruptHelpsADay = 3;

        static bool CanClaim(Player p, int slot) => Missions[slot - 1].current(p) >= Missions[slot - 1].target && !p.MissionsClaimed.Contains(slot);

        // A level-up (its reward went to the gift box at the table) is told once.
        // A grade reached during the season is told once, with its prize (sent to the gift box).
        JObject Promote(Player p)
        {
            int g = State.Grade(p), told = p.GradeTold;
            p.GradeTold = g;
            if (g <= told) return new JObject(new JProperty("has", "N"));
            st.GiveGift(p, null, (int)GiftType.Coins, 1000L * g, "League promotion prize");
            return new JObject(new JProperty("has", "Y"), new JProperty("grade", g), new JProperty("bonus", 1000 * g), new JProperty("bonusRatio", g), new JProperty("vipBous", 0));
        }

        static JObject TakeSeasonResult(Player p)
        {
            var o = p.SeasonResult ?? new JObject(new JProperty("has", "N"));
            p.SeasonResult = null;
            return o;
        }

        static JObject LevelUp(Player p)
        {
            if (!p.LeveledUp) return new JObject(new JProperty("status", "N"));
            p.LeveledUp = false;
            return new JObject(new JProperty("status", "Y"), new JProperty("info", new JObject(new JProperty("level", p.Level),
                new JProperty("reward", new JObject(new JProperty("value", 1000L * p.Level), new JProperty("vipBonus", 0L))))));
        }

        JObject UseCoupon(JObject r, Player p)
        {
            string code = (Str(r, 0, "Code") ?? "").Trim().ToUpperInvariant();
            if (!st.Coupons.TryGetValue(code, out long amount))
                return new JObject(new JProperty("Message", "This coupon is not valid."), new JProperty("RwdType", ""), new JProperty("RwdAmount", 0L));
            if (!p.CouponsUsed.Add(code))
                return new JObject(new JProperty("Message", "You have already used this coupon."), new JProperty("RwdType", ""), new JProperty("RwdAmount", 0L));
            p.Coins += amount;
            return new JObject(new JProperty("Message", "Coupon used: " + amount + " coins."), new JProperty("RwdType", "coin"), new JProperty("RwdAmount", amount));
        }

        JObject ClaimMission(JObject r, Player p)
        {
            int id = Int(r, 0);
            if (id < 1 || id > 3 || !CanClaim(p, id) || !p.MissionsClaimed.Add(id))
                return Err("E301", "This mission cannot be claimed.", "Misi ini tidak bisa diklaim.", "此任务无法领取。");
            p.Coins += 1000L * id;
            return Ok(p);
        }

        static long CoinPack(int i) => i * 100000L;

        static JObject Item(string prefix, int i, long reward, string currency, long price) => new JObject(
            new JProperty("productKey", (prefix == "dia_" ? 100 : 200) + i), new JProperty("productCode", prefix + i),
            new JProperty("productName", reward + (prefix == "dia_" ? " diamonds" : " coins")),
            new JProperty("reward", new JObject(new JProperty("org", reward), new JProperty("value", reward), new JProperty("sale", reward))),
            new JProperty("price", new JObject(new JProperty("currency", currency), new JProperty("org", price), new JProperty("sale", price))),
            new JProperty("tagCode", ""), new JProperty("displayTier", "1"), new JProperty("specialOffer", "N"));

        // ---- request arguments ----
        // ServerManager's own calls name their arguments after its parameters; these readers take a
        // known name when given, else the request's own arguments in order.
        static readonly HashSet<string> common = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "Action", "Token", "DeviceID", "LoginOs", "loginOS", "GcmKey", "ApnsKey", "FcmKey", "InternalCode", "Lang", "CountryCode", "Platform", "ClientVersion" };

        static JToken Arg(JObject r, int index, string name)
        {
            if (name != null && r[name] != null) return r[name];
            return r.Properties().Where(x => !common.Contains(x.Name)).Select(x => x.Value).ElementAtOrDefault(index);
        }

        static string Str(JObject r, int index, string name = null) => Arg(r, index, name)?.ToString();

        static int Int(JObject r, int index, string name = null)
        {
            var t = Arg(r, index, name);
            return t != null && int.TryParse(t.ToString(), out var v) ? v : (t?.Type == JTokenType.Boolean ? ((bool)t ? 1 : 0) : 0);
        }

        static List<int> Ids(JObject r, int index = 0)
        {
            var t = Arg(r, index, "PlayerIDS");
            if (t is JArray a) return a.Select(x => int.TryParse(x.ToString(), out var v) ? v : 0).ToList();
            return t != null && int.TryParse(t.ToString(), out var one) ? new List<int> { one } : new List<int>();
        }

        // ---- shapes ----

        /// <summary>
        /// The client's data class `typeName` with every field blank (strings "", numbers 0, lists
        /// empty, nested classes filled the same way), with `values` laid over it. Without that class
        /// in the client assembly, `values` alone.
        /// </summary>
        public static JObject Shape(string typeName, JObject values)
        {
            var t = typeof(Encrypt).Assembly.GetType(typeName);
            var o = t != null ? Blank(t, 0) as JObject ?? new JObject() : new JObject();
            if (values != null) o.Merge(values, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            return o;
        }

        static JToken Blank(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t == typeof(bool)) return false;
            if (t.IsEnum || t.IsPrimitive || t == typeof(decimal)) return 0;
            if (typeof(IDictionary).IsAssignableFrom(t)) return new JObject();
            if (t.IsArray || typeof(IEnumerable).IsAssignableFrom(t)) return new JArray();
            if (depth > 6 || !t.IsClass || t.Namespace?.StartsWith("UnityEngine") == true) return JValue.CreateNull();
            var o = new JObject();
            foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var name = f.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName ?? f.Name;
                o[name] = Blank(f.FieldType, depth + 1);
            }
            return o;
        }
    }
}
