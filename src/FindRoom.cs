/*
 * Holds the parsed reply to a room search: either a list of tables, or an error code with its
 * messages. Newtonsoft fills it from the reply's JSON by matching keys to these field names. The
 * response handler then wraps each table for display.
 */
using System.Collections.Generic;

public class FindRoom
{
    public List<TableInfo> RoomList;
    public string ErrorCode;
    public List<string> ErrorMessage;

    public class TableInfo
    {
        public string GameServerAddress;
        public string NicknameSeat1;
        public string NicknameSeat2;
        public string NicknameSeat3;
        public string NicknameSeat4;
        public int RoomKey;
        public int UserSeat1;
        public int UserSeat2;
        public int UserSeat3;
        public int UserSeat4;
        public int GenderSeat1;
        public int GenderSeat2;
        public int GenderSeat3;
        public int GenderSeat4;
        public int LevelSeat1;
        public int LevelSeat2;
        public int LevelSeat3;
        public int LevelSeat4;
        public int VipGrade1;
        public int VipGrade2;
        public int VipGrade3;
        public int VipGrade4;
        // Room Params
        public long BaseBet;
        public bool HasMission;
        public bool FastRoom;
        public bool IsPlayingGame;
        public bool IsVip;
        public int LeagueGrade1;
        public int LeagueGrade2;
        public int LeagueGrade3;
        public int LeagueGrade4;
        public int LeagueDivision1;
        public int LeagueDivision2;
        public int LeagueDivision3;
        public int LeagueDivision4;
    }
}
