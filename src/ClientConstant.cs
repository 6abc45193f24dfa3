/// <summary>
/// Holds one shared integer constant, MAX_LAYER, set to 62.
/// </summary>
public class ClientConstant
{
    public const int MAX_LAYER = 62;
}
