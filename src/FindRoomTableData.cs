/*
 * Holds one room-list entry, flattened into per-seat arrays of length 4. Both AssignTableValue
 * overloads fill the same fields: one copies from a FindRoom.TableInfo, the other reads an SFS2X
 * ISFSObject by key names. Both finish with SortPlayer, which may reorder the seat arrays. Index k
 * of nickname, seat, gender, level, leagueGrade and leagueDivision always describes the same seat
 * slot, and SortPlayer swaps all six together to keep it so.
 */
using Sfs2X.Entities.Data;

public class FindRoomTableData
{
    public long betGrade;
    public int roomKey;
    public int maxPlayer;
    public string host;

    public string[] nickname;
    public int[] gender;
    public int[] level;
    public int[] seat;
    public int[] leagueGrade;
    public int[] leagueDivision;

    public bool hasMission;
    public bool isRoomPlaying;
    public bool extraRules;
    public bool speedRoom;
    public bool vipRoom;
    public bool isNewRoom;

    public FindRoom.TableInfo tableInfo;

    /// <summary>
    /// Also keeps a reference to the passed TableInfo; the ISFSObject overload does not assign
    /// tableInfo.
    /// </summary>
    public void AssignTableValue(FindRoom.TableInfo tableInfo) 
    {
        this.tableInfo = tableInfo;
        roomKey = tableInfo.RoomKey;
        host = tableInfo.GameServerAddress;
        betGrade = tableInfo.BaseBet;
        hasMission = tableInfo.HasMission;
        isRoomPlaying = tableInfo.IsPlayingGame;
        speedRoom = tableInfo.FastRoom;

        // Fresh arrays are allocated on each call, so arrays taken from an earlier call are not
        // changed by a later one.
        nickname = new string[4];
        nickname[0] = tableInfo.NicknameSeat1;
        nickname[1] = tableInfo.NicknameSeat2;
        nickname[2] = tableInfo.NicknameSeat3;
        nickname[3] = tableInfo.NicknameSeat4;

        seat = new int[4];
        seat[0] = tableInfo.UserSeat1;
        seat[1] = tableInfo.UserSeat2;
        seat[2] = tableInfo.UserSeat3;
        seat[3] = tableInfo.UserSeat4;

        gender = new int[4];
        gender[0] = tableInfo.GenderSeat1;
        gender[1] = tableInfo.GenderSeat2;
        gender[2] = tableInfo.GenderSeat3;
        gender[3] = tableInfo.GenderSeat4;

        level = new int[4];
        level[0] = tableInfo.LevelSeat1;
        level[1] = tableInfo.LevelSeat2;
        level[2] = tableInfo.LevelSeat3;
        level[3] = tableInfo.LevelSeat4;

        leagueGrade = new int[4];
        leagueGrade[0] =  tableInfo.LeagueGrade1;
        leagueGrade[1] =  tableInfo.LeagueGrade2;
        leagueGrade[2] =  tableInfo.LeagueGrade3;
        leagueGrade[3] =  tableInfo.LeagueGrade4;

        leagueDivision = new int[4];
        leagueDivision[0] = tableInfo.LeagueDivision1;
        leagueDivision[1] = tableInfo.LeagueDivision2;
        leagueDivision[2] = tableInfo.LeagueDivision3;
        leagueDivision[3] = tableInfo.LeagueDivision4;

        vipRoom = tableInfo.IsVip;

        SortPlayer();
    }

    /// <summary>
    /// Reads values by exact key strings. Here the playing flag comes from IsRoomPlaying, while the
    /// TableInfo overload uses IsPlayingGame. roomKey is passed in rather than read from the
    /// object.
    /// </summary>
    public void AssignTableValue(int roomKey, ISFSObject roomInfo)
    {
        this.roomKey = roomKey;
        host = roomInfo.GetUtfString("GameServerAddress");
        betGrade = roomInfo.GetLong("BaseBet");
        hasMission = roomInfo.GetBool("HasMission");
        isRoomPlaying = roomInfo.GetBool("IsRoomPlaying");
        speedRoom = roomInfo.GetBool("FastRoom");

        nickname = new string[4];
        nickname[0] = roomInfo.GetUtfString("NicknameSeat1");
        nickname[1] = roomInfo.GetUtfString("NicknameSeat2");
        nickname[2] = roomInfo.GetUtfString("NicknameSeat3");
        nickname[3] = roomInfo.GetUtfString("NicknameSeat4");

        seat = new int[4];
        seat[0] = roomInfo.GetInt("UserSeat1");
        seat[1] = roomInfo.GetInt("UserSeat2");
        seat[2] = roomInfo.GetInt("UserSeat3");
        seat[3] = roomInfo.GetInt("UserSeat4");

        gender = new int[4];
        gender[0] = roomInfo.GetInt("GenderSeat1");
        gender[1] = roomInfo.GetInt("GenderSeat2");
        gender[2] = roomInfo.GetInt("GenderSeat3");
        gender[3] = roomInfo.GetInt("GenderSeat4");

        level = new int[4];
        level[0] = roomInfo.GetInt("LevelSeat1");
        level[1] = roomInfo.GetInt("LevelSeat2");
        level[2] = roomInfo.GetInt("LevelSeat3");
        level[3] = roomInfo.GetInt("LevelSeat4");

        leagueGrade = new int[4];
        leagueGrade[0] = roomInfo.GetInt("LeagueGrade1");
        leagueGrade[1] = roomInfo.GetInt("LeagueGrade2");
        leagueGrade[2] = roomInfo.GetInt("LeagueGrade3");
        leagueGrade[3] = roomInfo.GetInt("LeagueGrade4");

        leagueDivision = new int[4];
        leagueDivision[0] = roomInfo.GetInt("LeagueDivision1");
        leagueDivision[1] = roomInfo.GetInt("LeagueDivision2");
        leagueDivision[2] = roomInfo.GetInt("LeagueDivision3");
        leagueDivision[3] = roomInfo.GetInt("LeagueDivision4");

        vipRoom = roomInfo.GetBool("IsVip");

        SortPlayer();
    }

    /// <summary>
    /// Finds the first slot whose seat is negative. If that seat is exactly -1, it swaps every
    /// per-seat array between that slot and slot 3. Example: seats [5, -1, 7, 2] give seatAssign 1
    /// and become [5, 2, 7, -1]. Only one swap happens, so [-1, -1, 3, 4] becomes [4, -1, 3, -1]. A
    /// first empty slot at 3 swaps with itself.
    /// </summary>
    void SortPlayer()
    {
        int numPlayers = 0;
        int seatAssign = 0;

        for (int i = 0; i < 4; i++)
        {
            // numPlayers counts only the leading occupied seats, because the loop breaks at the
            // first negative seat.
            if (seat[i] >= 0)
            {
                numPlayers++;
            }
            else
            {
                seatAssign = i;
                break;
            }
        }

        // When all four seats are filled, seatAssign stays 0 but numPlayers is 4, so nothing
        // moves. A first negative seat other than -1 also skips the swap.
        if (numPlayers < 4 && seat[seatAssign] == -1)
        {
            //SWITCH SEATS 4th seat with seat[assign]
            int tmp_Seat = seat[3];
            seat[3] = seat[seatAssign];
            seat[seatAssign] = tmp_Seat;

            string tmp_Nickname = nickname[3];
            nickname[3] = nickname[seatAssign];
            nickname[seatAssign] = tmp_Nickname;

            int tmp_Gender = gender[3];
            gender[3] = gender[seatAssign];
            gender[seatAssign] = tmp_Gender;

            int tmp_Level = level[3];
            level[3] = level[seatAssign];
            level[seatAssign] = tmp_Level;

            int tmp_LeagueGrade = leagueGrade[3];
            leagueGrade[3] = leagueGrade[seatAssign];
            leagueGrade[seatAssign] = tmp_LeagueGrade;

            int tmp_LeagueDivision = leagueDivision[3];
            leagueDivision[3] = leagueDivision[seatAssign];
            leagueDivision[seatAssign] = tmp_LeagueDivision;
        }
    }
}
