/// <summary>
/// Three team kinds numbered from one, so zero matches no member.
/// </summary>
public enum eHavanaTeamType
{
	E_TEAM_MONSTER = 1,
	E_TEAM_PLAYER = 2,
	E_TEAM_ENEMY_PLAYER = 3,
}
