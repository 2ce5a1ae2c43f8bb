/// <summary>
/// Two swap modes, with lobby at 0 and game at 1.
/// </summary>
public enum eSwapCharacterModeType
{
	E_SWAP_CHARACTER_MODE_LOBBY,
	E_SWAP_CHARACTER_MODE_GAME
}
