using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Tournaments and leagues, from the game's start against the stand-in host.
[Collection("Engine")]
public class TournamentLeagueTests : GameSession
{
    static TournamentScene Tour => Object.FindObjectOfType<TournamentScene>();

    Player ToTournamentScene(string loginType = "Email")
    {
        var me = ReachMainMenu();
        lock (server.State.Lock) me.LoginType = loginType;
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToTournamentScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene" && Tour._baseMoneyText[0].text == "1K"
            && ServerManager.Instance.PlayerData.LoginType == loginType, 10));
        return me;
    }

    /// <summary>The table scene's own state that a blank placeholder lacks (as the table's tests do):
    /// the leave mark off.</summary>
    static void WireTable(RoomScene room)
    {
        room._exitActive.SetActive(false);
    }

    /// <summary>Runs the table's seconds faster than the stand-in's clock; as soon as the cards are
    /// dealt my hand is laid out as dealt, with the top row ranks (win) or as set wrongly (lose).</summary>
    void PlayTournament(Player me, bool win, System.Func<bool> until)
    {
        for (int i = 0; i < 400 && !until(); i++)
        {
            lock (server.State.Lock)
            {
                Room room = server.Sfs.Rooms.FirstOrDefault(r => r.SeatOf(me) != null);
                Seat s = room?.SeatOf(me);
                if (s != null && s.InRoom)
                {
                    if (room.Phase == Phase.Play && s.Cards != null && !s.Done) { s.Hand = s.Cards; s.Combo = new[] { 9, 9, 9 }; s.Salah = !win; s.Done = true; }
                    room.Second(server.Sfs, server.State);
                }
            }
            System.Threading.Thread.Sleep(30);
            EngineHost.RunFor(1, 0.25f);
        }
    }

    // Status, stakes and my rank; a guest is sent to sign in; too few coins, then the 20x warning;
    // a tier entered, its three rounds played with the pot and the next round's stake shown between
    // them, the win popup, and back to the tournament screen with the prize; a knock-out, then the
    // next entry starts at round 1 with its own pot.
    [Fact]
    public void ATournamentTierIsEnteredPlayedAndWon()
    {
        var me = ToTournamentScene("Guest");
        var tour = Tour;
        Assert.Equal(new[] { "1K", "2K", "3K" }, tour._baseMoneyText.Take(3).Select(t => t.text));
        Assert.StartsWith("Tournament ", tour._tournamentTitleText.text);
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_MY_RANK") + "    -", tour._myRankText.text);
        Assert.True(tour._tournamentHelp.activeSelf); // the rules open by themselves the first time
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickHelpExitButton"));
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom FirstButton"));
        Assert.True(PopupManager.Instance.IsShowPopups("NeedSignInPanel"));
        PopupManager.Instance.HideAllPopups(string.Empty);
        lock (server.State.Lock) { me.LoginType = "Email"; me.LeaguePoint = 950; }
        ServerManager.Instance.PlayerData.LoginType = "Email";

        ServerManager.Instance.PlayerData.InHandMoney = 2999;
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom ThirdButton"));
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_BALANCE"), (PopupManager.Instance.GetPopup("NotificationPopup") as NotificationPopup).NotificationText.text);
        PopupManager.Instance.HideAllPopups(string.Empty);
        ServerManager.Instance.PlayerData.InHandMoney = 59999;
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom ThirdButton"));
        Assert.True(PopupManager.Instance.IsShowPopups("TorBalancePopup"));
        ServerManager.Instance.PlayerData.InHandMoney = me.Coins;
        Assert.Null(EngineHost.Command("call TorBalancePopup.Enter_Click"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene", 15));
        var room = RoomScene.Instance;
        WireTable(room);
        Assert.True(EngineHost.RunUntil(() => room.Players.Take(4).All(p => p.PlayerID >= 0), 15));
        // The league frames at the table: I lead the bronze league, the computer players follow.
        Assert.True(EngineHost.RunUntil(() => room.Players[0].rankText.text == "1" && int.Parse("0" + room.Players[1].rankText.text) > 1, 10));
        Assert.True(GlobalVariables.isTournament);
        Assert.Equal(3, GlobalVariables.tournamentGrade);
        PlayTournament(me, true, () => room.resultPopup.nextRoundText.text == "2");
        Assert.Equal("12K", room.potCoinView.potCoinText.text);
        Assert.Equal(StringDataManager.GetString("INROOM", "ROUND") + " 1", room.tournamentInfo.roundText.text);
        Assert.Equal("300", room.resultPopup.nextBetText.text);
        PlayTournament(me, true, () => room.winPopup.totalCoin.text != "");
        long prize;
        lock (server.State.Lock) prize = me.Coins;
        Assert.Equal("100", room.winPopup.winPoint.text);
        // The games' league points took me to the silver league: when the result drops in (at the
        // end of the cards' comparison, which blank placeholders leave unfinished), the notice tells of it.
        room.resultPopup.StartRstDropAni();
        EngineHost.RunUntil(() => false, 1);
        var notice = PopupManager.Instance.GetPopup("LeagueNoticePopup") as LeagueNoticePopup;
        Assert.Equal(StringDataManager.GetString("LEAGUE", "PROMOTED") + "!", notice.promotedText.text);
        Assert.Equal("SILVER LEAGUE", notice.grageText.text);
        Assert.Null(EngineHost.Command("call TournamentWinPopup.OnClose"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene" && Tour._myCoinText.text == CapsaUtilities.ConvertDisplayNumber(prize)
            && Tour._myRankText.text.EndsWith(" 1st") && Tour._playerName[2].text == me.Nick, 10));

        // Another tier, knocked out in its first round (my table coins all lost): back to the tournaments.
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom FirstButton"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene", 15));
        room = RoomScene.Instance;
        WireTable(room);
        lock (server.State.Lock) server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).SeatOf(me).TableCoins = 100;
        PlayTournament(me, false, () => Scene == "TournamentScene");

        // The tier again, its last round lost: a table of its own at round 1 with the pot of its four
        // entries, and the elimination notice leads back to the tournaments.
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom FirstButton"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene", 15));
        room = RoomScene.Instance;
        WireTable(room);
        PlayTournament(me, false, () => room.resultPopup.NextGame.text != "");
        Assert.Equal(StringDataManager.GetString("INROOM", "ROUND") + " 1", room.tournamentInfo.roundText.text);
        Assert.Equal("4K", room.potCoinView.potCoinText.text);
        lock (server.State.Lock) server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).Round = 3;
        PlayTournament(me, false, () => room.leavePopup.contentText.text != "");
        Assert.Equal(StringDataManager.GetString("INROOM", "BETTING_TIME_OVER"), room.leavePopup.contentText.text);
        Assert.Null(EngineHost.Command("call LeaveNoticePopup.OnClick"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    // The ranking popup's three tabs, the four rules pages (an unknown page button opens the
    // first), a tier's top winner and that winner's profile, then the store and back.
    [Fact]
    public void TheRankingRulesAndATopWinnerAreShown()
    {
        Player top;
        lock (server.State.Lock)
        {
            top = server.State.Bots.First();
            top.LeaguePoint = 300;
            server.State.TournamentBest[2] = (top, 25000);
        }
        var me = ToTournamentScene();
        var tour = Tour;
        Assert.Equal(top.Nick, tour._playerName[1].text);
        Assert.Equal("25K", tour._maxwinText[1].text);
        Assert.True(tour._secondInfo.activeSelf);
        Assert.False(tour._firstInfo.activeSelf); // no winner yet on the first tier
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_MY_RANK") + "    -", tour._myRankText.text);

        // Rules: opened by themselves on the first visit; next page, a page button, a stray button.
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_HELP_1_SUB"), tour._helpSubText.text);
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickHelpNextButton"));
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_HELP_2_SUB"), tour._helpSubText.text);
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickHelpPageButton Button4"));
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_HELP_4_TEXT"), tour._helpText.text);
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickHelpPageButton Other"));
        Assert.Equal(StringDataManager.GetString("TOR", "TOR_HELP_1_SUB"), tour._helpSubText.text);
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickHelpExitButton"));
        Assert.False(tour._tournamentHelp.activeSelf);

        Assert.Null(EngineHost.Command("call TournamentScene.OnShowRanking"));
        var ranking = PopupManager.Instance.GetPopup("RankingPopup") as RankingPopup;
        var rows = ranking._rankingListContent.transform;
        Assert.True(EngineHost.RunUntil(() => !ranking._loadingCircle.activeSelf && rows.childCount == 1, 10));
        Assert.Equal(new[] { "1", top.Nick, "300" }, rows.GetChild(0).GetComponentsInChildren<UnityEngine.UI.Text>().Take(3).Select(t => t.text));
        Assert.Equal("", ranking._myRankBG.GetComponentsInChildren<UnityEngine.UI.Text>()[1].text); // I am not ranked
        Assert.Null(EngineHost.Command("call RankingPopup.OnClickRewardsTab"));
        Assert.True(EngineHost.RunUntil(() => !ranking._loadingCircle.activeSelf && ranking._rewardsList.transform.childCount >= 10, 10));
        var first = ranking._rewardsList.transform.GetChild(0).GetComponentsInChildren<UnityEngine.UI.Text>();
        Assert.Equal("1st", first[0].text);
        Assert.Equal("100 " + ranking._strDiamond, first[1].text);
        Assert.Null(EngineHost.Command("call RankingPopup.OnClickPreviousTab"));
        Assert.True(EngineHost.RunUntil(() => !ranking._loadingCircle.activeSelf && rows.childCount == 0, 10));
        Assert.Null(EngineHost.Command("call RankingPopup.OnExitRanking"));

        Assert.Null(EngineHost.Command("call TournamentScene.OnClickInfoIcon SecondInfoIcon"));
        var profile = PopupManager.Instance.GetPopup("PlayerProfilePopup") as PlayerProfilePopup;
        Assert.True(EngineHost.RunUntil(() => profile.Nickname.text == top.Nick, 10));
        Assert.Null(EngineHost.Command("call PlayerProfilePopup.OnCloseClick"));

        // The day's tournament closes: the tiers are shut and the next opening is shown.
        lock (server.State.Lock) server.State.TournamentClosed = true;
        Assert.Null(EngineHost.Command("call TournamentScene.Init"));
        Assert.True(EngineHost.RunUntil(() => !tour._firstButton.enabled, 10));
        Assert.True(tour._preparingText[2].gameObject.activeSelf);
        Assert.False(tour._baseMoneyText[2].gameObject.activeSelf);
        Assert.Equal(tour.strNextTime + " " + System.DateTime.UtcNow.Date.AddDays(1).ToString("HH:mmtt dd.MMM.yyyy") + " " + tour.strGMT, tour._closedNextText.text);

        Assert.Null(EngineHost.Command("call TournamentScene.OnOpenStore"));
        Assert.True(EngineHost.RunUntil(() => Scene == "StoreScene", 10));
        Assert.Null(EngineHost.Command("call StoreScene.GoToMainMenuScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 10));
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToTournamentScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene", 10));
        // The back key closes the rules panel (a blank scene's panel starts open), then leaves.
        Assert.Null(EngineHost.Command("key Escape"));
        EngineHost.RunFor(0.2f);
        Assert.False(Tour._tournamentHelp.activeSelf);
        Assert.Null(EngineHost.Command("key Escape"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A guest is sent to sign in; the league lounge (season, my grade and rank, reward ratios),
    // its rules, the league ranking's tabs (my league, top players by grade and week, history),
    // and play now.
    [Fact]
    public void TheLeagueLoungeAndRankingAreShown()
    {
        var me = ReachMainMenu();
        Assert.Null(EngineHost.Command("call MainMenuScene.OnLeagueLounge"));
        Assert.True(PopupManager.Instance.IsShowPopups("NeedSignInPanel"));
        PopupManager.Instance.HideAllPopups(string.Empty);
        lock (server.State.Lock) { me.LoginType = "Email"; me.LeaguePoint = 1200; server.State.Bots.First().LeaguePoint = 1500; }
        ServerManager.Instance.PlayerData.LoginType = "Email";

        Assert.Null(EngineHost.Command("call MainMenuScene.OnLeagueLounge"));
        var lounge = PopupManager.Instance.GetPopup("LeagueLounge") as LeagueLounge;
        Assert.True(EngineHost.RunUntil(() => lounge.IsShow && lounge.week.text != "", 10));
        Assert.Equal(new[] { "10%", "20%", "30%", "40%", "50%" }, lounge.rewardTextList.Take(5).Select(t => t.text));
        Assert.Equal("SILVER", lounge.profile.gradeText.text);
        Assert.Equal("2nd", lounge.profile.rankText.text);
        Assert.Equal("(Top100%)", lounge.profile.topText.text);
        Assert.Equal(StringDataManager.GetString("LEAGUE", "PROFILE_RELEGATION"), lounge.profile.promoteText.text);
        Assert.Equal(1300f, lounge.profile.redProgress.maxValue);

        Assert.Null(EngineHost.Command("call LeagueLounge.OnHelp"));
        Assert.Equal(StringDataManager.GetString("LEAGUE", "LEAGUE SYSTEM"), (PopupManager.Instance.GetPopup("LeagueSystemPopup") as LeagueSystemPopup).content.text);
        Assert.Null(EngineHost.Command("call LeagueSystemPopup.Hide"));

        Assert.Null(EngineHost.Command("call LeagueLounge.OnRank"));
        var ranking = PopupManager.Instance.GetPopup("LeagueRankingPopup") as LeagueRankingPopup;
        var mine = ranking.myLeaguePanel;
        Assert.True(EngineHost.RunUntil(() => !mine.loadingCircle.activeSelf && mine.rankListContent.transform.childCount == 2, 10));
        Assert.Equal("SILVER LEAGUE", mine.myLeagueText.text);
        Assert.Equal(new[] { "2nd", "1,200 PTS" }, mine.myRankBG.GetComponentsInChildren<UnityEngine.UI.Text>().Skip(1).Take(2).Select(t => t.text));
        var mineRow = mine.rankListContent.transform.GetChild(1).GetComponent<LeagueRankingItem>();
        Assert.Equal(me.Nick, mineRow.nickName.text);
        Assert.True(mineRow.myArrow.activeSelf);

        Assert.Null(EngineHost.Command("call LeagueRankingPopup.OnClickTopPlayersTab"));
        var top = ranking.topPlayersPanel;
        Assert.True(EngineHost.RunUntil(() => !top.loadingCircle.activeSelf, 10));
        Assert.True(top.empptyText.gameObject.activeSelf); // nobody has reached the Legend league
        top.OnClickLeagueType((int)LeagueGrade.Silver);
        Assert.True(EngineHost.RunUntil(() => top.topPlayerBG.activeSelf && top.topRankText.text != "", 10));
        Assert.Equal("1,500 PTS", top.topPointText.text);
        Assert.Equal(me.Nick, top.topPlayerListContent.transform.GetChild(0).GetComponent<LeagueRankingItem>().nickName.text);
        // The leader's profile.
        Assert.Null(EngineHost.Command("call TopPlayersPanel.OnClickTopPlayer"));
        var profile = PopupManager.Instance.GetPopup("PlayerProfilePopup") as PlayerProfilePopup;
        Assert.True(EngineHost.RunUntil(() => profile.Nickname.text == top.topRankText.text, 10));
        Assert.Null(EngineHost.Command("call PlayerProfilePopup.OnCloseClick"));
        top.OnClickWeekType((int)WeekType.OneWeek);
        Assert.True(EngineHost.RunUntil(() => top.empptyText.gameObject.activeSelf, 10));

        var history = ranking.historyPanel;
        Assert.Null(EngineHost.Command("call LeagueRankingPopup.OnClickHistoryTab"));
        Assert.True(EngineHost.RunUntil(() => !history.loadingCircle.activeSelf, 10));
        Assert.Equal("2nd", history.highest.rankText.text);
        Assert.Equal(StringDataManager.GetString("LEAGUE", "RANK_EMPTYHISTORY"), history.week1.emptyHistory.text);
        Assert.Null(EngineHost.Command("call LeagueRankingPopup.OnExitRanking"));

        Assert.Null(EngineHost.Command("call LeagueLounge.OnPlayNow"));
        Assert.True(EngineHost.RunUntil(() => Scene == "FindRoomScene", 10));
        Assert.Empty(EngineHost.Exceptions);
    }

    // Back in the lobby: a grade reached during the season is told once with its prize; at the
    // season's end the result (here relegated, from the bottom of the silver league) is told and
    // the stored league data follows it.
    [Fact]
    public void ThePromotionAndTheSeasonsResultAreTold()
    {
        var me = ReachMainMenu();
        lock (server.State.Lock) me.LeaguePoint = 1050;
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToTournamentScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene", 10));
        Assert.Null(EngineHost.Command("call TournamentScene.GoToMainMenuScene"));
        EngineHost.Step();
        var promote = PopupManager.Instance.GetPopup("LeaguePromotePopup") as LeaguePromotePopup;
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene" && promote.IsShow, 10));
        Assert.Equal(string.Format(StringDataManager.GetString("LEAGUE", "ADVANCED LEAGUE"), LeagueGrade.Silver), promote.Info.text);
        Assert.Equal(StringDataManager.GetString("LEAGUE", "TOTAL") + " 20,000", promote.prizeTotal.text);
        Assert.Equal(StringDataManager.GetString("LEAGUE", "PROMOTION PRIZE") + "\n20,000", promote.prizeBonus.text);
        lock (server.State.Lock) Assert.Contains(me.Gifts, g => g.Value == 20000 && g.Sender == "League promotion prize");
        Assert.Null(EngineHost.Command("call LeaguePromotePopup.OnContinue"));

        lock (server.State.Lock) server.State.EndSeason();
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToTournamentScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "TournamentScene", 10));
        Assert.Null(EngineHost.Command("call TournamentScene.GoToMainMenuScene"));
        EngineHost.Step();
        var result = PopupManager.Instance.GetPopup("LeagueResultPopup") as LeagueResultPopup;
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene" && result.IsShow && ServerManager.Instance.myLeaguerData.grade.code == 10, 10));
        Assert.False(promote.IsShow);
        Assert.True(result.relegated.activeSelf);
        Assert.Equal(StringDataManager.GetString("LEAGUE", "SORRY"), result.Title.text);
        Assert.Equal(string.Format(StringDataManager.GetString("LEAGUE", "RELEGATED LEAGUE"), "Bronze"), result.Info.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    // The table given for a tier fills up before I sit down: the join is refused and the tier is
    // asked for again after three seconds, which seats me at another table.
    [Fact]
    public void ARefusedTournamentJoinIsRetried()
    {
        var me = ToTournamentScene();
        int before = ServerManager.Instance.CurrentRoomKey;
        Assert.Null(EngineHost.Command("call TournamentScene.OnClickEnterRoom SecondButton"));
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.CurrentRoomKey != before, 10));
        int first = ServerManager.Instance.CurrentRoomKey;
        lock (server.State.Lock)
        {
            Room full = server.Sfs.Rooms.Single(r => r.Id == first);
            foreach (var bot in server.State.Bots.Where(b => full.SeatOf(b) == null).Take(full.Free).ToList()) full.Sit(bot, null, server.Sfs);
        }
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene", 15));
        Assert.NotEqual(first, ServerManager.Instance.CurrentRoomKey);
        Assert.Equal(2, GlobalVariables.tournamentGrade);
        lock (server.State.Lock) Assert.Equal(2, server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).Grade);
    }
}
