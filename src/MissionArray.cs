/// <summary>
/// Holds mission label tables and builds a mission from an id and a multiplier. MissionInfo keeps
/// two parallel 18-entry name arrays, long and short forms in the same order, and the three hand
/// labels. The MissionInfoData constructor stores its arguments, then SetType picks a MissionType
/// and calls SetName, which fills name and arrangeName from localized strings; SetHand runs last
/// and picks a localized hand label from the id range. SetName relies on SetType having already set
/// type. GetMissionResourceIndex maps the type to a number, from 10 for PairJack down to 1 for
/// FullHouse, and 0 for Win, None and anything not listed.
/// </summary>
public class MissionInfo
{
    public string[] nameArr =
    {
        "Pair Jack", "Pair Queen", "Pair King", "Pair Ace", "Pair", "Win", "Win", "Two Pairs",
        "Straight", "Flush", "Triple", "Win", "Win", "Straight", "Flush", "Full House", "Win", "Win"
    };

    public string[] ArrangeMissionNameArr =
    {
        "Pair J", "Pair Q", "Pair K", "Pair A", "Pair", "Win", "Win", "Two Pairs",
        "Straight", "Flush", "Triple", "Win", "Win", "Straight", "Flush", "Full House", "Win", "Win"
    };

    public string[] location =
    {
        "Front Hand", "Middle Hand", "Back Hand"
    };
}

public class MissionInfoData
{
    public int id;
    public MissionType type;
    public string name;
    public string arrangeName;
    public string hand;
    public int multiplier;

    public MissionInfoData(int missionId, int misionMulti)
    {
        id = missionId;
        multiplier = misionMulti;

        SetType();
        SetHand();
    }

    void SetHand()
    {
        // Ids below 8 give the front hand, 8 to 13 the middle and 14 to 18 the back; any other id
        // leaves hand null.
        if (id < 8)
        {
            hand = StringDataManager.GetString("INROOM", "FRONT HAND");
        }
        else if (id > 7 && id < 14)
        {
            hand = StringDataManager.GetString("INROOM", "MIDDLE HAND");
        }
        else if (id > 13 && id < 19)
        {
            hand = StringDataManager.GetString("INROOM", "BACK HAND");
        }
    }

    void SetType()
    {
        // Listed ids override the plain cast. Example: id 14 becomes Straight and id 15 Flush, not
        // (MissionType)14 or (MissionType)15.
        if (id == 7 || id == 12 || id == 13 || id == 17 || id == 18)
        {
            type = MissionType.Win;
        }
        else if (id == 14)
        {
            type = MissionType.Straight;
        }
        else if (id == 15)
        {
            type = MissionType.Flush;
        }
        else
        {
            // Every other id is cast straight to the enum, so its meaning depends on MissionType's
            // numeric values.
            type = (MissionType)id;
        }

        SetName();
    }

    void SetName()
    {
        // Pair types join the localized "PAIR" word with an English rank: the full word goes in
        // name and the rank letter in arrangeName.
        var pair = StringDataManager.GetString("INROOM", "PAIR");

        switch (type)
        {
            case MissionType.PairJack: name = pair + " Jack"; arrangeName = pair + " J"; break;
            case MissionType.PairQueen: name = pair + " Queen"; arrangeName = pair + " Q"; break;
            case MissionType.PairKing: name = pair + " King"; arrangeName = pair + " K"; break;
            case MissionType.PairAce: name = pair + " Ace"; arrangeName = pair + " A"; break;
            case MissionType.Pair: name = pair; arrangeName = pair; break;
            case MissionType.Win: name = arrangeName = StringDataManager.GetString("INROOM", "WIN"); break;
            case MissionType.TwoPair: name = arrangeName = StringDataManager.GetString("INROOM", "TWO PAIRS"); break;
            case MissionType.Triple: name = arrangeName = StringDataManager.GetString("INROOM", "TRIPLE"); break;
            case MissionType.Straight: name = arrangeName = StringDataManager.GetString("INROOM", "STRAIGHT"); break;
            case MissionType.Flush: name = arrangeName = StringDataManager.GetString("INROOM", "FLUSH"); break;
            case MissionType.FullHouse: name = arrangeName = StringDataManager.GetString("INROOM", "FULL HOUSE"); break;
            case MissionType.None:
            // None and any unmatched type leave both names as empty strings.
            default: name = arrangeName = string.Empty; break;
        }
    }

    public int GetMissionResourceIndex()
    {
        if (type == MissionType.PairJack) return 10;
        else if (type == MissionType.PairQueen) return 9;
        else if (type == MissionType.PairKing) return 8;
        else if (type == MissionType.PairAce) return 7;
        else if (type == MissionType.Pair) return 6;
        else if (type == MissionType.TwoPair) return 5;
        else if (type == MissionType.Straight) return 4;
        else if (type == MissionType.Flush) return 3;
        else if (type == MissionType.Triple) return 2;
        else if (type == MissionType.FullHouse) return 1;

        return 0;
    }
}
