/// <summary>
/// Game result kinds: none, victory or lose, with none at zero as the default.
/// </summary>
public enum eUIGameResultType
{
	E_UI_GAME_RESULT_TYPE_NONE,
	E_UI_GAME_RESULT_TYPE_VICTORY,
	E_UI_GAME_RESULT_TYPE_LOSE
}
