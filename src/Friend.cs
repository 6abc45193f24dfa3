/// <summary>
/// Holds one friend's identifier, name, online and in-game flags, level and money as public fields,
/// and the constructor copies each argument into its matching field unchanged.
/// </summary>
public class Friend
{
    public string id;
    public string name;
    public bool onlineStatus;
    public bool gameStatus;
    public int lv;
    public int money;

    public Friend(string newID, string newName, bool newOLStatus, bool newGameStatus, int newLv, int newMoney)
    {
        id = newID;
        name = newName;
        onlineStatus = newOLStatus;
        gameStatus = newGameStatus;
        lv = newLv;
        money = newMoney;
    }    
}
