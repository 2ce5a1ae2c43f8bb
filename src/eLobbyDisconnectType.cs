/// <summary>
/// NONE is 0, the default value; DISCONNECT is 1 and APPLICATION_QUIT 2.
/// </summary>
public enum eLobbyDisconnectType
{
    NONE,
    DISCONNECT,
    APPLICATION_QUIT,
}
