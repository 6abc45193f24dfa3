using System.Linq;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// Finding a table, play now and the card table, from the game's start against the stand-in host.
[Collection("Engine")]
public class Job10Tests : GameSession
{
    static System.Collections.Generic.List<TableObject> Tables => FindRoomScene.Instance.tableScrollView.tableObjects;
    static TableObject[] Listed => Tables.Where(t => t != null && t.roomKey > 0).ToArray();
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
        Assert.Contains("Budi", Listed[0].nickname);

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
}
