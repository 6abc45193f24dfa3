using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Finding a table, play now and the card table, from the game's start against the stand-in host.
[Collection("Engine")]
public class TableTests : GameSession
{
    static System.Collections.Generic.List<TableObject> Tables => FindRoomScene.Instance.tableScrollView.tableObjects;
    static TableObject[] Listed => Tables.Where(t => t != null && t.roomKey > 0).ToArray();
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
    /// <summary>The main menu with its stakes loaded (the play-now stake shown).</summary>
    Player ReachLobby()
    {
        var me = ReachMainMenu();
        Assert.True(EngineHost.RunUntil(() => RoomTypeManager.Data != null && RoomTypeManager.Data.Count > 0, 10));
        return me;
    }

    /// <summary>From the lobby to the table list, once it lists two tables.</summary>
    static void ToFindRoomScene()
    {
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToFindRoomScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "FindRoomScene" && Listed.Length >= 2, 10));
    }

    /// <summary>Play now from the lobby to a full table.</summary>
    internal static RoomScene PlayNow()
    {
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToPlayScene"));
        return AtFullTable();
    }

    /// <summary>The table once its four seats are taken, with the leave mark off as the scene has it
    /// (a blank object starts active).</summary>
    static RoomScene AtFullTable()
    {
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && RoomScene.Instance.Players.Take(4).All(p => p.PlayerID >= 0), 15));
        var room = RoomScene.Instance;
        room._exitActive.SetActive(false);
        return room;
    }

    /// <summary>A computer player takes a free seat at the listed table.</summary>
    void SeatABot(TableObject table)
    {
        lock (server.State.Lock)
        {
            Room room = server.Sfs.Rooms.First(r => r.Id == table.roomKey);
            room.Sit(server.State.Bots.First(b => room.SeatOf(b) == null), null, server.Sfs);
        }
    }

    /// <summary>The table's next deal gives me these cards, the others the rest in order of rank.</summary>
    void DealNext(Player me, System.Collections.Generic.List<string> mine)
    {
        lock (server.State.Lock)
        {
            Room table = server.Sfs.Rooms.Single(r => r.SeatOf(me) != null);
            var rest = Enumerable.Range(1, 13).SelectMany(r => "DCHS".Select(c => c + r.ToString())).Except(mine).ToList();
            int k = 0;
            table.NextDeck = table.Seats.Where(s => s != null).SelectMany(s => s.Player == me ? mine : rest.Skip(13 * k++).Take(13)).ToList();
        }
    }

    static string Notice => (PopupManager.Instance.GetPopup("NotificationPopup") as NotificationPopup).NotificationText.text;

    // FindRoomScene: the stake ladder, a filter, a table's live change, the coin check, joining.
    [Fact]
    public void FindingATableListsFiltersFollowsAndJoinsIt()
    {
        var me = ReachLobby();
        ToFindRoomScene();
        // The ladder starts at the stake the lobby recommends (2K for 100,000 coins); its tables seat
        // computer players.
        Assert.Equal(2000, FindRoomScene.Instance.controllPanelView.controllBar.selectedRoom.BaseBet);
        Assert.All(Listed, t => Assert.Equal(2000, t.betGrade));
        lock (server.State.Lock) Assert.Contains(server.State.Bots.First(b => b.Id == Listed[0].seat[0]).Nick, Listed[0].nickname);
        // A new mission room at this stake joins the list of all rooms as it opens.
        lock (server.State.Lock) new Room { Id = 999, BaseBet = 2000, Mission = true }.Sit(server.State.Bots.First(), null, server.Sfs);
        Assert.True(EngineHost.RunUntil(() => Listed.Any(t => t.roomKey == 999 && t.hasMission), 10));
        // Its table is joined, not the create slot it filled: too few coins are told, as at any table.
        ServerManager.Instance.PlayerData.InHandMoney = 30000;
        Listed.Single(t => t.roomKey == 999).JoinRoom_Click();
        Assert.Equal(StringDataManager.GetString("NOTIFICATION", "ROOM_NOT_ENOUGH_COIN"), Notice);
        Assert.Null(EngineHost.Command("call NotificationPopup.OnClick"));
        ServerManager.Instance.PlayerData.InHandMoney = me.Coins;

        Assert.Null(EngineHost.Command("call ControllPanelView.OnMissionOnButtonClick"));
        Assert.True(EngineHost.RunUntil(() => Listed.Length >= 2 && Listed.All(t => t.hasMission), 10));

        var table = Listed[0];
        SeatABot(table);
        Assert.True(EngineHost.RunUntil(() => table.seat.Count(s => s >= 0) == 3, 10));

        // A seated player's profile.
        table.ShowProfile_Click(0);
        var profile = PopupManager.Instance.GetPopup("PlayerProfilePopup", false) as PlayerProfilePopup;
        Assert.True(EngineHost.RunUntil(() => profile.Nickname.text == table.nickname[0], 10));
        profile.OnCloseClick();

        ServerManager.Instance.PlayerData.InHandMoney = 30000;
        table.JoinRoom_Click();
        Assert.Equal(StringDataManager.GetString("NOTIFICATION", "ROOM_NOT_ENOUGH_COIN"), Notice);
        EngineHost.RunFor(1);
        Assert.Equal("FindRoomScene", Scene);

        ServerManager.Instance.PlayerData.InHandMoney = me.Coins;
        int[] seated = table.seat.Where(s => s >= 0).ToArray();
        table.JoinRoom_Click();
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && RoomScene.Instance.Players.Count(p => seated.Contains(p.PlayerID)) == 3, 15));
        Assert.Equal(me.Id, RoomScene.Instance.Players[0].PlayerID);
        Assert.Equal("2K", RoomScene.Instance.roomBetText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Play now with its preferences, then the table: seats and stake, the countdown, the 13 dealt
    // cards arranged into rows (a swap, the order check), the hand sent, re-sorted and sent again, the
    // result, and a leave reserved during the hand.
    [Fact]
    public void PlayNowSeatsMeAndAHandIsArrangedSentAndScored()
    {
        var me = ReachLobby();
        Assert.Null(EngineHost.Command("call MainMenuScene.OnEditButtonClick"));
        var panel = Object.FindObjectOfType<EditPlayNowPanel>();
        Assert.True(EngineHost.RunUntil(() => panel.betTextList.Count == 4, 10));
        panel.OnSnapBet(0);
        panel.OnSpeedScroll(new Vector2(0, 1));
        panel.OnMissionScroll(new Vector2(0, 1));
        Assert.Null(EngineHost.Command("call EditPlayNowPanel.OnDone"));
        var room = PlayNow();
        Assert.Equal(new[] { "500", "Fast", "Mission" }, new[] { room.roomBetText.text, room.speedText.text, room.missionText.text });
        var arrange = room.arrangeCard;
        Assert.True(EngineHost.RunUntil(() => arrange._cardGroup.Sum(g => g.Count) == 13, 30));
        string[] dealt;
        lock (server.State.Lock) dealt = server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).SeatOf(me).Cards;
        Assert.Equal(dealt.OrderBy(c => c), arrange._cardGroup.SelectMany(g => g).Select(c => c.CardCode).OrderBy(c => c));

        // A front card and a back card change places: both rows are rated again and the order checked.
        CardObject front = arrange._cardGroup[0][0], back = arrange._cardGroup[2][4];
        arrange.OnCardChanged(front, back);
        Assert.Equal(new[] { 3, 5, 5 }, arrange._cardGroup.Select(g => g.Count));
        Assert.Contains(back, arrange._cardGroup[0]);
        Assert.Contains(front, arrange._cardGroup[2]);
        var rows = arrange._cardGroup.Select(g => new Hand(g)).ToArray();
        for (int i = 0; i < 3; i++) Assert.Equal(rows[i].display(), Field<Text[]>(arrange, "_comboNameText")[i].text);
        bool ordered = rows[2].compareTo(rows[1]) == 1 && rows[1].compareTo(rows[0]) == 1;
        Assert.Equal(!ordered, Field<Image>(arrange, "_badArrangeText").gameObject.activeSelf);

        arrange.Done();
        Assert.True(EngineHost.RunUntil(() => !arrange.gameObject.activeSelf && !PopupManager.Instance.IsShowPopups("SendingPopup"), 10));
        lock (server.State.Lock)
        {
            Seat mine = server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).SeatOf(me);
            Assert.False(mine.Salah);
            // Sent back row first: the rows the player made.
            Assert.Equal(arrange._cardGroup[2].Select(c => c.CardCode).OrderBy(c => c), mine.Hand.Take(5).OrderBy(c => c));
            Assert.Equal(arrange._cardGroup[0].Select(c => c.CardCode).OrderBy(c => c), mine.Hand.Skip(10).OrderBy(c => c));
        }
        // Re-sorting opens the arrangement again with the dealt cards; the hand is sent once more.
        Assert.Null(EngineHost.Command("call RoomScene.Resort"));
        Assert.True(EngineHost.RunUntil(() => arrange.gameObject.activeSelf && arrange._cardGroup.Sum(g => g.Count) == 13, 10));
        arrange.Done();
        Assert.True(EngineHost.RunUntil(() => !arrange.gameObject.activeSelf && !PopupManager.Instance.IsShowPopups("SendingPopup"), 10));
        // Leaving during the hand is refused and only marked; the mark asks again in the next countdown.
        Assert.Null(EngineHost.Command("call RoomScene.OnExitRoomButtonClick"));
        Assert.True(room._exitActive.activeSelf);
        // The round's result plays out (rows compared, cards flipped) and its scores drop in.
        Assert.True(EngineHost.RunUntil(() => me.Played == 1 && room.resultPopup.Nickname[0].text == me.Nick && room.resultPopup.Score[0].text != "", 40));
        Assert.True(EngineHost.RunUntil(() => room.resultPopup.NextGame.text == string.Format(StringDataManager.GetString("POPUPS", "GAME_RESULT_TIMER"), 8), 30));
        Assert.Equal("RoomScene", Scene);
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 20));
        lock (server.State.Lock) Assert.DoesNotContain(server.Sfs.Rooms, r => r.SeatOf(me) != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A room made with CreateRoomPopup (public: the private-room slider starts off); at the table:
    // chat, a decoration given (and refused for too few coins), leaving back to the lobby.
    [Fact]
    public void ACreatedRoomChatsGivesDecorationsAndIsLeft()
    {
        var me = ReachLobby();
        ToFindRoomScene();
        Assert.Null(EngineHost.Command("call FindRoomScene.ShowCreateRoomPopup"));
        EngineHost.RunFor(1);
        Assert.Null(EngineHost.Command("call CreateRoomPopup.CreateButton_Click"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && RoomScene.Instance.Players.Take(4).Count(p => p.PlayerID >= 0) == 2, 15));
        var room = RoomScene.Instance;
        room._exitActive.SetActive(false);
        lock (server.State.Lock) Assert.Same(me, server.Sfs.Rooms.Single(r => r.SeatOf(me) != null && !r.Vip).Creator);

        Assert.Null(EngineHost.Command("call RoomScene.Chat_Click"));
        var chat = PopupManager.Instance.GetPopup("ChatPopup") as ChatPopup;
        chat.AChatText.text = "halo semua";
        Assert.Null(EngineHost.Command("call ChatPopup.Send_Click"));
        Assert.True(EngineHost.RunUntil(() => chat.Grid.GetComponentsInChildren<ChatItem>().Any(c => c.Message.text == "halo semua"), 10));

        // Inviting from the lobby list: the invited computer player takes a seat.
        Assert.Null(EngineHost.Command("call RoomScene.Invite_Click"));
        var invite = PopupManager.Instance.GetPopup("InvitePopup", false) as InvitePopup;
        Assert.True(EngineHost.RunUntil(() => invite.Grid.GetComponentsInChildren<ProfileInviteObject>().Length > 0, 10));
        var guest = invite.Grid.GetComponentsInChildren<ProfileInviteObject>()[0];
        guest.Invite_Click();
        Assert.Equal(string.Format(StringDataManager.GetString("NOTIFICATION", "SENT_INVITE_MESSAGE"), guest.Nickname.text), invite.NotificationText.text);
        Assert.True(EngineHost.RunUntil(() => room.Players.Take(4).Any(p => p.PlayerID == guest.PlayerID), 10));
        invite.OnClose();

        int seat = Enumerable.Range(1, 3).First(i => room.Players[i].PlayerID >= 0);
        Player other;
        lock (server.State.Lock) other = server.State.ById(room.Players[seat].PlayerID);
        long coins = ServerManager.Instance.PlayerData.InHandMoney;
        room.Players[seat].Decoration_Click(seat);
        var deco = PopupManager.Instance.GetPopup("DecorationPopup") as DecorationPopup;
        deco.SelectItem(101);
        ServerManager.Instance.PlayerData.InHandMoney = 50;
        Assert.Null(EngineHost.Command("call DecorationPopup.Give_Click"));
        Assert.Equal(StringDataManager.GetString(StringDataManager.Category.NOTIFICATION, DrasariaUtil.NKEY.NO_COIN_TO_BUY), Notice);
        ServerManager.Instance.PlayerData.InHandMoney = coins;
        Assert.Null(EngineHost.Command("call DecorationPopup.Give_Click"));
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.PlayerData.InHandMoney < coins, 10));
        lock (server.State.Lock)
        {
            Assert.Contains(101, other.Decorations);
            Assert.Equal(me.Coins, ServerManager.Instance.PlayerData.InHandMoney);
        }

        Assert.Null(EngineHost.Command("call RoomScene.OnExitRoomButtonClick"));
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 10));
        lock (server.State.Lock) Assert.DoesNotContain(server.Sfs.Rooms, r => r.SeatOf(me) != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A deal of thirteen different values (a dragon) wins at once: the dragon result, no arranging;
    // the next deal is arranged as usual.
    [Fact]
    public void ADragonWinsTheRoundAtOnce()
    {
        var me = ReachLobby();
        long before = me.Coins;
        var room = PlayNow();
        DealNext(me, Enumerable.Range(1, 13).Select(r => "DCHS"[r % 4] + r.ToString()).ToList());
        Assert.True(EngineHost.RunUntil(() => room.resultPopup.DrNickname[0].text == me.Nick, 30));
        Assert.False(room.roomAnimation.arrangeCard.gameObject.activeSelf);
        Assert.Equal("x13", room.resultPopup.dragonRankText.text);
        lock (server.State.Lock)
        {
            Assert.Equal(before + 3 * 13 * room.baseBet, me.Coins);
            Assert.Equal("+" + CapsaUtilities.ConvertDisplayNumber(me.Coins - before), room.resultPopup.DrScore[0].text);
        }
        // The next deal is arranged again.
        Assert.True(EngineHost.RunUntil(() => room.roomAnimation.arrangeCard.gameObject.activeSelf
            && room.roomAnimation.arrangeCard._cardGroup.Sum(g => g.Count) == 13, 40));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A player left without the coins for the stake after a round is sent back to the lobby.
    [Fact]
    public void ABankruptPlayerLeavesTheTableAfterTheRound()
    {
        var me = ReachLobby();
        var room = PlayNow();
        Assert.True(EngineHost.RunUntil(() => room.arrangeCard._cardGroup.Sum(g => g.Count) == 13, 30));
        room.arrangeCard.Done();
        // The round is scored, whoever wins it; then nothing is left.
        Assert.True(EngineHost.RunUntil(() => { lock (server.State.Lock) return me.Played == 1; }, 30));
        var scored = System.DateTime.UtcNow;
        lock (server.State.Lock) me.Coins = 0;
        Assert.True(EngineHost.RunUntil(() => room.isBankrupt, 30));
        Assert.True((System.DateTime.UtcNow - scored).TotalSeconds >= 14); // once the result has been shown (about 14 s)
        Assert.False(ServerManager.Instance.GameServer.IsConnected);
        Assert.True(EngineHost.RunUntil(() => Scene == "MainMenuScene", 10));
        lock (server.State.Lock) Assert.DoesNotContain(server.Sfs.Rooms, r => r.SeatOf(me) != null);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A round: the rows' ranks go out with the hand as the labels show them, also after the back and
    // middle rows trade places; a computer player's rows are rated as the client rates them (the
    // others' lowest three cards hold pairs, shown as "PAIR"); each of my rows shows its own coins
    // (the straight flush behind beats every back, the four 2s two of the three middles, the front
    // loses to all); the row and total lines are my own, though I sit last; when the scores drop in,
    // each seat shows its coins after the round, and so do mine.
    [Fact]
    public void ARoundSendsTheRanksShownRatesTheComputerPlayersAndShowsTheCoins()
    {
        var me = ReachLobby();
        // A listed table, where three computer players sit before me.
        ToFindRoomScene();
        var table = Listed[0];
        SeatABot(table);
        table.JoinRoom_Click();
        var room = AtFullTable();
        long before = ServerManager.Instance.PlayerData.InHandMoney;
        DealNext(me, new System.Collections.Generic.List<string> { "D3", "H4", "C6", "S13", "S12", "S11", "S10", "S9", "D2", "C2", "H2", "S2", "D8" });
        var arrange = room.arrangeCard;
        Assert.True(EngineHost.RunUntil(() => arrange._cardGroup.Sum(g => g.Count) == 13, 30));
        arrange.SwitchGroup();
        arrange.Done();
        Assert.True(EngineHost.RunUntil(() => !PopupManager.Instance.IsShowPopups("SendingPopup"), 10));
        lock (server.State.Lock)
            Assert.Equal(Field<Text[]>(arrange, "_comboNameText").Take(3).Select(t => t.text),
                server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).SeatOf(me).Combo.Select(CapsaUtilities.GetComboName));
        var rows = new System.Collections.Generic.List<string>();
        Assert.True(EngineHost.RunUntil(() =>
        {
            string shown = CardResultAni.Instance.userCoinNOdds[0].text;
            if (shown.Contains("<b>") && rows.LastOrDefault() != shown) rows.Add(shown);
            return CardResultAni.Instance.userCoinNOdds.Skip(1).Any(t => t.text.StartsWith("PAIR"));
        }, 40));
        Assert.Equal(new[] { "STRAIGHT FLUSH<b> +6,000</b>", "FOUR OF A KIND<b> +2,000</b>", "HIGH CARD<b> -6,000</b>" }, rows);
        var result = room.resultPopup;
        Assert.True(EngineHost.RunUntil(() => result.Score[0].text != "", 40));
        var ani = CardResultAni.Instance;
        Assert.Equal(new[] { "Back <b>+6K</b>", "Middle <b>+2K</b>", "Front <b>-6K</b>", "<b>+2K</b>" }, new[] { ani.backTotal.text, ani.middleTotal.text, ani.frontTotal.text, ani.total.text });
        int mine = System.Array.IndexOf(result.ArrPidx, me.Id);
        Assert.Equal(before + result.userMoney[mine], ServerManager.Instance.PlayerData.InHandMoney);
        foreach (var seat in room.Players.Take(4))
            Assert.Equal(CapsaUtilities.ConvertDisplayNumber(result.userHandMoney[System.Array.IndexOf(result.ArrPidx, seat.PlayerID)]), seat.CoinLabel.text);
        // A hand waited out at the table lists the others alone: its result drops in all the same and
        // my league standing is read from it.
        Assert.True(EngineHost.RunUntil(() => result.DrRankText[mine].text != "", 10)); // this hand's standings are in
        var league = ServerManager.Instance.myLeaguerData;
        result.playerIDs[mine] = -1;
        result.StartRstDropAni();
        Assert.True(EngineHost.RunUntil(() => ServerManager.Instance.myLeaguerData != league, 5));
        Assert.Empty(EngineHost.Exceptions);
    }
}
