using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Finding a table, play now and the card table, from the game's start against the stand-in host.
[Collection("Engine")]
public class Job10Tests : GameSession
{
    static System.Collections.Generic.List<TableObject> Tables => FindRoomScene.Instance.tableScrollView.tableObjects;
    static TableObject[] Listed => Tables.Where(t => t != null && t.roomKey > 0).ToArray();
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);
    static string Notice => (PopupManager.Instance.GetPopup("NotificationPopup") as NotificationPopup).NotificationText.text;

    // FindRoomScene: the stake ladder, a filter, a table's live change, the coin check, joining.
    [Fact]
    public void FindingATableListsFiltersFollowsAndJoinsIt()
    {
        var me = ReachMainMenu();
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToFindRoomScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "FindRoomScene" && Listed.Length >= 2, 10));
        // The ladder starts at the stake the lobby recommends (2K for 100,000 coins); its tables seat
        // computer players.
        Assert.Equal(2000, FindRoomScene.Instance.controllPanelView.controllBar.selectedRoom.BaseBet);
        Assert.All(Listed, t => Assert.Equal(2000, t.betGrade));
        Assert.Contains(Listed[0].nickname, n => !string.IsNullOrEmpty(n));

        Assert.Null(EngineHost.Command("call ControllPanelView.OnMissionOnButtonClick"));
        Assert.True(EngineHost.RunUntil(() => Listed.Length >= 2 && Listed.All(t => t.hasMission), 10));

        var table = Listed[0];
        lock (server.State.Lock)
        {
            Room room = server.Sfs.Rooms.First(r => r.Id == table.roomKey);
            room.Sit(server.State.Bots.First(b => room.SeatOf(b) == null), null, server.Sfs);
        }
        Assert.True(EngineHost.RunUntil(() => table.seat.Count(s => s >= 0) == 3, 10));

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
    // cards arranged into rows (a swap, the order check), the hand sent, the result, the next round.
    [Fact]
    public void PlayNowSeatsMeAndAHandIsArrangedSentAndScored()
    {
        var me = ReachMainMenu();
        Assert.Null(EngineHost.Command("call MainMenuScene.OnEditButtonClick"));
        var panel = Object.FindObjectOfType<EditPlayNowPanel>();
        Assert.True(EngineHost.RunUntil(() => panel.betTextList.Count == 4, 10));
        panel.OnSnapBet(0);
        panel.OnSpeedScroll(new Vector2(0, 1));
        panel.OnMissionScroll(new Vector2(0, 1));
        Assert.Null(EngineHost.Command("call EditPlayNowPanel.OnDone"));
        Assert.Null(EngineHost.Command("call MainMenuScene.GoToPlayScene"));
        Assert.True(EngineHost.RunUntil(() => Scene == "RoomScene" && RoomScene.Instance.Players.Take(4).All(p => p.PlayerID >= 0), 15));
        var room = RoomScene.Instance;
        System.IO.File.WriteAllText("/tmp/j10scratch/room1.txt", EngineHost.Screen());
        // The scene's own wiring that blank placeholders lack: the state machine beside the card
        // animation, and the leave mark off.
        room.roomAnimation.gameObject.AddComponent<RoomStateManager>();
        room._exitActive.SetActive(false);
        var arrange = room.roomAnimation.arrangeCard;
        room.arrangeCard = arrange;
        var creator = room.roomAnimation._cardCreatorArrange;
        creator.cardRoot = Field<Transform[]>(arrange, "_cardRoot");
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

        string[] shown = arrange.GetIdCard();
        arrange.Done();
        Assert.True(EngineHost.RunUntil(() => !arrange.gameObject.activeSelf && !PopupManager.Instance.IsShowPopups("SendingPopup"), 10));
        System.IO.File.WriteAllText("/tmp/j10scratch/room3.txt", EngineHost.Screen() + string.Join("\n", EngineHost.Exceptions));
        lock (server.State.Lock) Assert.False(server.Sfs.Rooms.Single(r => r.SeatOf(me) != null).SeatOf(me).Salah);
        Assert.True(EngineHost.RunUntil(() => me.Played == 1, 40));
        EngineHost.RunFor(2);
        System.IO.File.WriteAllText("/tmp/j10scratch/room4.txt", EngineHost.Screen());
        EngineHost.RunUntil(() => false, 9);
        System.IO.File.WriteAllText("/tmp/j10scratch/room5.txt", EngineHost.Screen() + string.Join("\n", EngineHost.Exceptions));
        Assert.Empty(EngineHost.Exceptions);
    }
}
