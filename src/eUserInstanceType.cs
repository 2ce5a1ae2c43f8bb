/// <summary>
/// User instance kinds: base user, game user, friend or guild; BASE_USER is zero, the default.
/// </summary>
public enum eUserInstanceType
{
	BASE_USER,
	GAME_USER,
	FRIEND,
	GUILD
}
