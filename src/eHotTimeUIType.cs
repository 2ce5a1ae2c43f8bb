/// <summary>
/// Three UI kinds numbered zero to two, with E_LOBBY as the default zero.
/// </summary>
public enum eHotTimeUIType
{
	E_LOBBY = 0,
	E_WORLDMAP = 1,
	E_MODELIST = 2,
}
